/*
 * Describes a trigger as a name, key, script text, a three-byte color, text, window size and a
 * list of arguments, each written in a fixed order and read back in the same order. The nested
 * DModTriggerArgs reads its default value only when DModProject.code is 101 or more, so it relies
 * on DModProject.load having set that static first. ToString on both types shortens long names for
 * display. triggerTypes holds translated labels built once for the whole class.
 */
using System;
using System.Collections.Generic;
using GarneLix.Root;

namespace GarneLix.mod
{
    [Serializable]
    public class DModTrigger
    {
        public string name;
        public string key;
        public string js;
        public byte[] color;
        public string text;
        public int winWidth;
        public int winHeight;
        public List<DModTrigger.DModTriggerArgs> args;

        public static string[] triggerTypes;

        public DModTrigger()
        {
            name = "";
            key = "";
            js = "";
            // Color is always three bytes; reading takes exactly 3 with no length prefix, so a
            // different length would shift every later field.
            color = new byte[3];
            text = "";
            // Default window size is 300 by 400.
            winWidth = 300;
            winHeight = 400;
            args = new List<DModTrigger.DModTriggerArgs>();
        }

        public DModTrigger(ReadData rd)
        {
            name = "";
            key = "";
            js = "";
            color = new byte[3];
            text = "";
            winWidth = 300;
            winHeight = 400;
            args = new List<DModTrigger.DModTriggerArgs>();
            name = rd.ReadString();
            key = rd.ReadString();
            js = rd.ReadString();
            // Reads a fixed 3 bytes, matching what write emits from color.
            color = rd.ReadByte(3);
            text = rd.ReadString();
            winWidth = rd.ReadInt();
            winHeight = rd.ReadInt();
            // The argument count precedes the arguments, as in write.
            int n = rd.ReadInt();
            for (int i = 0; i < n; i++)
            {
                args.Add(new DModTrigger.DModTriggerArgs(rd));
            }
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aString(name, -1);
            wd.aString(key, -1);
            wd.aString(js, -1);
            wd.aByte(color, -1);
            wd.aString(text, -1);
            wd.aInt(winWidth, -1);
            wd.aInt(winHeight, -1);
            wd.aInt(args.Count, -1);
            for (int i = 0; i < args.Count; i++)
            {
                wd.aByte(args[i].write(), -1);
            }

            return wd.getByts();
        }

        /// <summary>
        /// Uses the same shortening as DModDllItem.Name, e.g. a 30-character name with one byte per
        /// char gives scale 1, so 18 chars plus ".." are kept.
        /// </summary>
        public override string ToString()
        {
            string names = "";
            int byteLength = System.Text.Encoding.Default.GetByteCount(name);
            int charLength = name.Length;
            float scale = charLength * 1.0f / byteLength * 1.0f;
            if (System.Text.Encoding.Default.GetByteCount(name) > 19)
                names = name.Substring(0, (int)(18.0f * scale)) + "..";
            else
                names = name;
            return names;
        }

        static DModTrigger()
        {
            // Each label joins a category and an item with a backslash before passing through
            // RF.T; the last entry has no category.
            triggerTypes = new string[] { RF.T("控件" + "\\" + "Button [按钮]"), RF.T("控件" + "\\" + "CheckBox [复选框]"), RF.T("控件" + "\\" + "ComboBox [组合框]"), RF.T("控件" + "\\" + "Expander [展开器]"), RF.T("控件" + "\\" + "Image [图像]"), RF.T("控件" + "\\" + "Input [文本框]"), RF.T("控件" + "\\" + "Label [标签]"), RF.T("控件" + "\\" + "ListBox [列表框]"), RF.T("控件" + "\\" + "ListView [列表视图]"), RF.T("控件" + "\\" + "MenuItem [菜单项]"), RF.T("控件" + "\\" + "MenuStrip [菜单栏]"), RF.T("控件" + "\\" + "MenuStripItem [菜单栏项]"), RF.T("控件" + "\\" + "Panel [面板]"), RF.T("控件" + "\\" + "ProgressBar [进度条]"), RF.T("控件" + "\\" + "RadioButton [单选框]"), RF.T("控件" + "\\" + "RatingBar [评级条]"), RF.T("控件" + "\\" + "RichText [富文本]"), RF.T("控件" + "\\" + "Scrollable [滚动区域]"), RF.T("控件" + "\\" + "TabView [滚动区域]"), RF.T("控件" + "\\" + "ToolsBar [工具城]"), RF.T("窗体") };
        }

        [Serializable]
        public class DModTriggerArgs
        {
            public string name;
            public int type;
            public string lastName;
            public string defValue;

            public DModTriggerArgs()
            {
            }

            public DModTriggerArgs(ReadData rd)
            {
                name = rd.ReadString();
                type = rd.ReadInt();
                lastName = rd.ReadString();
                // defValue exists only in version 101 data, and DModProject.code tells which
                // version is being parsed.
                if (!(DModProject.code < 101))
                    defValue = rd.ReadString();
                else
                    defValue = "";
            }

            public byte[] write()
            {
                WriteData wd = new WriteData();
                wd.aString(name, -1);
                wd.aInt(type, -1);
                wd.aString(lastName, -1);
                // defValue is always written, matching the version 101 layout that
                // DModProject.write declares.
                wd.aString(defValue, -1);
                return wd.getByts();
            }

            public override string ToString()
            {
                string names = "";
                int byteLength = System.Text.Encoding.Default.GetByteCount(name);
                int charLength = name.Length;
                float scale = charLength * 1.0f / byteLength * 1.0f;
                // Over 19 bytes the name is cut to 18×scale characters plus "..", otherwise it is
                // returned unchanged.
                if (System.Text.Encoding.Default.GetByteCount(name) > 19)
                    names = name.Substring(0, (int)(18.0f * scale)) + "..";
                else
                    names = name;
                return names;
            }
        }
    }
}
