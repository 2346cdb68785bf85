/*
 * A modal dialog that edits an event of code 708 by pairing a group element key with a condition.
 * The arguments live in a working list: slot 0 holds the key, and the remaining slots hold the
 * condition arguments produced by TIf.DIf2DEvent. init strips slot 0, wraps the rest in a code-203
 * event and turns it back into a DIf for the select_if control. Picking a new condition replaces
 * everything after slot 0. OK copies the list into data.args.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.SelfUI.ctrl;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;


namespace GarneLix.Trigger._7
{
    /// <summary>
    /// 选择控件
    /// </summary>
    public partial class TUIf : window.WToolsBase
    {
        public DEvent data;
        /// <summary>
        /// The working argument list edited until OK; slot 0 is always the key.
        /// </summary>
        List<string> args;

        public TUIf(DEvent data = null)
        {
            InitializeComponent();

            if (data == null)
            {
                this.data = new DEvent();
                this.data.code =708;
                DIf dif = new DIf();
                args = new List<string>();
                args.Add("");
                // A fresh DIf is converted to get its default arguments, and they are prefixed
                // with an empty key slot.
                args.AddRange(TIf.DIf2DEvent(dif).args);
            }
            else
            {
                this.data = data.copy();
                args = new List<string>();
                args.AddRange(this.data.args);
            }
        }

        #region 加载数据
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            for (int index = 0; index < PlaneDoBase.list.Count; index++)
            {
                // Only DUIGroup entries are offered as keys.
                if (PlaneDoBase.list[index] is GarneLix.SelfUI.Data.DUIGroup)
                {
                    keys.Items.Add(PlaneDoBase.list[index].key);
                }
            }
            init();
        }
        private void init()
        {
            if (args[0] == "")
            {
                keys.SelectedIndex = 0;
            }
            else
            {
                for (int i = 0; i < keys.Items.Count; i++)
                {
                    if ((string)keys.Items[i] == data.args[0])
                    {
                        keys.SelectedIndex = i;
                        break;
                    }
                }

            }

            // Example: args {"k","a","b"} gives args1 {"a","b"}, which excludes the key so that
            // TIf.DEvent2DIf sees only condition arguments.
            string[] args1 = new string[args.Count-1];
            for (int i = 0; i < args1.Length; i++)
            {
                args1[i] = args[i + 1];
            }
            DEvent de = new DEvent();
            de.code = 203;
            de.args = args1;

            select_if.init(TIf.DEvent2DIf(de));
        }
        #endregion

        #region 窗口按钮
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            args[0] = keys.SelectedItem?.ToString() ?? "";

            // The list is copied into a new array, replacing data.args entirely.
            data.args = args.ToArray();

            DialogResult = true;
        }
        #endregion

        private void select_if_onSelect(object obj)
        {
            if (obj is DIf value1)
            {
                // The slots after the key are replaced by the new condition's arguments. The list
                // length follows the new DIf, and the key in slot 0 is kept.
                args.RemoveRange(1, args.Count-1);
                args.AddRange(TIf.DIf2DEvent(value1).args);
            }
        }
    }
}
