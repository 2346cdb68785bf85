/*
 * Turns pointer, keyboard and context-menu input on the map canvas into edits of an ARPG map held
 * in `map`. The input is converted to grid cells, and the edits write tiles, foreground and
 * interaction blocks, enemies, "current" flags and triggers. `SetPen` picks the tool (0 rectangle
 * selection, 1 place, 2 erase, 4 events, 5 the half-cell current grid). `PenMode` picks
 * single-cell strokes (0) or drag rectangles (1), and `PenLevel` picks which of the map's three
 * levels is edited. `MouseDown` records the start cell and applies single-cell edits, `MouseMove`
 * tracks the hovered cell `NSB`, continues strokes or grows the rectangle `NSR`, and `MouseUp`
 * commits rectangles and collapses the state. `init` must run with a map before any input, because
 * it creates the `selectPoint` cursor box and the `bShow` preview that most handlers touch.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Media.Animation;

using System.ComponentModel;

using GarneLix.Data;
using GarneLix.Root;
using GarneLix.Block;
using static GarneLix.Data.DMap;
using GarneLix.Contrl;
using POINT = GarneLix.Root.RW.POINT;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFMapPlaneARPG.xaml 的交互逻辑
    /// </summary>
    public partial class iFMapPlaneARPG : UserControl
    {
        /// <summary>
        /// Map being edited; replaced on every `init` and compared by reference in `updateSize`.
        /// </summary>
        public DMapARPG map;
        /// <summary>
        /// Cached background scene of the map, filled lazily by the getter below and cleared by
        /// `init` so a newly loaded map looks up its own background.
        /// </summary>
        DResSceneARPG scene;
        public DResSceneARPG Scene
        {
            get
            {
                // First access after `init` resolves the scene from `map.backgroundId`; later
                // reads reuse the cached value until `init` clears it again.
                if (scene == null)
                {
                    scene = RV.NowRes.FindResMapARPG(map.backgroundId);
                    return scene;
                }
                else
                    return scene;
            }
            set
            {
                scene = value;
            }
        }
        /// <summary>
        /// Scroll viewer of the main plane, taken in `init`; it is used for panning and for
        /// centring on a trigger picked in the event tree.
        /// </summary>
        ScrollViewer xview;
        iFEventTreeViewARPG etree;
        //选中框
        Rectangle selectPoint = null;
        Rectangle selectRect = null;

        /// <summary>
        /// Floating preview of the selected resource or tile stamp that follows the pointer;
        /// created in `drawSelect`.
        /// </summary>
        BShow bShow;
        /// <summary>
        /// Backing field of `SetPen`; `setCursor` also reads it directly to pick the cursor file.
        /// </summary>
        int setPen;
        /// <summary>
        /// Backing field of `PenMode`: 0 stamps on every mouse event, 1 drags a rectangle that is
        /// applied on mouse up.
        /// </summary>
        int penMode = 0;
        public int PenMode
        {
            get
            {
                return penMode;
            }
            set
            {
                penMode = value;
                // The cursor box is only resized while a stamp of at least one cell is set. Mode 0
                // makes it the stamp size (a 2x3 tile stamp with blockSize 32 gives 64x96), and
                // mode 1 shrinks it back to one cell because the rectangle grows while dragging.
                // `selectPoint` must already exist, so this setter needs `init` to have run.
                if (nowTilesRect.Width >= 1 && nowTilesRect.Height >= 1)
                {
                    if (penMode == 0)
                    {
                        selectPoint.Width = nowTilesRect.Width * RV.NowProject.blockSize;
                        selectPoint.Height = nowTilesRect.Height * RV.NowProject.blockSize;
                    }
                    else
                    {
                        selectPoint.Width = RV.NowProject.blockSize;
                        selectPoint.Height = RV.NowProject.blockSize;
                    }
                }
            }
        }
        /// <summary>
        /// Index of the map level being edited, used with `map.getLevel(penLevel)` and as an index
        /// into the three mode names shown on mouse enter, so it is expected to be 0, 1 or 2.
        /// </summary>
        int penLevel = 0;
        public int PenLevel
        {
            get
            {
                return penLevel;
            }
            set
            {
                penLevel = value;
                // Without a loaded project the canvas is not touched. In event mode (4) and
                // current mode (5) all levels are shown by passing -1, and otherwise only the
                // chosen level is shown.
                if (RV.NowProject != null)
                {
                    if (SetPen >= 4)
                        canvas.showLevel(-1);
                    else
                        canvas.showLevel(penLevel);
                }
            }
        }
        /// <summary>
        /// Hint label added to the canvas by `init`; it is faded in and out by
        /// `UserControl_MouseEnter` and follows the pointer in `canvas_MouseMove` while visible.
        /// </summary>
        CHelp help;
        /// <summary>
        /// Stamp rectangle measured in tileset cells; X and Y locate the source tile, and Width and
        /// Height give the stamp size.
        /// </summary>
        Rect nowTilesRect = new Rect(0, 0, 1, 1);
        /// <summary>
        /// Resource chosen for placement. Placement in `addBlock` is skipped while it is null,
        /// which is why the tile overload of `setRes` puts a placeholder here.
        /// </summary>
        DResBase nowInfo = null;
        /// <summary>
        /// Kind of the chosen resource, as used in `addBlock`: 1 foreground block, 2 interaction
        /// block, 5 enemy actor, 6 scene tiles, and -1 for none.
        /// </summary>
        int nowType = -1;
        /// <summary>
        /// Id that goes with `nowType`: the block id, actor id or tileset index.
        /// </summary>
        int nowBaseType = -1;

        #region
        /// <summary>
        /// Input flags. `inThis` is true while the pointer is over the control and gates
        /// `setCursor`. `isDel` picks removal for a current-mode rectangle. `reMoveSelectRect` and
        /// `isSelectLock` mark a drag of the existing selection. `showMenu` blocks mouse-down while
        /// a context menu is open.
        /// </summary>
        bool inThis = false, isDel = false, reMoveSelectRect = false, isSelectLock = false, showMenu = false;
        /// <summary>
        /// `isMove1` is true while Space is held and `isMove2` while a mouse button is down on the
        /// canvas; panning happens only when both are set.
        /// </summary>
        public bool isMove1 = false, isMove2 = false;
        public int SetPen
        {
            get { return setPen; }
            // Switching tools refreshes what the canvas shows. Events appear only in mode 4, lines
            // in modes 4 and 5, and the second line set only in mode 5. The current-layer opacity
            // is 0.6 in mode 5, 0 in mode 4 and 0.3 otherwise.
            set
            {
                setPen = value;
                if (RV.NowProject != null)
                {
                    canvas.showEvents(setPen == 4);
                    canvas.showLine(setPen >= 4);
                    canvas.showLine2(setPen == 5);

                    // Event and current modes show all levels at once (-1); the other tools show
                    // only the edited level.
                    if (SetPen >= 4)
                        canvas.showLevel(-1);
                    else
                        canvas.showLevel(penLevel);
                    if (SetPen == 5)
                        canvas.showCurrent(0.6);
                    else if (SetPen == 4)
                        canvas.showCurrent(0);
                    else
                        canvas.showCurrent(0.3);

                    //刷新编辑方块按钮是否可用
                    RV.MainWindow.levelMode.IsEnabled = SetPen != 5 && (SetPen == 2 || (nowType < 3 || nowType >= 6));
                }
                // Runs even without a project; `setCursor` does nothing unless the pointer is
                // inside the control.
                setCursor();
            }
        }
        /// <summary>
        /// True while Ctrl is held; it makes the mouse wheel rotate an actor preview.
        /// </summary>
        bool isCtrl = false;
        /// <summary>
        /// `oldPoint` is the canvas position at mouse down, the anchor for rectangles and panning.
        /// `scorlPoint` is the scroll offset at that moment.
        /// </summary>
        Point oldPoint, scorlPoint;
        /// <summary>
        /// `NSB` is the cell under the pointer, in half-size cells in mode 5. `ONSB` is the
        /// reference cell for moving the selection. `TNSB` is the last erased cell, so an erase
        /// stroke does not repeat on the same cell.
        /// </summary>
        POINT ONSB, NSB, TNSB;
        /// <summary>
        /// Working rectangle in cells: the drag rectangle, the selection being moved, or the paste
        /// target. `cancelPen3` collapses it to size 0.
        /// </summary>
        Rect NSR;
        /// <summary>
        /// Set when the canvas reports a click on an inner block in event mode; the next mouse down
        /// clears it.
        /// </summary>
        bool selectInBlock = false;
        /// <summary>
        /// True when the event-mode press hit the project start cell on this map, so dragging moves
        /// the start position.
        /// </summary>
        bool selectStart = false;
        /// <summary>
        /// Trigger under the event-mode press, moved by dragging in `canvas_MouseMove`;
        /// `TheMouseUp` clears it.
        /// </summary>
        DTrigger reMoveEvet = null;
        //下面两个是为了保存时记笔数据的
        int pointX = -1, pointY = -1;
        #endregion
        #region 构造
        
        //生成地图本体
        public iFMapPlaneARPG()
        {
            // The pen is set before any project may be loaded; the setter guards canvas calls with
            // a null check and `setCursor` returns early while the pointer is outside.
            InitializeComponent();
            NSB = new POINT(0, 0);
            SetPen = 1;
            this.Loaded += new RoutedEventHandler(IFMapPlane_Loaded);
            canvas.FocusVisualStyle = null;
            // Lets the canvas consult this control before it shows an inner-block selection.
            canvas.OnInBlockSelect += Canvas_OnInBlockSelect;
        }

        //载入时
        void IFMapPlane_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a main window there is no event tree to link, for example when the control
            // is created outside the running editor.
            if (RV.MainWindow == null)
                return;
            etree = RV.MainWindow.mainPlaneARPG.eventList;
            etree.onSelectMap += Etree_onSelectMap;
        }

        /// <summary>
        /// Handles a trigger picked in the event tree. In event mode the cursor box moves to the
        /// trigger's cell. The view is then scrolled so that the trigger's marker sits about ten
        /// blocks from the left and seven from the top. Triggers without a marker in
        /// `canvas.evetsRect` are ignored.
        /// </summary>
        private void Etree_onSelectMap(DTrigger trigger, int x, int y, DBlockARPG block)
        {
            if (trigger == null) return;
            if(setPen==4&&selectPoint!=null)
            {
                Canvas.SetLeft(selectPoint, x * RV.NowProject.blockSize);
                Canvas.SetTop(selectPoint, y * RV.NowProject.blockSize);
            }
            var sy = xview.VerticalOffset;
            var sx = xview.HorizontalOffset;
            var s = new Point(sx, sy);
            if (!canvas.evetsRect.ContainsKey(trigger)) return;
            // The marker's position relative to the viewer is shifted by the current scroll
            // offsets, which gives its content position. For example, with blockSize 32 a marker
            // at content Y 800 scrolls vertically to 800 - 7*32 = 576.
            var point = canvas.evetsRect[trigger].TransformToVisual(xview).Transform(s);
            xview.ScrollToVerticalOffset(point.Y - 7 * RV.NowProject.blockSize);
            xview.ScrollToHorizontalOffset(point.X - 10 * RV.NowProject.blockSize);
        }

        //选中框的点击显示前的回调
        private bool Canvas_OnInBlockSelect(BInBlockARPG data)
        {
            if (SetPen == 2)
            {
                canvas.BibDel(data);
            }
            else if (SetPen == 4)
            {
                selectPoint.Visibility = Visibility.Hidden;
                selectInBlock = true;
            }
            return false;
        }
        //重绘
        public void reDraw()
        {
            init(map);
        }
        /// <summary>
        /// Rebuilds the whole editing surface for `data`: resets the cached scene, focuses the
        /// control, sizes the control when asked, re-creates the canvas content, cursor box,
        /// preview and hint, and reloads the event tree. `reDraw`, `updateSize`, pasting, resizing
        /// and revoking all go through here.
        /// </summary>
        public void init(DMapARPG data, bool sizeupdate = false)
        {
            scene = null;
            this.Focusable = true;
            this.Focus();
            // The old selection rectangle reference is dropped, so selection-mode copy and paste
            // need a fresh drag after every rebuild.
            selectRect = null;
            xview = RV.MainWindow.mainPlaneARPG.xview;
            map = data;

            //读取数据
            if (sizeupdate)
            {
                // The control is sized to the map's cell count times the block size, plus a
                // 20-pixel margin; the second block below recomputes this with the canvas zoom
                // factor.
                this.Width = map.width * RV.NowProject.blockSize + 20;
                this.Height = map.height * RV.NowProject.blockSize + 20;
            }
            if (sizeupdate)
            {
                this.Width = map.width * RV.NowProject.blockSize * canvas.Scale + 20;
                this.Height = map.height * RV.NowProject.blockSize * canvas.Scale + 20;
            }
            {
                // Sets the same current-layer opacity that the `SetPen` setter would choose for
                // the active tool.
                if (SetPen == 4)
                    canvas.showCurrOp = 0;
                else if (SetPen == 5)
                    canvas.showCurrOp = 0.6;
                else
                    canvas.showCurrOp = 0.3;
            }
            // The canvas is initialised before `drawSelect`, and `bShow` is then created by
            // `drawSelect` before the preview is restored below.
            canvas.init(data);
            //加入选中物体框
            drawSelect();

            // Restores the preview of the chosen resource against the new map. Foreground blocks
            // (type -2) and interaction blocks (type -1) are looked up again through
            // `GetResBlock(map)`, while an enemy actor is reused as it is.
            if (nowInfo != null && nowBaseType > -1)
            {
                if (nowType == 1)
                {
                    if (nowInfo is DResBaseBlock)
                    {
                        DBlockARPG b = new DBlockARPG(-2, (short)nowBaseType);
                        nowInfo = b.GetResBlock(map);
                        bShow.setData(nowInfo);
                    }
                }
                else if (nowType == 2)
                {
                    if (nowInfo is DResBaseBlock)
                    {
                        DBlockARPG b = new DBlockARPG(-1, (short)nowBaseType);
                        nowInfo = b.GetResBlock(map);
                        bShow.setData(nowInfo);
                    }
                }
                else if (nowType == 5)
                {
                    if (nowInfo is DResActorARPG)
                    {
                        bShow.setData(nowInfo);
                    }
                }
                bShow.Visibility = Visibility.Visible;

            }
            //地图模式开或关事件
            if (SetPen == 4)
            {
                canvas.showEvents(true);
                canvas.showLine(true);
                canvas.showLine2(false);
            }
            else if(SetPen == 5)
            {
                canvas.showEvents(false);
                canvas.showLine(true);
                canvas.showLine2(true);
            }
            else
            {
                canvas.showEvents(false);
                canvas.showLine(false);
                canvas.showLine2(false);
            }
            //显示示意提示
            help = new CHelp();
            // Starts invisible; `UserControl_MouseEnter` animates its opacity, and
            // `canvas_MouseMove` only repositions it while the opacity is above 0.
            help.Opacity = 0;
            Panel.SetZIndex(help, 99999999);
            canvas.Children.Add(help);

            // Event and current modes show every level (-1), and the other modes show only the
            // edited one.
            canvas.showLevel(SetPen >= 4 ? -1 : penLevel);
            //刷新事件树
            RV.MainWindow.mainPlaneARPG.eventList.init(map);

        }

        /// <summary>
        /// Resizes only if `data` is the map currently shown; other maps are ignored.
        /// </summary>
        public void updateSize(DMapARPG data)
        {
            if (map == data)
            {
                init(data, true);
            }
        }
        
        #region 生成选中框和地图Ctrl
        /// <summary>
        /// Creates the red cursor box and the preview and adds both to the canvas. It runs on every
        /// `init`, so each rebuild gets fresh instances.
        /// </summary>
        private void drawSelect()
        {
            selectPoint = new Rectangle();
            // Only single-stamp mode outside event mode uses the stamp size; every other case gets
            // a one-cell box.
            if (PenMode == 0 && SetPen != 4)
            {
                selectPoint.Width = nowTilesRect.Width * RV.NowProject.blockSize;
                selectPoint.Height = nowTilesRect.Height * RV.NowProject.blockSize;
            }
            else
            {
                selectPoint.Width = RV.NowProject.blockSize;
                selectPoint.Height = RV.NowProject.blockSize;
            }
            selectPoint.StrokeThickness = 2;
            selectPoint.Stroke = new SolidColorBrush(Color.FromRgb(255, 80, 80));
            selectPoint.Focusable = false;
            // Starts three blocks above and left of the canvas origin, so the box is off-screen
            // until the first mouse move positions it.
            Canvas.SetLeft(selectPoint, -RV.NowProject.blockSize * 3);
            Canvas.SetTop(selectPoint, -RV.NowProject.blockSize * 3);

            // Drawn just under the selection rectangle and the hint (both 99999999), so those stay
            // on top.
            Panel.SetZIndex(selectPoint, 99999997);
            canvas.Children.Add(selectPoint);

            bShow = new BShow();
            bShow.Focusable = false;
            bShow.Visibility = Visibility.Hidden;
            if (PenMode == 0 && SetPen != 4)
            {
                // A tile stamp preview is only built when the map has a background (`backgroundId
                // >= 0`) and tiles are the chosen kind.
                if (map != null && map.backgroundId >= 0 && nowType == 6 && nowTilesRect.Width >= 1)
                    bShow.setTiles(RV.NowRes.FindResMapARPG(map.backgroundId), nowBaseType, nowTilesRect);
            }
            else
            {

                if (nowInfo != null)
                    bShow.setData(nowInfo);
            }
            canvas.Children.Add(bShow);
        }
        #endregion
        #endregion
        #region 简单设置地图的一些东西
        /// <summary>
        /// Sets the canvas scale and resizes the control to the scaled map plus the 20-pixel
        /// margin, the same formula `init` uses with `sizeupdate`.
        /// </summary>
        public void setZoom(double zoom)
        {
            canvas.Scale = zoom;
            this.Width = map.width * RV.NowProject.blockSize * zoom + 20;
            this.Height = map.height * RV.NowProject.blockSize * zoom + 20;
        }
        
        //找到第一个方块并返回
        private DBlockARPG findBlock(int x, int y)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (map.getLevel(i)[j][x, y] != null && map.getLevel(i)[j][x, y].type == -1)
                    {
                        return map.getLevel(i)[j][x, y];
                    }
                }
            }
            return null;
        }
        //放置方块或4对象在地图上
        //因为涉及到方块转换有个dx和dy，单个传入就0，0，矩形转换入传递
        private void addBlock(int x, int y,bool showTips = true,int dx=0,int dy=0)
        {
            if (x < 0 || y < 0) return;
            if (SetPen == 5)
            {
                if (x < map.width * 2 && y < map.height * 2)
                {
                    map.current[x, y] = true;
                }
            }
            else
            {
                if (x >= map.width || y >= map.height) return;
                //如果没有选择贴图，则不放置
                if (nowInfo == null)
                {
                    return;
                }
                //为前置图而改変
                if (nowType == 1 &&nowBaseType>=0)
                {
                    // Foreground block (id type -2). Its scene level decides the layer it is
                    // written to, and writing to a lower layer clears the layers above it on that
                    // cell. Level 1 clears layer 2, and level 0 clears layers 1 and 2. If the
                    // scene has no entry for the block, nothing is placed.
                    DResBaseBlock block = nowInfo as DResBaseBlock;
                    DBlockARPG b = new DBlockARPG(-2, (short)nowBaseType);
                    if (b.getSceenBlock(map) == null) return;
                    int l = b.getSceenBlock(map).level;
                    if (l == 1)
                    {
                        map.getLevel(penLevel)[2][x, y] = null;
                    }
                    else if (l == 0)
                    {
                        map.getLevel(penLevel)[2][x, y] = null;
                        map.getLevel(penLevel)[1][x, y] = null;
                    }
                    map.getLevel(penLevel)[l][x, y] = b;

                }
                else if (nowType == 2)
                {
                    // Interaction block (type -1). It is refused when another level already has a
                    // type -1 block on layer 2 of the same cell, so two levels never stack one
                    // there.
                    DSetInteractionBlock setblock = RV.NowSetting.FindBlockId((short)nowBaseType);
                    for (int i = 0; i < 3; i++)
                    {
                        if (i == penLevel)
                        {
                            continue;
                        }
                        else
                        {
                            if (map.getLevel(i)[2][x, y] != null && map.getLevel(i)[2][x, y].type == -1)
                            {
                                if (showTips)
                                {
                                    RF.ShowTalks(RF.T("底层有橡树，放不上去"));
                                }
                                return;
                            }
                        }
                    }
                    //为植入物而改変
                    if (setblock.isItem &&
                        map.getLevel(penLevel)[2][x, y] != null &&
                        map.getLevel(penLevel)[2][x, y].type == -1 &&
                        map.getLevel(penLevel)[2][x, y].GetSet().isImplant)
                    {
                        // An item dropped onto an implant-capable interaction block becomes that
                        // block's inner block instead of replacing it. The canvas draws it and the
                        // event tree is reloaded so that it is listed.
                        DBlockARPG b = new DBlockARPG(-1, setblock.id);
                        map.getLevel(penLevel)[2][x, y].inBlock = b;
                        canvas.makerInBlock(map.getLevel(penLevel)[2][x, y], x, y);
                        RV.MainWindow.mainPlaneARPG.eventList.init(map);
                    }
                    else
                    {
                        // A cell that already holds a trigger is not overwritten. Otherwise the
                        // trigger marker and inner-block visual of the block being replaced are
                        // removed from the canvas before the new block takes the cell.
                        if (map.FindTrigger(x, y) == null)
                        {
                            DBlockARPG b = new DBlockARPG(-1, setblock.id);

                            if (map.getLevel(penLevel)[2][x, y] != null && map.getLevel(penLevel)[2][x, y].trigger != null)
                            {
                                canvas.delTrigger(map.getLevel(penLevel)[2][x, y].trigger);
                            }
                            if (map.getLevel(penLevel)[2][x, y] != null && map.getLevel(penLevel)[2][x, y].inBlock != null)
                            {
                                if (canvas.inblocks.ContainsKey(map.getLevel(penLevel)[2][x, y].inBlock))
                                {
                                    canvas.BibDel(canvas.inblocks[map.getLevel(penLevel)[2][x, y].inBlock]);
                                }
                            }
                            map.getLevel(penLevel)[2][x, y] = b;
                        }
                        else if (showTips)
                        {
                            RF.ShowTalks(RF.T("事件不可重叠"));
                        }
                    }
                }
                else if (nowType == 5)
                {
                    // Enemy placement reuses the enemy already at the cell, so each cell holds at
                    // most one enemy from this path. A new enemy takes `map.maxEnemyIndex()` as
                    // its index. The facing comes from the preview, which the Ctrl and mouse wheel
                    // rotate.
                    int actorId = nowBaseType;
                    DMapEnemy enemy = map.findEnemyForXY(x, y);
                    if (enemy == null)
                    {
                        enemy = new DMapEnemy();

                        enemy.index = map.maxEnemyIndex();
                        map.enemys.Add(enemy);
                    }
                    enemy.eid = (short)actorId;
                    enemy.x = (short)x;
                    enemy.y = (short)y;
                    enemy.dir = (short)bShow.dir;
                    canvas.drawEnemy(enemy);
                }
                else if (nowType == 6)
                {
                    if (Scene != null)
                    {
                        // On level 1 the whole stamp is stored as one block on layer 0, or on
                        // layer 1 when layer 0 is taken. When both layers are taken, layer 0 is
                        // overwritten.
                        if (PenLevel==1)
                        {
                            int layer = 0;
                            if (map.level2[layer][x, y] != null)
                            {
                                layer = 1;
                                if (map.level2[layer][x, y] != null)
                                {
                                    layer = 0;
                                }
                            }
                            int p = 1001 + (int)(y + nowTilesRect.Height) * 10 + layer;
                            DBlockARPG b = new DBlockARPG((short)nowBaseType,nowTilesRect);
                            map.getLevel(penLevel)[layer][x, y] = b;
                        }
                        else
                        {
                            // A rectangle fill places one tile per call. The source cell wraps by
                            // the stamp size, so the stamp repeats across the drag. For example,
                            // with a 2x3 stamp the offset (3,4) uses source cell (1,1) of the
                            // stamp.
                            if (!showTips)
                            {
                                drawTilesMin(x, y, 0, 0, dx % (int)nowTilesRect.Width, dy % (int)nowTilesRect.Height);
                            }
                            else
                            {
                                // A single click expands the stamp into 1x1 tiles, each placed at
                                // its own offset. The count check only places tiles when the scene
                                // has a tileset at index `nowBaseType`.
                                for (int i = 0; i < nowTilesRect.Width; i++)
                                {
                                    for (int j = 0; j < nowTilesRect.Height; j++)
                                    {
                                        if (Scene.tiles.Count>= nowBaseType + 1)
                                        {
                                            drawTilesMin(x, y, i, j, i, j);
                                        }
                                    }
                                }

                            }

                        }
                    }
                }
            }
        }
        //单个放置装饰地砖方块
        private void drawTilesMin(int x, int y,int i,int j ,int w,int h)
        {
            // Tiles that fall beyond the right or bottom map edge are dropped, so a stamp near the
            // edge is clipped instead of failing.
            if (x + i >= map.width)
                return;
            if (y + j >= map.height)
                return;
            int level = 0;
            // The layer is looked up by the stamp's origin key "X,Y" in the tileset's `mapLevel`.
            // Every tile of one stamp therefore shares that layer, and a missing key means layer
            // 0. Layers above the target are cleared, as for foreground blocks.
            string getTileKey = nowTilesRect.X + "," + nowTilesRect.Y;
            if (Scene.tiles[nowBaseType].mapLevel.ContainsKey(getTileKey))
            {
                level = Scene.tiles[nowBaseType].mapLevel[getTileKey];
            }
            if (level == 1)
            {
                map.getLevel(penLevel)[2][x + i, y + j] = null;
            }
            else if (level == 0)
            {
                map.getLevel(penLevel)[2][x + i, y + j] = null;
                map.getLevel(penLevel)[1][x + i, y + j] = null;
            }
            // Each map cell stores a one-cell block that points at source cell (X+w, Y+h) of the
            // tileset.
            DBlockARPG b = new DBlockARPG((short)nowBaseType, new Rect(nowTilesRect.X + w, nowTilesRect.Y + h, 1, 1));
            map.getLevel(penLevel)[level][x + i, y + j] = b;
        }
        //放置矩形方块
        private void rectBlock()
        {
            // Applies `addBlock` to every cell of the drag rectangle in tip-less mode, passing
            // each cell's offset so tile stamps repeat.
            for (int i = 0; i < NSR.Width; i++)
            {
                for (int j = 0; j < NSR.Height; j++)
                {
                    addBlock((int)NSR.X + i, (int)NSR.Y + j,false,i,j);
                }
            }
        }
        //尝试移除指定的基础方块放置在地图上
        private void removeBlock()
        {
            // Level 1 hands the whole rectangle to `canvas.removeBlockAuto`, while other levels
            // erase the cells one at a time.
            if (penLevel == 1)
            {
                canvas.removeBlockAuto((int)NSR.X, (int)NSR.Y, (int)NSR.Width, (int)NSR.Height);
            }
            else
            {
                for (int i = 0; i < NSR.Width; i++)
                {
                    for (int j = 0; j < NSR.Height; j++)
                    {
                        canvas.removeBlock((int)NSR.X + i, (int)NSR.Y + j, penLevel);
                    }
                }
            }
        }
        /// <summary>
        /// Clears current flags inside `NSR`; cells beyond the half-size grid (twice the map width
        /// and height) are skipped.
        /// </summary>
        private void removeCurrent()
        {
            for (int i = 0; i < NSR.Width; i++)
            {
                for (int j = 0; j < NSR.Height; j++)
                {
                    if (NSR.X + i < map.width * 2 && NSR.Y + j < map.height * 2)
                    {
                        map.current[(int)NSR.X + i, (int)NSR.Y + j] = false;
                    }
                }
            }
        }
        #endregion
        //为放置模式指定物体
        public void setRes(DResBase data, int sType, int bType)
        {
            // Selects a block or actor resource. The stamp size resets to 1x1 and the preview
            // direction to 0, and the level switch is enabled only for kinds below 3.
            nowInfo = data;
            nowType = sType;
            nowBaseType = bType;
            nowTilesRect.Width = 1;
            nowTilesRect.Height = 1;
            bShow.setData(nowInfo);
            bShow.dir = 0;
            bShow.Visibility = Visibility.Visible;
            RV.MainWindow.levelMode.IsEnabled = nowType < 3;
            selectPoint.Width = RV.NowProject.blockSize;
            selectPoint.Height = RV.NowProject.blockSize;
        }
        /// <summary>
        /// Selects a stamp of scene tiles. A bare `DResBase` is stored as `nowInfo` so that the
        /// null checks in `addBlock` and the mouse handlers let placement run. The cursor box takes
        /// the stamp size in single-stamp mode.
        /// </summary>
        public void setRes(int sType, int bType, Rect rect)
        {
            nowInfo = new DResBase();
            nowType = sType;
            nowBaseType = bType;
            nowTilesRect = rect;
            bShow.setTiles(RV.NowRes.FindResMapARPG(map.backgroundId), bType, rect);
            bShow.dir = 0;
            bShow.Visibility = Visibility.Visible;
            if (PenMode == 0 && SetPen != 4)
            {
                selectPoint.Width = rect.Width * RV.NowProject.blockSize;
                selectPoint.Height = rect.Height * RV.NowProject.blockSize;
            }
            else
            {
                selectPoint.Width = RV.NowProject.blockSize;
                selectPoint.Height = RV.NowProject.blockSize;
            }
            RV.MainWindow.levelMode.IsEnabled = true;
        }
        /// <summary>
        /// Clears the selection and the resource panel's highlight. `nowType` becomes -1 before the
        /// level-switch check, so the switch ends up enabled.
        /// </summary>
        public void clearRes()
        {
            nowInfo = null;
            nowType = -1;
            nowBaseType = -1;
            bShow.setData(null);
            bShow.dir = 0;
            RV.MainWindow.mainPlaneARPG.res.clearSelect();
            selectPoint.Width = RV.NowProject.blockSize;
            selectPoint.Height = RV.NowProject.blockSize;
            RV.MainWindow.levelMode.IsEnabled = nowType < 3;
        }
        #region 绘制\判断清理选中框
        /// <summary>
        /// Creates the dashed selection rectangle on first use, with the selection context menu
        /// attached, then moves and sizes it to `r` in cells. The cell rectangle is kept in `Tag`
        /// for hit testing, copy and paste.
        /// </summary>
        private void makeSelectRect(Rect r)
        {
            if (selectRect == null)
            {
                reMoveSelectRect = false;
                isSelectLock = false;
                selectRect = new Rectangle();
                selectRect.Fill = System.Windows.Media.Brushes.Transparent;
                selectRect.Stroke = System.Windows.Media.Brushes.WhiteSmoke;
                selectRect.StrokeThickness = 2;

                selectRect.StrokeDashArray = new DoubleCollection { 2, 3 };
                selectRect.StrokeDashCap = PenLineCap.Triangle;
                selectRect.StrokeEndLineCap = PenLineCap.Square;
                selectRect.StrokeStartLineCap = PenLineCap.Round;


                selectRect.Focusable = false;
                Panel.SetZIndex(selectRect, 99999999);
                canvas.Children.Add(selectRect);
                selectRect.ContextMenu = this.FindResource("iSelectMenu") as ContextMenu;
            }
            selectRect.Tag = r;
            Canvas.SetLeft(selectRect, r.X * RV.NowProject.blockSize);
            Canvas.SetTop(selectRect, r.Y * RV.NowProject.blockSize);
            selectRect.Width = r.Width * RV.NowProject.blockSize;
            selectRect.Height = r.Height * RV.NowProject.blockSize;
            selectRect.Tag = r;
        }

        /// <summary>
        /// Tests a cell against the selection stored in `Tag`. The comparisons include the right
        /// and bottom edges, so for rect (2,2,3,3) cells from 2 through 5 pass. It returns false
        /// when there is no selection.
        /// </summary>
        private Boolean isInSelectRect(int gx, int gy)
        {

            if (selectRect == null || selectRect.Tag == null)
                return false;
            else
            {
                Rect r = (Rect)selectRect.Tag;
                return gx >= r.X && gy >= r.Y && gx <= r.X + r.Width && gy <= r.Y + r.Height;
            }

        }

        /// <summary>
        /// Shows or hides the four `t1`..`t4` controls; mouse down hides them and mouse up shows
        /// them again.
        /// </summary>
        private void setTVisible(bool b)
        {
            t1.Visibility = (b ? Visibility.Visible : Visibility.Hidden);
            t2.Visibility = (b ? Visibility.Visible : Visibility.Hidden);
            t3.Visibility = (b ? Visibility.Visible : Visibility.Hidden);
            t4.Visibility = (b ? Visibility.Visible : Visibility.Hidden);
        }
        private void setUserTV(bool b)
        {
            t1.canUser = t2.canUser = t3.canUser = t4.canUser = b;
        }
        #endregion
        #region 主判
        //滚轮判定工作
        private void canvas_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Ctrl plus the wheel turns an actor preview: scrolling up passes true and scrolling
            // down false. The resulting `bShow.dir` is copied into the enemy's facing when it is
            // placed.
            if (isCtrl)
            {
                if (bShow.data != null && bShow.data is DResActorARPG)
                    bShow.updateDir(e.Delta > 0);
            }
        }

        /// <summary>
        /// Starts an edit. Clicks are ignored while a context menu is open.
        /// </summary>
        private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (showMenu)
                return;
            if (selectInBlock)
            {
                selectInBlock = false;
            }
            oldPoint = e.GetPosition(canvas);
            //如果右键。。。
            if (e.RightButton == MouseButtonState.Pressed && (SetPen == 1 || SetPen == 3))
            {
                // 右键拾取光标下的对象
                if (nowInfo == null && SetPen == 1)
                {
                    // With nothing chosen in place mode, a right click picks what lies under the
                    // pointer as the new resource: first an enemy, then the topmost non-null layer
                    // (2 down to 0) of the edited level. `NSB` here comes from the last mouse
                    // move.
                    DMapEnemy ee = map.findEnemyForXY(NSB.x,NSB.y);
                    if(ee!=null)
                    {
                        DSEnemy enemy = RV.NowSetting.FindEnemy(ee.eid);
                        if(enemy!=null)
                        {
                            setRes(RV.NowRes.FindResActorARPG(enemy.picId), 5, enemy.id);
                            RF.HideTalks();
                            return;
                        }
                    }
                    for (int j = 2; j >= 0; j--)
                    {
                        DBlockARPG b = map.getLevel(penLevel)[j][NSB.x, NSB.y];
                        if (b != null)
                        {
                            // A block's type maps back to a resource kind: 0 or more is a tile
                            // stamp (kind 6), -1 an interaction block (kind 2) and -2 a foreground
                            // block (kind 1).
                            if (b.type >= 0)
                            {
                                setRes(6, b.type, b.GetRect());
                            }
                            else if (b.type == -1)
                            {
                                DResBaseBlock block = b.GetResBlock(map);
                                setRes(block, 2, b.id);
                            }
                            else if (b.type == -2)
                            {
                                DResBaseBlock block = b.GetResBlock(map);
                                setRes(block, 1, b.id);
                            }
                            RF.HideTalks();
                            return;
                        }
                    }

                }
                else
                {
                    // When a resource is already chosen, or the tool is 3, a right click clears
                    // the choice.
                    clearRes();
                }

            }
            else if (e.LeftButton == MouseButtonState.Pressed)
            {

                // Converts the press position to a full-size cell. For example, with blockSize 32
                // a press at (100, 70) gives (3, 2). `NSB` is refreshed here only in event mode;
                // the other tools rely on the cell tracked by mouse move.
                int mx = (int)(oldPoint.X / RV.NowProject.blockSize);
                int my = (int)(oldPoint.Y / RV.NowProject.blockSize);
                ONSB = new POINT(mx, my);
                if (SetPen == 4)
                {
                    NSB = new POINT(mx, my);
                }
                NSR = new Rect(NSB.x, NSB.y, 1, 1);
                RV.MainWindow.points.Content = "地图坐标:" + mx.ToString() + "," + my.ToString() + " - 移动需两次";
                scorlPoint = new Point(xview.HorizontalOffset, xview.VerticalOffset);
                // Marks the button as down. When Space is held the press only starts a pan, so no
                // edit or undo save happens.
                isMove2 = true;
                if (isMove1) return;
                setTVisible(false);
                //操作记录存储
                if (nowInfo == null && SetPen == 1)
                {
                    RF.ShowTalks(RF.T("需要先从资源管理中选择资源"));
                }
                // Event mode is skipped here. Other tools save the map through `RF.RevokeSave`
                // before editing and mark the project unsaved.
                if (SetPen != 4)
                {
                    RF.RevokeSave(map);
                    RV.isSave = false;
                }
                setUserTV(false);
                if(SetPen==0)
                {
                    // A press inside the existing selection starts moving it and locks it until
                    // mouse up; a press outside starts a new 1x1 selection.
                    if (!isSelectLock)
                    {
                        if (!isInSelectRect(mx, my))
                        {
                            makeSelectRect(new Rect(NSB.x, NSB.y, 1, 1));
                            reMoveSelectRect = false;
                        }
                        else
                        {
                            NSR = (Rect)selectRect.Tag;
                            reMoveSelectRect = true;
                            isSelectLock = true;
                        }
                    }
                }
                else if (SetPen == 1)
                {
                    if (PenMode == 0)
                    {
                        addBlock(NSB.x, NSB.y);
                        canvas.drawItem(penLevel, NSB.x, NSB.y, (int)nowTilesRect.Width, (int)nowTilesRect.Height);
                    }

                }
                else if (SetPen == 2)
                {
                    // `TNSB` remembers the erased cell so the following mouse moves do not erase
                    // it again.
                    if (PenMode == 0)
                    {
                        TNSB = new POINT(NSB.x, NSB.y);
                        canvas.removeBlock(NSB.x, NSB.y, penLevel);
                        canvas.drawItem(penLevel, NSB.x, NSB.y, (int)nowTilesRect.Width, (int)nowTilesRect.Height);
                    }
                }
                //自定义触发器
                else if (SetPen == 4)
                {
                    // A double click opens the trigger dialog. With no type -1 block at the cell
                    // it edits a free trigger at the cell, and otherwise it edits the trigger of
                    // that block. When the map already has five or more events and `RF.NoActivity`
                    // returns true, the dialog is not opened.
                    if(e.ClickCount == 2)
                    {
                        if (map.getEventCount() >= 5 && RF.NoActivity(Window.GetWindow(this), RF.T("非激活版本不能超过5个事件")))
                        {
                            return;
                        }
                        RF.RevokeSave(map);
                        DBlockARPG block = findBlock(NSB.x, NSB.y);
                        if (block == null)
                        {
                            Trigger.TMain tm = new Trigger.TMain(map, NSB.x, NSB.y);
                            tm.Owner = RV.MainWindow;
                            var a = tm.ShowDialog();
                            if (a == true)
                            {
                                if (tm.newEvent)
                                {
                                    canvas.addTrigger(tm.data, -1, -1);
                                    RV.MainWindow.mainPlaneARPG.eventList.AddRT1(tm.data);
                                }
                                else
                                {
                                    canvas.updateTrigger(tm.data);
                                    RV.MainWindow.mainPlaneARPG.eventList.updateAll();
                                }
                            }
                        }
                        else
                        {
                            Trigger.TMain tm = new Trigger.TMain(map, block);
                            tm.Owner = RV.MainWindow;
                            var a = tm.ShowDialog();
                            if (a == true)
                            {
                                if (tm.newEvent)
                                {
                                    canvas.addTrigger(tm.data, NSB.x, NSB.y);
                                    RV.MainWindow.mainPlaneARPG.eventList.AddRT2(tm.data, NSB.x, NSB.y, block);
                                }
                                else
                                {
                                    RV.MainWindow.mainPlaneARPG.eventList.updateRT(0, tm.data);
                                }
                            }
                        }
                    }
                }

            }
            
            // Mode 5 works on half-size cells, so a press at (100, 70) with blockSize 32 gives (6,
            // 4). In single-stamp mode the left button sets a flag and the right button clears it.
            // Only the touched cell of layer 3 is redrawn.
            if (SetPen == 5)
            {
                int mx = (int)(oldPoint.X / (RV.NowProject.blockSize / 2));
                int my = (int)(oldPoint.Y / (RV.NowProject.blockSize / 2));

                NSB = new POINT(mx, my);
                NSR = new Rect(NSB.x, NSB.y, 1, 1);

                if (PenMode == 0)
                {
                    TNSB = new POINT(NSB.x, NSB.y);

                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        addBlock(NSB.x, NSB.y);
                    }
                    else if (e.RightButton == MouseButtonState.Pressed)
                    {
                        removeCurrent();
                    }
                }
                canvas.drawItem(3, NSB.x, NSB.y, 1, 1);
            }
            #region 下方绘制选中框
            // In event mode the cursor box snaps to the pressed cell. A trigger there is
            // remembered for dragging, and a press on the project start cell of this map enables
            // dragging the start.
            if (SetPen == 4)
            {
                oldPoint = e.GetPosition(canvas);
                int mx = (int)(oldPoint.X / RV.NowProject.blockSize);
                int my = (int)(oldPoint.Y / RV.NowProject.blockSize);
                ONSB = new POINT(mx, my);
                if (SetPen == 4)
                {
                    NSB = new POINT(mx, my);
                }
                NSR = new Rect(NSB.x, NSB.y, 1, 1);

                selectPoint.Visibility = Visibility.Visible;
                Canvas.SetLeft(selectPoint, NSB.x * RV.NowProject.blockSize);
                Canvas.SetTop(selectPoint, NSB.y * RV.NowProject.blockSize);

                reMoveEvet = map.FindTrigger(NSB.x, NSB.y);
                if(RV.NowProject.startId==map.id&&NSB.x==RV.NowProject.startX&&NSB.y==RV.NowProject.startY)
                {
                    selectStart = true;
                }
            }
            #endregion

            this.Focusable = true;
            this.Focus();
        }

        /// <summary>
        /// Ends a press. Drag state is reset, `t1`..`t4` come back, and in rectangle mode the
        /// rectangle is committed unless the press was a pan. Mode 5 fills or clears current flags
        /// depending on which button dragged; otherwise place mode fills and erase mode removes.
        /// `cancelPen3` then collapses `NSR`.
        /// </summary>
        public void TheMouseUp()
        {
            isMove2 = false;
            setTVisible(true);
            setUserTV(true);
            reMoveSelectRect = false;
            isSelectLock = false;
            selectStart = false;
            reMoveEvet = null;
            if (SetPen == 5 && PenMode == 1)
            {
                if (!isMove1)
                {
                    if (!isDel)
                    {
                        rectBlock();
                    }
                    else
                    {
                        removeCurrent();
                    }
                }
                cancelPen3();
            }
            else if (PenMode == 1)
            {
                if (!isMove1)
                {
                    if (SetPen == 1)
                    {
                        rectBlock();
                    }
                    else if (SetPen == 2)
                    {
                        removeBlock();
                    }
                }
                cancelPen3();
            }
        }

        // 单次鼠标抬起
        public void canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (isMove1)
                return;
            // `NSR` is copied before `TheMouseUp` because `cancelPen3` zeroes it; the copy is used
            // to redraw the area just edited.
            Rect r = new Rect(NSR.X, NSR.Y, NSR.Width, NSR.Height);

            TheMouseUp();
            // Tools 0 to 3 redraw the edited level, while modes 4 and 5 redraw layer 3. A
            // zero-size rectangle is not redrawn.
            if (r.Width > 0 && r.Height > 0 && SetPen <= 3)
            {

                canvas.drawItem(PenLevel, (int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);

            }
            else if (r.Width > 0 && r.Height > 0)
            {
                canvas.drawItem(3, (int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
            }
            #region 绘制格挡
            // Re-snaps the event cursor box to the release cell, so it marks where a dragged
            // trigger or start position ended.
            if (SetPen == 4)
            {
                oldPoint = e.GetPosition(canvas);
                int mx = (int)(oldPoint.X / RV.NowProject.blockSize);
                int my = (int)(oldPoint.Y / RV.NowProject.blockSize);
                ONSB = new POINT(mx, my);
                if (SetPen == 4)
                {
                    NSB = new POINT(mx, my);
                }
                NSR = new Rect(NSB.x, NSB.y, 1, 1);

                selectPoint.Visibility = Visibility.Visible;
                Canvas.SetLeft(selectPoint, NSB.x * RV.NowProject.blockSize);
                Canvas.SetTop(selectPoint, NSB.y * RV.NowProject.blockSize);

            }
            #endregion
            this.Focusable = true;
            this.Focus();
        }

        /// <summary>
        /// Tracks the pointer. It computes the full-size cell (gx, gy) and the half-size cell (gx2,
        /// gy2), moves the preview, hint and cursor box, pans while Space and a button are held,
        /// and otherwise continues the active stroke or rectangle.
        /// </summary>
        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            Point oldpoint = e.GetPosition(canvas);
            int gx = (int)(oldpoint.X / RV.NowProject.blockSize);
            int gy = (int)(oldpoint.Y / RV.NowProject.blockSize);
            int gx2 = (int)(oldpoint.X / (RV.NowProject.blockSize / 2));
            int gy2 = (int)(oldpoint.Y / (RV.NowProject.blockSize / 2));

            // `NSB` only follows the pointer inside the map for tools below 4. In mode 5 it takes
            // the half-size cell; in event mode it keeps the pressed cell.
            if (SetPen < 4 && gx < map.width && gy < map.height)
            {
                NSB = new POINT(gx, gy);
            }
            else if (SetPen == 5)
            {
                NSB = new POINT(gx2, gy2);
            }

            // Past the map's right or bottom edge nothing else is updated, so the preview and the
            // cursor box stay at their last cell.
            if (gx >= map.width || gy >= map.height)
            {
                return;
            }
            // 贴图
            if (bShow.data != null && (bShow.data is DResDecorate || bShow.data is DResActor || bShow.data is DResActorARPG))
            {
                // Decorations and actors follow the exact pointer, scene tile stamps snap to the
                // cell corner, and anything else is centred 10 pixels above the pointer.
                bShow.X = oldpoint.X;
                bShow.Y = oldpoint.Y;
            }
            else if(bShow.data != null && bShow.data is DResSceneARPG)
            {
                bShow.X = gx * RV.NowProject.blockSize;
                bShow.Y = gy * RV.NowProject.blockSize;
            }
            else
            {
                bShow.X = oldpoint.X - bShow.Width / 2;
                bShow.Y = oldpoint.Y - bShow.Height - 10;
            }
            // 提示文字
            if (help != null && help.Opacity > 0)
            {
                Canvas.SetLeft(help, oldpoint.X + 30);
                Canvas.SetTop(help, oldpoint.Y);
            }
            //选中框
            if (SetPen < 4)
            {
                Canvas.SetLeft(selectPoint, gx * RV.NowProject.blockSize);
                Canvas.SetTop(selectPoint, gy * RV.NowProject.blockSize);
            }
            else if (SetPen == 5)
            {
                Canvas.SetLeft(selectPoint, gx2 * (RV.NowProject.blockSize / 2));
                Canvas.SetTop(selectPoint, gy2 * (RV.NowProject.blockSize / 2));
            }
            // 地图SelectTab滚动
            if (isMove1 && isMove2)
            {
                // Panning scrolls by the pointer travel since the last step, multiplied by the
                // zoom. The anchor point and scroll offset are then rebased, so each move adds
                // only its own delta.
                xview.ScrollToHorizontalOffset(scorlPoint.X + (oldpoint.X - oldPoint.X) * canvas.Scale);
                xview.ScrollToVerticalOffset(scorlPoint.Y + (oldpoint.Y - oldPoint.Y) * canvas.Scale);
                oldPoint = e.GetPosition(canvas);
                scorlPoint = new Point(xview.HorizontalOffset, xview.VerticalOffset);
            }
            else
            {
                // 移动图片
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (SetPen == 0)
                    {
                        if (reMoveSelectRect)
                        {
                            // Moves the selection by whole cells. The cell delta since `ONSB` is
                            // added to `NSR` and `ONSB` follows; for example, a move from (4,4) to
                            // (6,3) shifts the selection by (+2,-1). Only the rectangle moves
                            // here; map data is only written by paste.
                            if (ONSB.x != NSB.x || ONSB.y != NSB.y)
                            {
                                int PX = NSB.x - ONSB.x;
                                int PY = NSB.y - ONSB.y;
                                NSR.X = NSR.X + PX;
                                NSR.Y = NSR.Y + PY;
                                ONSB.x = NSB.x;
                                ONSB.y = NSB.y;
                                makeSelectRect(NSR);
                                RV.isSave = false;
                            }
                        }
                        else
                        {
                            // A new selection spans from the pressed cell to the current cell.
                            NSR = makeASRect(gx, gy);
                            makeSelectRect(NSR);
                            RV.isSave = false;
                        }
                    }
                    else if (SetPen == 1 && nowInfo != null)
                    {
                        if (PenMode == 0)
                        {
                            // Stamps on every move while the button is held, but redraws only when
                            // the cell changes, which `pointX` and `pointY` track.
                            addBlock(NSB.x, NSB.y);
                            if (pointX != NSB.x || pointY != NSB.y)
                            {
                                pointX = NSB.x;
                                pointY = NSB.y;
                                canvas.drawItem(penLevel, pointX, pointY, (int)nowTilesRect.Width, (int)nowTilesRect.Height);
                            }
                        }
                        else if (PenMode == 1)
                        {
                            NSR = makeASRect(gx, gy);
                            Canvas.SetLeft(selectPoint, NSR.X * RV.NowProject.blockSize);
                            Canvas.SetTop(selectPoint, NSR.Y * RV.NowProject.blockSize);
                            selectPoint.Width = NSR.Width * RV.NowProject.blockSize;
                            selectPoint.Height = NSR.Height * RV.NowProject.blockSize;
                        }
                        RV.isSave = false;
                    }
                    else if (SetPen == 2)
                    {
                        if(PenMode == 0)
                        {
                            // Erases only on entering a new cell, so holding still does not repeat
                            // the removal.
                            if (TNSB.x != NSB.x || TNSB.y != NSB.y)
                            {
                                TNSB = new POINT(NSB.x, NSB.y);
                                canvas.removeBlock(NSB.x, NSB.y, penLevel);
                                RV.isSave = false;
                                if (pointX != NSB.x || pointY != NSB.y)
                                {
                                    pointX = NSB.x;
                                    pointY = NSB.y;
                                    canvas.drawItem(penLevel, pointX, pointY, (int)nowTilesRect.Width, (int)nowTilesRect.Height);
                                }

                            }
                        }
                        else
                        {
                            NSR = makeASRect(gx, gy);
                            Canvas.SetLeft(selectPoint, NSR.X * RV.NowProject.blockSize);
                            Canvas.SetTop(selectPoint, NSR.Y * RV.NowProject.blockSize);
                            selectPoint.Width = NSR.Width * RV.NowProject.blockSize;
                            selectPoint.Height = NSR.Height * RV.NowProject.blockSize;
                            RV.isSave = false;
                        }
                    }
                    else if (SetPen == 4 && reMoveEvet != null)
                    {
                        // A dragged trigger only moves to a cell without a trigger, without a type
                        // -1 block on layer 2 of any level, and other than the project start. The
                        // canvas marker and the event tree entry follow the new position.
                        if (map.FindTrigger(gx, gy) == null && (map.level1[2][gx, gy] == null || map.level1[2][gx, gy].type != -1) && (map.level2[2][gx, gy] == null || map.level2[2][gx, gy].type != -1) && (map.level3[2][gx, gy] == null || map.level3[2][gx, gy].type != -1) && !(map.id == RV.NowProject.startId && gx == RV.NowProject.startX && gy == RV.NowProject.startY))
                        {
                            Canvas.SetLeft(selectPoint, gx * RV.NowProject.blockSize);
                            Canvas.SetTop(selectPoint, gy * RV.NowProject.blockSize);
                            reMoveEvet.x = gx;
                            reMoveEvet.y = gy;
                            canvas.XYTrigger(reMoveEvet, gx, gy);
                            RV.MainWindow.mainPlaneARPG.eventList.updaeMapRT(reMoveEvet);
                            RV.isSave = false;
                        }

                    }
                    else if (SetPen == 4 && selectStart)
                    {
                        // The start position may move onto any cell without a trigger or an
                        // interaction block on any level's layer 2.
                        if (map.FindTrigger(gx, gy) == null && (map.level1[2][gx, gy] == null || map.level1[2][gx, gy].type != -1) && (map.level2[2][gx, gy] == null || map.level2[2][gx, gy].type != -1) && (map.level3[2][gx, gy] == null || map.level3[2][gx, gy].type != -1))
                        {
                            canvas.updateStart(gx, gy);
                            RV.NowProject.startX = gx;
                            RV.NowProject.startY = gy;
                            Canvas.SetLeft(selectPoint, gx * RV.NowProject.blockSize);
                            Canvas.SetTop(selectPoint, gy * RV.NowProject.blockSize);
                            RV.isSave = false;
                        }
                    }
                }
                // 地砖铺设层
                if (SetPen == 5 && (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed))
                {
                    // In mode 5 either button paints: the left sets and the right clears the
                    // current flag under the pointer. Clearing reuses `removeCurrent` by shrinking
                    // `NSR` to that one cell.
                    if (PenMode == 0)
                    {
                        if (e.LeftButton == MouseButtonState.Pressed)
                        {
                            addBlock(NSB.x, NSB.y);
                            if (pointX != NSB.x || pointY != NSB.y)
                            {
                                pointX = NSB.x;
                                pointY = NSB.y;
                                canvas.drawItem(3, pointX, pointY, 1, 1);
                            }
                        }
                        else if (e.RightButton == MouseButtonState.Pressed)
                        {
                            NSR.X = NSB.x;
                            NSR.Y = NSB.y;
                            NSR.Width = 1;
                            NSR.Height = 1;
                            removeCurrent();
                            if (pointX != NSB.x || pointY != NSB.y)
                            {
                                pointX = NSB.x;
                                pointY = NSB.y;
                                canvas.drawItem(3, pointX, pointY, 1, 1);
                            }
                        }
                        RV.isSave = false;
                    }
                    else
                    {
                        // In rectangle mode the half-size drag rectangle is shown, and the button
                        // held while dragging chooses between filling and clearing in
                        // `TheMouseUp`.
                        NSR = makeASRect(gx2, gy2);
                        Canvas.SetLeft(selectPoint, NSR.X * (RV.NowProject.blockSize / 2));
                        Canvas.SetTop(selectPoint, NSR.Y * (RV.NowProject.blockSize / 2));
                        selectPoint.Width = NSR.Width * (RV.NowProject.blockSize / 2);
                        selectPoint.Height = NSR.Height * (RV.NowProject.blockSize / 2);
                        RV.isSave = false;
                        if (e.LeftButton == MouseButtonState.Pressed)
                        {
                            isDel = false;
                        }
                        else if (e.RightButton == MouseButtonState.Pressed)
                        {
                            isDel = true;
                        }
                    }
                }
                this.Focusable = true;
                this.Focus();
            }
        }
        /// <summary>
        /// Builds the inclusive cell rectangle between the cell pressed at `oldPoint` and (gx, gy),
        /// in either drag direction. Mode 5 uses half-size cells. For example, a press at cell
        /// (5,3) and a current cell (2,7) give x=2, w=4, y=3, h=5.
        /// </summary>
        private Rect makeASRect(int gx, int gy)
        {
            int omx = 0;
            int omy = 0;
            if (SetPen != 5)
            {
                omx = (int)(oldPoint.X / RV.NowProject.blockSize);
                omy = (int)(oldPoint.Y / RV.NowProject.blockSize);
            }
            else
            {
                omx = (int)(oldPoint.X / (RV.NowProject.blockSize / 2));
                omy = (int)(oldPoint.Y / (RV.NowProject.blockSize / 2));
            }
            int nx, ny, nw, nh;
            if (gx > omx)
            {
                nx = omx;
                nw = gx - omx + 1;
            }
            else
            {
                nx = gx;
                nw = omx - gx + 1;
            }
            if (gy > omy)
            {
                ny = omy;
                nh = gy - omy + 1;
            }
            else
            {
                ny = gy;
                nh = omy - gy + 1;
            }

            return new Rect(nx, ny, nw, nh);
        }

        /// <summary>
        /// Resets the cursor box to one cell (half a block in mode 5) at `NSB` and collapses `NSR`
        /// to size 0 after a rectangle operation. The position uses the full block size in every
        /// mode.
        /// </summary>
        private void cancelPen3()
        {
            if (SetPen == 5)
            {
                selectPoint.Width = RV.NowProject.blockSize / 2;
                selectPoint.Height = RV.NowProject.blockSize / 2;
            }
            else
            {
                selectPoint.Width = RV.NowProject.blockSize;
                selectPoint.Height = RV.NowProject.blockSize;
            }
            int x = NSB.x * RV.NowProject.blockSize;
            int y = NSB.y * RV.NowProject.blockSize;
            Canvas.SetLeft(selectPoint, x);
            Canvas.SetTop(selectPoint, y);
            NSR = new Rect(NSB.x, NSB.y, 0, 0);
        }

        #endregion

        // 设置铅笔样式
        public void setCursor()
        {
            // Only acts while the pointer is inside the control. It loads a cursor file named
            // after the pen number, restores the red cursor box, and removes any context menu; the
            // branches below then tune the box, preview and menus per tool.
            if (inThis)
            {
                showMenu = false;
                this.Cursor = new Cursor(System.AppDomain.CurrentDomain.BaseDirectory
                    + "/npc/mainPlane/cursor/" + setPen + ".cur");
                selectPoint.Visibility = Visibility.Visible;
                selectPoint.Stroke = new SolidColorBrush(Color.FromRgb(255, 80, 80));
                selectPoint.StrokeThickness = 2;
                this.ContextMenu = null;
                // Selection mode hides the cursor box and the preview, since the dashed rectangle
                // marks the area.
                if (SetPen == 0)
                {
                    selectPoint.Visibility = Visibility.Hidden;
                    bShow.Visibility = Visibility.Hidden;
                }
                else if (SetPen == 1 || SetPen == 3)
                {

                    // With a resource chosen, place and tool 3 show the preview and drop any
                    // selection rectangle; without one, the preview is hidden and the box is one
                    // cell.
                    if (nowInfo != null)
                    {
                        bShow.Visibility = Visibility.Visible;
                        if (PenMode == 0 && SetPen != 4)
                        {
                            selectPoint.Width = nowTilesRect.Width * RV.NowProject.blockSize;
                            selectPoint.Height = nowTilesRect.Height * RV.NowProject.blockSize;
                        }
                        else
                        {
                            selectPoint.Width = RV.NowProject.blockSize;
                            selectPoint.Height = RV.NowProject.blockSize;
                        }
                        canvas.Children.Remove(selectRect);
                        selectRect = null;
                    }
                    else
                    {
                        bShow.Visibility = Visibility.Hidden;
                        selectPoint.Width = RV.NowProject.blockSize;
                        selectPoint.Height = RV.NowProject.blockSize;
                    }
                }
                else if (SetPen != 1 && SetPen != 3)
                {
                    selectPoint.Width = RV.NowProject.blockSize;
                    selectPoint.Height = RV.NowProject.blockSize;
                    bShow.Visibility = Visibility.Hidden;
                    canvas.Children.Remove(selectRect);
                    selectRect = null;
                    // Event mode gets a thick white box and the map context menu for event
                    // commands; mode 5 shrinks the box to half a block.
                    if (SetPen == 4)
                    {
                        selectPoint.StrokeThickness = 4;
                        selectPoint.Stroke = new SolidColorBrush(Color.FromRgb(255, 255, 255));

                        this.ContextMenu = this.FindResource("mapContextMenu") as ContextMenu;
                    }
                    else if (SetPen == 5)
                    {
                        selectPoint.Width = RV.NowProject.blockSize / 2;
                        selectPoint.Height = RV.NowProject.blockSize / 2;
                    }
                }
                else
                {
                    canvas.Children.Remove(selectRect);
                    selectRect = null;
                }
            }
        }

        /// <summary>
        /// Hides the cursor box and the preview without changing the tool.
        /// </summary>
        public void HideCursor()
        {
            selectPoint.Visibility = Visibility.Hidden;
            bShow.Visibility = Visibility.Hidden;
        }


        #region 旧方法残留
        /// <summary>
        /// Entering the control enables `setCursor`, shows the cursor box for drawing tools, and
        /// flashes a hint naming the tool and, for block tools, the edited level.
        /// </summary>
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            inThis = true;
            setCursor();
            if (SetPen != 4 && SetPen != 0)
            {
                selectPoint.Visibility = Visibility.Visible;
            }
            String[] level = new String[] { RF.T("标准模式"), RF.T("高级模式"), RF.T("海量模式") };

            // 每次鼠标进入需要显示的提示
            string s = "";
            if (SetPen == 0)
            {
                s = RF.T("方块选择") + "(" + level[PenLevel] + ")";
            }
            else if (SetPen == 1)
            {
                if (nowInfo is DResActorARPG)
                {
                    s = RF.T("对象放置");
                }
                else
                {
                    s = RF.T("方块选择") + "(" + level[PenLevel] + ")";
                }
            }
            else if (SetPen == 2)
            {
                s = RF.T("方块选择") + "(" + level[PenLevel] + ")";
            }
            else if (SetPen == 4)
            {
                s = "";
            }
            else if (SetPen == 5)
            {
                s = RF.T("地砖制作");
            }
            if (s != "")
            {
                help.setText(s);
                // The hint's opacity stays at 1 for the first second and fades to 0 by the second
                // second.
                DoubleAnimationUsingKeyFrames dk = new DoubleAnimationUsingKeyFrames();
                dk.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0))));
                dk.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(1))));
                dk.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(2))));
                help.BeginAnimation(Canvas.OpacityProperty, dk);
            }
            this.Focusable = true;
            this.Focus();
        }

        /// <summary>
        /// Leaving hides the cursor box and the preview for drawing tools unless a button is still
        /// down. It also clears the button-down and Ctrl flags, so a pan cannot continue after
        /// re-entry.
        /// </summary>
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            inThis = false;
            if (SetPen != 4 && SetPen != 0 && !isMove2)
            {
                selectPoint.Visibility = Visibility.Hidden;
                bShow.Visibility = Visibility.Hidden;
            }
            setUserTV(true);
            isMove2 = false;
            isCtrl = false;

        }



        /// <summary>
        /// Space starts pan mode with the scroll-all cursor, and Ctrl enables wheel rotation;
        /// `UserControl_KeyUp` clears both.
        /// </summary>
        private void canvas_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                this.Cursor = Cursors.ScrollAll;
                isMove1 = true;
            }
            else if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                isCtrl = true;
            }

        }
        #endregion
        /// <summary>
        /// Clips rendering to the control's own bounds, so canvas content larger than the control
        /// does not draw outside it.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RectangleGeometry re = new RectangleGeometry(new Rect(0, 0, ActualWidth, ActualHeight));
            this.Clip = re;
        }


        /// <summary>
        /// Only flags an open menu when a menu is attached. While the flag is set, mouse down is
        /// ignored, so the click that opens or uses the menu does not edit the map.
        /// </summary>
        private void UserControl_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (this.ContextMenu == null)
                return;
            showMenu = true;
        }

        private void UserControl_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            showMenu = false;
        }
        #region 右键菜单行为
        /// <summary>
        /// Copies the selection to the clipboard as a sub-map under the "DMapARPG" format. The cell
        /// origin and size come from the rectangle's canvas position and pixel size divided by the
        /// block size.
        /// </summary>
        private void sCopy_Click(object sender, RoutedEventArgs e)
        {
            Point stop = selectRect.TranslatePoint(new Point(), canvas);
            DMapARPG copyNN = map.CopyRectMap(
                (short)(stop.X / RV.NowProject.blockSize),
               (short)(stop.Y / RV.NowProject.blockSize),
               (short)(selectRect.Width / RV.NowProject.blockSize),
              (short)(selectRect.Height / RV.NowProject.blockSize));
            IDataObject temp2 = new DataObject("DMapARPG", copyNN);
            Clipboard.SetDataObject(temp2);
            RF.ShowTips(RF.T("复制成功"));
        }

        /// <summary>
        /// Pastes the clipboard sub-map at `NSR`'s origin and rebuilds the view. A missing or
        /// zero-size selection stops with a tip.
        /// </summary>
        private void sPast_Click(object sender, RoutedEventArgs e)
        {
            showMenu = false;
            if (selectRect == null || selectRect.Tag == null || ((Rect)selectRect.Tag).Width == 0 || ((Rect)selectRect.Tag).Height == 0)
            {
                RF.ShowTalks(RF.T("地图和复制的大小不同"));
                return;
            }
            if (Clipboard.ContainsData("DMapARPG"))
            {

                IDataObject data = Clipboard.GetDataObject();
                DMapARPG p = data.GetData("DMapARPG") as DMapARPG;
                map.PasteRectMap(p, (int)NSR.X, (int)NSR.Y, false);
                init(map, false);
            }

        }


        /// <summary>
        /// Copies, then removes every block of the selection on levels 0, 1 and 2. Canvas layers 0
        /// to 3 are redrawn and the selection rectangle is removed.
        /// </summary>
        private void sCut_Click(object sender, RoutedEventArgs e)
        {
            sCopy_Click(null, null);
            NSR = (Rect)selectRect.Tag;
            for (int i = 0; i < NSR.Width; i++)
            {
                for (int j = 0; j < NSR.Height; j++)
                {
                    canvas.removeBlock((int)NSR.X + i, (int)NSR.Y + j, 0);
                    canvas.removeBlock((int)NSR.X + i, (int)NSR.Y + j, 1);
                    canvas.removeBlock((int)NSR.X + i, (int)NSR.Y + j, 2);
                }
            }
            for (int i = 0; i < 4; i++)
            {
                canvas.reDraw(i);
            }
            canvas.Children.Remove(selectRect);
            selectRect = null;
        }
        #endregion
        #region 大小调整按钮行为
        /// <summary>
        /// Each resize handler keeps the height within 12..300 and the width within 20..300. It
        /// saves the map with `RF.RevokeSave` before `changeSize` and rebuilds with `sizeupdate` so
        /// the control takes the new size. The four handlers pass different last arguments to
        /// `changeSize`.
        /// </summary>
        private void iFMapSizeNS_onChangeSize_1(int num)
        {
            if (map.height + num > 300 || map.height + num < 12)
            {
                RF.ShowTalks(RF.T("已经达到最小\\最大的尺寸限制"));
                return;
            }
            RF.RevokeSave(map);
            map.changeSize(map.width, (short)(map.height + num), 2);
            init(map, true);
            // This handler and `iFMapSizeWE_onChangeSize_1` also scroll to the bottom or right end
            // afterwards.
            xview.ScrollToBottom();
        }

        private void iFMapSizeNS_onChangeSize(int num)
        {
            if (map.height + num > 300 || map.height + num < 12)
            {
                RF.ShowTalks(RF.T("已经达到最小\\最大的尺寸限制"));
                return;
            }
            RF.RevokeSave(map);
            map.changeSize(map.width, (short)(map.height + num), 1);
            init(map, true);
        }

        private void iFMapSizeWE_onChangeSize(int num)
        {
            if (map.width + num > 300 || map.width + num < 20)
            {
                RF.ShowTalks(RF.T("已经达到最小\\最大的尺寸限制"));
                return;
            }
            RF.RevokeSave(map);
            map.changeSize((short)(map.width + num), map.height, 3);
            init(map, true);
        }

        private void iFMapSizeWE_onChangeSize_1(int num)
        {
            if (map.width + num > 300 || map.width + num < 20)
            {
                RF.ShowTalks(RF.T("已经达到最小\\最大的尺寸限制"));
                return;
            }
            RF.RevokeSave(map);
            map.changeSize((short)(map.width + num), map.height, 0);
            init(map, true);
            xview.ScrollToRightEnd();
        }

        /// <summary>
        /// Reads data back through `RF.RevokeLoad` into a fresh map and applies it to the current
        /// one with `map.Revoke`. It rebuilds with `sizeupdate` because the restored size may
        /// differ, and does nothing when `RevokeLoad` returns null.
        /// </summary>
        public void RevokeMap()
        {

            ReadData rd = RF.RevokeLoad();
            if (rd == null)
                return;
            DMapARPG revoke = new DMapARPG(0, "");
            revoke.read(rd);
            if (revoke != null)
            {
                map.Revoke(revoke);
                init(map, true);
            }
        }
        #endregion
        #region 地图事件折载
        /// <summary>
        /// Copies the trigger found by `findDTrigger` to the clipboard; when none is found nothing
        /// happens.
        /// </summary>
        private void eCopy()
        {
            DTrigger trigger = findDTrigger();
            if (trigger != null)
            {
                RF.SaveToClipboard(trigger);
            }
        }

        /// <summary>
        /// Pastes a trigger from the clipboard at `NSB` if that position has no trigger yet. A
        /// trigger without a parent block (`fatherA` null) only goes onto a cell without an
        /// interaction block. A trigger with a parent only goes onto an interaction block of the
        /// same type. Either way the trigger gets a new id from `makeMaxTriggerId`.
        /// </summary>
        private void ePast()
        {
            if (map.getEventCount() >= 5 && RF.NoActivity(Window.GetWindow(this), RF.T("非激活版本不能超过5个事件")))
            {
                return;
            }
            RF.RevokeSave(map);
            DTrigger pt = findDTrigger();
            if (pt == null)
            {
                var trigger = RF.LoadForClipboard<DTrigger>("property");
                if (trigger != null)
                {
                    DBlockARPG block = findSelectRect();
                    if (block == null)
                    {
                        if (trigger.fatherA == null)
                        {
                            trigger.id = map.makeMaxTriggerId();
                            trigger.x = NSB.x;
                            trigger.y = NSB.y;
                            map.trigger.Add(trigger);
                            canvas.addTrigger(trigger, -1, -1);
                            canvas.showEvents(true);
                            RV.MainWindow.mainPlaneARPG.eventList.init(map);
                            return;
                        }
                    }
                    else
                    {
                        if (trigger.fatherA != null)
                        {
                            if (block.type == trigger.fatherA.type)
                            {
                                trigger.id = map.makeMaxTriggerId();
                                trigger.fatherA = block;
                                block.trigger = trigger;
                                canvas.addTrigger(trigger, NSB.x, NSB.y);
                                canvas.showEvents(true);
                                RV.MainWindow.mainPlaneARPG.eventList.init(map);
                                return;
                            }

                        }
                    }
                    RF.ShowTalks(RF.T("该位置无法粘贴该事件"));
                }
            }
            else
            {
                RF.ShowTalks(RF.T("相同位置已存在其他事件"));
            }
        }

        /// <summary>
        /// Cut is copy followed by delete of the trigger found at the current position.
        /// </summary>
        private void eCut()
        {
            eCopy();
            eDel();
        }

        /// <summary>
        /// Deletes the trigger at the current position. A free trigger leaves `map.trigger`, while
        /// a block trigger is detached from its parent block. The canvas and the event tree are
        /// then refreshed.
        /// </summary>
        private void eDel()
        {
            DTrigger trigger = findDTrigger();
            if (trigger == null)
                return;
            RF.RevokeSave(map);
            if (trigger.fatherA == null)
            {
                map.trigger.Remove(trigger);
            }
            else
            {
                trigger.fatherA.trigger = null;
            }
            canvas.delTrigger(trigger);
            canvas.showEvents(true);
            RV.MainWindow.mainPlaneARPG.eventList.init(map);
        }

        /// <summary>
        /// Context-menu version of the double-click event editor, with the same five-event check
        /// and the same choice between a free trigger and a block trigger.
        /// </summary>
        private void eAdd()
        {
            if (map.getEventCount() >= 5 && RF.NoActivity(Window.GetWindow(this), RF.T("非激活版本不能超过5个事件")))
            {
                return;
            }
            RF.RevokeSave(map);
            DBlockARPG block = findBlock(NSB.x, NSB.y);
            if (block == null)
            {
                Trigger.TMain tm = new Trigger.TMain(map, NSB.x, NSB.y);
                tm.Owner = RV.MainWindow;
                var a = tm.ShowDialog();
                if (a == true)
                {
                    if (tm.newEvent)
                    {
                        canvas.addTrigger(tm.data, -1, -1);
                        RV.MainWindow.mainPlaneARPG.eventList.AddRT1(tm.data);
                    }
                    else
                    {
                        canvas.updateTrigger(tm.data);
                    }
                }
            }
            else
            {
                Trigger.TMain tm = new Trigger.TMain(map, block);
                tm.Owner = RV.MainWindow;
                var a = tm.ShowDialog();
                if (a == true)
                {
                    if (tm.newEvent)
                    {
                        canvas.addTrigger(tm.data, NSB.x, NSB.y);
                        RV.MainWindow.mainPlaneARPG.eventList.AddRT2(tm.data, NSB.x, NSB.y, block);
                    }
                }
            }
        }

        /// <summary>
        /// Before the map menu shows, the event copy, cut and delete items are enabled only when a
        /// trigger is found at the current position; paste depends on the clipboard text check.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            ContextMenu getMenu = sender as ContextMenu;
            for (int i = 0; i < getMenu.Items.Count; i++)
            {
                if (getMenu.Items[i] is MenuItem)
                {
                    MenuItem iteam = getMenu.Items[i] as MenuItem;
                    if (iteam.Name == "eCopy" || iteam.Name == "eDel" || iteam.Name == "eCut")
                    {
                        iteam.IsEnabled = findDTrigger() != null;
                    }
                    else if (iteam.Name == "ePast")
                    {
                        iteam.IsEnabled = Clipboard.GetText() != null;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Copy command: selection copy in selection mode, trigger copy in event mode.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (SetPen == 0 && selectRect != null)
            {
                sCopy_Click(null, null);
            }
            if (SetPen == 4) eCopy();
        }

        /// <summary>
        /// Cut command: only acts in selection mode.
        /// </summary>
        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            if (SetPen == 0 && selectRect != null)
            {
                sCut_Click(null, null);
            }
            if (SetPen == 4) { }
        }

        /// <summary>
        /// Paste command: selection paste in selection mode, trigger paste in event mode.
        /// </summary>
        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e)
        {
            if (SetPen == 0 && selectRect != null)
            {
                sPast_Click(null, null);
            }
            if (SetPen == 4) ePast();
        }

        /// <summary>
        /// Delete command: deletes the trigger at the current position whatever the tool.
        /// </summary>
        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e)
        {
            eDel();
        }


        /// <summary>
        /// Finds the trigger for the current position in this order: a selected inner block that
        /// has a trigger, then layer 2 of level1, level2 and level3 at `NSB`, then a free trigger
        /// placed at `NSB`. Returns null when none is found or `NSB` is negative.
        /// </summary>
        private GarneLix.Data.DTrigger findDTrigger()
        {
            foreach (var block in canvas.inblocks)
            {
                if (block.Value.isSelect && block.Value.data.trigger != null)
                {
                    return block.Value.data.trigger;
                }
            }

            if (NSB.x < 0 || NSB.y < 0) return null;
            if ((map.level1[2][NSB.x, NSB.y] != null && map.level1[2][NSB.x, NSB.y].trigger != null))
            {
                return map.level1[2][NSB.x, NSB.y].trigger;
            }
            if ((map.level2[2][NSB.x, NSB.y] != null && map.level2[2][NSB.x, NSB.y].trigger != null))
            {
                return map.level2[2][NSB.x, NSB.y].trigger;
            }
            if ((map.level3[2][NSB.x, NSB.y] != null && map.level3[2][NSB.x, NSB.y].trigger != null))
            {
                return map.level3[2][NSB.x, NSB.y].trigger;
            }

            for (int i = 0; i < map.trigger.Count; i++)
            {
                if (map.trigger[i].x == NSB.x && map.trigger[i].y == NSB.y)
                {
                    return map.trigger[i];
                }
            }


            return null;
        }

        private void eCopy_Click(object sender, RoutedEventArgs e)
        {
            eCopy();
        }

        private void eCut_Click(object sender, RoutedEventArgs e)
        {
            eCut();
        }

        private void ePast_Click(object sender, RoutedEventArgs e)
        {
            ePast();
        }

        private void eDel_Click(object sender, RoutedEventArgs e)
        {
            eDel();
        }

        private void eAdd_Click(object sender, RoutedEventArgs e)
        {
            eAdd();
        }

        /// <summary>
        /// Logs every change of `Focusable`.
        /// </summary>
        private void UserControl_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            RF.Log(e.NewValue.ToString());
        }

        /// <summary>
        /// Same key handling as `canvas_KeyDown`, for when the control itself has focus.
        /// </summary>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                this.Cursor = Cursors.ScrollAll;
                isMove1 = true;
            }
            else if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                isCtrl = true;
            }
        }

        /// <summary>
        /// Releasing any key ends pan mode and Ctrl rotation, and `setCursor` restores the tool
        /// cursor.
        /// </summary>
        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            setCursor();
            isMove1 = false;
            isCtrl = false;
        }

        /// <summary>
        /// Makes the current cell of this map the project start position and moves the canvas start
        /// marker there.
        /// </summary>
        private void eStart_Click(object sender, RoutedEventArgs e)
        {
            RV.NowProject.startId = map.id;
            RV.NowProject.startX = NSB.x;
            RV.NowProject.startY = NSB.y;
            canvas.updateStart(RV.NowProject.startX, RV.NowProject.startY);
        }

        /// <summary>
        /// Returns the selected inner block's data first. Otherwise it returns the first type -1
        /// block on layer 2 at `NSB` in level1, level2, then level3, and null when there is none.
        /// `ePast` uses it to decide where a clipboard trigger may go.
        /// </summary>
        private DBlockARPG findSelectRect()
        {
            foreach (var block in canvas.inblocks)
            {
                if (block.Value.isSelect)
                {
                    return block.Value.data;
                }
            }
            if (map.level1[2][NSB.x, NSB.y] != null && map.level1[2][NSB.x, NSB.y].type == -1)
            {
                return map.level1[2][NSB.x, NSB.y];
            }
            if ((map.level2[2][NSB.x, NSB.y] != null && map.level2[2][NSB.x, NSB.y].type == -1))
            {
                return map.level2[2][NSB.x, NSB.y];
            }
            if ((map.level3[2][NSB.x, NSB.y] != null && map.level3[2][NSB.x, NSB.y].type == -1))
            {
                return map.level3[2][NSB.x, NSB.y];
            }
            return null;
        }
    }
}
