/*
 * Shows the current project's maps as list items followed by one extra add item, lets the user
 * reorder them by drag and drop, and opens a hover popup to edit the map under the mouse.
 * updateData rebuilds every item from Root.RV.NowProject.maps, and a drop edits that list and then
 * rebuilds. While a drag is over an item, a "far" placeholder bar is inserted before it, and the
 * timer removes that bar once drag feedback stops. Hovering an item fills the popup and records
 * the item and its map in nowIndex, nowMap and nowItem, which the popup handlers then edit.
 * Subscribers learn about selection and about size or background changes through the events.
 */
using GarneLix.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFMapListBox.xaml 的交互逻辑
    /// </summary>
    public partial class iFMapListBox : UserControl
    {
        public delegate void iFDelegate(DMap map);
        public event iFDelegate onSelectMap;
        /// <summary>
        /// Raised after a resize and also after every background selection change, so subscribers
        /// must handle both.
        /// </summary>
        public event iFDelegate onChangeSizeMap;
        public event iFDelegate onDouble;

        /// <summary>
        /// The item last handled by PreviewDragOver, so repeated DragOver events on the same item
        /// return early instead of inserting the bar again; a drop resets it to null.
        /// </summary>
        private ListBoxItem tempListBoxItem;

        /// <summary>
        /// Detects the end of a drag: GiveFeedback increments time, and a tick that finds time
        /// unchanged since the last tick treats the drag as over.
        /// </summary>
        DispatcherTimer timer;

        int nowIndex;
        /// <summary>
        /// The map shown in the popup, set in Lbi_MouseEnter and edited by the pop_ handlers; it
        /// becomes null after a delete.
        /// </summary>
        DMap nowMap;
        ListBoxItem nowItem;
        public iFMapListBox()
        {
            InitializeComponent();
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(50);
            timer.Tick += Timer_Tick;
            // Until init runs, pop_background_SelectionChanged does not write the background id.
            isInit = false;
        }

        int tempTime = 0;
        private bool sDrap = false;
        int time = 0;

        /// <summary>
        /// Example: time goes from 5 to 8 between two ticks, so tempTime becomes 8; if the next
        /// tick still sees 8, the bar is removed and the timer stops.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (tempTime != time)
            {
                tempTime = time;
            }
            else
            {
                delTestBar();
                sDrap = false;
                timer.Stop();
            }
        }


        bool isInit;
        /// <summary>
        /// Selecting index 0 raises listBox_SelectionChanged, which passes the first map to
        /// onSelectMap.
        /// </summary>
        public void init()
        {
            updateData();
            if (Root.RV.NowProject.maps.Count > 0)
            {
                listBox.SelectedIndex = 0;
            }
            pop_background.ItemsSource = Root.RV.NowRes.resMap;
            isInit = true;
        }
        public void updateData()
        {
            // Every item is recreated, so handlers and styles are attached fresh and any old
            // selection is lost.
            listBox.Items.Clear();
            for (int i = 0; i < Root.RV.NowProject.maps.Count; i++)
            {
                ListBoxItem lbi = makeListItem(Root.RV.NowProject.maps[i]);
                listBox.Items.Add(lbi);
            }

            // The last item holds a string rather than a DMap: a click on it adds a map, and a
            // drop on it appends the dragged map at the end.
            ListBoxItem adb = new ListBoxItem();
            adb.AllowDrop = true;
            adb.DataContext = "Ffff";
            adb.MouseEnter += Adb_MouseEnter;
            adb.MouseUp += Adb_MouseUp;
            adb.PreviewDragOver += Lbi_PreviewDragOver;
            adb.PreviewDrop += Lbi_PreviewDrop;
            adb.Style = this.FindResource("smallBtn") as Style;
            listBox.Items.Add(adb);
        }
        private ListBoxItem makeListItem(DMap map)
        {
            ListBoxItem lbi = new ListBoxItem();
            lbi.AllowDrop = true;
            lbi.MouseEnter += Lbi_MouseEnter;
            lbi.PreviewMouseDown += Lbi_PreviewMouseDown;
            lbi.PreviewDragOver += Lbi_PreviewDragOver;
            lbi.PreviewDrop += Lbi_PreviewDrop;
            lbi.GiveFeedback += Lbi_GiveFeedback;
            lbi.DataContext = map;
            lbi.Style = this.FindResource("listItem") as Style;
            return lbi;
        }

        /// <summary>
        /// GiveFeedback fires repeatedly on the drag source during a drag; each call bumps time,
        /// and the first call also starts the timer.
        /// </summary>
        private void Lbi_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            time++;
            if (!sDrap)
            {
                timer.Start();
                sDrap = true;
            }
        }

        /// <summary>
        /// Example: maps [A,B,C] with A dropped on C. Removing A gives [B,C], C is then at index 1,
        /// and the insert gives [B,A,C]. A drop on the add item takes the else branch and appends.
        /// </summary>
        private void Lbi_PreviewDrop(object sender, DragEventArgs e)
        {
            tempListBoxItem = null;
            delTestBar();
            if (e.Data.GetDataPresent(typeof(DMap)))
            {
                DMap source = e.Data.GetData(typeof(DMap)) as DMap;
                ListBoxItem tempListItem = sender as ListBoxItem;

                // Reference comparison: dropping an item onto itself changes nothing.
                if ((object)source == tempListItem.DataContext)
                    return;
                int oldIndex = Root.RV.NowProject.maps.IndexOf(source);
                if (oldIndex >= 0)
                {
                    Root.RV.NowProject.maps.RemoveAt(oldIndex);
                }

                if (tempListItem.DataContext is DMap)
                {
                    int newIndex = Root.RV.NowProject.maps.IndexOf(tempListItem.DataContext as DMap);
                    if (newIndex >= 0)
                    {
                        Root.RV.NowProject.maps.Insert(newIndex, source);
                    }
                }
                else
                {
                    Root.RV.NowProject.maps.Add(source);
                }
                updateData();
            }
        }

        /// <summary>
        /// Marks the drop position by inserting a bar before the hovered item; data that is not a
        /// DMap gets no bar and the effect None.
        /// </summary>
        private void Lbi_PreviewDragOver(object sender, DragEventArgs e)
        {
            if (tempListBoxItem == sender)
            {
                return;
            }
            else
            {
                tempListBoxItem = sender as ListBoxItem;
                if (e.Data.GetDataPresent(typeof(DMap)))
                {
                    DMap source = e.Data.GetData(typeof(DMap)) as DMap;
                    DMap newS = (sender as ListBoxItem).DataContext as DMap;
                    // The old bar is removed before the index is taken, so that index counts only
                    // real items.
                    delTestBar();
                    int oldIndex = listBox.Items.IndexOf(sender);
                    if (oldIndex >= 0)
                    {
                        ListBoxItem bar = new ListBoxItem();
                        bar.DataContext = "far";
                        bar.Style = this.FindResource("dragBar") as Style;
                        bar.Opacity = 0.6;
                        listBox.Items.Insert(oldIndex, bar);
                    }
                }
                else
                {
                    delTestBar();
                    e.Effects = DragDropEffects.None;
                }
            }

        }
        /// <summary>
        /// A left press selects the item and starts a drag at once. DoDragDrop blocks until the
        /// drag ends, so a plain click is a drag that ends immediately.
        /// </summary>
        private void Lbi_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                ListBoxItem lbi = sender as ListBoxItem;
                lbi.IsSelected = true;
                DragDrop.DoDragDrop(lbi, lbi.DataContext, DragDropEffects.Move);
            }
        }

        private void Adb_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The new map takes the id from makerMapMaxId and is named "map" plus that id, for
            // example "map7".
            short id = Root.RV.NowProject.makerMapMaxId();
            Root.RV.NowProject.maps.Add(new DMap(id, "map" + id));
            updateData();
        }

        private void Adb_MouseEnter(object sender, MouseEventArgs e)
        {
            MenuClose();
        }

        /// <summary>
        /// The popup is placed at the main window's position plus the item's offset inside the
        /// window, moved 190 units to the right.
        /// </summary>
        private void Lbi_MouseEnter(object sender, MouseEventArgs e)
        {
            ListBoxItem lbi = sender as ListBoxItem;
            DMap map = lbi.DataContext as DMap;

            Menu.IsOpen = true;
            Window wind = Window.GetWindow(lbi);
            Point point = lbi.TransformToAncestor((Visual)wind).Transform(new Point(0, 0));
            Menu.VerticalOffset = Root.RV.MainWindow.Top + point.Y;
            Menu.HorizontalOffset = Root.RV.MainWindow.Left + point.X+190;
            nowIndex = Root.RV.NowProject.maps.IndexOf(map);
            nowMap = map;
            nowItem = lbi;
            pop_background.ItemsSource = Root.RV.NowRes.resMap;
            // Setting controls here can raise their handlers: a changed name rebuilds the item
            // through pop_mapName_TextChanged, and setting the background index raises
            // onChangeSizeMap.
            pop_mapName.Text = map.name;
            pop_background.SelectedIndex = FindBackSelect(map);
            pop_width.Text = map.width.ToString() ?? "";
            pop_width_slider.Value = map.width;
            pop_height.Text = map.height.ToString() ?? "";
            pop_height_slider.Value = map.height;
            pop_autoMove.IsChecked = map.autoMove;
            pop_speed.Value = map.autoMoveSpeed;
            // SpeedMsg is indexed by autoMoveSpeed, so the speed must stay inside that array's
            // range.
            pop_speedText.Text = DMap.SpeedMsg[nowMap.autoMoveSpeed];
            pop_speed.IsEnabled = map.autoMove;
            // Setting the slider values above fired their ValueChanged handlers, which enable the
            // button, so it is disabled again here.
            pop_setSizeButton.IsEnabled = false;
            // These modifiers stay on Windows while the popup is open; MenuClose sets them back to
            // None.
            Root.RV.MainWindow.key1.Modifiers = ModifierKeys.Windows;
            Root.RV.MainWindow.key2.Modifiers = ModifierKeys.Windows;
            Root.RV.MainWindow.key3.Modifiers = ModifierKeys.Windows;
            Root.RV.MainWindow.key4.Modifiers = ModifierKeys.Windows;
            Root.RV.MainWindow.key6.Modifiers = ModifierKeys.Windows;
        }

        /// <summary>
        /// Returns the position of the entry in resMap whose id matches backgroundId, or -1 when
        /// there is no match, which clears the combo box selection.
        /// </summary>
        private int FindBackSelect(DMap map)
        {
            for (int i = 0; i < Root.RV.NowRes.resMap.Count; i++)
            {
                DResMap dResMap = Root.RV.NowRes.resMap[i];
                if (dResMap.id == map.backgroundId)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Leaving the popup also clears any leftover drag bar.
        /// </summary>
        private void Menu_MouseLeave(object sender, MouseEventArgs e)
        {
            delTestBar();
            MenuClose();
        }

        /// <summary>
        /// 关闭菜单
        /// </summary>
        private void close_button_Click(object sender, RoutedEventArgs e)
        {
            MenuClose();
        }

        /// <summary>
        /// 关闭菜单
        /// </summary>
        private void MenuClose()
        {
            Menu.IsOpen = false;
            Root.RV.MainWindow.key1.Modifiers = ModifierKeys.None;
            Root.RV.MainWindow.key2.Modifiers = ModifierKeys.None;
            Root.RV.MainWindow.key3.Modifiers = ModifierKeys.None;
            Root.RV.MainWindow.key4.Modifiers = ModifierKeys.None;
            Root.RV.MainWindow.key6.Modifiers = ModifierKeys.None;
        }

        private void listBox_PreviewDrop(object sender, DragEventArgs e)
        {
            delTestBar();
        }
        /// <summary>
        /// Walks backward so that removing an item does not shift items not yet visited. Every
        /// entry in listBox is expected to be a ListBoxItem.
        /// </summary>
        private void delTestBar()
        {
            for (int i = listBox.Items.Count - 1; i >= 0; i--)
            {
                ListBoxItem lbi = listBox.Items[i] as ListBoxItem;
                if (lbi.DataContext is string)
                {
                    string data = lbi.DataContext as string;
                    if (data == "far")
                    {
                        listBox.Items.Remove(lbi);
                    }
                }
            }
        }
        /// <summary>
        /// Swaps the hovered item for a new one bound to the same map, so the list shows the edited
        /// fields. nowItem is updated so later calls find the new item.
        /// </summary>
        private void updateListItem()
        {
            if (nowItem == null)
                return;
            int ind = listBox.Items.IndexOf(nowItem);
            if (ind < 0)
                return;
            ListBoxItem item = makeListItem(nowMap);
            nowItem = item;
            listBox.Items.RemoveAt(ind);
            listBox.Items.Insert(ind, item);

        }

        private void pop_mapName_TextChanged(object sender, TextChangedEventArgs e)
        {
            nowMap.name = pop_mapName.Text;
            updateListItem();
        }



        /// <summary>
        /// The id is written only after init and when a background is selected, but the event is
        /// raised either way.
        /// </summary>
        private void pop_background_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (pop_background.SelectedIndex >= 0 && isInit)
                nowMap.backgroundId = (pop_background.SelectedItem as DResMap).id;
            onChangeSizeMap?.Invoke(nowMap);
            updateListItem();
        }

        private void pop_music_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (pop_music.SelectedIndex >= 0 && isInit)
            {

            }
        }

        /// <summary>
        /// Moving the slider only updates the text box and enables the button; the map is resized
        /// only by pop_setSizeButton_Click.
        /// </summary>
        private void pop_height_slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (nowMap != null)
            {
                pop_height.Text = ((int)pop_height_slider.Value).ToString() ?? "";
                pop_setSizeButton.IsEnabled = true;

            }
        }
        private void pop_width_slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (nowMap != null)
            {
                pop_width.Text = ((int)pop_width_slider.Value).ToString() ?? "";
                pop_setSizeButton.IsEnabled = true;
            }
        }

        private void pop_autoMove_Checked(object sender, RoutedEventArgs e)
        {
            nowMap.autoMove = pop_autoMove.IsChecked.Value;
            pop_speed.IsEnabled = nowMap.autoMove;
        }

        private void pop_autoMove_Unchecked(object sender, RoutedEventArgs e)
        {
            nowMap.autoMove = pop_autoMove.IsChecked.Value;
            pop_speed.IsEnabled = nowMap.autoMove;
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (nowMap != null)
            {
                // The slider value is truncated to a short before use as the SpeedMsg index.
                nowMap.autoMoveSpeed = (short)pop_speed.Value;
                pop_speedText.Text = DMap.SpeedMsg[nowMap.autoMoveSpeed];
            }
        }

        /// <summary>
        /// Applies the slider values as the new size, refreshes the item and notifies subscribers;
        /// the button then stays disabled until a slider moves again.
        /// </summary>
        private void pop_setSizeButton_Click(object sender, RoutedEventArgs e)
        {
            nowMap.changeSize((short)pop_width_slider.Value, (short)pop_height_slider.Value, 1);
            updateListItem();
            onChangeSizeMap?.Invoke(nowMap);
            pop_setSizeButton.IsEnabled = false;
        }

        private void pop_copyButton_Click(object sender, RoutedEventArgs e)
        {
            // The copy gets a fresh id and a prefixed name and is appended at the end of the list.
            DMap nm = Root.RP.Copy(nowMap);
            nm.id = Root.RV.NowProject.makerMapMaxId();
            nm.name = "复制-" + nowMap.name;
            Root.RV.NowProject.maps.Add(nm);
            updateData();
        }

        private void pop_delButton_Click(object sender, RoutedEventArgs e)
        {
            // The map is removed only when the user confirms with OK; the popup closes and the
            // list is rebuilt.
            if (MessageBox.Show(Window.GetWindow(this), "确认删除地图：" + nowMap.name + "？（该操作不可恢复）", "确认", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            { 
                Root.RV.NowProject.maps.Remove(nowMap);
                MenuClose();
                nowMap = null;
                updateData();
            }
        }

        /// <summary>
        /// The add item and drag bars hold no DMap, so selecting them raises no event.
        /// </summary>
        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxItem lbi = (sender as ListBox).SelectedItem as ListBoxItem;
            if (lbi != null && lbi.DataContext != null)
            {
                DMap map = lbi.DataContext as DMap;
                if (onSelectMap != null && map != null)
                {
                    onSelectMap(map);
                }
            }
        }
    }
}
