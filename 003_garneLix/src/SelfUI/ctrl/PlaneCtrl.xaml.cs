/*
 * Editor panel for a DUISelfCtrl: on load it titles the base section, hands the initEvent,
 * initAfterEvent and updateEvent lists to their event editors, then fills the name and script
 * boxes; text edits go straight into the data object and mark the window edited.
 */
using GarneLix.SelfUI.Data;
using GarneLix;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.SelfUI.ctrl
{
    /// <summary>
    /// PlaneCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class PlaneCtrl : UserControl
    {
        DUISelfCtrl data;
        WUIMain win;
        bool isInit;

        public PlaneCtrl(DUISelfCtrl data, WUIMain win)
        {
            InitializeComponent();
            this.data = data;
            this.win = win;
            isInit = false;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            baseSet.Title = Root.RF.T("基础设置");
            baseSet.Elemnt = baseSet_g;

            initEvent.Title = Root.RF.T("控件【初始化】事件");
            initAfterEvent.Title = Root.RF.T("控件【初始化】事件之后");
            updateEvent.Title = Root.RF.T("控件【刷新】事件");

            initEvent.setData(data.initEvent,win);
            initAfterEvent.setData(data.initAfterEvent, win);
            updateEvent.setData(data.updateEvent, win);

            isInit = true;
            init();
        }

        //更新UI
        public void init()
        {
            //base
            name.Text = data.name;
            script.Text = data.script;
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            data.name = name.Text;
            // Relies on the list's selected row being this control; its label becomes the id as
            // four uppercase hex digits, two spaces and the name, e.g. id 26 and name btn give
            // 001A  btn.
            ListBoxItem item = win.t1.list.SelectedItem as ListBoxItem;
            item.Content = data.id.ToString("X4") + "  " + data.name;
            win.edit();
        }

        private void script_TextChanged(object sender, TextChangedEventArgs e)
        {
            data.script = script.Text;
            win.edit();
        }
    }
}
