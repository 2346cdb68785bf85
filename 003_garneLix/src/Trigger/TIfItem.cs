/*
 * Implements a modal editor for one trigger condition record (Data.DIfItem), organised as four
 * tabs: a value comparison, an enemy check, an actor check and a set of general checks. The
 * constructor builds a working record, either a fresh default or the result of RP.Copy on the item
 * passed in. Window_Loaded fills every list and then copies that record into the controls of the
 * tab chosen by data.type. okBtu_Click reads the controls back into the same record and exposes it
 * through the public item field. The caller reads DialogResult and item together: OK gives true
 * and a record, delete gives true and null, cancel gives false and null.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Root;

namespace GarneLix.Trigger
{
    public partial class TIfItem : window.WToolsBase
    {
        /// <summary>
        /// Map whose enemy list fills the enemy combo box in init.
        /// </summary>
        Data.DMapBase map;
        /// <summary>
        /// Result read by the caller after the dialog closes; it is assigned only by the OK, cancel
        /// and delete handlers.
        /// </summary>
        public Data.DIfItem item;
        /// <summary>
        /// Working record that all edits go into, so the record passed to the constructor is not
        /// written to by this window.
        /// </summary>
        private Data.DIfItem data;
        /// <summary>
        /// Value currently chosen as the first operand; its type (0, 1 or 2) picks the comparison
        /// list and the input panel shown for the second operand.
        /// </summary>
        Data.DValue v1;
        /// <summary>
        /// Six comparison labels; the index selected in vFuc is stored as data.fuc, so their order
        /// fixes the meaning of the saved number.
        /// </summary>
        private string[] cList1 =
        {
            RF.T(112549),//等于Equals
            RF.T(112569),//大于Greater
            RF.T(112589),//小于Less
            RF.T(112609),//大于等于Greater or Equals
            RF.T(112629),//小于等于Less or Equals
            RF.T(112649)//不等于Not Equals
        };
        /// <summary>
        /// Short list of two comparisons, offered when the first value is not of type 1.
        /// </summary>
        private string[] cList2 =
        {
            RF.T(112549),//等于Equals
            RF.T(112569)};

        /// <summary>
        /// For a null item, builds a default value comparison and hides the delete button, because
        /// there is no existing condition to remove.
        /// </summary>
        public TIfItem(Data.DIfItem item,Data.DMapBase map)
        {
            this.map = map;

            InitializeComponent();
            if (item == null)
            {
                data = new Data.DIfItem();
                data.type = 0;
                // Default operands are the first value of the current project, so this path needs
                // that value list to be non-empty; an empty list makes the index access throw.
                data.num1Index = Root.RV.NowProject.values[0].id;
                data.type2 = 0;
                // RV.TIME_SWITCH_EMPTY is the default second constant; updateValuePlane treats it
                // as the "off" switch state or as an empty string, depending on the value type.
                data.num2 = RV.TIME_SWITCH_EMPTY;
                data.num2Index = Root.RV.NowProject.values[0].id;
                v1 = RF.FindValue(data.num1Index);
                delBtu.Visibility = Visibility.Hidden;
            }
            else
            {
                // Editing an existing condition works on the object returned by RP.Copy; item
                // stays unassigned until a button handler sets it.
                data = RP.Copy(item);
                v1 = RF.FindValue(data.num1Index);
            }
            // The first-operand picker reports a new choice through this event, which reshapes the
            // value tab.
            logic1.onSelect += Logic1_onSelect;
        }
        /// <summary>
        /// 为了动态切换功能面板
        /// </summary>
        /// <param name="obj"></param>
        private void Logic1_onSelect(object obj)
        {
            // A new first operand resets the second side: the compare-to-constant radio is
            // checked, the second picker is limited to values of the same type, and its previous
            // choice is cleared.
            v1 = (Data.DValue)obj;
            vtype1.IsChecked = true;
            //动态修正第2个物体
            logic2.listType = v1.type;
            // Clearing the tag forces a fresh pick, because okBtu_Click refuses to save a
            // value-to-value comparison while logic2.tag is null.
            logic2.tag = null;
            logic2.text.Text = "";
            // Rebuilding the list sets vFuc back to index 0, so a comparison picked for the
            // earlier operand is lost.
            updateCombox();
            updateValuePlane();
            // Setting IsChecked from code does not raise the WPF Click event, so the handler is
            // called directly to enable the constant inputs and disable the second picker.
            vtype1_Click(null, null);
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The lists are filled here rather than in the constructor, so every control exists
            // and the working record is ready before values are written into them.
            init();
        }
        private void init()
        {
            //初始化每个列表
            map.EnemyForCtrl(enemy);
            // Each tab's lists are filled first and set to their first entry, so a tab the record
            // does not use still opens with a valid selection.
            RF.DirForCtlr(edir);
            RV.NowSetting.stateForCtlr(estate);
            enemy.SelectedIndex = 0;
            edir.SelectedIndex = 0;
            estate.SelectedIndex = 0;

            RV.NowSetting.actorForCtlr(aactor);
            RV.NowSetting.skillForCtlr(askill);
            RV.NowSetting.ArmsForCtrl(aarms);
            RV.NowSetting.ArmorForCtlr(aaroms);
            RF.DirForCtlr(adir);
            RV.NowSetting.stateForCtlr(astate);
            aactor.SelectedIndex = 0;
            askill.SelectedIndex = 0;
            aarms.SelectedIndex = 0;
            aaroms.SelectedIndex = 0;
            adir.SelectedIndex = 0;
            astate.SelectedIndex = 0;

            RV.NowSetting.itemForCtrl(oitem);
            RV.NowSetting.ArmsForCtrl(oarm);
            RV.NowSetting.ArmorForCtlr(oaromr);
            oitem.SelectedIndex = 0;
            oarm.SelectedIndex = 0;
            oaromr.SelectedIndex = 0;
            omouseButton.SelectedIndex = 0;
            okeybutton.SelectedIndex = 0;

            // The first option of each of the three option tabs is pre-checked as its default; the
            // restore code below then checks the option stored in the record.
            er1.IsChecked = true;
            ar1.IsChecked = true;
            or1.IsChecked = true;
            // The key button's tag starts as the integer 0 because okBtu_Click unboxes it with an
            // int cast.
            okey.Tag = 0;

            // data.type is the tab index: 0 for a value comparison, 1 for an enemy, 2 for an actor
            // and 3 for the general checks.
            tabControl.SelectedIndex = data.type;

            if (data == null)
            {
                g1.IsEnabled = false;
                g2.IsEnabled = false;
            }
            else
            {
                // The meaning of num1Index, num2Index, num2, type2 and fuc changes with type and
                // fuc; each branch below reads back exactly the fields okBtu_Click writes for that
                // case.
                if (data.type == 0)//物体的设置
                {
                    // updateCombox resets vFuc to 0, so the stored comparison index must be
                    // applied after it and not before.
                    updateCombox();
                    logic1.init(RF.FindValue(data.num1Index));
                    vFuc.SelectedIndex = data.fuc;
                    // type2 is 0 when comparing against a constant and 1 when comparing against a
                    // second value.
                    vtype1.IsChecked = data.type2 == 0;
                    vtype2.IsChecked = data.type2 == 1;
                    updateValuePlane();
                    // The enabling below repeats what vtype1_Click and vtype2_Click do, because
                    // checking the radios from code does not raise Click.
                    if (data.type2 == 0)
                    {
                        vtype1.IsChecked = true;
                        logic2.IsEnabled = false;
                        vSw.IsEnabled = true;
                        vNum.IsEnabled = true;
                        vstr.IsEnabled = true;
                    }
                    else if (data.type2 == 1)
                    {
                        vtype2.IsChecked = true;
                        logic2.IsEnabled = true;
                        vSw.IsEnabled = false;
                        vNum.IsEnabled = false;
                        vstr.IsEnabled = false;
                    }
                }
                else if (data.type == 1)//敌人
                {
                    // num1Index holds the enemy id. The restore helper takes a short, so ids are
                    // cast down here.
                    RV.NowSetting.setForCtrl(enemy, (short)data.num1Index);
                    if (data.fuc == 0)//出现
                    {
                        er1.IsChecked = true;
                        edir.SelectedIndex = data.num2Index;
                    }
                    else if (data.fuc == 1)//hp
                    {
                        er2.IsChecked = true;
                        // For the enemy HP check, num2Index holds the amount and type2 holds the
                        // comparison index; the actor HP check below uses num1Index and num2Index
                        // for the same two fields.
                        ehp1.Value = data.num2Index;
                        ehp2.SelectedIndex = data.type2;
                    }
                    else if (data.fuc == 2)//state
                    {
                        er3.IsChecked = true;
                        RV.NowSetting.setForCtrl(estate, (short)data.num2Index);
                    }
                    else if (data.fuc == 3)//去掉当前敌人
                    {
                        er4.IsChecked = true;
                    }
                }
                else if (data.type == 2)//角色
                {
                    if (data.fuc == 0)//换人
                    {
                        ar1.IsChecked = true;
                        RV.NowSetting.setForCtrl(aactor, (short)data.num1Index);
                    }
                    else if (data.fuc == 1)//改名
                    {
                        ar2.IsChecked = true;
                        aname.Text = data.num2;
                    }
                    else if (data.fuc == 2)//技能
                    {
                        ar3.IsChecked = true;
                        RV.NowSetting.setForCtrl(askill, (short)data.num1Index);
                    }
                    else if (data.fuc == 3)//装备
                    {
                        ar4.IsChecked = true;
                        RV.NowSetting.setForCtrl(aarms, (short)data.num1Index);
                    }
                    else if (data.fuc == 4)
                    {
                        ar5.IsChecked = true;
                        RV.NowSetting.setForCtrl(aaroms, (short)data.num1Index);
                    }
                    else if (data.fuc == 5)
                    {
                        ar6.IsChecked = true;
                        // Actor direction is stored as a plain list index in num1Index, not as an
                        // id.
                        adir.SelectedIndex = data.num1Index;
                    }
                    else if (data.fuc == 6)
                    {
                        ar7.IsChecked = true;
                        // Actor HP: num1Index is the amount and num2Index is the comparison index
                        // in ahp2.
                        ahp1.Value = data.num1Index;
                        ahp2.SelectedIndex = data.num2Index;
                    }
                    else if (data.fuc == 7)
                    {
                        ar8.IsChecked = true;
                        RV.NowSetting.setForCtrl(astate, (short)data.num1Index);
                    }
                    else if (data.fuc == 8)
                    {
                        ar9.IsChecked = true;
                    }
                }
                else if (data.type == 3)//整体功能
                {
                    if (data.fuc == 0)//金钱
                    {
                        or1.IsChecked = true;
                        omoney1.Value = data.num1Index;
                        omoney2.SelectedIndex = data.num2Index;
                    }
                    else if (data.fuc == 1)
                    {
                        or2.IsChecked = true;
                        RV.NowSetting.setForCtrl(oitem, (short)data.num1Index);
                    }
                    else if (data.fuc == 2)
                    {
                        or3.IsChecked = true;
                        RV.NowSetting.setForCtrl(oarm, (short)data.num1Index);
                    }
                    else if (data.fuc == 3)
                    {
                        or4.IsChecked = true;
                        RV.NowSetting.setForCtrl(oaromr, (short)data.num1Index);
                    }
                    else if (data.fuc == 4)
                    {
                        or5.IsChecked = true;
                        // The key check keeps the key code in num1Index. The button shows a
                        // translated label followed by the code, and its Tag keeps the raw number
                        // for saving.
                        okey.Content = RF.T(112669) + data.num1Index.ToString();
                        okey.Tag = data.num1Index;
                        okeybutton.SelectedIndex = data.num2Index;
                    }
                    else if (data.fuc == 5)
                    {
                        or6.IsChecked = true;
                        //鼠标
                        omouse.Content = data.num2;
                        omouseButton.SelectedIndex = data.num2Index;
                    }
                    else if (data.fuc == 6)
                    {
                        or7.IsChecked = true;
                        oplane.SelectedIndex = data.num1Index;
                    }
                    else if (data.fuc == 7)
                    {
                        or8.IsChecked = true;
                        oscript.Text = data.num2;
                    }
                    else if (data.fuc == 8)
                    {
                        or9.IsChecked = true;
                        sw.SelectedIndex = data.num1Index;
                    }
                }
            }
        }

        /// <summary>
        /// 根据第一个参数的不同导致功能列表的不同
        /// </summary>
        private void updateCombox()
        {
            vFuc.Items.Clear();
            // A missing or type 1 value gets all six comparisons; types 0 and 2 get the two-entry
            // list.
            if (v1 == null || v1.type == 1)
            {
                for (int i = 0; i < cList1.Length; i++)
                {
                    var a = new ComboBoxItem();
                    a.Content = cList1[i];
                    vFuc.Items.Add(a);
                }
            }
            else
            {
                // The loop count comes from cList2, so only two entries are added.
                for (int i = 0; i < cList2.Length; i++)
                {
                    var a = new ComboBoxItem();
                    a.Content = cList1[i];
                    vFuc.Items.Add(a);
                }
            }
            // Choosing index 0 keeps vFuc from ever being left with no selection after the
            // rebuild.
            vFuc.SelectedIndex = 0;
        }
        /// <summary>
        /// 根据物体切换面板
        /// </summary>
        private void updateValuePlane()
        {
            // Exactly one of the three input panels is made visible: switch, number or text.
            if (v1 == null)
            {
                vSw.Visibility = Visibility.Visible;
                vNum.Visibility = Visibility.Hidden;
                vstr.Visibility = Visibility.Hidden;
            }
            else if (v1.type == 0)
            {
                vSw.Visibility = Visibility.Visible;
                vNum.Visibility = Visibility.Hidden;
                vstr.Visibility = Visibility.Hidden;
                // For a switch value, num2 must be one of the two switch constants; any other
                // leftover text, such as a number from an earlier value type, becomes TIME_SWITCH.
                // For example, a leftover "5" is shown as the first switch option.
                if (data.num2 != RV.TIME_SWITCH && data.num2 != RV.TIME_SWITCH_EMPTY)
                {
                    data.num2 = RV.TIME_SWITCH;
                }
                vsw1.IsChecked = data.num2 == RV.TIME_SWITCH;
                vsw2.IsChecked = data.num2 == RV.TIME_SWITCH_EMPTY;
            }
            else if (v1.type == 1)
            {
                vSw.Visibility = Visibility.Hidden;
                vNum.Visibility = Visibility.Visible;
                vstr.Visibility = Visibility.Hidden;
                decimal n;
                // If num2 does not parse as a decimal (for example a switch constant), the number
                // box keeps its current value.
                if (decimal.TryParse(data.num2, out n))
                {
                    vNum.Value = n;
                }
            }
            else if (v1.type == 2)
            {
                vSw.Visibility = Visibility.Hidden;
                vNum.Visibility = Visibility.Hidden;
                vstr.Visibility = Visibility.Visible;
                // The empty-switch constant is shown as an empty text box, so it never appears as
                // literal text.
                if (data.num2 == RV.TIME_SWITCH_EMPTY)
                {
                    vstr.Text = "";
                }
                else
                {
                    vstr.Text = data.num2;
                }
            }
        }
        private void okBtu_Click(object sender, RoutedEventArgs e)
        {
            // The selected tab decides which fields of the record are rewritten; fields used by
            // the other tabs keep whatever they held before.
            data.type = tabControl.SelectedIndex;

            if (data.type == 0)
            {
                data.type2 = vtype2.IsChecked == true ? 1 : 0;
                // Returning without a DialogResult leaves the dialog open so the user can pick the
                // missing value after the message.
                if (logic1.tag == null)
                {
                    MessageBox.Show(this, RF.T(112689));
                    return;
                }
                // A second value is required only in value-to-value mode (type2 == 1).
                if (data.type2 == 1 && logic2.tag == null)
                {
                    MessageBox.Show(this, RF.T(112689));
                    return;
                }
                // The first operand is read from the picker's tag, which must be a DValue, not
                // from v1.
                data.num1Index = (logic1.tag as Data.DValue).id;
                data.fuc = vFuc.SelectedIndex;
                if (data.type2 == 1)
                {
                    // When comparing two values, num2 is reset to the empty-switch constant so
                    // that no stale constant stays stored.
                    data.num2Index = (logic2.tag as Data.DValue).id;
                    data.num2 = RV.TIME_SWITCH_EMPTY;
                }
                else if (data.type2 == 0)
                {
                    // The constant is converted to text according to the first value's type: the
                    // switch constant for switches, decimal text for numbers and raw text for
                    // strings.
                    if (v1.type == 0)
                    {
                        data.num2 = vsw1.IsChecked.Value ? RV.TIME_SWITCH : RV.TIME_SWITCH_EMPTY;
                    }
                    else if (v1.type == 1)
                    {
                        data.num2 = vNum.Value.ToString();
                    }
                    else if (v1.type == 2)
                    {
                        data.num2 = vstr.Text;
                    }

                }
            }
            else if (data.type == 1)
            {
                // The enemy id is saved for every enemy option, including the "remove current
                // enemy" option that has no other fields.
                data.num1Index = RV.NowSetting.selelctForCtrl(enemy);
                if (er1.IsChecked == true)
                {
                    data.fuc = 0;
                    data.num2Index = edir.SelectedIndex;
                }
                else if (er2.IsChecked == true)
                {
                    data.fuc = 1;
                    // The HP amount from the number control is truncated by the int cast, so 12.7
                    // is saved as 12.
                    data.num2Index = (int)ehp1.Value;
                    data.type2 = ehp2.SelectedIndex;
                }
                else if (er3.IsChecked == true)
                {
                    data.fuc = 2;
                    data.num2Index = RV.NowSetting.selelctForCtrl(estate);
                }
                else if (er4.IsChecked == true)
                {
                    data.fuc = 3;
                }
            }
            else if (data.type == 2)
            {
                if (ar1.IsChecked == true)
                {
                    data.fuc = 0;
                    data.num1Index = RV.NowSetting.selelctForCtrl(aactor);
                }
                else if (ar2.IsChecked == true)
                {
                    data.fuc = 1;
                    // Renaming stores only the new text in num2 and leaves num1Index as it was.
                    data.num2 = aname.Text;
                }
                else if (ar3.IsChecked == true)
                {
                    data.fuc = 2;
                    data.num1Index = RV.NowSetting.selelctForCtrl(askill);
                }
                else if (ar4.IsChecked == true)
                {
                    data.fuc = 3;
                    data.num1Index = RV.NowSetting.selelctForCtrl(aarms);
                }
                else if (ar5.IsChecked == true)
                {
                    data.fuc = 4;
                    data.num1Index = RV.NowSetting.selelctForCtrl(aaroms);
                }
                else if (ar6.IsChecked == true)
                {
                    data.fuc = 5;
                    data.num1Index = adir.SelectedIndex;
                }
                else if (ar7.IsChecked == true)
                {
                    data.fuc = 6;
                    // Same layout as the restore in init: the amount goes in num1Index and the
                    // comparison in num2Index.
                    data.num1Index = (int)ahp1.Value;
                    data.num2Index = ahp2.SelectedIndex;
                }
                else if (ar8.IsChecked == true)
                {
                    data.fuc = 7;
                    data.num1Index = RV.NowSetting.selelctForCtrl(astate);
                }
                else if (ar9.IsChecked == true)
                {
                    data.fuc = 8;
                }
            }
            else if (data.type == 3)
            {
                if (or1.IsChecked == true)
                {
                    data.fuc = 0;
                    data.num1Index = (int)omoney1.Value;
                    data.num2Index = omoney2.SelectedIndex;
                }
                else if (or2.IsChecked == true)
                {
                    data.fuc = 1;
                    data.num1Index = RV.NowSetting.selelctForCtrl(oitem);
                }
                else if (or3.IsChecked == true)
                {
                    data.fuc = 2;
                    data.num1Index = RV.NowSetting.selelctForCtrl(oarm);
                }
                else if (or4.IsChecked == true)
                {
                    data.fuc = 3;
                    data.num1Index = RV.NowSetting.selelctForCtrl(oaromr);
                }
                else if (or5.IsChecked == true)
                {
                    data.fuc = 4;
                    // The unboxing cast needs an int in Tag, which init and okey_Click set up.
                    data.num1Index = (int)okey.Tag;
                    data.num2Index = okeybutton.SelectedIndex;
                }
                else if (or6.IsChecked == true)
                {
                    data.fuc = 5;
                    // The button content is saved as is, so it must be the string written by
                    // omouse_Click or restored from num2.
                    data.num2 = (string)omouse.Content;
                    data.num2Index = omouseButton.SelectedIndex;
                }
                else if (or7.IsChecked == true)
                {
                    data.fuc = 6;
                    data.num1Index = oplane.SelectedIndex;
                }
                else if (or8.IsChecked == true)
                {
                    data.fuc = 7;
                    data.num2 = oscript.Text;
                }
                else if (or9.IsChecked == true)
                {
                    data.fuc = 8;
                    data.num1Index = sw.SelectedIndex;
                }
            }
            // Only now is the working record exposed to the caller, and closing with true signals
            // a save.
            item = data;
            this.DialogResult = true;
        }
        private void cancelBtu_Click(object sender, RoutedEventArgs e)
        {
            // Cancel returns false with no record, so the caller keeps its original condition.
            this.item = null;
            this.DialogResult = false;
        }

        private void vtype1_Click(object sender, RoutedEventArgs e)
        {
            // Runs only when the radio ends up checked, and enables the constant inputs while
            // disabling the second value picker.
            if (vtype1.IsChecked.Value)
            {
                logic2.IsEnabled = false;
                vSw.IsEnabled = true;
                vNum.IsEnabled = true;
                vstr.IsEnabled = true;
            }
        }

        private void vtype2_Click(object sender, RoutedEventArgs e)
        {
            if (vtype2.IsChecked.Value)
            {
                logic2.IsEnabled = true;
                vSw.IsEnabled = false;
                vNum.IsEnabled = false;
                vstr.IsEnabled = false;
            }
        }

        private void delBtu_Click(object sender, RoutedEventArgs e)
        {
            //删除
            this.item = null;
            // Delete also closes with true but with a null item; only the pair of DialogResult and
            // item tells it apart from OK.
            this.DialogResult = true;
        }



        private void er_Checked(object sender, RoutedEventArgs e)
        {
            edir.IsEnabled = false;
            ehp1.IsEnabled = false;
            ehp2.IsEnabled = false;
            estate.IsEnabled = false;
            // All enemy inputs are disabled first and then only those for the checked option are
            // enabled; the fourth option has no inputs, so all stay off.
            if (sender == er1)
            {
                edir.IsEnabled = true;
            }
            else if (sender == er2)
            {
                ehp1.IsEnabled = true;
                ehp2.IsEnabled = true;
            }
            else if (sender == er3)
            {
                estate.IsEnabled = true;
            }
        }

        private void ar_Checked(object sender, RoutedEventArgs e)
        {
            aactor.IsEnabled = false;
            aname.IsEnabled = false;
            askill.IsEnabled = false;
            aarms.IsEnabled = false;
            aaroms.IsEnabled = false;
            adir.IsEnabled = false;
            ahp1.IsEnabled = false;
            ahp2.IsEnabled = false;
            astate.IsEnabled = false;
            // The ninth actor option has no inputs of its own, so everything stays disabled for
            // it.
            if (sender == ar1)
                aactor.IsEnabled = true;
            else if (sender == ar2)
                aname.IsEnabled = true;
            else if (sender == ar3)
                askill.IsEnabled = true;
            else if (sender == ar4)
                aarms.IsEnabled = true;
            else if (sender == ar5)
                aaroms.IsEnabled = true;
            else if (sender == ar6)
                adir.IsEnabled = true;
            else if (sender == ar7)
            {
                ahp1.IsEnabled = true;
                ahp2.IsEnabled = true;
            }
            else if (sender == ar8)
                astate.IsEnabled = true;
        }

        private void or_Checked(object sender, RoutedEventArgs e)
        {
            omoney1.IsEnabled = false;
            omoney2.IsEnabled = false;
            oitem.IsEnabled = false;
            oarm.IsEnabled = false;
            oaromr.IsEnabled = false;
            okey.IsEnabled = false;
            omouse.IsEnabled = false;
            oplane.IsEnabled = false;
            oscript.IsEnabled = false;
            // Options with no matching branch leave every listed input disabled.
            if (sender == or1)
            {
                omoney1.IsEnabled = true;
                omoney2.IsEnabled = true;
            }
            else if (sender == or2)
                oitem.IsEnabled = true;
            else if (sender == or3)
                oarm.IsEnabled = true;
            else if (sender == or4)
                oaromr.IsEnabled = true;
            else if (sender == or5)
                okey.IsEnabled = true;
            else if (sender == or6)
                omouse.IsEnabled = true;
            else if (sender == or7)
                oplane.IsEnabled = true;
            else if (sender == or8)
                oscript.IsEnabled = true;
        }

        private void okey_Click(object sender, RoutedEventArgs e)
        {
            // The key capture dialog's code replaces both the label and the int Tag that
            // okBtu_Click reads.
            var a = new TKey();
            a.Owner = this;
            // A cancelled capture leaves the previous key untouched.
            if (a.ShowDialog() == true)
            {
                okey.Content = RF.T(112669) + a.code.ToString();
                okey.Tag = a.code;
            }
        }

        private void omouse_Click(object sender, RoutedEventArgs e)
        {
            // The current area text is passed in so the size dialog can start from it.
            var a = new TSize((string)omouse.Content);
            a.Owner = this;
            if (a.ShowDialog() == true)
            {
                // The area is rebuilt as comma-separated text; for example x=10, y=20, width=64,
                // height=32 gives "10,20,64,32", which OK saves into num2.
                omouse.Content = a.x + "," + a.y + "," + a.width + "," + a.height;
            }
        }
    }
}
