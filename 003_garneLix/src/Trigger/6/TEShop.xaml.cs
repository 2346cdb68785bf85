using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows.Controls;

namespace GarneLix.Trigger._6
{
    /// <summary>
    /// TEShop.xaml 的交互逻辑：打开商店（601），参数：每件商品一个“种类|编号”（0 道具、1 武器、2 防具）
    /// </summary>
    public partial class TEShop : WToolsBase
    {
        public DEvent data;

        public TEShop(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 601;
                data.args = new string[0];
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (var arg in data.args) list.Items.Add(item(arg));
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args = new string[list.Items.Count];
            for (int i = 0; i < data.args.Length; i++) data.args[i] = (string)((ListBoxItem)list.Items[i]).Tag;
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private ListBoxItem item(string arg)
        {
            string[] a = arg.Split('|');
            short id = short.Parse(a[1]);
            string name = a[0] == "0" ? RV.NowSetting.FindItemId(id)?.name : a[0] == "1" ? RV.NowSetting.FindArmsId(id)?.name : RV.NowSetting.FindArmorId(id)?.name;
            return new ListBoxItem { Content = RF.T(new[] { "道具", "武器", "防具" }[int.Parse(a[0])]) + "：" + name, Tag = arg };
        }

        private void add_Click(object sender, RoutedEventArgs e)
        {
            TItemSelect w = new TItemSelect(0, 0) { Owner = this };
            if (w.ShowDialog() == true) list.Items.Add(item(w.type + "|" + w.id));
        }

        private void del_Click(object sender, RoutedEventArgs e)
        {
            if (list.SelectedItem != null) list.Items.Remove(list.SelectedItem);
        }
    }
}
