using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.SelfUI.ctrl;

using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._7
{
    /// <summary>
    /// 移动控件（701），参数：控件标识、时间、X 与 Y 的来源（number/value）、X、Y、透明度、缩放、等待（1）、缓动
    /// </summary>
    public partial class TUMove : window.WToolsBase
    {
        public DEvent data;

        public TUMove(DEvent data = null)
        {
            InitializeComponent();
            xv.listType = 1;
            yv.listType = 1;

            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 701;
                this.data.args = new string[] { "", "60", "number", "number", "0", "0", "255", "100", "1", "0" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            for (int index = 0; index < PlaneDoBase.list.Count; index++)
            {
                keys.Items.Add(PlaneDoBase.list[index].key);
            }
            keys.SelectedIndex = 0;
            if (data.args[0] != "") keys.SelectedItem = data.args[0];
            time.Value = int.Parse(data.args[1]);
            load(data.args[2], data.args[4], xr, x, xv);
            load(data.args[3], data.args[5], yr, y, yv);
            opacity.Value = int.Parse(data.args[6]);
            zoom.Value = int.Parse(data.args[7]);
            wait.IsChecked = data.args[8] == "1";
            ease.SelectedIndex = int.Parse(data.args[9]);
        }

        private void load(string type, string arg, CheckBox r, iFNumberBox num, iFEventLogic value)
        {
            r.IsChecked = type == "value";
            value.init(type == "value" ? RF.FindValue(int.Parse(arg)) : null);
            if (type == "number") num.Value = int.Parse(arg);
            r_Click(null, null);
        }

        private string save(CheckBox r, iFNumberBox num, iFEventLogic value)
        {
            if (r.IsChecked == true) return (value.tag as DValue)?.id.ToString() ?? "0";
            return num.Value.ToString();
        }

        private void r_Click(object sender, RoutedEventArgs e)
        {
            x.Visibility = xr.IsChecked == true ? Visibility.Hidden : Visibility.Visible;
            xv.Visibility = xr.IsChecked == true ? Visibility.Visible : Visibility.Hidden;
            y.Visibility = yr.IsChecked == true ? Visibility.Hidden : Visibility.Visible;
            yv.Visibility = yr.IsChecked == true ? Visibility.Visible : Visibility.Hidden;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = keys.SelectedItem?.ToString() ?? "";
            data.args[1] = time.Value.ToString();
            data.args[2] = xr.IsChecked == true ? "value" : "number";
            data.args[3] = yr.IsChecked == true ? "value" : "number";
            data.args[4] = save(xr, x, xv);
            data.args[5] = save(yr, y, yv);
            data.args[6] = opacity.Value.ToString();
            data.args[7] = zoom.Value.ToString();
            data.args[8] = wait.IsChecked == true ? "1" : "0";
            data.args[9] = ease.SelectedIndex.ToString();
            DialogResult = true;
        }
    }
}
