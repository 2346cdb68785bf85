using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows.Controls;

namespace GarneLix.Trigger._6
{
    /// <summary>
    /// TESelfUI.xaml 的交互逻辑：打开个人菜单（609），参数：界面编号（MOD 的界面为 MOD 标识 + “|” + 编号）
    /// </summary>
    public partial class TESelfUI : WToolsBase
    {
        public DEvent data;

        public TESelfUI(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 609;
                data.args = new string[] { "0" };
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < RV.UIs.uis.Count; i++)
            {
                ui.Items.Add(new ComboBoxItem { Content = RV.UIs.uis[i].name, Tag = RV.UIs.uis[i].id.ToString() });
            }
            for (int l = 0; l < RV.Mods.mods.Count; l++)
            {
                var uis = RV.Mods.mods[l].uis;
                for (int m = 0; m < uis.uis.Count; m++)
                {
                    ui.Items.Add(new ComboBoxItem { Content = uis.uis[m].name + "(" + RV.Mods.mods[l].project.name + ")", Tag = RV.Mods.mods[l].key + "|" + uis.uis[m].id });
                }
            }
            ui.SelectedIndex = 0;
            foreach (ComboBoxItem cbi in ui.Items)
            {
                if ((string)cbi.Tag == data.args[0]) cbi.IsSelected = true;
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            if (ui.SelectedItem != null) data.args[0] = (string)((ComboBoxItem)ui.SelectedItem).Tag;
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
