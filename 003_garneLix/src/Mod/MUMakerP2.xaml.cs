/*
 * Provides a two-level editor for a project's triggers. The left list mirrors mod.triggers, and
 * the right list mirrors the selected trigger's args. Selecting a trigger fills its fields,
 * rebuilds the argument list and selects the first argument. Selecting an argument fills the
 * argument fields. Handlers write edits back to nowData (the trigger) or nowArgs (an argument of
 * that trigger). The type choices are loaded on startup in triggerTypes order, so a combo index is
 * stored directly as an argument's type.
 */
using GarneLix.Contrl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarneLix.Trigger;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.mod
{
    public partial class MUMakerP2 : UserControl
    {
        private DModProject mod;

        /// <summary>
        /// The trigger shown in the editor, or null when none is selected.
        /// </summary>
        private DModTrigger nowData;
        /// <summary>
        /// The argument shown in the lower panel; it is taken from nowData.args, so it is only
        /// meaningful together with nowData.
        /// </summary>
        private DModTrigger.DModTriggerArgs nowArgs;

        public MUMakerP2(DModProject mod)
        {
            this.InitializeComponent();
            this.mod = mod;

            list.HaveMenu = false;
            list.onDel += list_onDel;

            list2.HaveMenu = false;
            list2.onDel += list2_onDel;
        }

        //移除
        private void list2_onDel(int index)
        {
            // Arguments belong to a trigger, so there is nothing to remove without one.
            if (nowData == null) return;
            if (index < 0) return;
            nowData.args.RemoveAt(index);
            updateList2();
        }

        //移除
        private void list_onDel(int index)
        {
            if (index < 0) return;
            mod.triggers.RemoveAt(index);
            updateList();
        }

        //更新右侧列表
        private void updateList2()
        {
            list2.Items.Clear();
            // With no trigger selected, the argument list is left empty.
            if (nowData == null)
            {
                return;
            }
            for (int i = 0; i < nowData.args.Count; i++)
            {
                ListBoxItem t = new ListBoxItem();
                t.Content = nowData.args[i].ToString();
                list2.Items.Add(t);
            }
        }

        //更新左侧列表
        private void updateList()
        {
            list.Items.Clear();
            for (int i = 0; i < mod.triggers.Count; i++)
            {
                ListBoxItem t = new ListBoxItem();
                t.Content = mod.triggers[i].ToString();
                list.Items.Add(t);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Adds the type names in array order so each item's index equals the value stored in
            // an argument's type.
            for (int i = 0; i < DModTrigger.triggerTypes.Length; i++)
            {
                ComboBoxItem t = new ComboBoxItem();
                t.Content = DModTrigger.triggerTypes[i];
                tc.Items.Add(t);
            }
            updateList();
            if(mod.triggers.Count>0)list.SelectedIndex = 0;
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list.SelectedIndex < 0)
            {
                nowData = null;
                nowArgs = null;
                main.IsEnabled = false;
            }
            else
            {
                // The selected index matches mod.triggers because updateList builds rows in list
                // order.
                nowData = mod.triggers[list.SelectedIndex];
                main.IsEnabled = true;
                name.Text = nowData.name;
                key.Text = nowData.key;
                js.Text = nowData.js;
                // The color is stored as three bytes in R, G, B order; alpha is fixed at 255, so
                // the swatch is always opaque.
                color.Background = new SolidColorBrush(Color.FromArgb(255,nowData.color[0],nowData.color[1],nowData.color[2]));
                text.Text = nowData.text;
                ww.Value = nowData.winWidth;
                wh.Value = nowData.winHeight;
                updateList2();
                // Selects the first argument so its fields load. When there are no arguments, the
                // lower panel is disabled instead.
                if (nowData.args.Count > 0)
                {
                    main2.IsEnabled = true;
                    list2.SelectedIndex = 0;
                }
                else
                {
                    main2.IsEnabled = false;
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DModTrigger t = new DModTrigger();
            t.name = RF.T("新建触发器");
            mod.triggers.Add(t);
            updateList();
            // Selects the newly appended trigger so its fields can be filled in right away.
            list.SelectedIndex = mod.triggers.Count - 1;
        }

        //名称更改
        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowData == null) return;
            nowData.name = name.Text;
            ListBoxItem t = list.SelectedItem as ListBoxItem;
            // Updates only the selected row's text so the list is not rebuilt while typing.
            t.Content = nowData.ToString();
        }

        //按键更改
        private void key_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowData == null) return;
            nowData.key = key.Text;
        }

        //JS更改
        private void js_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowData == null) return;
            nowData.js = js.Text;
        }

        //颜色
        private void color_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (nowData == null) return;
            // The dialog opens on the swatch's current color. Only on OK are both the swatch and
            // the stored bytes replaced.
            WColor wp = new WColor((color.Background as SolidColorBrush).Color);
            wp.Owner = Window.GetWindow(this);
            if (wp.ShowDialog() == true)
            {
                color.Background = wp.sColor;
                nowData.color = new byte[] { wp.sColor.Color.R, wp.sColor.Color.G, wp.sColor.Color.B };
            }
        }

        private void text_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowData == null) return;
            nowData.text = text.Text;
        }

        private void ww_OnValueChanged(iFNumberBox sender)
        {
            if (nowData == null) return;
            nowData.winWidth = (int)ww.Value;
        }

        private void wh_OnValueChanged(iFNumberBox sender)
        {
            if (nowData == null) return;
            nowData.winHeight = (int)wh.Value;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (nowData == null) return;
            DModTrigger.DModTriggerArgs t = new DModTrigger.DModTriggerArgs();
            // Numbers the default name by the count after adding. For example, with 2 existing
            // arguments the new one gets the suffix 3. After deletions, names can repeat.
            t.name = RF.T("项目") + (nowData.args.Count+1).ToString();
            nowData.args.Add(t);
            updateList2();
            // Selects the new argument, which is always last, so the lower panel shows it.
            list2.SelectedIndex = nowData.args.Count-1;
        }

        private void list2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Argument selection only matters while a trigger is loaded.
            if (nowData == null) return;
            if (list2.SelectedIndex < 0)
            {
                nowArgs = null;
                main2.IsEnabled = false;
            }
            else
            {
                nowArgs = nowData.args[list2.SelectedIndex];
                main2.IsEnabled = true;
                ta.Text = nowArgs.name;
                // The type is used directly as the combo index; this relies on the items added in
                // UserControl_Loaded.
                tc.SelectedIndex = nowArgs.type;
                tl.Text = nowArgs.lastName;
                dt.Text = nowArgs.defValue;
            }
        }

        private void ta_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowArgs == null) return;
            nowArgs.name = ta.Text;
            ListBoxItem t = list2.SelectedItem as ListBoxItem;
            t.Content = nowArgs.ToString();
        }

        private void tc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (nowArgs == null) return;
            nowArgs.type = tc.SelectedIndex;
            // A negative index, meaning no item selected, is forced back to 0 so type always names
            // an entry of triggerTypes. Setting SelectedIndex raises this handler again, which
            // then sees 0 and stops.
            if(nowArgs.type < 0)
            {
                nowArgs.type = 0;
                tc.SelectedIndex = nowArgs.type;
            }
        }

        private void tl_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowArgs == null) return;
            nowArgs.lastName = tl.Text;
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            if (nowArgs == null) return;
            // Opens the dialog with the project key and the current trigger, passing null as the
            // third argument. The dialog result is not used here.
            TWMod tw = new TWMod(mod.key, nowData, null);
            tw.Owner = Window.GetWindow(this);
            tw.ShowDialog();
        }

        private void dt_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowArgs == null) return;
            nowArgs.defValue = dt.Text;
        }
    }
}
