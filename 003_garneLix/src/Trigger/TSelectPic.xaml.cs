using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger
{
    /// <summary>
    /// TSelectPic.xaml 的交互逻辑：触发器页的图像（角色素材、朝向、动作、透明度）
    /// </summary>
    public partial class TSelectPic : WToolsBase
    {
        public DTrigger.DTriggerImage SelectItem;

        public bool isDel = false;

        public TSelectPic(DTrigger.DTriggerImage image)
        {
            InitializeComponent();
            SelectItem = image;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            list.Items.Add(new ListBoxItem { Content = RF.T("无"), Tag = (short)-1 });
            if (RV.NowProject.gameType == 0)
            {
                foreach (var a in RV.NowRes.resActor) list.Items.Add(new ListBoxItem { Content = a.id.ToString("D3") + "：" + a.name, Tag = a.id });
            }
            else
            {
                foreach (var a in RV.NowRes.resActorARPG) list.Items.Add(new ListBoxItem { Content = a.id.ToString("D3") + "：" + a.name, Tag = a.id });
            }
            list.SelectedIndex = 0;
            foreach (ListBoxItem item in list.Items)
            {
                if ((short)item.Tag == SelectItem.id) list.SelectedItem = item;
            }
            dir.Value = SelectItem.dir;
            action.Value = SelectItem.actionIndex;
            opacity.Value = SelectItem.opacity;
            fixedOrientation.IsChecked = SelectItem.fixedOrientation;
            fixedAction.IsChecked = SelectItem.fixedAction;
            entity.IsChecked = SelectItem.entity;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            var image = new DTrigger.DTriggerImage();
            image.id = (short)((ListBoxItem)list.SelectedItem).Tag;
            image.dir = (short)dir.Value;
            image.actionIndex = (short)action.Value;
            image.opacity = (short)opacity.Value;
            image.fixedOrientation = fixedOrientation.IsChecked == true;
            image.fixedAction = fixedAction.IsChecked == true;
            image.entity = entity.IsChecked == true;
            SelectItem = image;
            DialogResult = true;
        }

        private void delBtn_Click(object sender, RoutedEventArgs e)
        {
            isDel = true;
            DialogResult = false;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
