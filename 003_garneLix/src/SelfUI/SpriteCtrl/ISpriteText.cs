namespace GarneLix.SelfUI.ctrl
{
    /// <summary>
    /// 文字标记: \n 换行, \c[r,g,b] 颜色, \s[字号] 字号, \i[图片] 图片 (与游戏的 ISprite 相同)
    /// </summary>
    public partial class ISprite
    {
        /// <summary>标记内容的起止字符</summary>
        private static class iChar
        {
            public const string c_tem_start = "[";
            public const string e = "]";
        }

        /// <summary>量行高的样字, 标记内容的分隔</summary>
        private static class iFont
        {
            public const string S_EditTextEdit_RowDivs = "j";
            public const string S_EditTextEdit_SwitchLine = "A";
            public const string S_ChildText = @"\s*,\s*";
            public const string S_EditTextEdit_Sliced = @"\D+";
        }

        private const string Regex_info1 = @"\\n|\n";
        private const string Regex_info3 = @"\s";
        private const string Regex_info4 = @"\\";
        private const string Regex_EditTextAutoText1 = @"\\[cC]\[ *([\d\s]+,[\d\s]+,[\d\s]+)\]";
        private const string Regex_EditTextAutoText2 = "[${1}]";
        private const string Regex_EditTextAutoText3 = @"\\[sS]\[ *(\d{1,3}) *\]";
        private const string Regex_EditTextAutoText4 = @"\\[iI]\[\s*([^\]]+)\]";
    }
}
