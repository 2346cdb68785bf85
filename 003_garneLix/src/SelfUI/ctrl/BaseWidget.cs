/*
 * Binds editing panels to UI definition objects: each handler writes the edited value straight
 * back into the bound data and then calls the main window's edit method. PlaneMain edits a whole
 * interface and hands each of its four event lists to a PlaneDoBase. PlaneRootBase edits one
 * control's key, level and message. PlaneDoBase edits one event, which is either a script or a
 * list of events shown in a dialog. PlaneMain fills its fields on load; the other two fill them in
 * setData, and PlaneDoBase also publishes a flattened control list through static fields.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.SelfUI.ctrl
{
    public partial class PlaneMain : UserControl
    {
        Data.DUIMain data;
        WUIMain win;
        bool isInit;
        /// <summary>
        /// The data and window are only stored here; the fields are filled in the Loaded handler,
        /// once the child panels exist.
        /// </summary>
        public PlaneMain(Data.DUIMain data,WUIMain win)
        {
            InitializeComponent();
            this.data = data; 
            this.win = win;
            isInit = false;
        }

        /// <summary>
        /// Titles pass through RF.T before display. Each event panel receives its list and the
        /// window before init copies the remaining values into the form.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            baseSet.Title = GarneLix.Root.RF.T("  界面基础设置");
            baseSet.Elemnt = baseSet_g;
            show.Title = GarneLix.Root.RF.T("  界面悬浮");
            show.Elemnt = show_g;
            initEvent.Title = GarneLix.Root.RF.T("    初始化事件");
            initAfterEvent.Title = GarneLix.Root.RF.T("    组件初始化事件");
            updateEvent.Title = GarneLix.Root.RF.T("    更新事件");
            closeEvent.Title = GarneLix.Root.RF.T("    销毁事件");
            isInit = true;
            initEvent.setData(data.initEvent, win);
            initAfterEvent.setData(data.initAfterEvent, win);
            updateEvent.setData(data.updateEvent, win);
            closeEvent.setData(data.closeEvent, win);
            init();
        }
        public void init()
        {
            name.Text = data.name;
            script.Text = data.scrpit;
            level.Value = data.level;
            isEsc.IsChecked = data.isEsc;
            isMouse.IsChecked = data.isMouse;
            isParallel.IsChecked = data.isParallel;
            isAuto.IsChecked = data.isAutoStart;
            show_if.init(data.startIf);
        }

        /// <summary>
        /// Also renames the selected entry in the window's list, padding the id to five digits: id
        /// 42 named "Main" shows as "00042  Main".
        /// </summary>
        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            data.name = name.Text;
            ListBoxItem lbi = win.t1.list.SelectedItem as ListBoxItem;
            lbi.Content = data.id.ToString("00000") + "  " + data.name;
            win.edit();
        }

        private void script_TextChanged(object sender, TextChangedEventArgs e)
        {
            data.scrpit = script.Text;
            win.edit();
        }

        private void level_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            // The number box value is cast to int, dropping any fraction: 2.7 becomes 2.
            data.level = (int)level.Value;
            win.edit();
        }

        private void isEsc_Click(object sender, RoutedEventArgs e)
        {
            data.isEsc = isEsc.IsChecked == true;
            win.edit();
        }

        private void isMouse_Click(object sender, RoutedEventArgs e)
        {
            data.isMouse = isMouse.IsChecked == true;
            win.edit();
        }

        private void isParallel_Click(object sender, RoutedEventArgs e)
        {
            data.isParallel = isParallel.IsChecked == true;
            win.edit();
        }

        private void isAuto_Click(object sender, RoutedEventArgs e)
        {
            data.isAutoStart = isAuto.IsChecked == true;
            win.edit();
        }

        /// <summary>
        /// Only a DIf selection replaces the start condition; any other object is ignored and
        /// nothing is marked edited.
        /// </summary>
        private void show_if_onSelect(object obj)
        {
            GarneLix.Data.DIf d = obj as GarneLix.Data.DIf;
            if (d != null)
            {
                data.startIf = d;
                win.edit();
            }
        }
    }

    public partial class PlaneRootBase:UserControl
    {
        Data.DUICtrlBase data;
        WUIMain win;
        /// <summary>
        /// Controls of the current interface against which a new key is checked for uniqueness,
        /// searched one level into views.
        /// </summary>
        List<Data.DUICtrlBase> ctrls;
        /// <summary>
        /// On-screen element whose Z is kept equal to the level.
        /// </summary>
        UBase ubase;
        /// <summary>
        /// Key held before the current edit, restored when a new key is rejected.
        /// </summary>
        string oldKey;
        public PlaneRootBase()
        {
            InitializeComponent();
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            do_.Title = GarneLix.Root.RF.T("    执行体设置");
            do_.Elemnt = do_g;
        }


        public void setData(Data.DUICtrlBase data, WUIMain win, List<Data.DUICtrlBase> ctrls, UBase ubase)
        {
            this.data = data;
            this.ctrls = ctrls;
            this.ubase = ubase;
            oldKey = data.key;
            this.win = win;
            init();
        }


        public void init()
        {
            key.Text = data.key;
            level.Value = data.level;
            msg.Text = data.msg;
        }

        private void key_TextChanged(object sender, TextChangedEventArgs e)
        {
            data.Text = key.Text;
            win.edit();
        }

        private void level_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            data.level = (int)level.Value;
            // The element's Z follows the level, so a level change also changes the element's
            // stacking.
            ubase.Z = data.level;
            win.edit();
        }

        /// <summary>
        /// Records the key on entering the box so a rejected edit can roll back to it.
        /// </summary>
        private void key_GotFocus(object sender, RoutedEventArgs e)
        {
            oldKey = data.key;
        }

        /// <summary>
        /// An empty key, or one already used by another control at top level or inside any view, is
        /// rejected with a message and replaced by the old key; the loop returns at the first
        /// clash. Comparing by reference against data lets a control keep its own key.
        /// </summary>
        private void key_LostFocus(object sender, RoutedEventArgs e)
        {
            if (key.Text == "")
            {
                MessageBox.Show(Window.GetWindow(this), GarneLix.Root.RF.T("这个值不能为空"), GarneLix.Root.RF.T("错误"));
                key.Text = oldKey;
            }
            else
            {
                for (int i=0;i<ctrls.Count;i++)
                {
                    if (ctrls[i]!=data&&ctrls[i].key==key.Text)
                    {
                        MessageBox.Show(Window.GetWindow(this), GarneLix.Root.RF.T("这个key已经存在"), GarneLix.Root.RF.T("错误"));
                        key.Text = oldKey;
                        return;
                    }
                    if(ctrls[i] is Data.DUIView)
                    {
                        Data.DUIView view = ctrls[i] as Data.DUIView;
                        for (int j = 0; j < view.ctrls.Count; j++)
                        {
                            if (view.ctrls[j] != data && view.ctrls[j].key == key.Text)
                            {
                                MessageBox.Show(Window.GetWindow(this), GarneLix.Root.RF.T("这个key已经存在"), GarneLix.Root.RF.T("错误"));
                                key.Text = oldKey;
                                return;
                            }
                        }          
                    }
                }
                // When the key is accepted and this control is a view, each of its children gets
                // viewportKey set to data.key.
                if(data is Data.DUIView)
                {
                    Data.DUIView newData = data as Data.DUIView;
                    for (int i = 0; i < newData.ctrls.Count; i++) newData.ctrls[i].viewportKey = data.key;
                }

            }
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            data.msg = msg.Text;
        }
    }

    public partial class PlaneDoBase : UserControl
    {
        /// <summary>
        /// Shared by all instances: the controls of the window's current interface plus those one
        /// level inside views, rebuilt on each setData while an interface is open and left
        /// unchanged otherwise.
        /// </summary>
        public static List<Data.DUICtrlBase> list;
        /// <summary>
        /// True only while the event dialog opened by Button_Click is showing.
        /// </summary>
        public static bool haveUI = false;
        Data.DUIDO data;
        WUIMain win;
        public PlaneDoBase()
        {
            InitializeComponent();
        }
        public string Title { get { return do_.Title; } set { do_.Title = value; } }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            do_.Elemnt = do_g;
        }

        public void setData(Data.DUIDO data, WUIMain win)
        {
            this.data = data;
            this.win = win;
            // Example: an interface with a button and a view holding two labels yields four
            // entries: button, view, then both labels.
            if(win.t1.now!=null)
            {
                List<Data.DUICtrlBase> def = new List<Data.DUICtrlBase>();
                for (int i = 0; i < win.t1.now.ctrls.Count; i++)
                {
                    def.Add(win.t1.now.ctrls[i]);
                    if(win.t1.now.ctrls[i] is Data.DUIView)
                    {
                        Data.DUIView view = win.t1.now.ctrls[i] as Data.DUIView;
                        for (int j = 0; j < view.ctrls.Count; j++) def.Add(view.ctrls[j]);                       
                    }
                }
                list = def;
            }
            init();
        }

        public void init()
        {
            // eventType 0 selects the events option; any other value selects the script option.
            if (data.eventType == 0) s2.IsChecked = true;
            else s1.IsChecked = true;
            script.Text = data.eventScript;
            event_button.Content = GarneLix.Root.RF.T("  显示事件") + "(" + data.eventEvents.Count.ToString() + ")  ";
        }

        /// <summary>
        /// Both inputs are disabled first, then only the one matching the chosen option is enabled:
        /// the script box for type 1, the event button for type 0. win is checked because this
        /// handler can run before setData assigns it.
        /// </summary>
        private void s1_Checked(object sender, RoutedEventArgs e)
        {
            script.IsEnabled = false;
            event_button.IsEnabled = false;
            if (s1.IsChecked == true)
            {
                script.IsEnabled = true;
                data.eventType = 1;
            }
            else
            {
                event_button.IsEnabled = true;
                data.eventType = 0;
            }
            if(win!=null) win.edit();

        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            data.eventScript = script.Text;
            if (win != null) win.edit();
        }

        /// <summary>
        /// The dialog edits data.eventEvents; the button's count label refreshes only when it
        /// returns true, but the window is marked edited either way.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            haveUI = true;
            WUIEvent eventUI = new WUIEvent(data.eventEvents, data);
            eventUI.Owner = Window.GetWindow(this);
            if (eventUI.ShowDialog() == true)
            {
                event_button.Content = GarneLix.Root.RF.T("  显示事件") + "(" + data.eventEvents.Count.ToString() + ")  ";
            }
            if (win != null) win.edit();
            haveUI = false;
        }
    }
}
