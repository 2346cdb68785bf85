/*
 * Static lookup tables of labels keyed by number or position, each label passed once through RF.T
 * when the class is first used, plus two functions that turn an action-category index into a
 * label. The ARPG tables are shorter variants of the general ones, so the same index can mean
 * different things depending on which table a caller picks.
 */
using GarneLix.Data;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Windows;

namespace GarneLix.Root
{
    public class RI
    {
        /// <summary>
        /// Keys 0 to 4 are contiguous, so a short value in that range always finds a label here.
        /// </summary>
        public static Dictionary<short, string> GAME_BLOCK_TYPE_ACT = new Dictionary<short, string>
        {   {0, RF.T("创建对象")},
            {1, RF.T("销毁对象")},
            {2, RF.T("条件触发器")},
            {3, RF.T("计算触发器")},
            {4, RF.T("事件触发器")},
        };
        /// <summary>
        /// Only keys 0, 1 and 3 exist; key 2 is absent, so indexer lookups with 2 or 4 throw
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<short, string> GAME_BLOCK_TYPE_ARPG = new Dictionary<short, string>
        {   {0, RF.T("创建对象")},
            {1, RF.T("销毁对象")},
            {3, RF.T("计算触发器")},
        };
        private static List<string> GAME_ACTION_TYPE_ARPG = new List<string>
        {
            RF.T("λ 基础"),
            RF.T("◎ 工具"),
            RF.T("ф 动作"),
            RF.T("布尔算法"),
            RF.T("字符算法"),
            RF.T("数值算法"),
            RF.T("过滤器条件")
        };
        /// <summary>
        /// Twelve entries (indices 0 to 11); GET_GAME_ACTION_TYPE relies on this count for its
        /// cut-off at 12.
        /// </summary>
        private static List<string> GAME_ACTION_TYPE = new List<string>
        {
            RF.T("λ 基础"),
            RF.T("◆ 音频"),
            RF.T("℗ 特效"),
            RF.T("◎ 工具"),
            RF.T("ф 动作"),
            RF.T("$ 金币"),
            RF.T("布尔算法"),
            RF.T("♡ 生命"),
            RF.T("⇄ 方向"),
            RF.T("数值算法"),
            RF.T("过滤器条件"),
            RF.T("字符算法"),
        };
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GET_GAME_ACTION_TYPE(int index)
        {
            // Indices past the list become numbered custom columns counted from 1, e.g. 12 gives
            // the label plus "\n1" and 15 gives "\n4".
            if (index >= 12) return RF.T("自定义栏目") + "\n" + (index - 11).ToString();
            if (index >= 0) return GAME_ACTION_TYPE[index];
            // Only negative indices reach this fallback.
            return RF.T("未分类？");
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GET_GAME_ACTION_TYPE_ARPG(int index)
        {
            // Same scheme with the seven-entry ARPG list: index 7 gives "\n1", 9 gives "\n3".
            if (index >= 7) return RF.T("自定义栏目") + "\n" + (index - 6).ToString();
            if (index >= 0) return GAME_ACTION_TYPE_ARPG[index];
            return RF.T("未分类？");
        }
        
        public static List<string> GAME_DIR_ACT = new List<string> {
            RF.T("自上"),
            RF.T("自下")
        };
        /// <summary>
        /// Positions differ from GAME_DIR_ACT (index 0 here is not the same label as index 0
        /// there), so an index is only meaningful with the list it came from.
        /// </summary>
        public static List<string> GAME_DIR_RPG = new List<string> {
            RF.T("自定义"),
            RF.T("自下"),
            RF.T("自上"),
            RF.T("自下左"),
            RF.T("自下右"),
            RF.T("自上左"),
            RF.T("自上右"),
            RF.T("自左右")
        };
    }
}
