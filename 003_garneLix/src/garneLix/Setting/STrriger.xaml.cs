/*
 * Edits the list of setting events held in the host window's ESet.setEvent, for either a WSetting
 * or a WSettingAVG host. init or initAVG binds the list and rebuilds the ListBox, restoring the
 * last selected position. Selecting an entry loads it into `now` and fills the editors. Each edit
 * writes back to `now` and calls editor(), which tells the bound host that something changed. Add,
 * paste and delete change the shared list directly and then rebuild the ListBox.
 */
using GarneLix.Data;
using static GarneLix.Data.DSet;
using GarneLix.Root;
using GarneLix.WindowAVG;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Setting
{
    /// <summary>
    /// STrriger.xaml 的交互逻辑
    /// </summary>
    public partial class STrriger : UserControl
    {
        public STrriger()
        {
            InitializeComponent();
            // Changes made inside the event list also mark the host as edited.
            eventList.onChange += new Trigger.TList.iFDelegate(EventList_onChange);
        }

        window.WSetting win;
        WSettingAVG winAVG;

        private void EventList_onChange()
        {
            editor();
        }

        /// <summary>
        /// Only one host is notified, and win wins if both are set. With no host bound, nothing
        /// happens.
        /// </summary>
        private void editor()
        {
            if (win != null)
            {
                win.edit();
            }
            else if(winAVG != null)
            {
                winAVG.edit();
            }
        }

        /// <summary>
        /// Returns -1 when no host is bound. Otherwise the host's ESet issues the ID.
        /// </summary>
        private int makeID()
        {
            int re = -1;
            if (win != null)
            {
                re = win.ESet.MakerEventId();
            }
            else if (winAVG != null)
            {
                re = winAVG.ESet.MakerEventId();
            }
            return re;
        }

        #region 菜单
        /// <summary>
        /// data is assigned only here and in initAVG, so one of them must run before any list
        /// operation.
        /// </summary>
        public void init(window.WSetting win)
        {
            this.win = win;
            data = win.ESet.setEvent;
            listInit(oldIndex);

            list.ScrollIntoView(list.SelectedItem);
        }

        public void initAVG(WSettingAVG win)
        {
            this.winAVG = win;
            data = win.ESet.setEvent;
            listInit(oldIndex);

            list.ScrollIntoView(list.SelectedItem);
        }

        /// <summary>
        /// Set while initItem fills the controls, so name_TextChanged ignores text set by code.
        /// </summary>
        private bool isInit = false;
        List<DSetEvent> data;
        DSetEvent now;
        /// <summary>
        /// Static, so every instance shares it and a reopened editor selects the entry last chosen.
        /// </summary>
        private static int oldIndex = 0;
        private void initItem(DSetEvent data)
        {
            isInit = true;
            now = data;
            name.Text = now.name;
            auto.IsChecked = now.autoRun;
            bingxing.IsChecked = now.isParallel;
            tLogic.init(now.logic);
            // The event list gets the map of whichever main plane exists, or null if neither does.
            if (RV.MainWindow.mainPlane != null)
            {
                eventList.init(RV.MainWindow.mainPlane.mapPlane.map, now.events);
            }
            else if (RV.MainWindow.mainPlaneARPG != null)
            {
                eventList.init(RV.MainWindow.mainPlaneARPG.mapPlane.map, now.events);
            }
            else
            {
                eventList.init(null, now.events);
            }
            isInit = false;
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            editor();
            int newID = makeID();
            data.Add(new DSetEvent(newID));

            // Selects the new last entry: with 3 entries, adding one selects index 3.
            listInit(data.Count - 1);
        }


        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection is ignored until a host is bound.
            if (list.SelectedItem == null || (win == null && winAVG==null)) return;
            g1.IsEnabled = true;
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            oldIndex = list.SelectedIndex;
            initItem(item.Tag as DSetEvent);
        }

        public void listInit(int index = 0)
        {
            list.Items.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                ListBoxItem item = new ListBoxItem();
                // Shown as id, full-width colon, name; id 5 named Start shows "5：Start".
                item.Content=data[i].id.ToString() + "：" + data[i].name;
                item.Tag = data[i] ;
                list.Items.Add(item);
            }
            list.SelectedIndex = index;
        }

        private void list_onCopy(int index)
        {
            if (list.SelectedItem == null) return;
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            DSetEvent data = item.Tag as DSetEvent;
            RF.SaveToClipboard(data);
        }
        private void list_onPast(int index)
        {
            DSetEvent data = RF.LoadForClipboard<DSetEvent>("DSetEvent");
            if (data != null)
            {
                // A pasted event gets a fresh ID so it does not share one with the copied entry.
                data.id = makeID();
                this.data.Add(data);
                listInit(this.data.Count - 1);
                editor();
            }
        }

        private void list_onDel(int index)
        {
            if (list.SelectedItem == null) return;
            editor();
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            DSetEvent data = item.Tag as DSetEvent;
            this.data.Remove(data);
            // After removal the first entry is selected again.
            listInit(0);
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit || list.SelectedItem == null) return;
            now.name = name.Text;
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            // Updates only the selected row's text instead of rebuilding the whole list.
            item.Content = now.id.ToString() + "：" + now.name;
            editor();
        }
        #endregion

        #region 逻辑
        private void tLogic_onSelect(object obj)
        {
            if (now == null) return;
            // The selected object must be a DIf, or the cast throws.
            now.logic = (DIf)obj;
            editor();
        }
        private void auto_Click(object sender, RoutedEventArgs e)
        {
            if (now == null) return;
            now.autoRun = auto.IsChecked.Value;
            editor();
        }
        private void bingxing_Click(object sender, RoutedEventArgs e)
        {
            if (now == null) return;
            now.isParallel = bingxing.IsChecked.Value;
            editor();
        }
        #endregion
    }
}
