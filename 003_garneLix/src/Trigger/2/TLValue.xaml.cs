/*
 * Edits one trigger event of code 202, which sets a project value, in a dialog whose layout
 * depends on the chosen value's type. The event's args array holds the value id in slot 0. For
 * type 0 and type 1 values, slots 1 to 5 hold the mode and operands; for type 2 values, slot 1
 * holds text. init reads args into the g1, g2 or g3 panel, the radio handlers enable the matching
 * inputs, and okBtn_Click writes the inputs back into args. The game-data operands in slots 3 to 5
 * are filled by a child TLValueData dialog, not by okBtn_Click.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._2
{
    /// <summary>
    /// TLValue.xaml 的交互逻辑
    /// </summary>
    public partial class TLValue : window.WToolsBase
    {
        /// <summary>
        /// The event being edited. On OK it holds the result; on cancel it is set to null.
        /// </summary>
        public Data.DEvent data;
        private Data.DMapBase map;
        /// <summary>
        /// The value currently loaded by init. okBtn_Click refuses to close while it is null.
        /// </summary>
        private Data.DValue v1;

        /// <summary>
        /// Six labels indexed by g2c1.SelectedIndex and args[1]. Any index outside 0 to 5 throws
        /// when shown in g2t1.
        /// </summary>
        private string[] fuc = { "+", "-", "×", "÷", "%", "拼接" };

        /// <summary>
        /// With no event given, a fresh code-202 event starts on the project's first value with all
        /// six other slots at "0". Otherwise it works on data.copy() rather than the passed
        /// instance.
        /// </summary>
        public TLValue(Data.DMapBase map, Data.DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new Data.DEvent(null, false);
                this.data.code = 202;
                this.data.args = new string[] { Root.RV.NowProject.values[0].id + "", "0", "0", "0", "0", "0", "0" };
            }
            else
            {
                this.data = data.copy();
            }
            value.onSelect += Value_onSelect;
            // listType limits which values each picker offers: 0 for the two g1 pickers, 1 for
            // g2l1.
            g1l1.listType = 0;// 只能选直接变量
            g1l2.listType = 0;//  只能选直接变量
            g2l1.listType = 1;// 只能选累加器
        }

        private void Value_onSelect(object obj)
        {
            Data.DValue v = obj as Data.DValue;
            // Choosing another value discards every old operand, since the slot meanings differ by
            // value type.
            data.args = new string[] { v.id + "", "0", "0", "0", "0", "0", "0" };
            // Text values store their text in slot 1, so it starts empty instead of "0" and g3t1
            // opens blank.
            if (v.type == 2) data.args[1] = "";// 文本注入特殊处理
            init();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }
        /// <summary>
        /// Rebuilds the panels from args; it runs on load and after each value change. int.Parse,
        /// decimal.Parse and short.Parse throw on slots that are not numbers. If args[0] finds no
        /// value, args is reset to the project's first value and init runs again.
        /// </summary>
        private void init()
        {
            // 引擎类型
            if (Root.RV.NowProject.gameType == 2)
            {
                g2r4.Visibility = Visibility.Collapsed;
                g2l2.Visibility = Visibility.Collapsed;
            }

            v1 = Root.RF.FindValue(int.Parse(data.args[0]));
            if (v1 != null)
            {
                value.init(v1);
                if (v1.type == 0)//普通变量
                {
                    g2.Visibility = Visibility.Hidden;
                    g3.Visibility = Visibility.Hidden;
                    g1.Visibility = Visibility.Visible;
                    // Example: args {"7","1","3",...} on a type 0 value checks g1r2 and loads
                    // value 3 into g1l1. Mode "0" instead treats slot 2 as an off/on flag.
                    if (data.args[1] == "0")
                    {
                        g1r1.IsChecked = true;
                        if (data.args[2] == "0")
                        {
                            g1off.IsChecked = true;
                        }
                        else if (data.args[2] == "1")
                        {
                            g1on.IsChecked = true;
                        }
                    }
                    else if (data.args[1] == "1")
                    {
                        g1r2.IsChecked = true;
                        g1l1.init(Root.RF.FindValue(int.Parse(data.args[2])));
                    }
                    else if (data.args[1] == "2")
                    {
                        g1r3.IsChecked = true;
                        g1l2.init(Root.RF.FindValue(int.Parse(data.args[2])));
                    }
                }
                else if (v1.type == 1)//变化计算
                {
                    g1.Visibility = Visibility.Hidden;
                    g2.Visibility = Visibility.Visible;
                    g3.Visibility = Visibility.Hidden;
                    // For change values, slot 1 is the operator index into fuc and slot 2 picks
                    // the operand source.
                    int select = int.Parse(data.args[1]);
                    g2c1.SelectedIndex = select;
                    g2t1.Text = fuc[select];
                    // Cleared first so only source "3" leaves a game-data label on the button.
                    g2l2.setText("");
                    if (data.args[2] == "0")
                    {
                        g2r1.IsChecked = true;
                        g2t2.Value = decimal.Parse(data.args[3]);
                    }
                    else if (data.args[2] == "1")
                    {
                        g2r2.IsChecked = true;
                        g2l1.init(Root.RF.FindValue(int.Parse(data.args[3])));
                    }
                    else if (data.args[2] == "2")
                    {
                        // Source "2" keeps two numbers, in slots 3 and 4, from g2t3 and g2t4.
                        g2r3.IsChecked = true;
                        g2t3.Value = decimal.Parse(data.args[3]);
                        g2t4.Value = decimal.Parse(data.args[4]);
                    }
                    else if (data.args[2] == "3")
                    {
                        g2r4.IsChecked = true;
                        // Source "3" keeps three shorts in slots 3 to 5, which are rendered as a
                        // readable label.
                        g2l2.setText(Data.DEvent.makeGameDataText(short.Parse(data.args[3]), 
                            short.Parse(data.args[4]), short.Parse(data.args[5])));
                    }
                }
                else if(v1.type == 2)//文本直接注入
                {
                    g1.Visibility = Visibility.Hidden;
                    g2.Visibility = Visibility.Hidden;
                    g3.Visibility = Visibility.Visible;
                    g3t1.Text = data.args[1];
                }
            }
            else
            {
                //初始化变量选择框
                data.args = new string[] { Root.RV.NowProject.values[0].id + "", "0", "0", "0", "0", "0", "0" };
                init();
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // A null data is how a reader of this field can tell the dialog was cancelled.
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Each failed check returns before DialogResult is set, so the window stays open.
            // Slots written before the check keep their new values.
            if (v1 == null)
            {
                MessageBox.Show(this, Root.RF.T("请先选择变量！"));
                return;
            }
            data.args[0] = v1.id + "";
            if (v1.type == 0)
            {
                if (g1r1.IsChecked == true)
                {
                    data.args[1] = "0";
                }
                else if (g1r2.IsChecked == true)
                {
                    data.args[1] = "1";
                }
                else if (g1r3.IsChecked == true)
                {
                    data.args[1] = "2";
                }

                // Branches on the slot just written, so an unchecked radio group keeps the
                // previous mode.
                if (data.args[1] == "0")
                {
                    if (g1on.IsChecked == true)
                    {
                        data.args[2] = "1";
                    }
                    else {
                        data.args[2] = "0";
                    }
                }
                else if (data.args[1] == "1")
                {
                    Data.DValue v = g1l1.tag as Data.DValue;
                    if (v == null)
                    {
                        MessageBox.Show(this, Root.RF.T("请先选择变量！"));
                        return;
                    }
                    data.args[2] = v.id + "";
                }
                else if (data.args[1] == "2")
                {
                    Data.DValue v = g1l2.tag as Data.DValue;
                    if (v == null)
                    {
                        MessageBox.Show(this, Root.RF.T("请先选择变量！"));
                        return;
                    }
                    data.args[2] = v.id + "";
                }
            }
            else if (v1.type == 1)
            {
                // SelectedIndex becomes the stored operator; slot 1 must match a fuc entry when
                // init reads it back.
                data.args[1] = g2c1.SelectedIndex + "";
                if (data.args[1] == "5") data.args[1] = "0";

                if (g2r1.IsChecked == true)
                {
                    data.args[2] = "0";
                    // decimal to string uses the current culture, the same one decimal.Parse uses
                    // in init.
                    data.args[3] = g2t2.Value + "";
                }
                else if (g2r2.IsChecked == true)
                {
                    data.args[2] = "1";
                    Data.DValue v = g2l1.tag as Data.DValue;
                    if (v == null)
                    {
                        MessageBox.Show(this, Root.RF.T("请先选择变量！"));
                        return;
                    }
                    data.args[3] = v.id + "";
                }
                else if (g2r3.IsChecked == true)
                {
                    data.args[2] = "2";
                    data.args[3] = g2t3.Value + "";
                    data.args[4] = g2t4.Value + "";
                }
                else if (g2r4.IsChecked == true)
                {
                    // Slots 3 to 5 are already set by g2l2_onClick, so only the source kind is
                    // written here.
                    data.args[2] = "3";
                }
            }
            else if(v1.type == 2)
            {
                data.args[1] = g3t1.Text;
            }
            DialogResult = true;
        }

        /// <summary>
        /// Each Checked handler enables only the input that belongs to its radio button, so one
        /// source is editable at a time.
        /// </summary>
        private void g1r1_Checked(object sender, RoutedEventArgs e)
        {
            g1s1.IsEnabled = true;
            g1l1.IsEnabled = false;
            g1l2.IsEnabled = false;
        }

        private void g1r2_Checked(object sender, RoutedEventArgs e)
        {
            g1s1.IsEnabled = false;
            g1l1.IsEnabled = true;
            g1l2.IsEnabled = false;
        }

        private void g1r3_Checked(object sender, RoutedEventArgs e)
        {
            g1s1.IsEnabled = false;
            g1l1.IsEnabled = false;
            g1l2.IsEnabled = true;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Assumes a selection exists; an index of -1 would fall outside fuc.
            g2t1.Text = fuc[g2c1.SelectedIndex];
        }

        private void g2r1_Checked(object sender, RoutedEventArgs e)
        {
            g2t2.IsEnabled = true;
            g2l1.IsEnabled = false;
            g2s1.IsEnabled = false;
            g2l2.IsEnabled = false;
        }

        private void g2r2_Checked(object sender, RoutedEventArgs e)
        {
            g2t2.IsEnabled = false;
            g2l1.IsEnabled = true;
            g2s1.IsEnabled = false;
            g2l2.IsEnabled = false;
        }

        private void g2r3_Checked(object sender, RoutedEventArgs e)
        {
            g2t2.IsEnabled = false;
            g2l1.IsEnabled = false;
            g2s1.IsEnabled = true;
            g2l2.IsEnabled = false;
        }

        private void g2r4_Checked(object sender, RoutedEventArgs e)
        {
            g2t2.IsEnabled = false;
            g2l1.IsEnabled = false;
            g2s1.IsEnabled = false;
            g2l2.IsEnabled = true;
        }

        //游戏数据
        private void g2l2_onClick(object obj)
        {
            // Opens the picker on the current slots 3 to 5, which are "0" for a new event, and
            // writes them back only when it returns true.
            TLValueData dialog = new TLValueData(map, short.Parse(data.args[3]), short.Parse(data.args[4]), short.Parse(data.args[5]));
            dialog.Owner = this;
            var r = dialog.ShowDialog();
            if (r == true)
            {
                data.args[3] = dialog.type + "";
                data.args[4] = dialog.select1 + "";
                data.args[5] = dialog.select2 + "";
                g2l2.setText(Data.DEvent.makeGameDataText(dialog.type, dialog.select1, dialog.select2));
            }
        }

        /// <summary>
        /// Builds a label from a kind and two numbers. Kinds 0 to 2 look up s1 in the current
        /// settings and fall back when nothing matches. Kind 3 indexes a ten-entry table with s1,
        /// so s1 must be 0 to 9. Kind 4 joins a part chosen by s1, with -10 and -20 handled apart,
        /// and a part chosen by s2 from 0 to 2. Kind 5 picks by s1 from 0 to 3, and other kinds
        /// reach the final return.
        /// </summary>
        private string makeGameDataText(short type, short s1, short s2)
        {
            string text = "";
            if (type == 0)
            {
                Data.DSetItem item = Root.RV.NowSetting.FindItemId(s1);
                if (item != null)
                {
                    return item.name + Root.RF.T("");
                }
                else
                {
                    return Root.RF.T("");
                }
            }
            else if (type == 1)
            {
                Data.DSetArms arms = Root.RV.NowSetting.FindArmsId(s1);
                if (arms != null)
                {
                    return arms.name + Root.RF.T("");
                }
                else
                {
                    return Root.RF.T("");
                }
            }
            else if (type == 2)
            {
                Data.DSetArmor armor = Root.RV.NowSetting.FindArmorId(s1);
                if (armor != null)
                {
                    return armor.name + Root.RF.T("");
                }
                else
                {
                    return Root.RF.T("");
                }
            }
            else if (type == 3)
            {
                string[] names = new string[] { Root.RF.T(""), Root.RF.T(""), "", "", Root.RF.T(""), Root.RF.T(""),
                    Root.RF.T(""), Root.RF.T(""), Root.RF.T(""), Root.RF.T("") };
                return Root.RF.T("") + names[s1];
            }
            else if (type == 4)
            {
                if (s1 == -10)
                {
                    text += Root.RF.T("");
                }
                else if (s1 == -20)
                {
                    text += Root.RF.T("");
                }
                else
                {
                    // Any other s1 is appended as a number after its translated prefix.
                    text = text + Root.RF.T("") + s1.ToString("");
                }
                text += "";
                if (s2 == 0)
                {
                    text = text + "" + Root.RF.T("");
                }
                else if (s2 == 1)
                {
                    text = text + "" + Root.RF.T("");
                }
                else if (s2 == 2)
                {
                    text += Root.RF.T("");
                }
            }
            else if (type == 5)
            {
                // s1 values outside 0 to 3 fall through to the final return.
                if (s1 == 0) return Root.RF.T("") + "";
                if (s1 == 1) return Root.RF.T("");
                if (s1 == 2) return Root.RF.T("");
                if (s1 == 3) return Root.RF.T("");
            }
            return text;
        }
    }
}
