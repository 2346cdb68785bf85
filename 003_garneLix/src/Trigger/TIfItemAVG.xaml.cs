/*
 * Dialog that builds or edits one trigger condition (a DIfItem) and hands it back to the caller
 * through the public item field. The constructor creates a working copy in data: either defaults
 * taken from the project's first value, or the result of RP.Copy on the passed item. On Loaded,
 * init copies that state into the controls. The tabs pick the condition kind: kind 0 compares a
 * chosen value against a constant or a second value, and kind 3 records a key, a mouse region, a
 * plane, a script or a switch index. okBtu_Click writes the controls back into data before
 * closing.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.window;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.Trigger
{
    /// <summary>
    /// TIfItemAVG.xaml 的交互逻辑
    /// </summary>
    public partial class TIfItemAVG : WToolsBase
    {
        /// <summary>
        /// Working copy that every handler reads and writes; it is published to item only when OK
        /// is pressed.
        /// </summary>
        DIfItem data;
        /// <summary>
        /// Value picked as the left side of a kind 0 comparison; its type decides the operator list
        /// and the editor shown for the constant.
        /// </summary>
        DValue v1;

        /// <summary>
        /// Dialog result: data after OK, null after Cancel or Delete. Both OK and Delete set
        /// DialogResult to true, so a caller that sees true with item null knows the condition was
        /// deleted.
        /// </summary>
        public DIfItem item;
        /// <summary>
        /// Operator labels offered when v1 is null or of type 1.
        /// </summary>
        string[] cList1 = new string[] { RF.T("位置"), RF.T("角度"), RF.T("大小"), RF.T("方向"), RF.T("明暗"), RF.T("颜色") };
        /// <summary>
        /// Shorter operator list for value types other than 1.
        /// </summary>
        string[] cList2 = new string[] { RF.T("位置"), RF.T("角度") };
        public TIfItemAVG(DIfItem item)
        {
            InitializeComponent();
            // A null item means a new condition: it starts as kind 0 in constant mode, and both
            // value slots point at the project's first value. This needs at least one project
            // value, because values[0] is read directly.
            if (item == null)
            {
                data = new DIfItem();
                data.type = 0;
                data.num1Index = RV.NowProject.values[0].id;
                data.type2 = 0;
                // "1" is the placeholder constant; updateValuePlane shows it as an empty text box
                // for string values.
                data.num2 = "1";

                data.num2Index = RV.NowProject.values[0].id;

                v1 = RF.FindValue(data.num1Index);
                // A new condition has nothing to delete.
                delBtu.Visibility = Visibility.Hidden;
            }
            else
            {
                data = RP.Copy(item);
                v1 = RF.FindValue(data.num1Index);
            }

            logic1.onSelect += Logic1_onSelect;
        }

        /// <summary>
        /// Runs when a value is picked for the left side. It forces constant mode and limits logic2
        /// to values of the same type. It also clears any earlier second value, then rebuilds the
        /// operator list (the selection goes back to 0) and the constant editor.
        /// </summary>
        private void Logic1_onSelect(object obj)
        {
            v1 = (DValue)obj;
            vtype1.IsChecked = true;
            vtype1_Click(null, null);
            logic2.listType = v1.type;
            logic2.tag = null;
            logic2.text.Text = "";
            updateCombox();
            updateValuePlane();
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }

        /// <summary>
        /// Combo defaults and okey.Tag = 0 are set first, so a kind 3 condition that never chose a
        /// key still holds an int for the (int) cast in okBtu_Click.
        /// </summary>
        void init()
        {
            omouseButton.SelectedIndex = 0;
            okeybutton.SelectedIndex = 0;
            okey.Tag = 0;
            tabControl.SelectedIndex = data.type;
            if (data == null)
            {
                g1.IsEnabled = false;
                g2.IsEnabled = false;
            }
            else if (data.type == 0)
            {
                // Must come before vFuc.SelectedIndex is restored, because updateCombox resets the
                // selection to 0.
                updateCombox();

                logic1.init(RF.FindValue(data.num1Index));

                vFuc.SelectedIndex = data.fuc;

                vtype1.IsChecked = data.type2 == 0;
                vtype2.IsChecked = data.type2 == 1;
                updateValuePlane();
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
            else if (data.type == 3)
            {
                if (data.fuc == 4)
                {
                    or5.IsChecked = true;
                    okey.Content = RF.T("按键") + data.num1Index;
                    okey.Tag = data.num1Index;
                    okeybutton.SelectedIndex = data.num2Index;
                }
                else if (data.fuc == 5)
                {
                    or6.IsChecked = true;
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

        /// <summary>
        /// Refills vFuc for the current v1. With no value or a type 1 value, all six labels are
        /// listed; otherwise the first two are listed, taken from cList1 by index. The selection
        /// always ends at 0.
        /// </summary>
        void updateCombox()
        {
            vFuc.Items.Clear();

            if (v1 == null || v1.type == 1)
            {
                for (int i = 0; i < cList1.Length; i++)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = cList1[i];
                    vFuc.Items.Add(item);
                }

            }
            else
            {
                for (int i = 0; i < cList2.Length; i++)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = cList1[i];
                    vFuc.Items.Add(item);
                }
            }
            vFuc.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows only the constant editor that fits v1's type (switch, number or text) and loads
        /// data.num2 into it. With no v1, the switch editor is shown and nothing is loaded.
        /// </summary>
        void updateValuePlane()
        {
            if (v1 == null)
            {
                vSw.Visibility = Visibility.Visible;
                vNum.Visibility = Visibility.Hidden;
                vstr.Visibility = Visibility.Hidden;
                return;
            }
            if (v1.type == 0)
            {
                vSw.Visibility = Visibility.Visible;
                vNum.Visibility = Visibility.Hidden;
                vstr.Visibility = Visibility.Hidden;
                // A switch constant is kept to one of two strings. For example, num2 "5" left over
                // from a numeric value becomes "开", which checks vsw1.
                if (data.num2 != "开" && data.num2 != "1")
                {
                    data.num2 = "开";
                }
                vsw1.IsChecked = data.num2 == "开";
                vsw2.IsChecked = data.num2 == "1";
            }
            else if (v1.type == 1)
            {
                vSw.Visibility = Visibility.Hidden;
                vNum.Visibility = Visibility.Visible;
                vstr.Visibility = Visibility.Hidden;
                decimal n;
                // If num2 does not parse as a number, vNum keeps whatever value it already had.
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
                if (data.num2 == "1")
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
            // Each tab stores its condition kind as a numeric string in its Tag, so the selected
            // tab decides data.type.
            data.type = int.Parse((tabControl.SelectedItem as TabItem).Tag as string);

            if (data.type == 0)
            {
                data.type2 = vtype2.IsChecked == true ? 1 : 0;

                // Both checks run before anything is written to data, so closing is cancelled with
                // data's fields unchanged.
                if (logic1.tag == null)
                {
                    MessageBox.Show(this, RF.T("未选择全局变量"));
                    return;
                }
                if (data.type2 == 1 && logic2.tag == null)
                {
                    MessageBox.Show(this, RF.T("未选择全局变量"));
                    return;
                }
                data.num1Index = (logic1.tag as DValue).id;

                data.fuc = vFuc.SelectedIndex;

                // When comparing against a second value, num2 is reset to the "1" placeholder and
                // the right side lives in num2Index.
                if (data.type2 == 1)
                {
                    data.num2Index = (logic2.tag as DValue).id;
                    data.num2 = "1";
                }
                else if (data.type2 == 0)
                {
                    if (v1.type == 0)
                    {
                        data.num2 = vsw1.IsChecked.Value ? "开" : "1";
                    }
                    else if (v1.type == 1)
                    {
                        // The decimal is stored as text. For example, a vNum value of 3.5 gives
                        // num2 "3.5".
                        data.num2 = vNum.Value + "";
                    }
                    else if (v1.type == 2)
                    {
                        data.num2 = vstr.Text;
                    }
                }

            
            }
            else if (data.type == 3)
            {

                // Only the checked option's fields are written; the other fields keep their
                // earlier contents.
                if (or5.IsChecked == true)
                {
                    data.fuc = 4;
                    data.num1Index = (int)okey.Tag;
                    data.num2Index = okeybutton.SelectedIndex;
                }
                else if (or6.IsChecked == true)
                {
                    data.fuc = 5;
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

            item = data;
            this.DialogResult = true;
        }

        private void cancelBtu_Click(object sender, RoutedEventArgs e)
        {
            item = null;
            this.DialogResult = false;
        }

        /// <summary>
        /// vtype1 and vtype2 toggle which right-hand input is usable: the constant editors or the
        /// logic2 value picker.
        /// </summary>
        private void vtype1_Click(object sender, RoutedEventArgs e)
        {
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
            item = null;
            this.DialogResult = true;
        }

        /// <summary>
        /// Shared Checked handler that enables only the input for the chosen option, identified by
        /// comparing sender. For or9 all four inputs stay disabled, and sw is not changed here.
        /// </summary>
        private void or_Checked(object sender, RoutedEventArgs e)
        {
            okey.IsEnabled = false;
            omouse.IsEnabled = false;
            oplane.IsEnabled = false;
            oscript.IsEnabled = false;
           
            if (sender == or5)
            {
                okey.IsEnabled = true;
            }
            else if (sender == or6)
            {
                omouse.IsEnabled = true;
            }
            else if (sender == or7)
            {
                oplane.IsEnabled = true;
            }
            else if (sender == or8)
            {
                oscript.IsEnabled = true;
            }
            
        }

        /// <summary>
        /// The captured code is kept in Tag, and okBtu_Click reads it back into num1Index. The
        /// button caption shows it after the label text.
        /// </summary>
        private void okey_Click(object sender, RoutedEventArgs e)
        {
            TKey win = new TKey();
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                okey.Content = RF.T("按键") + win.code;
                okey.Tag = win.code;
            }
        }

        /// <summary>
        /// TSize starts from the current caption. A confirmed region is written back as
        /// "x,y,width,height", for example "10,20,100,50", and okBtu_Click saves it to num2.
        /// </summary>
        private void omouse_Click(object sender, RoutedEventArgs e)
        {
            TSize win = new TSize((string)omouse.Content);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                omouse.Content = win.x + "," + win.y + "," + win.width + "," + win.height;
            }
        }
    }
}
