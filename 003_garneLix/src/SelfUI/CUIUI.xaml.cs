/*
 * Provides a visual editor for either screens (DUIMain) or reusable custom controls (DUISelfCtrl),
 * chosen by isCtrl, working directly on the lists held by win.EUI. The left list shows the entries
 * of the active collection. Selecting one runs initItem, which rebuilds the canvas through
 * ctrlInit: each DUICtrlBase becomes a UBase visual made by a matching init* factory, and
 * updateAllPoint then positions them. Mouse drags and arrow keys move the selected visual, write
 * its position back into the data, reposition controls that reference it and raise onMoveCtrl.
 * Palette borders start a drag carrying a new data object plus a faint preview, and canvas_Drop
 * hands it to DropIn, which builds the visual, registers it with ctrlList and calls win.edit().
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.SelfUI.ctrl;
using GarneLix.SelfUI.Data;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using MessageBox = System.Windows.MessageBox;

namespace GarneLix.SelfUI
{
    /// <summary>
    /// CUIUI.xaml 的交互逻辑
    /// </summary>
    public partial class CUIUI : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Static, so the last selected row survives across instances and init calls.
        /// list_SelectionChanged writes it, and init passes it back to listInit so the same entry
        /// is reselected.
        /// </summary>
        private static int oldIndexUI;
        private static int oldIndexCtrl;

        /// <summary>
        /// Picks the mode. True edits custom controls (dataCtrl, PlaneCtrl, MakeCtrlId); false
        /// edits screens (dataUI, PlaneMain, MakeUIId). It also decides which palette items are
        /// visible.
        /// </summary>
        public bool isCtrl;

        /// <summary>
        /// Loaded from resources by the first constructor call and shared by every instance.
        /// scriptImage is the placeholder that initPic shows for a script-driven picture that has
        /// no preview file.
        /// </summary>
        public static Bitmap errorImage;
        public static Bitmap scriptImage;

        /// <summary>
        /// Zoom mode read by zoomCanvas: 0 fits the view, 1 is 100%, 2 is 50%, 3 is 25% and 4 is
        /// 200%. Any other value only resets the canvas size.
        /// </summary>
        public int zoomIndex;

        /// <summary>
        /// 委托
        /// </summary>
        public delegate void iFDelegate();
        /// <summary>
        /// Backing delegate for onMoveCtrl. The class invokes it with pz?.Invoke() after every
        /// keyboard nudge or drag step, so it is safe when no handler is registered.
        /// </summary>
        private iFDelegate pz;
        /// <summary>
        /// 注册委托
        /// </summary>
        public event iFDelegate onMoveCtrl
        {
            // The explicit accessors only combine handlers into pz, which lets the class invoke
            // the private delegate directly.
            add { 
                pz += value;
            }
            remove
            { 
                pz -= value;
            }
        }
        /// <summary>
        /// Owning window. It supplies the editable data (EUI), the saved snapshot used for restore
        /// (OLDUI) and edit(), which is called whenever the data changes.
        /// </summary>
        public WUIMain win;
        /// <summary>
        /// These are the same list objects as win.EUI.uis and win.EUI.ctrls, so Add and Remove here
        /// change the project data directly.
        /// </summary>
        List<DUIMain> dataUI;
        List<DUISelfCtrl> dataCtrl;//当前UI设计器率所有可用的控件

        /// <summary>
        /// Visuals of the top-level controls on the main canvas. Children of a viewport live in
        /// that UViewport's own ctrls list, not here. Selection, dimming and FindCtrlForKey search
        /// only this list and one level into viewports.
        /// </summary>
        List<UBase> ctrls;
        /// <summary>
        /// The screen or custom control currently shown. Its ctrls list is the data that the canvas
        /// and ctrlList display.
        /// </summary>
        public DUIBase now;
        /// <summary>
        /// Codes 5 to 10 are also used: 5 custom control item, 6 bar, 7 viewport, 8 auto picture, 9
        /// text, 10 control group. DropIn reads this code to know which type to pull out of the
        /// drag data.
        /// </summary>
        public int dropType;//-1不可掉落须重置  1button  2checkGroup   3picture  4region
        /// <summary>
        /// Set by Ctrl_onDown and consumed by canvas_MouseDown. This lets the canvas tell a press
        /// on a control from a press on empty space, which clears the selection.
        /// </summary>
        bool isMouseDownCtrl;
        bool isMouseDownCanvas;

        /// <summary>
        /// Set only while an arrow key is pressed with Shift and cleared on any key release.
        /// canvas_MouseMove reads it to lock a drag to one axis.
        /// </summary>
        bool isKeyDownShift;

        /// <summary>
        /// Stays false until UserControl_Loaded, so SizeChanged does not refit before the layout
        /// has real sizes.
        /// </summary>
        bool isLoad;
        /// <summary>
        /// While parked it sits at 9999,9999, which is off the visible canvas. It is disposed and
        /// replaced at the start of each palette drag.
        /// </summary>
        public UBase dropImage;//drop显示的界面的控件
        /// <summary>
        /// Null when nothing is selected. Keyboard nudges and mouse drags only act on this visual.
        /// </summary>
        UBase selectBase;//当前选择的控件
        /// <summary>
        /// dx/dy hold the last pointer position, so each move applies only the delta since the
        /// previous event. downx/downy hold the press point, used to choose the Shift axis.
        /// oldX/oldY hold the selected visual's position at selection or last mouse up, restored on
        /// the locked axis.
        /// </summary>
        double dx, dy, downx, downy, oldX, oldY;
        /// <summary>
        /// Translucent fill for region controls and their drag preview. Set in the constructor to
        /// alpha 100 cyan.
        /// </summary>
        Color regionColor;
        /// <summary>
        /// Loads the shared bitmaps only once, adds a restore item to the list's context menu and
        /// wires ctrlList copy and delete. init must still be called before any data is shown.
        /// </summary>
        public CUIUI()
        {
            InitializeComponent();
            if (errorImage == null)
            {
                errorImage = GarneLix.Properties.Resources.ui_error_pic;
            }
            if (scriptImage == null)
            {
                scriptImage = GarneLix.Properties.Resources.ui_script_pic;
            }
            // Context menu entry that reverts the selected entry to its last saved state
            // (Mi_Click).
            var mi = new System.Windows.Controls.MenuItem();
            mi.Header = RF.T("恢复上次存储的状态");
            mi.Click += Mi_Click;
            list.AddMenuItem(mi);
            regionColor = Color.FromArgb(100, 0, 255, 255);
            // ctrlList raises these after it changes the data itself. The handlers only add or
            // dispose the matching canvas visuals.
            ctrlList.onDel += CtrlList_onDel;
            ctrlList.onCopy += CtrlList_onCopy;
            isLoad = false;
        }

        /// <summary>
        /// After a Yes answer, copies each field from the entry with the same id in win.OLDUI into
        /// the current object, then redraws it. The copy is done in place, so the list item's Tag
        /// and the dataUI/dataCtrl entry keep pointing at the same object. It expects a selected
        /// list item whose id exists in OLDUI.
        /// </summary>
        private void Mi_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(RF.T("恢复到上次保存的状态，放弃现有改变，是否继续"), RF.T(""), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                ListBoxItem lbi = list.SelectedItem as ListBoxItem;
                // The two branches copy different field sets because a custom control has no close
                // event, auto-start, escape, mouse, parallel, level or start-condition settings.
                if (isCtrl)
                {
                    DUISelfCtrl duc = lbi.Tag as DUISelfCtrl;
                    DUISelfCtrl oldDuc = win.OLDUI.findCtrl(duc.id);
                    duc.ctrls = oldDuc.ctrls;
                    duc.initAfterEvent = oldDuc.initAfterEvent;
                    duc.initEvent = oldDuc.initEvent;
                    duc.name = oldDuc.name;
                    duc.script = oldDuc.script;
                    duc.updateEvent = oldDuc.updateEvent;
                    initItem(duc);
                }
                else
                {
                    DUIMain dui = lbi.Tag as DUIMain;
                    DUIMain oldDui = win.OLDUI.findUI(dui.id);
                    dui.closeEvent = oldDui.closeEvent;
                    dui.ctrls = oldDui.ctrls;
                    dui.initAfterEvent = oldDui.initAfterEvent;
                    dui.initEvent = oldDui.initEvent;
                    dui.isAutoStart = oldDui.isAutoStart;
                    dui.isEsc = oldDui.isEsc;
                    dui.isMouse = oldDui.isMouse;
                    dui.isParallel = oldDui.isParallel;
                    dui.level = oldDui.level;
                    dui.name = oldDui.name;
                    dui.scrpit = oldDui.scrpit;
                    dui.startIf = oldDui.startIf;
                    dui.updateEvent = oldDui.updateEvent;
                    initItem(dui);
                }
            }
        }

        /// <summary>
        /// Binds the editor to a window and mode and must run before any other use, because the
        /// handlers read win, dataUI, dataCtrl and ctrls. g1 stays disabled until listInit's
        /// SelectedIndex triggers list_SelectionChanged, which re-enables it and loads the entry.
        /// </summary>
        public void init(WUIMain win,bool isCtrl)
        {
            g1.IsEnabled = false;
            this.win = win;
            this.isCtrl = isCtrl;
            dataUI = win.EUI.uis;
            dataCtrl = win.EUI.ctrls;
            canvas.Children.Clear();
            ctrls = new List<UBase>();
            // Restores the row last selected in this mode. The row index is kept separately for
            // screens and for custom controls.
            listInit(isCtrl, isCtrl ? oldIndexCtrl : oldIndexUI);
            list.ScrollIntoView(list.SelectedItem);
            // In custom-control mode the palette hides the custom control item, control group and
            // region, so those types can only be placed on screens.
            if(isCtrl)
            {
                this.selfCtrl.Visibility = Visibility.Collapsed;
                this.ctrlGrop.Visibility = Visibility.Collapsed;
                this.region.Visibility = Visibility.Collapsed;
                this.addBtn.Content = RF.T("添加界面");
            }
            else
            {
                this.selfCtrl.Visibility = Visibility.Visible;
                this.ctrlGrop.Visibility = Visibility.Visible;
                this.region.Visibility = Visibility.Visible;
                this.addBtn.Content = RF.T("添加自定义控件");
            }
        }

        /// <summary>
        /// Rebuilds the list from the active collection. Each row's Tag holds the data object, and
        /// its text is the id padded to at least two digits, a colon and the name; for example, id
        /// 7 named "Title" shows "07:Title". Setting SelectedIndex at the end fires
        /// list_SelectionChanged, which loads that entry onto the canvas.
        /// </summary>
        public void listInit(bool isCtrl,int index=0)
        {
            list.Items.Clear();
            if (isCtrl)
            {
                for (int i = 0; i < dataCtrl.Count; i++)
                {
                    var lbi = new ListBoxItem();
                    lbi.Content = dataCtrl[i].id.ToString("D2") + ":" + dataCtrl[i].name;
                    lbi.Tag = dataCtrl[i];
                    list.Items.Add(lbi);
                }
            }
            else
            {
                for (int i = 0; i < dataUI.Count; i++)
                {
                    var lbi = new ListBoxItem();
                    lbi.Content = dataUI[i].id.ToString("D2") + ":" + dataUI[i].name;
                    lbi.Tag = dataUI[i];
                    list.Items.Add(lbi);
                }
            }
            list.SelectedIndex = index;
        }

        /// <summary>
        /// Marks the project edited, appends a new entry with a freshly generated id and selects it
        /// by passing its index (Count - 1) to listInit.
        /// </summary>
        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            win.edit();
            if (isCtrl)
            {
                int id = win.EUI.MakeCtrlId();
                dataCtrl.Add(new DUISelfCtrl(id));
                listInit(isCtrl, dataCtrl.Count - 1);
            }
            else
            {
                // The check only runs once 14 or more screens exist, so it first appears when
                // adding the 15th. When RF.NoActivity returns true, nothing is added.
                if (dataUI.Count > 13 && RF.NoActivity(Window.GetWindow(this), RF.T("你确定要添加超过13个界面吗？会对程序的加载速度造成影响。")))
                {
                    return;
                }
                int id = win.EUI.MakeUIId();
                dataUI.Add(new DUIMain(id));
                listInit(isCtrl, dataUI.Count - 1);
            }
        }

        /// <summary>
        /// 列表切换后初始化操作区
        /// </summary>
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list.SelectedItem == null || win==null)
            {
                g1.IsEnabled = false;
                canvas.Children.Clear();
                attribute.Children.Clear();
                ctrls.Clear();
                ctrlList.init(new List<DUICtrlBase>());
            }
            else
            {
                g1.IsEnabled = true;
                var lbi = list.SelectedItem as ListBoxItem;
                if (isCtrl)
                {
                    // Stored per mode so the next init reselects this row.
                    oldIndexCtrl = list.SelectedIndex;
                    DUISelfCtrl di2 = lbi.Tag as DUISelfCtrl;
                    if (di2 != null)
                    {
                        g1.IsEnabled = true;
                        initItem(di2);
                    }
                }
                else
                {
                    oldIndexUI = list.SelectedIndex;
                    DUIMain di = lbi.Tag as DUIMain;
                    if (di != null)
                    {
                        g1.IsEnabled = true;
                        initItem(di);
                    }
                }
            }
        }

        /// <summary>
        /// Serialises the selected entry with RF.SaveToClipboard. The index argument is ignored;
        /// the list's current selection is used instead.
        /// </summary>
        private void list_onCopy(int index)
        {
            if(list.SelectedItem == null) return;
            if (isCtrl)
            {
                ListBoxItem lbi = list.SelectedItem as ListBoxItem;
                DUISelfCtrl dvalue = lbi.Tag as DUISelfCtrl;
                RF.SaveToClipboard(dvalue);
            }
            else
            {
                ListBoxItem lbi = list.SelectedItem as ListBoxItem;
                DUIMain dvalue = lbi.Tag as DUIMain;
                RF.SaveToClipboard(dvalue);
            }
        }
        /// <summary>
        /// Removes the selected entry from the project list, then rebuilds the list with the first
        /// row selected (index defaults to 0).
        /// </summary>
        private void list_onDel(int index)
        {
            if(list.SelectedItem == null) return;
            win.edit();
            ListBoxItem lbi = list.SelectedItem as ListBoxItem;
            if (isCtrl)
            {
                DUISelfCtrl dvalue = lbi.Tag as DUISelfCtrl;
                dataCtrl.Remove(dvalue);
                listInit(isCtrl);
            }
            else
            {
                DUIMain dvalue = lbi.Tag as DUIMain;
                dataUI.Remove(dvalue);
                listInit(isCtrl);
            }
        }
        /// <summary>
        /// Both modes read clipboard data under the same "UI_CTRL" name. When RF.LoadForClipboard
        /// yields null, nothing changes. Otherwise the pasted entry gets a new id so it cannot
        /// clash with the entry it was copied from, is appended, selected and marked as an edit.
        /// </summary>
        private void list_onPast(int index)
        {
            if (isCtrl)
            {
                DUISelfCtrl dvalue = RF.LoadForClipboard<DUISelfCtrl>("UI_CTRL");
                if (dvalue != null)
                {
                    dvalue.id = win.EUI.MakeCtrlId();
                    dataCtrl.Add(dvalue);
                    listInit(isCtrl, dataCtrl.Count - 1);
                    win.edit();
                }
            }
            else
            {
                DUIMain dvalue = RF.LoadForClipboard<DUIMain>("UI_CTRL");
                if (dvalue != null)
                {
                    dvalue.id = win.EUI.MakeUIId();
                    dataUI.Add(dvalue);
                    listInit(isCtrl, dataUI.Count - 1);
                    win.edit();
                }
            }
        }

        /// <summary>
        /// 缩放窗口中的画布
        /// </summary>
        public void zoomCanvas()
        {
            canvas.Width = RV.NowProject.gameWidth;
            canvas.Height = RV.NowProject.gameHeight;
            // Fit mode hides the scroll bars because updateZoomSize makes the whole canvas fit the
            // visible area.
            if (zoomIndex == 0)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                updateZoomSize();
            }
            else if (zoomIndex == 1)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 1;
                zoomGrid.Width = RV.NowProject.gameWidth;
                zoomGrid.Height = RV.NowProject.gameHeight;
            }
            else if (zoomIndex == 2)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 0.5;
                zoomGrid.Width = RV.NowProject.gameWidth / 2;
                zoomGrid.Height = RV.NowProject.gameHeight / 2;
            }
            else if (zoomIndex == 3)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 0.25;
                zoomGrid.Width = RV.NowProject.gameWidth / 4;
                zoomGrid.Height = RV.NowProject.gameHeight / 4;
            }
            else if (zoomIndex == 4)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 2;
                zoomGrid.Width = RV.NowProject.gameWidth * 2;
                zoomGrid.Height = RV.NowProject.gameHeight * 2;
            }
        }
        /// <summary>
        /// 更新缩放区域画布，ZoomableCanvas大小
        /// </summary>
        public void updateZoomSize()
        {
            var sw = scroll.ActualWidth;
            var sh = scroll.ActualHeight;
            double zoom = 1;
            double r1 = sw / RV.NowProject.gameWidth;
            double r2 = sh / RV.NowProject.gameHeight;
            double x = (sw - RV.NowProject.gameWidth * 1.0 * r2) / 2;
            if (x < 0)
            {
                zoom = r1;
            }
            else
            {
                zoom = r2;
            }
            canvas.Scale = zoom;
            zoomGrid.Width = RV.NowProject.gameWidth * zoom;
            zoomGrid.Height = RV.NowProject.gameHeight * zoom;
        }

        /// <summary>
        /// 初始化UI界面
        /// </summary>
        public void initItem(DUIMain dui)
        {
            this.now = dui;
            ctrlList.init(now.ctrls);
            ctrls = new List<UBase>();
            ctrlInit(now.ctrls, ctrls, canvas, true);
            attribute.Children.Clear();
            attribute.Children.Add(new PlaneMain(now as DUIMain,this.win));
        }
        /// <summary>
        /// 初始化自定义控件
        /// </summary>
        public void initItem(DUISelfCtrl dctrl)
        {
            this.now = dctrl;
            ctrlList.init(now.ctrls);
            ctrls = new List<UBase>();
            ctrlInit(now.ctrls, ctrls, canvas, true);
            attribute.Children.Clear();
            attribute.Children.Add(new PlaneCtrl(now as DUISelfCtrl,this.win));
        }
        /// <summary>
        /// 初始化画布中的控件
        /// </summary>
        /// <param name="list">数据</param>
        public void ctrlInit(List<DUICtrlBase> list, List<UBase> ccs, ZoomableCanvas zc,bool isDown = false)
        {
            zc.Children.Clear();                                        
            ccs.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                if (item is DUIButton)
                {
                    var uc = initButton(item as DUIButton, zc, ccs, isDown);
                    ccs.Add(uc);
                    
                }
                else if(item is DUIView)
                {
                    var uc = initView(item as DUIView, zc, ccs, isDown);
                    ccs.Add(uc);
                    // Viewport children are passed the same isDown, so they stay selectable on the
                    // canvas.
                    ctrlInit((item as DUIView).ctrls, uc.ctrls, uc.canvas, isDown);
                }
                else if(item is DUICheck)
                {
                    var uc = initCheck(item as DUICheck, zc, ccs, isDown);
                    ccs.Add(uc);
                }
                else if (item is DUIPic)
                {
                    var uc = initPic(item as DUIPic, zc, ccs, isDown);
                    ccs.Add(uc);
                }
                else if (item is DUIRegion)
                {
                    var uc = initRegion(item as DUIRegion, zc, ccs,isDown);
                    ccs.Add(uc);
                }
                else if (item is DUIText)
                {
                    var uc = initText(item as DUIText, zc, ccs,isDown);
                    ccs.Add(uc);
                }
                else if (item is DUIBar)
                {
                    var uc = initBar(item as DUIBar, zc, ccs, isDown);
                    ccs.Add(uc);
                }
                else if (item is DUIAutoPic)
                {
                    var uc = initAutoPic(item as DUIAutoPic, zc, ccs, isDown);
                    ccs.Add(uc);
                }
                else if (item is DUICtrlItem)
                {
                    var uc = initSelfItem(item as DUICtrlItem, zc, ccs, isDown);
                    ccs.Add(uc);
                    // The id must resolve in win.EUI, because the returned definition's ctrls list
                    // is read right away.
                    var duic = win.EUI.findCtrl((item as DUICtrlItem).id);
                    ctrlInit(duic.ctrls, uc.ctrls, uc.canvas, false);
                }
                else if (item is DUIGroup)
                {
                    var uc = initSelfGrup(item as DUIGroup, zc, ccs, isDown);
                    ccs.Add(uc);
                }
            }
            // Positions are set only after all visuals exist, because a control may reference a
            // sibling that appears later in the list.
            updateAllPoint(ccs);
        }
        /// <summary>
        /// 更新指定界面上的全部控件的位置
        /// </summary>
        public void updateAllPoint(List<UBase> ccs)
        {
            for (int i = 0; i < ccs.Count; i++)
            {
                if (ccs[i].data.reference == "")
                {
                    initUBasePoint(ccs[i], ccs[i].data);
                }
            }
            for (int i = 0; i < ccs.Count; i++)
            {
                if (ccs[i].data.reference != "")
                {
                    initUBasePoint(ccs[i], ccs[i].data);
                }
            }
        }

        /// <summary>
        /// 得到关联控件的矩形
        /// </summary>
        Rect getCtrlRect(DUICtrlBase data, List<UBase> ctrls)
        {
            if (data.viewportKey == "")
            {
                if (data.reference == "")
                {
                    return new Rect();
                }
                else
                {
                    for (int i = 0; i < ctrls.Count; i++)
                    {
                        if (ctrls[i].data.key == data.reference)
                        {
                            return ctrls[i].Rect;
                        }
                    }
                }
            }//不在view控件内
            else
            {
                var v = FindCtrlForKey(data.viewportKey);
                if (data.reference == "")
                {
                    if (v!=null && v is UViewport)
                    {
                        return new Rect(0, 0,v.Rect.Width,v.Rect.Height);
                    }
                }
                else
                {
                    if (v != null && v is UViewport)
                    {
                        UViewport uv = v as UViewport;
                        for (int j = 0; j < uv.ctrls.Count; j++)
                        {
                            if (uv.ctrls[j].data.key == data.reference)
                            {
                                return uv.ctrls[j].Rect;
                            }
                        }
                    }
                }
            }
            return new Rect();
        }
        /// <summary>
        /// 初始化按钮
        /// </summary>
        USprite initButton(DUIButton button, ZoomableCanvas zc, List<UBase> flist,bool isDown)
        {
            Bitmap bm = null;
            if (button.picType == 1)
            {
                var dv = RF.FindValue(button.pic1);
                if (dv != null)
                {
                    bm = RF.LoadBitmap(RV.WorkPath + "image\\" + dv.getStringValue());
                }
            }
            else
            {
                bm = RF.LoadBitmap(RV.WorkPath + "image\\" + button.pic1);
            }
            // Starts at an empty Rect; callers then place it with initUBasePoint, updateAllPoint
            // or explicit X/Y.
            USprite image = new USprite(zc, bm,new Rect());
            image.data = button;
            image.Z = button.level;
            // Data stores zoom as a percentage and opacity as 0 to 255. For example, zoomX 150
            // becomes 1.5 and opacity 128 becomes about 0.502.
            image.ZoomX = button.zoomX * 1.0 / 100;
            image.ZoomY = button.zoomY * 1.0 / 100;
            image.Opacity = button.opacity * 1.0 / 255;
            image.Angle = button.angle;
            // Only visuals created with isDown react to presses by selecting themselves. Inner
            // parts of custom controls are built with false.
            if(isDown) image.onDown += Ctrl_onDown;
            image.drawMinText(button.text);
            // flist is the sibling list that getCtrlRect searches when this control is positioned
            // by reference.
            image.flist = flist;
            return image;
        }
        /// <summary>
        /// 初始化复选框
        /// </summary>
        USpriteGroup initCheck(DUICheck check, ZoomableCanvas zc, List<UBase> flist, bool isDown)
        {
            Bitmap bm = RF.LoadBitmap(RV.WorkPath + "image\\" + check.pic1);
            Bitmap bm2 = RF.LoadBitmap(RV.WorkPath + "image\\" + check.pic2);
            USpriteGroup image = new USpriteGroup(zc, bm, bm2, check.num, 0);
            image.Dx = check.dx;
            image.Dy = check.dy;
            image.data = check;
            image.Z = check.level;
            image.ZoomX = check.zoomX * 1.0 / 100;
            image.ZoomY = check.zoomY * 1.0 / 100;
            image.Opacity = check.opacity * 1.0 / 255;
            image.Angle = check.angle;
            if (isDown) image.onDown += Ctrl_onDown;
            image.drawTitle(check, -1);
            image.flist = flist;
            return image;
        }


        /// <summary>
        /// 初始化静态图片
        /// </summary>
        USprite initPic(DUIPic pic, ZoomableCanvas zc, List<UBase> flist, bool isDown)
        {
            Bitmap bm = null;
            bool isRegion = false;
            if (pic.userType == 0)
            {
                bm = RF.LoadBitmap(RV.WorkPath + "image\\" + pic.pic);
            }
            else if (pic.userType == 1)
            {
                var v = RF.FindValue(pic.vid);
                if (v != null)
                {
                    bm = RF.LoadBitmap(RV.WorkPath + "image\\" + v.getStringValue());
                }
            }
            else if (pic.userType == 2)
            {
                if (pic.preview != null && pic.preview.Length > 0)
                {
                    bm = RF.LoadBitmap(RV.WorkPath + "image\\" + pic.preview);
                }
                else
                {
                    bm = scriptImage;
                }
            }
            else if (pic.userType == 3)//图片范围
            {
                isRegion = true;
            }
            USprite image = null;
            if (isRegion)
            {
                image=new USprite(zc,Color.FromArgb(125,255,255,255),pic.width,pic.height);
            }
            else
            {
                image=new USprite(zc, bm, new Rect());
            }
            image.data = pic;
            image.Z = pic.level;
            image.ZoomX = pic.zoomX * 1.0 / 100;
            image.ZoomY = pic.zoomY * 1.0 / 100;
            image.Opacity = pic.opacity * 1.0 / 255;
            image.Angle = pic.angle;
            if (isDown) image.onDown += Ctrl_onDown;
            // Sets both Yx and Yy to 0 when origin is 0 and to 0.5 otherwise.
            image.Yy = image.Yx = pic.origin == 0 ? 0 : 0.5;
            image.flist = flist;
            return image;
        }

        /// <summary>
        /// 初始化自动图片
        /// </summary>
        USprite initAutoPic(DUIAutoPic aPic, ZoomableCanvas zc, List<UBase> flist, bool isDown)
        {
            Bitmap bm = USprite.getAutoPic(aPic);
            USprite image = new USprite(zc, bm, new Rect());
            image.data = aPic;
            image.Z = aPic.level;
            image.Opacity = aPic.opacity * 1.0 / 255;
            if (isDown) image.onDown += Ctrl_onDown;
            image.flist = flist;
            return image;
        }

        /// <summary>
        /// 初始化区域
        /// </summary>
        USprite initRegion(DUIRegion region, ZoomableCanvas zc, List<UBase> flist, bool isDown)
        {
            USprite sprite = new USprite(zc,regionColor,region.width,region.height);
            sprite.data = region;
            sprite.Z = region.level;
            if (isDown) sprite.onDown += Ctrl_onDown;
            sprite.flist = flist;
            return sprite;
        }

        /// <summary>
        /// 初始化视窗
        /// </summary>
        UViewport initView(DUIView view, ZoomableCanvas zc, List<UBase> flist, bool isDown)
        {
            UViewport sprite = new UViewport(zc,view.width,view.height,this);
            sprite.data = view;
            sprite.setClip(view.type);
            sprite.Z = view.level;
            if (isDown) sprite.onDown += Ctrl_onDown;
            sprite.flist = flist;
            return sprite;
        }

        /// <summary>
        /// 初始化文本
        /// </summary>
        USprite initText(DUIText text, ZoomableCanvas zc, List<UBase> flist, bool isDown)
        {
            ISprite.JSize size = ISprite.getDrawTextSize(text.fontColor.TColor() + ";" + text.fontSize.ToString() + ";" + text.getDrawText(), text.isAutoNewLine, text.lineSize,
                1.2);
            USprite sprite = new USprite(zc,new Bitmap((int)size.width,(int)size.height),new Rect());
            sprite.drawUIText(text);
            sprite.data = text;
            sprite.Z = text.level;
            sprite.ZoomX = text.zoomX * 1.0 / 100;
            sprite.ZoomY = text.zoomY * 1.0 / 100;
            sprite.Opacity = text.opacity * 1.0 / 255;
            sprite.Angle = text.angle;
            if (isDown) sprite.onDown += Ctrl_onDown;
            sprite.flist = flist;
            return sprite;
        }

        /// <summary>
        /// 初始化滚动条
        /// </summary>
        UScrollBar initBar(DUIBar bar,ZoomableCanvas zc, List<UBase> flist, bool isDown)
        {
            Bitmap b1 = RF.LoadBitmap(RV.WorkPath + "image\\" + bar.pic1);
            Bitmap b2 = RF.LoadBitmap(RV.WorkPath + "image\\" + bar.pic2);
            UScrollBar b = new UScrollBar(zc, b1, b2, bar.dir, bar.previewValue);
            b.data = bar;
            b.Z = bar.level;
            b.Opacity = bar.opacity * 1.0 / 255;
            if (isDown) b.onDown += Ctrl_onDown;
            b.flist = flist;
            return b;
        }

        /// <summary>
        /// 自定义引用控件
        /// </summary>
        UViewport initSelfItem(DUICtrlItem ci, ZoomableCanvas zc, List<UBase> flist, bool isDown)
        {
            UViewport view = new UViewport(zc, ci.pwidth, ci.pheight,this,true);
            view.data = ci;
            view.Z = ci.level;
            if (isDown) view.onDown += Ctrl_onDown;
            view.flist = flist;
            return view;
        }

        /// <summary>
        /// 自定义控件组
        /// </summary>
        USpriteGroup2 initSelfGrup(DUIGroup ci, ZoomableCanvas zc, List<UBase> flist, bool isDown)
        {
            USpriteGroup2 c = new USpriteGroup2(zc, ci, this);
            c.data = ci;
            c.Z = ci.level;
            if (isDown) c.onDown += Ctrl_onDown;
            c.flist = flist;
            return c;
        }

        /// <summary>
        /// 刷新控件的x，y
        /// </summary>
        public void initUBasePoint(UBase sp, DUICtrlBase ctrl)
        {
            var r = getCtrlRect(ctrl,sp.flist);
            sp.X = ctrl.HPointUI(sp.Size, r);
            sp.Y = ctrl.VPointUI(sp.Size, r);
        }

        /// <summary>
        /// 刷新关联控件
        /// </summary>
        public void updateUBaseRelativePoint(string key)
        {
            for (int i = 0; i < ctrls.Count; i++)
            {
                if (ctrls[i].data.reference == key)
                {
                    initUBasePoint(ctrls[i], ctrls[i].data);
                }
                if (ctrls[i] is UViewport)
                {
                    UViewport u = ctrls[i] as UViewport;
                    for (int j = 0; j < u.ctrls.Count; j++)
                    {
                        if (u.ctrls[j].data.reference == key)
                        {
                            initUBasePoint(u.ctrls[j], u.ctrls[j].data);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// A press on a control sets isMouseDownCtrl, which canvas_MouseDown later consumes, and
        /// records the drag start in dx and dy. Focus moves to the canvas so arrow keys reach
        /// canvas_KeyDown. The selection is handed to ctrlList instead of setting selectBase here.
        /// A second press is ignored until the flag is reset.
        /// </summary>
        private void Ctrl_onDown(UBase uCtrl,MouseButtonEventArgs e)
        {
            if (isMouseDownCtrl) return;
            isMouseDownCtrl = true;
            Point p = e.GetPosition(canvas);
            dx = p.X;
            dy = p.Y;
            canvas.Focus();
            ctrlList.select(uCtrl.data);
        }

        /// <summary>
        /// Any key release clears the Shift flag, even when Shift itself is still held.
        /// </summary>
        private void canvas_KeyUp(object sender, KeyEventArgs e)
        {
            isKeyDownShift = false;
        }

        /// <summary>
        /// Arrow keys nudge the selected control's stored x or y by 1, or by 10 when Shift is the
        /// only modifier. The visual is then repositioned from the data, dependents follow, and
        /// onMoveCtrl fires. Controls with pointUserValue set are not nudged.
        /// </summary>
        private void canvas_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (selectBase == null || selectBase.data.pointUserValue) return;
            int ss = 1;
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
            {
                isKeyDownShift = true;
                ss = 10;
            }
            if (e.Key == Key.Left)
            {
                selectBase.data.x -= ss;
                initUBasePoint(selectBase, selectBase.data);
                updateUBaseRelativePoint(selectBase.data.key);
                pz?.Invoke();
            }
            else if(e.Key == Key.Right)
            {
                selectBase.data.x += ss;
                initUBasePoint(selectBase, selectBase.data);
                updateUBaseRelativePoint(selectBase.data.key);
                pz?.Invoke();
            }
            else if(e.Key == Key.Up)
            {
                selectBase.data.y -= ss;
                initUBasePoint(selectBase, selectBase.data);
                updateUBaseRelativePoint(selectBase.data.key);
                pz?.Invoke();
            }
            else if(e.Key == Key.Down)
            {
                selectBase.data.y += ss;
                initUBasePoint(selectBase, selectBase.data);
                updateUBaseRelativePoint(selectBase.data.key);
                pz?.Invoke();
            }
        }

        /// <summary>
        /// 选择指定控件
        /// </summary>
        void ctrlSelect(UBase uCtrl)
        {
            selectBase = uCtrl;
            oldX = selectBase.X;
            oldY = selectBase.Y;
            for (int i = 0; i < ctrls.Count; i++)
            {
                if (ctrls[i]!=uCtrl)
                {
                    ctrls[i].Opacity = ctrls[i].data.opacity * 0.4 / 255;
                }
                else
                {
                    ctrls[i].Opacity = 1;
                }
            }
        }
        /// <summary>
        /// 选择指定控件
        /// </summary>
        void ctrlSelect(DUICtrlBase uCtrl)
        {
            if (uCtrl.viewportKey != "")
            {
                var uv=FindCtrlForKey(uCtrl.viewportKey);
                if (uv != null && uv is UViewport)
                {
                    UViewport uv2 = FindCtrlForKey(uCtrl.viewportKey) as UViewport;
                    uv.Opacity = uv.data.opacity * 1.0 / 255;
                    for (int i = 0; i < uv2.ctrls.Count; i++)
                    {
                        if (uv2.ctrls[i].data != uCtrl)
                        {
                            uv2.ctrls[i].Opacity = uv2.ctrls[i].data.opacity * 0.4 / 255;
                        }
                        else
                        {
                            uv2.ctrls[i].Opacity = uCtrl.opacity * 1.0 / 255;
                            selectBase = uv2.ctrls[i]
                                ;
                            oldX = selectBase.X;
                            oldY = selectBase.Y;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < ctrls.Count; i++)
                {
                    if (ctrls[i].data != uCtrl)
                    {
                        ctrls[i].Opacity = ctrls[i].data.opacity * 0.4 / 255;
                    }
                    else
                    {
                        ctrls[i].Opacity = uCtrl.opacity * 1.0 / 255;
                        selectBase = ctrls[i];
                        oldX = selectBase.X;
                        oldY = selectBase.Y;
                    }
                }
            }
        }

        /// <summary>
        /// Records the press point for both incremental and axis-locked dragging. If the press
        /// started on a control, it only consumes that flag. A press on empty canvas restores every
        /// opacity, including one level into viewports, and clears both the selection and
        /// ctrlList's selection.
        /// </summary>
        private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(canvas);
            dx = downx = p.X;
            dy = downy = p.Y;
            isMouseDownCanvas = true;
            if (isMouseDownCtrl)
            {
                isMouseDownCtrl = false;
            }
            else
            {
                for (int i = 0; i < ctrls.Count; i++)
                {
                    ctrls[i].Opacity = ctrls[i].data.opacity * 1.0 / 255;
                    if (ctrls[i] is UViewport)
                    {
                        UViewport uv = ctrls[i] as UViewport;
                        for (int j = 0; j < uv.ctrls.Count; j++)
                        {
                            uv.ctrls[j].Opacity = uv.ctrls[j].data.opacity * 1.0 / 255;
                        }
                    }
                }
                selectBase = null;
                ctrlList.SelectedItem = null;
                canvas.Focus();
            }
        }

        /// <summary>
        /// Ends any drag. Saving the position here makes it the base for the next Shift-locked
        /// drag.
        /// </summary>
        private void canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            isMouseDownCanvas = false;
            isMouseDownCtrl = false;
            if(selectBase!=null)
            {
                oldX = selectBase.X;
                oldY = selectBase.Y;
            }
        }

        /// <summary>
        /// Drags only while a control is selected, the press began on the canvas, the left button
        /// is held, the control is not pointUserValue and notLock is true. The visual moves by the
        /// pointer delta, and HPointUI_R and VPointUI_R then write the matching stored position
        /// back into the data using the top-level anchor rectangle.
        /// </summary>
        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(canvas);
            canvas.Focus();
            if (selectBase!=null && isMouseDownCanvas && !selectBase.data.pointUserValue && selectBase.data.notLock && e.LeftButton == MouseButtonState.Pressed)
            {
                double nx = p.X, ny = p.Y;
                // Shift locks one axis, chosen by the distance from the press point. Horizontal
                // wins only when it exceeds vertical by more than 10. For example, from (100,100)
                // to (130,105) gives 30 > 5 + 10, so the move is horizontal; at (112,105), 12 is
                // not above 15, so the move is vertical.
                if (isKeyDownShift)
                {
                    if (Math.Abs(nx - downx) > Math.Abs(ny - downy) + 10)
                    {
                        selectBase.X += (nx - dx);
                        selectBase.Y = oldY;
                        selectBase.data.HPointUI_R(selectBase.X, selectBase.Size, getCtrlRect(selectBase.data, ctrls));
                        selectBase.data.VPointUI_R(selectBase.Y, selectBase.Size, getCtrlRect(selectBase.data, ctrls));
                    }
                    else
                    {
                        selectBase.X = oldX;
                        selectBase.Y = selectBase.Y + (ny - dy);
                        selectBase.data.HPointUI_R(selectBase.X, selectBase.Size, getCtrlRect(selectBase.data, ctrls));
                        selectBase.data.VPointUI_R(selectBase.Y, selectBase.Size, getCtrlRect(selectBase.data, ctrls));
                    }
                }
                else
                {
                    selectBase.X = selectBase.X + (nx - dx);
                    selectBase.Y = selectBase.Y + (ny - dy);
                    selectBase.data.HPointUI_R(selectBase.X, selectBase.Size, getCtrlRect(selectBase.data, ctrls));
                    selectBase.data.VPointUI_R(selectBase.Y, selectBase.Size, getCtrlRect(selectBase.data, ctrls));
                }
                updateUBaseRelativePoint(selectBase.data.key);
                pz?.Invoke();
                // Updated only after the move is applied, so the next event moves by the new delta
                // only.
                dx = p.X;
                dy = p.Y;
            }
        }

        /// <summary>
        /// A press on a palette border disposes the previous preview and creates a fresh data
        /// object. Its key comes from DUIMain.MakerKey with a type prefix, checked against
        /// now.ctrls. The code also sets dropType and builds a preview visual. The custom control
        /// item and the control group get no preview. A sender matching no border leaves dropType
        /// at -1, so no drag starts.
        /// </summary>
        private void Border_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            object data = null;
            if (dropImage != null)
            {
                dropImage.dispose();
                dropImage = null;
            }
            dropType = -1;
            var workPath=RV.WorkPath + "image\\";
            if (sender as Border == button)
            {
                data = new DUIButton(DUIMain.MakerKey("btn",now.ctrls));
                dropType = 1;
                DUIButton db = data as DUIButton;
                Bitmap bm = RF.LoadBitmap(workPath + db.pic1);
                dropImage = new USprite(canvas, bm, new Rect());
                USprite sp = dropImage as USprite;
                sp.drawMinText(db.text);
            }
            else if (sender as Border == buttonGroup)
            {
                data = new DUICheck(DUIMain.MakerKey("panel",now.ctrls));
                dropType = 2;
                DUICheck db = data as DUICheck;
                Bitmap bm = RF.LoadBitmap(workPath + db.pic1);
                Bitmap bm2 = RF.LoadBitmap(workPath + db.pic2);
                dropImage = new USpriteGroup(canvas, bm, bm2, db.num, 0);
                USpriteGroup us = dropImage as USpriteGroup;
                us.Dx = db.dx;
                us.Dy = db.dy;
                us.drawTitle(db,-1);
            }
            else if (sender as Border == pictrue)
            {
                data = new DUIPic(DUIMain.MakerKey("pic", now.ctrls));
                dropType = 3;
                DUIPic dp = data as DUIPic;
                Bitmap bm = RF.LoadBitmap(workPath + dp.pic);
                dropImage = new USprite(canvas, bm, new Rect());
            }
            else if (sender as Border == region)
            {
                data = new DUIRegion(DUIMain.MakerKey("region", now.ctrls));
                dropType = 4;
                DUIRegion dr = data as DUIRegion;
                dropImage = new USprite(canvas, regionColor,dr.width,dr.height);
            }
            else if(sender as Border == selfCtrl)
            {
                dropType = 5;
                data = new DUICtrlItem(DUIMain.MakerKey("ctrlItem", now.ctrls));
            }
            else if(sender as Border== bar)
            {
                dropType = 6;
                DUIBar bar = new DUIBar(DUIMain.MakerKey("bar", now.ctrls));
                data = bar;
                dropImage = initBar(bar, canvas, ctrls,false);
            }
            else if(sender as Border==viewport)
            {
                dropType = 7;
                data = new DUIView(DUIMain.MakerKey("view", now.ctrls));
                var v = data as DUIView;
                dropImage = new USprite(canvas, Color.FromArgb(125, 255, 125, 0), v.width, v.height);
            }
            else if(sender as Border==autoPic)
            {
                dropType = 8;
                var dap=new DUIAutoPic(DUIMain.MakerKey("autoPic", now.ctrls));
                data = dap;
                dropImage = initAutoPic(dap, canvas, ctrls,false);
            }
            else if(sender as Border==text)
            {
                dropType = 9;
                data = new DUIText(DUIMain.MakerKey("text", now.ctrls));
                var t = data as DUIText;
                Size size = USprite.drawSize(t.fontColor.TColor() + ";" + t.fontSize.ToString() + ";" + t.getDrawText(), false, 0, t.lineHeight * 1.0 / 100);
                var st = new USprite(canvas, new Bitmap((int)size.Width, (int)size.Height), new Rect());
                st.drawUIText(t);
                dropImage=st;
            }
            else if(sender as Border == ctrlGrop)
            {
                dropType = 10;
                data = new DUIGroup(DUIMain.MakerKey("ctrlGroup", now.ctrls));
            }
            // The preview is parked off-canvas, faint, near the top Z and disabled so it does not
            // catch the pointer; DragOver brings it under the cursor. DragDrop.DoDragDrop does not
            // return until the drag operation ends.
            if (dropType >= 0)
            {
                if (dropImage != null)
                {
                    dropImage.Opacity = 0.3;
                    dropImage.X = 9999;
                    dropImage.Y = 9999;
                    dropImage.Z = int.MaxValue-10;
                    dropImage.setEnable(false);
                }
                DragDrop.DoDragDrop(sender as Border, data, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Keeps the preview 10 units up and left of the pointer, the same offset DropIn subtracts
        /// when storing the dropped position.
        /// </summary>
        private void canvas_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            Point p = e.GetPosition(canvas);
            if (dropImage != null)
            {
                dropImage.X = p.X - 10;
                dropImage.Y = p.Y - 10;
            }
        }

        /// <summary>
        /// While a drag is over the canvas, viewports are lifted to near the top Z and every other
        /// visual is disabled, so only viewports stay interactive during the drag.
        /// </summary>
        private void canvas_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            for (int i = 0; i < ctrls.Count; i++)
            {
                if (ctrls[i].data is DUIView)
                {
                    ctrls[i].Z=int.MaxValue - 1;
                }
                else
                {
                    ctrls[i].setEnable(false);
                }
            }
        }

        /// <summary>
        /// Re-enables the non-viewport visuals and parks the preview off-canvas again. Raised
        /// viewports are left as they are here and get their levels back in canvas_Drop.
        /// </summary>
        private void canvas_DragLeave(object sender, System.Windows.DragEventArgs e)
        {
            for (int i = 0; i < ctrls.Count; i++)
            {
                if (ctrls[i].data is DUIView)
                {

                }
                else
                {
                    ctrls[i].setEnable(true);
                }
            }
            if (dropImage != null)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                dropImage.X = 9999;
                dropImage.Y = 9999;
            }
        }

        /// <summary>
        /// Undoes the DragEnter changes: viewports get their Z back from their level and other
        /// visuals are re-enabled. The drop is then placed at top level, and the preview is parked.
        /// </summary>
        private void canvas_Drop(object sender, System.Windows.DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            for (int i = 0; i < ctrls.Count; i++)
            {
                if (ctrls[i].data is DUIView)
                {
                    ctrls[i].Z = ctrls[i].data.level;
                }
                else
                {
                    ctrls[i].setEnable(true);
                }
            }
            DropIn(e, ctrls, canvas, now.ctrls,null);
            if (dropImage != null)
            {
                dropImage.X = 9999;
                dropImage.Y = 9999;
            }
        }

        /// <summary>
        /// Places a dropped object into the given visual list, canvas and data container; vp and vk
        /// identify the target viewport, and the empty default means top level. The drag data is
        /// read by the type that dropType names. The first control dropped on an empty custom
        /// control goes to 0,0. Any other drop goes to the pointer minus 10, and level becomes the
        /// list count + 1, so the newest control stacks on top.
        /// </summary>
        public void DropIn(System.Windows.DragEventArgs e,List<UBase> list, ZoomableCanvas zc,List<DUICtrlBase> datas,DUIView vp,string vk="")
        {
            DUICtrlBase data = null;
            if (dropType == 1)
            {
                data = e.Data.GetData(typeof(DUIButton)) as DUIButton;
            }
            else if (dropType == 2)
            {
                data = e.Data.GetData(typeof(DUICheck)) as DUICheck;
            }
            else if (dropType == 3)
            {
                data = e.Data.GetData(typeof(DUIPic)) as DUIPic;
            }
            else if (dropType == 4)
            {
                data = e.Data.GetData(typeof(DUIRegion)) as DUIRegion;
            }
            else if(dropType == 5)
            {
                data = e.Data.GetData(typeof(DUICtrlItem)) as DUICtrlItem;
            }
            else if (dropType == 6)
            {
                data = e.Data.GetData(typeof(DUIBar)) as DUIBar;
            }
            else if (dropType == 7)
            {
                data = e.Data.GetData(typeof(DUIView)) as DUIView;
            }
            else if (dropType == 8)
            {
                data = e.Data.GetData(typeof(DUIAutoPic)) as DUIAutoPic;
            }
            else if (dropType == 9)
            {
                data = e.Data.GetData(typeof(DUIText)) as DUIText;
            }
            else if(dropType == 10)
            {
                data = e.Data.GetData(typeof(DUIGroup)) as DUIGroup;
            }
            if (data != null)
            {
                data.viewportKey = vk;
                // Checks the edited item's top-level list even when dropping into a viewport.
                if (isCtrl && now.ctrls.Count<=0)
                {
                    data.x = 0;
                    data.y = 0;
                }
                else
                {
                    data.x = (int)(e.GetPosition(zc).X - 10);
                    data.y = (int)(e.GetPosition(zc).Y - 10);
                }
                data.level = list.Count+1;
                if (dropType == 1)
                {
                    var but = data as DUIButton;
                    var uc = initButton(but, zc, ctrls,true);
                    uc.X = data.x;
                    uc.Y = data.y;
                    list.Add(uc);
                }
                else if (dropType == 2)
                {
                    var but = data as DUICheck;
                    var uc = initCheck(but, zc, ctrls,true);
                    uc.X = data.x;
                    uc.Y = data.y;
                    list.Add(uc);
                }
                else if (dropType == 3)
                {
                    var but = data as DUIPic;
                    var uc = initPic(but, zc, ctrls, true);
                    uc.X = data.x;
                    uc.Y = data.y;
                    list.Add(uc);
                }
                else if (dropType == 4)
                {
                    var but = data as DUIRegion;
                    var uc = initRegion(but, zc, ctrls,true);
                    uc.X = data.x;
                    uc.Y = data.y;
                    list.Add(uc);
                }
                else if (dropType == 5)
                {
                    // A custom control item needs a definition picked in the WUICtrls dialog.
                    // Cancelling, or confirming without a choice, returns before ctrlList.addItem
                    // and win.edit, so the drop is dropped. The chosen definition's parts are
                    // rendered with isDown false.
                    WUICtrls wc = new WUICtrls(win.EUI,win);
                    wc.Owner = win;
                    var b = wc.ShowDialog();
                    if (b.HasValue && b.Value)
                    {
                        if (wc.selectCtrl != null)
                        {
                            DUICtrlItem ci = data as DUICtrlItem;
                            ci.id = wc.selectCtrl.id;
                            DUISelfCtrl dsf = win.EUI.findCtrl(ci.id);
                            UViewport view = initSelfItem(ci, zc, ctrls,true);
                            view.X = data.x;
                            view.Y = data.y;
                            ctrlInit(dsf.ctrls, view.ctrls, view.canvas, false);
                            list.Add(view);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else if (dropType == 6)
                {
                    UScrollBar use = initBar(data as DUIBar, zc, ctrls, true);
                    use.X = data.x;
                    use.Y = data.y;
                    list.Add(use);
                }
                else if (dropType == 7)
                {
                    var view = data as DUIView;
                    UViewport use = initView(view, zc, ctrls, true);
                    use.X = data.x;
                    use.Y = data.y;
                    list.Add(use);
                }
                else if (dropType == 8)
                {
                    var pic = data as DUIAutoPic;
                    USprite use = initAutoPic(pic, zc, ctrls, true);
                    use.X = data.x;
                    use.Y = data.y;
                    list.Add(use);
                }
                else if (dropType == 9)
                {
                    var text = data as DUIText;
                    USprite use = initText(text, zc, ctrls, true);
                    use.X = data.x;
                    use.Y = data.y;
                    list.Add(use);
                }
                else if(dropType ==10)
                {
                    // A control group uses the same picker dialog, but only the chosen id is
                    // stored; USpriteGroup2 builds the contents.
                    WUICtrls wc = new WUICtrls(win.EUI,win);
                    wc.Owner = win;
                    var b = wc.ShowDialog();
                    if (b.HasValue && b.Value)
                    {
                        if (wc.selectCtrl != null)
                        {
                            DUIGroup ci = data as DUIGroup;
                            ci.id = wc.selectCtrl.id;
                            USpriteGroup2 sp2 = initSelfGrup(ci, zc, ctrls, true);
                            sp2.X = data.x;
                            sp2.Y = data.y;
                            list.Add(sp2);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                // Reached only after a visual was created. It registers the data with ctrlList for
                // the target container and marks the project edited.
                ctrlList.addItem(data, vp, datas);
                win.edit();
            }
        }
        
        /// <summary>
        /// Rebuilds the properties panel for the current ctrlList selection; with no selection it
        /// shows the screen or custom control panel. For a control it finds the containing data
        /// list: top level, the owning viewport's children, or null when that viewport is missing.
        /// ctrlSelect must run before the panel is created, because the panel receives selectBase.
        /// </summary>
        private void ctrlList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.attribute.Children.Clear();
            if(ctrlList.SelectedItem == null)
            {
                if (isCtrl)
                {
                    this.attribute.Children.Add(new PlaneCtrl(now as DUISelfCtrl,this.win));
                }
                else
                {
                    this.attribute.Children.Add(new PlaneMain(now as DUIMain,this.win));
                }
            }
            else
            {
                var lbi = ctrlList.SelectedItem as ListBoxItem;
                var data=lbi.Content as DUICtrlBase;
                List<DUICtrlBase> dcs = now.ctrls;
                if (data.viewportKey != "")
                {
                    var v=DUIMain.findCtrl(data.viewportKey,now.ctrls) as DUIView;
                    if (v != null)
                    {
                        dcs = v.ctrls;
                    }
                    else
                    {
                        dcs = null;
                    }
                }
                ctrlSelect(data);
                if (data is DUIButton)
                {
                    this.attribute.Children.Add(new PlaneButton(data as DUIButton, this.win, dcs,selectBase,false));
                }
                else if(data is DUIView)
                {
                    this.attribute.Children.Add(new PlaneView(data as DUIView, this.win, dcs, selectBase, false));
                }
                else if (data is DUICheck)
                {
                    this.attribute.Children.Add(new PlaneCheck(data as DUICheck, this.win, dcs, selectBase, false));
                }
                else if (data is DUIPic)
                {
                    this.attribute.Children.Add(new PlanePictrue(data as DUIPic, this.win, dcs, selectBase, false));
                }
                else if (data is DUIRegion)
                {
                    this.attribute.Children.Add(new PlaneRegion(data as DUIRegion, this.win, dcs, selectBase, false));
                }
                else if (data is DUIText)
                {
                    this.attribute.Children.Add(new PlaneText(data as DUIText, this.win, dcs, selectBase, false));
                }
                else if(data is DUIBar)
                {
                    this.attribute.Children.Add(new PlaneBar(data as DUIBar, this.win, dcs, selectBase, false));
                }
                else if (data is DUIAutoPic)
                {
                    this.attribute.Children.Add(new PlaneAutoPic(data as DUIAutoPic, this.win, dcs, selectBase, false));
                }
                else if(data is DUICtrlItem)
                {
                    this.attribute.Children.Add(new PlaneCtrlItem(data as DUICtrlItem, this.win, dcs, selectBase, false));
                }
                else if(data is DUIGroup)
                {
                    this.attribute.Children.Add(new PlaneCtrlGroup(data as DUIGroup,this.win,dcs,selectBase,false));
                }
            }
        }

        /// <summary>
        /// 复制控件
        /// </summary>
        private void CtrlList_onCopy(DUICtrlBase data)
        {
            ZoomableCanvas zc = this.canvas;
            List<UBase> zb = ctrls;
            if (data.viewportKey != "")
            {
                var v =FindCtrlForKey(data.viewportKey);
                if (v != null && v is UViewport)
                {
                    UViewport viewport = v as UViewport;
                    zc = viewport.canvas;
                    zb = viewport.ctrls;
                }
            }
            if (data is DUIButton)
            {
                var uc = initButton(data as DUIButton, zc, this.ctrls, true);
                initUBasePoint(uc, data);
                zb.Add(uc);
            }
            else if (data is DUIView)
            {
                // Views are added to the top-level list instead of zb.
                var view = initView(data as DUIView, zc, this.ctrls, true);
                initUBasePoint(view, data);
                ctrls.Add(view);
            }
            else if (data is DUICheck)
            {
                var uc = initCheck(data as DUICheck, zc, this.ctrls, true);
                initUBasePoint(uc, data);
                zb.Add(uc);
            }
            else if (data is DUIPic)
            {
                var uc = initPic(data as DUIPic, zc, this.ctrls, true);
                initUBasePoint(uc, data);
                zb.Add(uc);
            }
            else if (data is DUIRegion)
            {
                var uc = initRegion(data as DUIRegion, zc, this.ctrls, true);
                initUBasePoint(uc, data);
                zb.Add(uc);
            }
            else if (data is DUIText)
            {
                USprite use = initText(data as DUIText, zc, this.ctrls, true);
                initUBasePoint(use, data);
                zb.Add(use);
            }
            else if (data is DUIBar)
            {
                UScrollBar bar = initBar(data as DUIBar, zc, this.ctrls, true);
                initUBasePoint(bar, data);
                zb.Add(bar);
            }
            else if (data is DUIAutoPic)
            {
                USprite bar = initAutoPic(data as DUIAutoPic, zc, this.ctrls, true);
                initUBasePoint(bar, data);
                zb.Add(bar);
            }
            else if (data is DUICtrlItem)
            {
                UViewport bar = initSelfItem(data as DUICtrlItem, zc, this.ctrls, true);
                initUBasePoint(bar, data);
                zb.Add(bar);
            }
            else if (data is DUIGroup)
            {
                USpriteGroup2 bar = initSelfGrup(data as DUIGroup, zc, this.ctrls, true);
                initUBasePoint(bar, data);
                zb.Add(bar);
            }
        }

        /// <summary>
        /// 删除控件
        /// </summary>
        private void CtrlList_onDel(DUICtrlBase data)
        {
            if (data.viewportKey == "")
            {
                for (int i = 0; i < ctrls.Count; i++)
                {
                    if(ctrls[i].data == data)
                    {
                        ctrls[i].dispose();
                    }
                }
            }
            else
            {
                var v = FindCtrlForKey(data.viewportKey);
                if (v != null && v is UViewport)
                {
                    UViewport uv = v as UViewport;
                    for (int i = 0; i < uv.ctrls.Count; i++)
                    {
                        if (uv.ctrls[i].data == data)
                        {
                            uv.ctrls[i].dispose();
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// Linear search over top-level visuals only; it returns the first whose key matches, or
        /// null. Keys inside viewports are not searched.
        /// </summary>
        UBase FindCtrlForKey(string key)
        {
            for (int i = 0; i < ctrls.Count; i++)
            {
                if(ctrls[i].data.key == key)
                {
                    return ctrls[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Refits only in fit mode, and only after Loaded, when the ScrollViewer has real sizes.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (zoomIndex == 0 && isLoad) updateZoomSize();
        }

        /// <summary>
        /// Runs the first zoom once layout exists, because fit mode needs the ScrollViewer's
        /// ActualWidth and ActualHeight.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            isLoad = true;
            zoomCanvas();
        }

        /// <summary>
        /// Replaces a text visual's content with the given string. It measures the string with the
        /// control's wrap settings and a 1.2 factor, frees the old bitmap before setting a new one
        /// of the measured size, then draws the string with the control's text style and colour.
        /// ctrl.data must be a DUIText.
        /// </summary>
        public static void setText(USprite ctrl,string text)
        {
            double lh = (ctrl.data as DUIText).lineHeight;
            ISprite.JSize size = ISprite.getDrawTextSize(text, (ctrl.data as DUIText).isAutoNewLine, (ctrl.data as DUIText).lineSize, 1.2);
            ctrl.disposeBitmap();
            ctrl.setBitmap(new Bitmap((int)size.width, (int)size.height));
            ctrl.drawText(text, 0, 0, (ctrl.data as DUIText).textStyle,(ctrl.data as DUIText).textStyleColor, (ctrl.data as DUIText).isAutoNewLine, (ctrl.data as DUIText).lineSize);
        }
    }
}
