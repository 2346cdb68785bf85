using System.Collections.Generic;
using System.Windows.Media;

namespace GarneLix.Data
{
    // event list: the text of each event code ({text, index of each argument shown}) and its colour
    public static class RE
    {
        public static Dictionary<int, string[]> EText = new Dictionary<int, string[]>
        {
            {102, new[] {"消息：", "3"}}, {103, new[] {"显示选项：", "0", "1"}}, {1031, new[] {"选择了：", "0"}},
            {104, new[] {"提示：", "0"}}, {105, new[] {"文本框：", "0"}}, {1051, new[] {"◇ ", "0"}},
            {106, new[] {"关闭文本框"}}, {107, new[] {"关闭对话"}}, {110, new[] {"对话：", "0", "1"}},
            {113, new[] {"选项分歧"}}, {1131, new[] {"选择了：", "0"}},
            {203, new[] {"条件分歧："}}, {2031, new[] {"满足条件时"}}, {2032, new[] {"除此之外"}},
            {204, new[] {"循环"}}, {205, new[] {"跳出循环"}}, {208, new[] {"中断事件"}}, {209, new[] {"删除触发器"}},
            {223, new[] {"清除画面"}}, {310, new[] {"视角复位"}}, {312, new[] {"删除动画：", "0"}},
            {408, new[] {"移动速度：", "0"}}, {409, new[] {"重力：", "0"}}, {410, new[] {"跳力：", "0"}},
            {501, new[] {"背景音乐：", "0", "1"}}, {502, new[] {"背景音效：", "0", "1"}}, {503, new[] {"音效：", "0", "1"}},
            {504, new[] {"淡出背景音乐：", "0"}}, {505, new[] {"淡出背景音效：", "0"}}, {506, new[] {"停止音效"}},
            {507, new[] {"语音：", "0", "1"}}, {508, new[] {"停止语音"}},
            {600, new[] {"记录：", "0"}}, {603, new[] {"金钱：", "0"}}, {604, new[] {"存档"}}, {605, new[] {"返回标题"}},
            {606, new[] {"脚本：", "0"}}, {703, new[] {"刷新界面"}}, {709, new[] {"关闭界面"}}
        };

        public static Dictionary<int, Color> EColor = new Dictionary<int, Color>();

        static RE()
        {
            // by group: message, flow, screen, actor, audio, system, interface; the list's own lines grey
            Color[] group = { Color.FromRgb(0, 102, 204), Color.FromRgb(153, 51, 153), Color.FromRgb(0, 128, 96),
                Color.FromRgb(204, 51, 51), Color.FromRgb(204, 102, 0), Color.FromRgb(102, 102, 0), Color.FromRgb(0, 128, 153) };
            int[] codes = { -77, -78, 101, 201, 202, 206, 207, 210, 211, 220, 221, 222, 301, 302, 303, 304, 305, 306, 307, 308,
                309, 311, 313, 314, 401, 402, 403, 404, 405, 406, 407, 411, 412, 413, 414, 415, 4101, 4102, 4106, 4107, 4111,
                4118, 4121, 601, 602, 607, 608, 609, 701, 702, 704, 705, 706, 707, 708, 710 };
            foreach (int code in codes) EColor[code] = code < 0 ? Color.FromRgb(128, 128, 128) : group[(code >= 1000 ? code / 1000 : code / 100) - 1];
            foreach (int code in EText.Keys) EColor[code] = group[(code >= 1000 ? code / 1000 : code / 100) - 1];
        }
    }
}
