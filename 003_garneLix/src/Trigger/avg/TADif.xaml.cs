/*
 * Implements an editing dialog for a branching-choice event (code 113) whose child events (code
 * 1131) are its options, each holding a title, a condition and display settings as a string array.
 * The constructor either builds a new event with two default options or works on the result of
 * copy() for the given one. The Loaded handler then gathers option titles and init fills the list
 * box and controls. Per-option handlers write straight into the args of nowEvt, the option on
 * show, while global settings go into data's args. OK writes the global controls into data and
 * closes with true; Cancel sets data to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger.avg
{
    /// <summary>
    /// TADif.xaml 的交互逻辑
    /// </summary>
    public partial class TADif : WToolsBase
    {


        /// <summary>
        /// The event being edited; after OK it holds the result, after Cancel it is null.
        /// </summary>
        public Data.DEvent data;

        private Data.DMapBase map;

        /// <summary>
        /// Option titles kept parallel to data.events: entry i is the label of list row i, so both
        /// must be added to and removed from in step.
        /// </summary>
        private List<string> args;

        /// <summary>
        /// Args of the last copied option, used by paste; null until a copy happens.
        /// </summary>
        private string[] copyArgs;

        /// <summary>
        /// The option whose settings fill the per-option controls; every per-option handler writes
        /// into its args and does nothing while it is null.
        /// </summary>
        private Data.DEvent nowEvt;

        public TADif(Data.DMapBase map = null, Data.DEvent data = null)
        {
            InitializeComponent();
            list.setMenuType(0);
            this.map = map;
            args = new List<string>();
            // With no event given a new one is built; otherwise edits go to the result of copy()
            // rather than to the passed event.
            if (data == null)
            {
                //如果创建
                this.data = new DEvent(null, false);
                this.data.code = 113;
                this.data.events = new List<DEvent>();
                this.data.args = new string[] { "0", "", "", "0", "0", "0" };//0-是否倒计时，1-时间，2-音乐地址，3-x,4-y,5-选项时间

                //添加一个默认列表项
                DEvent evt = new DEvent(this.data, true);
                evt.code = 1131;
                evt.args = new string[] { RF.T("选项") + "1", "","0","0","0","0","","","0","" ,RF.T("无"), "" };//0-标题 ,1-判定,2-是否使用自定义坐标，3-自定义x，4-自定义y，5-是否使用自定义图片，6-未选中图片，7-选中图片，8-是否开启动态分歧,9-分歧持续时间,10-分歧摄像机,11-分歧摄像机动态(0否,1是)
                evt.events = new List<DEvent>();
                this.data.events.Add(evt);

                //再添加一个默认列表项
                DEvent evt1 = new DEvent(this.data, true);
                evt1.code = 1131;
                evt1.args = new string[] { RF.T("选项") + "2", "", "0", "0", "0", "0", "", "", "0", "", RF.T("无"), "" };//0-标题 ,1-判定,2-是否使用自定义坐标，3-自定义x，4-自定义y，5-是否使用自定义图片，6-未选中图片，7-选中图片，8-是否开启动态分歧,9-分歧持续时间,10-分歧摄像机,11-分歧摄像机动态(0否,1是)
                evt1.events = new List<DEvent>();
                this.data.events.Add(evt1);
            }
            else
            {
                //如果编辑
                this.data = data.copy();

                //自适应修改旧版数据
                for (int i = 0; i < this.data.events.Count; i++)
                {
                    DEvent evt = this.data.events[i];
                    // Option args saved with eleven entries get a twelfth, "0", so index 11 (read
                    // by initSelect for br1/br2) exists; an 11-entry array becomes 12 entries with
                    // neither radio checked.
                    if (evt.args.Length <= 11)
                    {
                        //旧版，追加数据
                        string[] strs = evt.args;
                        evt.args = new string[] { strs[0],strs[1],strs[2],strs[3], strs[4], strs[5], strs[6], strs[7],
                        strs[8], strs[9], strs[10],"0" };
                    }
                }

            }
        }
        

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // Titles are rebuilt from each option's first arg so args lines up with data.events
            // before init runs.
            args.Clear();
            for (int i = 0; i < data.events.Count; i++)
            {
                args.Add(data.events[i].args[0]);
            }

            init();
        }

        private void init()
        {
            // The list is rebuilt from scratch every time: one row per title, then a trailing
            // add-option row. With two options there are three rows, 0 and 1 for options and 2 for
            // adding, which is why the handlers test index < Items.Count - 1.
            list.Items.Clear();

            for (int i = 0; i < args.Count; i++)
            {

                ListBoxItem lbi = new ListBoxItem();
                lbi.Content = args[i];
                list.Items.Add(lbi);
            }

            ListBoxItem lbi1 = new ListBoxItem();
            lbi1.Content = RF.T("点击新增选项");
            lbi1.IsSelected = true;
            // Double-clicking only this last row adds an option.
            lbi1.PreviewMouseDoubleClick += Lbi_PreviewMouseDoubleClick;
            list.Items.Add(lbi1);

            // Selecting row 0 overrides the IsSelected set on the add row, so the first option is
            // shown after every rebuild.
            list.SelectedIndex = 0;


            isCountdown.IsChecked = data.args[0] == "1";
            timeG.IsEnabled = data.args[0] == "1";
            // These args are read with int.Parse, so they must hold whole numbers; the defaults
            // are "0".
            cnTime.Value = int.Parse(data.args[1]);
            numL.setText(data.args[2]);
            xTime.Value = int.Parse(data.args[3]);
            yTime.Value = int.Parse(data.args[4]);
            selectTime.Value = int.Parse(data.args[5]);

            // Option 0 is loaded directly, so init expects at least one entry in data.events.
            initSelect(data.events[0]);

        }

        private void initSelect(DEvent evt)
        {
            nowEvt = evt;

            // An empty condition shows a prompt; otherwise the stored string is parsed back into a
            // DIfItem for display.
            if (evt.args[1] == "")
            {
                dif.setText(RF.T("点击选择判定"));
            }
            else
            {
                dif.setText(DIfItem.s2DifItem(evt.args[1]).ToString());
            }

            isSelfPoint.IsChecked = evt.args[2] == "1";
            pointBlock.IsEnabled = evt.args[2] == "1";
            xS.Value = int.Parse(evt.args[3]);
            yS.Value = int.Parse(evt.args[4]);
            isSelfPic.IsChecked = evt.args[5] == "1";
            picBlock.IsEnabled = evt.args[5] == "1";
            no_select.setText(evt.args[6]);
            yes_select.setText(evt.args[7]);
            isDC.IsChecked = evt.args[8] == "1";
            DCBox.IsEnabled = evt.args[8] == "1";
            sTime.Value = int.Parse(evt.args[9]);
            difText.Text = evt.args[10];
            // Index 11 picks the radio: "1" checks br1, "2" checks br2, and "0" leaves both
            // unchecked.
            br1.IsChecked = evt.args[11] == "1";
            br2.IsChecked = evt.args[11] == "2";
        }

       

        private void Lbi_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            DEvent evt = new DEvent(data, true);
            evt.code = 1131;
            // Defaults match the constructor's options except index 11, which is "1" here.
            evt.args = new string[] { RF.T("选项") + (args.Count + 1).ToString(), "", "0", "0", "0", "0", "", "", "0", "", RF.T("无"), "1" };
            evt.events = new List<DEvent>();

            // Titles are numbered from the current count, so with two options the new label ends
            // in 3.
            args.Add(RF.T("选项") + (args.Count + 1).ToString());
            init();

        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clearing data marks a cancelled edit alongside DialogResult false.
            data = null;
            this.DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {


            // Only the six global args are written here; option args were written as each control
            // changed. args[2] is taken from the label text, which numL_onClick keeps equal to
            // data.args[2].
            data.args[0] = isCountdown.IsChecked == true ? "1" : "0";
            data.args[1] = cnTime.Value + "";
            data.args[2] = numL.text.Text;
            data.args[3] = xTime.Value + "";
            data.args[4] = yTime.Value + "";
            data.args[5] = selectTime.Value + "";



            DialogResult = true;
        }


        private void iFListBase_onCopy(int index)
        {
            if (index != -1)
            {
                // The add-option row has no event, so it can't be copied.
                if (index < list.Items.Count - 1)
                {
                    // Only the args are kept; the option's child events are not part of the copy.
                    copyArgs = (string[])Root.RP.Copy(data.events[index].args);
                }
            }
        }

        private void iFListBase_onDel(int index)
        {
            // Deletion is refused with a message while one title or fewer remains.
            if (args.Count <= 1) { Root.RF.ShowTalks(RF.T("至少存在两个选项")); return; }

            if (index != -1)
            {
                if (index < list.Items.Count - 1)
                {
                    args.RemoveAt(index);

                    // The event is removed only if one exists at that index; then the list is
                    // rebuilt and row 0 reselected.
                    if (data.events.Count - 1 >= index)
                    {
                        data.events.RemoveAt(index);
                    }

                    init();
                }
            }
        }

        private void iFListBase_onPast(int index)
        {
            if (index != -1)
            {
                if (index < list.Items.Count - 1)
                {
                    // Paste does nothing until something has been copied; the index only has to
                    // point at an option row, not the add row.
                    if (copyArgs != null)
                    {
                        DEvent evt = new DEvent(data, true);
                        evt.code = 1131;
                        evt.args = (string[])Root.RP.Copy(copyArgs);
                        evt.events = new List<DEvent>();

                        // The pasted option keeps the copied title, so two rows can share a label.
                        args.Add(evt.args[0]);
                        init();
                    }
                }
            }

        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list.SelectedIndex != -1)
            {
                // For an option row the title box and controls load that option and the editor box
                // is enabled; the add row or no selection disables it.
                if (list.SelectedIndex < list.Items.Count - 1)
                {
                    t1.Text = args[list.SelectedIndex];
                    initSelect(data.events[list.SelectedIndex]);

                    dBox.IsEnabled = true;
                }
                else
                {
                    dBox.IsEnabled = false;
                }
            }
            else
            {
                dBox.IsEnabled = false;
            }
        }

        private void t1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (list.SelectedIndex != -1)
            {
                if (list.SelectedIndex < list.Items.Count - 1)
                {
                    ListBoxItem lbi = list.SelectedItem as ListBoxItem;
                    // The title goes to three places at once: args, the list row and the option's
                    // args[0], keeping them equal.
                    args[list.SelectedIndex] = t1.Text;
                    lbi.Content = t1.Text;

                    data.events[list.SelectedIndex].args[0] = t1.Text;
                }
            }
        }

        private void list_onEdit(int index)
        {

        }

        private void isCountdown_Click(object sender, RoutedEventArgs e)
        {
            // Toggling also enables or disables the countdown group.
            data.args[0] = isCountdown.IsChecked == true ? "1" : "0";
            timeG.IsEnabled = data.args[0] == "1";
        }

        private void numL_onClick(object obj)
        {
            //打开资源管理器
            WResSelect wResSelect = new WResSelect(7, data.args[2] != "", -1, data.args[2]);
            wResSelect.Owner = Window.GetWindow(this);
            if (wResSelect.ShowDialog() == true)
            {
                data.args[2] = (wResSelect.SelectItem as string).Replace(Root.RV.WorkPath + @"\resource\", "");
                numL.setText(data.args[2]);
            }
            else
            {
                // A dialog closed without confirming but with isDel set clears the stored path;
                // any other close leaves it unchanged.
                if (wResSelect.isDel)
                {
                    data.args[2] = "";
                    numL.setText(data.args[2]);
                }
            }
        }

        private void dif_onClick(object obj)
        {
            if (nowEvt == null) return;


            // The condition is replaced only when the dialog returns true and gives an item; it is
            // stored as the string from if2s and shown through ToString.
            TIfItemAVG win = new TIfItemAVG(null);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                if (win.item != null)
                {
                    nowEvt.args[1] = DIfItem.if2s(win.item);
                    dif.setText(win.item.ToString());
                }
            }
        }

        private void isSelfPoint_Click(object sender, RoutedEventArgs e)
        {
            if (nowEvt == null) return;
            // The checkbox also enables or disables the coordinate block.
            nowEvt.args[2] = isSelfPoint.IsChecked==true?"1":"0";
            pointBlock.IsEnabled = nowEvt.args[2] == "1";
        }

        private void xS_OnValueChanged(iFNumberBox sender)
        {
            if (nowEvt == null) return;
            // Numbers are stored as text so initSelect can parse them back with int.Parse.
            nowEvt.args[3] = xS.Value + "";
        }

        private void yS_OnValueChanged(iFNumberBox sender)
        {
            if (nowEvt == null) return;
            nowEvt.args[4] = yS.Value + "";
        }

        private void isSelfPic_Click(object sender, RoutedEventArgs e)
        {
            if (nowEvt == null) return;
            nowEvt.args[5] = isSelfPic.IsChecked == true ? "1" : "0";
            picBlock.IsEnabled = nowEvt.args[5] == "1";
        }

        private void no_select_onClick(object obj)
        {
            if (nowEvt == null) return;
            //打开资源管理器
            WResSelect wResSelect = new WResSelect(7, nowEvt.args[6] != "", -1, nowEvt.args[6]);
            wResSelect.Owner = Window.GetWindow(this);
            if (wResSelect.ShowDialog() == true)
            {
                // Same relative-path rule as numL_onClick, here for the unselected image at index
                // 6.
                nowEvt.args[6] = (wResSelect.SelectItem as string).Replace(Root.RV.WorkPath + @"\resource\", "");
                no_select.setText(nowEvt.args[6]);
            }
            else
            {
                if (wResSelect.isDel)
                {
                    nowEvt.args[6] = "";
                    no_select.setText(nowEvt.args[6]);
                }
            }
        }

        private void yes_select_onClick(object obj)
        {
            if (nowEvt == null) return;
            //打开资源管理器
            WResSelect wResSelect = new WResSelect(7, nowEvt.args[7] != "", -1, nowEvt.args[7]);
            wResSelect.Owner = Window.GetWindow(this);
            if (wResSelect.ShowDialog() == true)
            {
                // Index 7 holds the selected image, stored the same way.
                nowEvt.args[7] = (wResSelect.SelectItem as string).Replace(Root.RV.WorkPath + @"\resource\", "");
                yes_select.setText(nowEvt.args[7]);
            }
            else
            {
                if (wResSelect.isDel)
                {
                    nowEvt.args[7] = "";
                    yes_select.setText(nowEvt.args[7]);
                }
            }
        }

        private void isDC_Click(object sender, RoutedEventArgs e)
        {
            if (nowEvt == null) return;
            // Also enables or disables the dynamic-branch box.
            nowEvt.args[8] = isDC.IsChecked == true ? "1" : "0";
            DCBox.IsEnabled = nowEvt.args[8] == "1";
        }

        private void sTime_OnValueChanged(iFNumberBox sender)
        {
            if (nowEvt == null) return;
            nowEvt.args[9] = sTime.Value + "";
        }

        private void difText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowEvt == null) return;
            // Index 10 takes the text exactly as typed.
            nowEvt.args[10] = difText.Text;
        }

        private void br1_Checked(object sender, RoutedEventArgs e)
        {
            if (nowEvt == null) return;
            // Stores "1" when br1 is checked and "2" otherwise.
            nowEvt.args[11] = br1.IsChecked == true ? "1" : "2";
        }
    }
}
