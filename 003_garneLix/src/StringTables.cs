using btFy13pd5uf4WC4h18;

// the other readers of the editor's string blob (same offsets as kgbOBx7BanbFa22Hp9)
namespace GarneLix.window
{
    public static class Strings
    {
        public static string Get(int offset) { return kgbOBx7BanbFa22Hp9.ol99ukmDA(offset); }
    }

    public static class ResourceType
    {
        public const int RES_BLOCK = 0, RES_ACTOR = 1, RES_DECORATE = 2, RES_AUDIO = 3, RES_ANIM = 5, RES_ICON = 8, RES_PIC = 9, RES_SCENE = 10;
    }
}

namespace GarneLix.Contrl
{
    public static class StringPool
    {
        public static string Get(int offset) { return kgbOBx7BanbFa22Hp9.ol99ukmDA(offset); }
    }

    public static class EncodedText
    {
        public static string Get(int offset) { return kgbOBx7BanbFa22Hp9.ol99ukmDA(offset); }
    }
}

namespace GarneLix.Trigger._3
{
    public static class DV
    {
        public static string GTT(int offset) { return kgbOBx7BanbFa22Hp9.ol99ukmDA(offset); }
    }
}

namespace GarneLix.Trigger
{
    public static class RM
    {
        public const string K1_21 = "0", K1_20 = "1", K1_23 = "2", K3_35 = "-1";
        public const string K1_37 = "选项", K1_38 = "点击新增选项", K1_39 = "至少存在两个选项";
    }
}

namespace GarneLix.Data
{
    public static class RM_UI
    {
        public const string 较差的均衡表模板__ = "新属性", 天才的道具__ = "新道具", 守护的技能__ = "新技能", 虚弱的状态__ = "新状态", 仅限游戏内使用__ = "无";
        public const string 不可攻击 = "不可攻击", 不可使用战技 = "不可使用战技", 不可使用道具 = "不可使用道具", 不可移动 = "不可移动",
            不可防御 = "不可防御", 不可跳跃 = "不可跳跃", 不可脱战 = "不可脱战";
    }

    public static class Config
    {
        public const string DOutPackMark = "iFRES", PictureRoot = "Picture\\";
    }
}

namespace GarneLix.shop.updateLoad
{
    public static class RLang
    {
        public const string TItems = "items", VId = "id", PUId = "uid", PType = "type", TName = "name", PMsg = "msg", PPrice = "price",
            PSole = "sole", PSort1 = "sort1", PSort2 = "sort2", PKeywords = "keyword", PLicense = "copyright_ascription",
            PCertificate = "copyright_file", PDisclaimer = "disclaimer", TIcon = "icon", PPreviewMedia = "preview_file",
            PPreviewName = "preview_name", PUrl = "file", PSize = "file_size", PFormat = "suffix", VStatus = "status", PError = "error";
        public const string LOutFB = " F币", LLoadFail = "加载失败", LShopNveSell = "您还没有上架任何作品", LShopWModo = "作品管理",
            LShopWModoUrl = "https://gamestore.example/#/works?token=";
    }
}

namespace GarneLix.SelfUI.ctrl
{
    // text tags: [ ... ] around a colour (r,g,b), a size, an image path or a value id
    public static class iFData
    {
        public const string KEND = "[", KDAT = "]", KCOOR = "[^0-9,]", KSIZ = "[^0-9]", KIMAG = "[\"<>|*?]", KOVER = "[^0-9]";
    }
}

namespace GarneLix.window
{
    // text pieces read from the string blob by offset (WMapSelect)
    public static class Str
    {
        public static readonly Blob Txt = new Blob();
        public class Blob { public string this[int offset] { get { return kgbOBx7BanbFa22Hp9.ol99ukmDA(offset); } } }
    }

    // the resource tree's types (iFTreeView.init): 5 = animations
    public static class AnimTreeMode
    {
        public const int TREE_ANIM_PARAM = 5;
    }
}

namespace GarneLix.Trigger._4
{
    // the project's game type (DProject.gameType) and the editor's language (DTools.language)
    public enum PType { Act = 0, Rpg = 1, Avg = 2 }
    public enum FLang { CH = 1, JPT = 2 }
}

namespace GarneLix.Res
{
    public static class EnumLAguage
    {
        public const int en = 2;
    }
}

namespace GarneLix.DataAvg
{
    // the AVG event codes that DShowData plays
    public static class DataEvent
    {
        public const short code_110_avgMove = 110, code_306_avgSprite = 306, code_307_avgSpriteChange = 307,
            code_308_avgSpriteRemove = 308, code_312_avgSpriteAnimRemove = 312, code_314_avgSpriteAnim = 314;
    }
}

namespace GarneLix.ContrlAVG
{
    // RF.T keys of the AVG event list
    public static class AvgText
    {
        public const string titleMore50 = "非激活版本不能超过50个事件";
    }

    public static class PT
    {
        public const string title = "双击编辑";
    }
}

namespace GarneLix.Game
{
    public static class APPConfig
    {
        // the project's folder of animation files
        public const string FileDataPath = "animation/";
    }
}

namespace GarneLix.Root
{
    public static class LO
    {
        public const string SysEorro_NoResFile = "资源文件不存在：{0}";
    }
}
