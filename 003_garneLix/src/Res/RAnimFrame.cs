/*
 * Edits one frame-animation resource: init loads a DResAnimFrame into the name, description,
 * anchor, frame-picker and action-list controls, and the handlers then write user changes back
 * into that same object and call win.editor(). Each frame's dx/dy offset can be set from the
 * number boxes or by dragging the sprite on the canvas, and both paths go through nowRect and
 * spriteXY. Playback runs runAnim on a background thread, which calls updateGo on the UI thread
 * each tick to step through the frames and apply per-frame actions. init must run first, since
 * most handlers use data, sprite and win.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Game;
using GarneLix.Root;
using GarneLix.Trigger;
using GarneLix.window;

namespace GarneLix.Res
{
    public partial class RAnimFrame : UserControl
    {
        /// <summary>
        /// The resource being edited; handlers change it in place.
        /// </summary>
        private DResAnimFrame data;
        private TTreeData tdata;
        private RAnim win;
        private BitmapImage nowBitmap;
        private DAnimRect nowRect;
        /// <summary>
        /// True only while init fills the controls, so the text and anchor handlers do not write
        /// back or flag an edit during loading.
        /// </summary>
        private bool isInit = false;
        /// <summary>
        /// Playback thread; null while no preview is running.
        /// </summary>
        private Thread m_timer;
        private GSprite sprite;
        /// <summary>
        /// Red overlay sprite used for flash actions; hidden unless a flash action is playing.
        /// </summary>
        private GSprite flash;
        private int nowIndex = 0;
        /// <summary>
        /// Ticks counted on the current playback step, compared against the next frame's time.
        /// </summary>
        private int wait = 0;
        private int oldIndex = 0;
        /// <summary>
        /// Last mouse position on the canvas, used to turn mouse moves into offset deltas.
        /// </summary>
        private Point plast = new Point();

        public RAnimFrame()
        {
            InitializeComponent();
            anim1.onChangeAnim += new iFAnimContrl.iFDelegate(Anim1_onChangeAnim);
            anim1.onChangeSelect += new iFAnimContrl.iFDelegateThis(Anim1_onChangeSelect);
            anim1.lockOpen = true;
            // The frame picker stays open, so the frame list is always shown beside the preview.
            anim1.open(true);
        }

        //改变动画动作
        private void Anim1_onChangeSelect(iFAnimContrl ac, DAnimRect aniim, int index)
        {
            // -1 means nothing is selected, so the preview image is cleared.
            if (index == -1)
            {
                nowBitmap = null;
                sprite.clearBitmap();
                oldIndex = -1;
            }
            else
            {
                oldIndex = index;
                sprite.setView(data.anims[index].getRect());
                nowIndex = index;
                // nowRect is switched before the number boxes are updated, so any change handler
                // they fire writes to the newly selected frame.
                nowRect = aniim;
                dx.Value = aniim.dx;
                dy.Value = aniim.dy;
            }
        }

        //改变动画
        private void Anim1_onChangeAnim(System.Drawing.Bitmap bmp)
        {
            if (data == null) return;
            // Flags the resource as modified even when bmp is null.
            win.editor();
            if (bmp != null)
            {
                string name = RV.WorkPath + "/rpg/uplimg/" + data.file;
                // The new sheet is written over the resource's image file so that later loads by
                // path pick it up.
                bmp.Save(name);
                nowBitmap = RF.BitmapToBitmapImage(bmp);
                // The frame list may have shrunk, so the old index is clamped to the last frame
                // that still exists.
                nowIndex = findIndex(nowIndex);
                sprite.setBitmap(nowBitmap, data.anims[nowIndex].getRect());
                nowRect = data.anims[nowIndex];
                dx.Value = data.anims[nowIndex].dx;
                dy.Value = data.anims[nowIndex].dy;
                spriteXY();
                // Drops the cache entry for the rewritten file so cached reads are not stale.
                RF.CacheDel(name);
            }
        }

        /// <summary>
        /// Steps down one at a time until index is a valid position; for example, 5 with 3 frames
        /// goes 4, 3, 2. An index already in range, or negative, comes back unchanged, and with an
        /// empty list the walk stops at -1.
        /// </summary>
        private int findIndex(int index)
        {
            if (index > data.anims.Count - 1)
            {
                return findIndex(index - 1);
            }
            return index;
        }

        #region 初始化
        //初始化
        public void init(DResAnimFrame data, RAnim win, TTreeData td)
        {
            this.data = data;
            this.win = win;
            this.tdata = td;
            //清除sprite
            canvas.Children.Clear();
            sprite = new GSprite(canvas);
            flash = new GSprite(canvas, Colors.Red, 1000, 1000);
            flash.Opacity = 0;
            flash.Visible = false;
            this.isInit = true;
            name.Text = data.name;
            msg.Text = data.msg;
            point.init(data.point);
            nowRect = null;
            if (data.anims.Count > 0)
            {
                nowRect = data.anims[0];
                // Shows frame 0 straight away from the cached image; the picker below loads its
                // own copy of the file.
                sprite.setBitmap(RF.CacheGet(RV.WorkPath + "/rpg/uplimg/" + data.file, false), data.anims[0].getRect());
                spriteXY();
            }
            anim1.init(data.anims, RF.LoadBitmap(RV.WorkPath + "/rpg/uplimg/" + data.file), 0, RF.T("选择动画动作"), true, false, true, false);
            initList();
            anim1.setSelect(0);
            this.isInit = false;
        }

        /// <summary>
        /// Rebuilds the list from actionList and ends it with an untagged "add" entry; del, editor
        /// and the selection handler skip that entry by checking for a null Tag.
        /// </summary>
        public void initList()
        {
            dolist.Items.Clear();
            for (int i = 0; i < data.actionList.Count; i++)
            {
                dolist.Items.Add(makerLbi(data.actionList[i]));
            }

            //加入组加一个新动作
            ListBoxItem listBoxItem = new ListBoxItem();
            listBoxItem.Content = RF.T("增加新动作");
            listBoxItem.MouseDoubleClick += new MouseButtonEventHandler(Lbi_MouseDoubleClick);
            dolist.Items.Add(listBoxItem);
        }

        private void Lbi_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The action dialog is given the frame count, so at least one frame has to exist
            // before an action can be added.
            if (data.anims.Count <= 0)
            {
                MessageBox.Show(Window.GetWindow(this), RF.T("请先建立一个动画哦！"), RF.T("提示"));
                return;
            }
            RWAnimAction dra = new RWAnimAction(null, data.anims.Count);
            dra.Owner = Window.GetWindow(this);
            if (dra.ShowDialog() == true)
            {
                data.actionList.Add(dra.data);
                // Inserted at Count - 1 so the "add" entry stays last.
                dolist.Items.Insert(dolist.Items.Count - 1, makerLbi(dra.data));
            }
        }

        private ListBoxItem makerLbi(DResAnimFrame.DResAnimFrameAction action)
        {
            ListBoxItem listBoxItem = new ListBoxItem();
            listBoxItem.Width = 144;
            listBoxItem.Content = action.ToString();
            // The action object itself is the Tag, so edit and delete reach the same instance that
            // is stored in actionList.
            listBoxItem.Tag = action;
            listBoxItem.ToolTip = action.ToString();
            return listBoxItem;
        }

        //运行动画
        private delegate void update();
        /// <summary>
        /// Runs on the playback thread. About every 17 ms it makes a blocking Dispatcher.Invoke of
        /// updateGo, so all UI work stays on the UI thread. The loop usually ends when updateGo
        /// calls Abort, and the ThreadAbortException is caught and logged.
        /// </summary>
        public void runAnim()
        {
            try
            {
                while (true)
                {
                    if (m_timer.ThreadState == System.Threading.ThreadState.Aborted)
                    {
                        break;
                    }
                    update uu = new update(updateGo);
                    this.Dispatcher.Invoke(uu);
                    Thread.Sleep(17);
                }
            }
            catch (System.Threading.ThreadAbortException es)
            {
                RF.Log(es.Message);
            }
        }
        #endregion

        #region 释放
        public void close()
        {
            canvas.Children.Clear();
        }
        #endregion

        #region 颜色选择器
        /// <summary>
        /// Changes only the preview background of the swatch and the grid; the chosen color is not
        /// stored in data.
        /// </summary>
        private void color_MouseDown(object sender, MouseButtonEventArgs e)
        {
            WColor wc = new WColor((color.Background as SolidColorBrush).Color);
            wc.Owner = Window.GetWindow(this);
            if (wc.ShowDialog() == true)
            {
                color.Background = wc.sColor;
                gd.Background = wc.sColor;
            }
        }
        #endregion

        #region 名称修改，简述修改
        /// <summary>
        /// 名称修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (data != null && !isInit)
            {
                data.name = name.Text;
                // Keeps the tree node label in step as "[label]name".
                tdata.DisplayName = "[" + RF.T("框架动画") + "]" + data.name;
                win.editor();
            }

        }

        /// <summary>
        /// 简述修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (data != null && !isInit)
            {
                data.msg = msg.Text;
                // The description is copied into the tree node's Name.
                tdata.Name = data.msg;
                win.editor();
            }
        }
        #endregion

        #region 坐标设置
        /// <summary>
        /// x坐标设置
        /// </summary>
        /// <param name="sender"></param>
        private void dx_OnValueChanged(iFNumberBox sender)
        {
            // While the sprite is being dragged, canvas_MouseMove already updates nowRect and sets
            // these boxes, so the handler returns early to avoid applying the offset a second
            // time.
            if (nowRect == null || sprite.isMove) return;
            nowRect.dx = (int)dx.Value;
            sprite.setView(nowRect.getRect());
            spriteXY();
        }

        /// <summary>
        /// y坐标设置
        /// </summary>
        /// <param name="sender"></param>
        private void dy_OnValueChanged(iFNumberBox sender)
        {
            if (nowRect == null || sprite.isMove) return;
            nowRect.dy = (int)dy.Value;
            sprite.setView(nowRect.getRect());
            spriteXY();
        }
        #endregion

        #region 右键菜单
        //＝＝＝右键菜单区域＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝

        private void sDel_Click(object sender, RoutedEventArgs e)
        {
            this.del();
        }

        /// <summary>
        /// Opens the edit dialog for the selected action.
        /// </summary>
        private void sCopy_Click(object sender, RoutedEventArgs e)
        {
            editor();
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            editor();
        }

        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            this.del();
        }

        /// <summary>
        /// Removes the selected action from data and rebuilds the whole list; the untagged "add"
        /// entry is ignored.
        /// </summary>
        private void del()
        {
            if (dolist.SelectedItem == null) return;
            ListBoxItem listBoxItem = dolist.SelectedItem as ListBoxItem;
            if (listBoxItem.Tag == null) return;
            DResAnimFrame.DResAnimFrameAction da = listBoxItem.Tag as DResAnimFrame.DResAnimFrameAction;
            data.actionList.Remove(da);
            initList();
        }
        #endregion

        #region 刷新动画窗口
        /// <summary>
        /// Puts the sprite at the canvas center plus the frame offset. For example, on a 400x300
        /// canvas with dx=10 and dy=-20, X=210 and Y=130. ActualWidth is 0 before layout, so
        /// UserControl_Loaded calls this again.
        /// </summary>
        private void spriteXY()
        {
            if (nowRect == null) return;
            sprite.X = canvas.ActualWidth / 2 + nowRect.dx;
            sprite.Y = canvas.ActualHeight / 2 + nowRect.dy;
        }
        #endregion

        #region 编辑
        /// <summary>
        /// Copies the dialog's result field by field into the existing action, so the reference
        /// held in actionList and in the item's Tag stays the same. Only the label and tooltip are
        /// refreshed.
        /// </summary>
        private void editor()
        {
            if (dolist.SelectedItem == null) return;
            ListBoxItem listBoxItem = dolist.SelectedItem as ListBoxItem;
            if (listBoxItem.Tag == null) return;
            DResAnimFrame.DResAnimFrameAction da = listBoxItem.Tag as DResAnimFrame.DResAnimFrameAction;
            RWAnimAction dra = new RWAnimAction(da, data.anims.Count);
            dra.Owner = Window.GetWindow(this);
            if (dra.ShowDialog() == true)
            {
                DResAnimFrame.DResAnimFrameAction newda = dra.data;
                da.index = newda.index;
                da.isAtk = newda.isAtk;
                da.AtkHeight = newda.AtkHeight;
                da.AtkWidth = newda.AtkWidth;
                da.AtkX = newda.AtkX;
                da.AtkY = newda.AtkY;
                da.isFlash = newda.isFlash;
                da.color = newda.color;
                da.flashTime = newda.flashTime;
                da.isOpacity = newda.isOpacity;
                da.opacity = newda.opacity;
                da.opacityTime = newda.opacityTime;
                da.isZoom = newda.isZoom;
                da.zoomX = newda.zoomX;
                da.zoomY = newda.zoomY;
                da.zoomTime = newda.zoomTime;
                da.isActorFlash = newda.isActorFlash;
                da.actorColor = newda.actorColor;
                da.actorFlashTime = newda.actorFlashTime;
                listBoxItem.Content = da.ToString();
                listBoxItem.ToolTip = da.ToString();
                listBoxItem.Tag = da;
            }
        }
        #endregion

        #region 鼠标事件
        private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            plast = e.GetPosition(canvas);
        }

        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point p = e.GetPosition(canvas);
                // Each move adds the distance since the last event, truncated to int. For example,
                // going from (100,100) to (103.6,98.2) adds +3 to dx and -1 to dy.
                double dx = p.X - plast.X;
                double dy = p.Y - plast.Y;
                if (sprite.isMove)
                {
                    nowRect.dx += (int)dx;
                    nowRect.dy += (int)dy;
                    this.dx.Value = nowRect.dx;
                    this.dy.Value = nowRect.dy;
                    spriteXY();
                }
                // Updated even when not dragging, so a drag that starts later does not jump by the
                // distance moved before it.
                plast = p;
            }
        }

        private void canvas_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the canvas ends the drag, the same as releasing the button.
            sprite.closeMove();
        }

        private void canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            sprite.closeMove();
        }

        private void canvas_MouseEnter(object sender, MouseEventArgs e)
        {

        }
        #endregion

        #region 播放效果

        /// <summary>
        /// The play controls show only while the pointer is over the preview area.
        /// </summary>
        private void gd_MouseLeave(object sender, MouseEventArgs e)
        {
            sp.Visibility = Visibility.Collapsed;
            playButton.Visibility = Visibility.Collapsed;
        }

        private void gd_MouseEnter(object sender, MouseEventArgs e)
        {
            sp.Visibility = Visibility.Visible;
            playButton.Visibility = Visibility.Visible;
        }

        private void dolist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dolist.SelectedItem == null) return;
            ListBoxItem listBoxItem = dolist.SelectedItem as ListBoxItem;
            if (listBoxItem.Tag == null) return;
            DResAnimFrame.DResAnimFrameAction da = listBoxItem.Tag as DResAnimFrame.DResAnimFrameAction;
            // Action indexes are 1-based frame numbers, so an action on frame 3 selects anims[2].
            anim1.setSelect(da.index - 1);
        }

        /// <summary>
        /// Next frame to show during playback.
        /// </summary>
        private int animIndex;
        /// <summary>
        /// Resets the sprite transform and locks the editing controls for the preview. A new thread
        /// starts only when none is running; a click during playback just restarts from frame 0 on
        /// the same thread.
        /// </summary>
        private void playButton_Click(object sender, RoutedEventArgs e)
        {
            if (data.anims.Count <= 0) return;
            wait = 0;
            animIndex = 0;
            sprite.Opacity = 1;
            sprite.ZoomX = 1;
            sprite.ZoomY = 1;
            dolist.IsEnabled = false;
            dx.IsEnabled = false;
            dy.IsEnabled = false;
            flash.Visible = false;

            if (m_timer == null)
            {
                m_timer = new Thread(runAnim);
                m_timer.IsBackground = true;
                m_timer.Start();
            }
        }

        /// <summary>
        /// Called once per tick on the UI thread. The next frame is shown only after wait reaches
        /// that frame's own time, so a frame with time 3 appears on the 4th tick after the previous
        /// switch.
        /// </summary>
        private void updateGo()
        {
            sprite.update();
            flash.update();
            if (data.anims.Count <= 0) return;

            // Playback ends only when every frame has been shown and the sprite's tweens have
            // finished. Then the transforms are reset, the picker's current frame is reapplied,
            // the controls are unlocked and the thread is stopped.
            if (!sprite.isAnim() && animIndex >= data.anims.Count)
            {
                sprite.Opacity = 1;
                sprite.ZoomX = 1;
                sprite.ZoomY = 1;
                anim1.setSelect(anim1.selectIndex);
                dolist.IsEnabled = true;
                dx.IsEnabled = true;
                dy.IsEnabled = true;
                m_timer.Abort();
                m_timer = null;
                flash.Visible = false;
            }
            else
            {
                // After the last frame, this waits for running tweens to finish before the finish
                // branch above runs.
                if (animIndex >= data.anims.Count) return;
                DAnimRect dar = data.anims[animIndex];
                if (wait >= dar.time)
                {
                    wait = 0;
                    sprite.setView(data.anims[animIndex].getRect());
                    //检查是否有动作
                    for (int i = 0; i < data.actionList.Count; i++)
                    {
                        // Only the first action whose 1-based index matches this frame is applied,
                        // because of the break.
                        if (data.actionList[i].index == animIndex + 1)
                        {
                            DResAnimFrame.DResAnimFrameAction daf = data.actionList[i];
                            if (daf.isOpacity)
                            {
                                // Opacity is stored as 0–255 and scaled to 0–1; for example, 128
                                // gives about 0.50.
                                sprite.fadeTo((daf.opacity * 1.0) / 255, daf.opacityTime);
                            }
                            if (daf.isZoom)
                            {
                                // Zoom is stored as a percentage; for example, 150 gives a scale
                                // of 1.5.
                                sprite.scaleTo((daf.zoomX * 1.0) / 100, (daf.zoomY * 1.0) / 100, daf.zoomTime);
                            }
                            if (daf.isFlash)
                            {
                                flash.Visible = true;
                                // The color array is read as R, G, B, A: element 3 becomes alpha.
                                // The overlay then fades from fully opaque to clear over
                                // flashTime.
                                flash.setColor(Color.FromArgb((byte)daf.color[3], (byte)daf.color[0], (byte)daf.color[1], (byte)daf.color[2]));
                                flash.fade(1, 0, daf.flashTime);
                            }
                            break;
                        }
                    }
                    animIndex++;
                }
                else
                {
                    wait++;
                }
            }
        }
        #endregion

        #region 选择瞄点
        private void point_onSelect(object obj)
        {
            if (data != null && !isInit)
            {
                // Stores the chosen anchor point object in the resource.
                data.point = obj as DResAnimBase.DResAnimPoint;
                win.editor();
            }
        }
        #endregion

        #region UserControl_Loaded
        /// <summary>
        /// 加载后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // sprite is null until init has run; once loaded, the canvas has real sizes, so the
            // sprite is centered again.
            if (sprite != null)
            {
                spriteXY();
            }
        }
        #endregion
    }
}
