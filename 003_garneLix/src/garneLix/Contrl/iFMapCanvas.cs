/*
 * Renders a tile-map editing canvas. init builds three layer images whose WPF WriteableBitmap back
 * buffers are shared with GDI+ bitmaps, so tiles drawn through g[] land directly in the displayed
 * pixels. Backgrounds, decorations, enemies, trigger icons, the start point, inline-command
 * markers and grid lines are separate child elements stacked by ZIndex. init must run before any
 * other drawing call, because it sizes every buffer and per-cell array from the map and resets the
 * element dictionaries. The dictionaries map data objects to their elements, so later updates and
 * removals can find and replace them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows;
using GarneLix.Data;
using GarneLix.Block;
using GarneLix.Root;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using GarneLix.Trigger;
using System.Windows.Controls.Primitives;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFMapCanvas.xaml 的交互逻辑
    /// </summary>
    public partial class iFMapCanvas : ZoomableCanvas
    {
        /// <summary>
        /// These flags are read while drawing, so they must be set before init (or before
        /// reDraw/drawItem) to take effect. NeedLine and NeedEventsRect are only read in init,
        /// NeedInBlock in reDraw and drawItem, and NeedEnemy when each enemy element is built.
        /// </summary>
        public bool NeedLine = true;
        public bool NeedInBlock = true;
        public bool NeedEventsRect = true;
        public bool NeedEnemy = true;

        /// <summary>
        /// 地图数据
        /// </summary>
        DMap map;
        

        //绘图缓存
        Image[] mainImage = new Image[3];
        /// <summary>
        /// One entry per tile layer: index 0 draws map.level1, 1 draws level2 and 2 draws level3.
        /// mainImage, wBitmap, bmpBuff and g at the same index belong together.
        /// </summary>
        WriteableBitmap[] wBitmap = new WriteableBitmap[3];
        /// <summary>
        /// Each GDI+ bitmap wraps the back buffer of the WriteableBitmap at the same index rather
        /// than owning its own pixels. It is only valid while that WriteableBitmap is alive, and
        /// drawing through it needs the WriteableBitmap locked.
        /// </summary>
        System.Drawing.Bitmap[] bmpBuff = new System.Drawing.Bitmap[3];

        /// <summary>
        /// Semi-transparent white (alpha 125) used for every grid line built by makrALine.
        /// </summary>
        Color lineColor = Color.FromArgb(125, 255, 255, 255);
        /// <summary>
        /// Holds every grid line added by drawLine so showLine can toggle them; init replaces it
        /// with an empty list on each map load.
        /// </summary>
        List<Line> lines = new List<Line>();

        //绘图缓存
        public System.Drawing.Graphics[] g = new System.Drawing.Graphics[3];

        /// <summary>
        /// 内嵌指令
        /// </summary>
        public Dictionary<DBlock, BInBlock> inblocks;
        /// <summary>
        /// 触发事件指示
        /// </summary>
        public Dictionary<DTrigger, FrameworkElement> evetsRect;

        /// <summary>
        /// Per-cell decoration elements indexed [x, y]: backDec holds background decorations
        /// (ZIndex 5, below the tile layers) and Dec holds foreground decorations (ZIndex 900,
        /// above them). A null entry means that cell shows no decoration.
        /// </summary>
        public Rectangle[,] backDec, Dec;
        /// <summary>
        /// Maps each enemy placement to its on-canvas element so drawEnemy can replace it and
        /// removeBlock can take it off the canvas.
        /// </summary>
        public Dictionary<DMap.DMapEnemy, FrameworkElement> enemys;

        public Rectangle baseBackground1, baseBackground2;//背景图1 2

        public Rectangle startPoint;//角色出生点

        /// <summary>
        /// Sprite-sheet file suffixes indexed by a trigger image's actionIndex. MakerAMapTrigger
        /// appends the chosen suffix and ".png" to the actor's file name.
        /// </summary>
        string[] files = { ".walkdown", ".walkleft", ".walkright", ".walkup",
            ".rattackdown", ".rattackleft", ".rattackright", ".rattackup",
            ".lattackdown", ".lattackleft", ".lattackright", ".lattackup",
            ".rattackdown2", ".rattackleft2", ".rattackright2", ".rattackup2",
            ".lattackdown2", ".lattackleft2", ".lattackright2", ".lattackup2" };

        /// <summary>
        /// 绑定事件委托
        /// </summary>
        public event iFDelegate OnInBlockSelect;
        /// <summary>
        /// Handler signature for inline-command selection. The Boolean result is not used by this
        /// class.
        /// </summary>
        public delegate Boolean iFDelegate(BInBlock data);

        public iFMapCanvas()
        {
            // The field initializers already hold these values; the constructor sets them again
            // after the XAML component is loaded.
            InitializeComponent();
            lineColor = Color.FromArgb(125, 255, 255, 255);
            lines = new List<Line>();
            NeedLine = true;
            NeedInBlock = true;
            NeedEventsRect = true;
            NeedEnemy = true;
        }

        /// <summary>
        /// 初始化一个地图
        /// </summary>
        /// <param name="map"></param>
        public void init(DMap map)
        {
            // The map reference is kept for all later draw, update and remove calls, which read
            // its size, layers and lists.
            this.map = map;


            // Releases the previous map's buffers first. Each Graphics and System.Drawing.Bitmap
            // points into a WriteableBitmap back buffer that is about to be replaced, so they are
            // disposed and cleared, and each Image source is detached.
            for (int i = 0; i < 3; i++)
            {
                if (mainImage[i] != null)
                {
                    mainImage[i].Source = null;
                }
                wBitmap[i] = null;
                if (bmpBuff[i] != null)
                {
                    bmpBuff[i].Dispose();
                }
                bmpBuff[i] = null;
                if (g[i] != null)
                {
                    g[i].Dispose();
                }
                g[i] = null;
            }
            RF.ReUpdateCacheAll();

            // Clearing the children drops every element from the previous map. The dictionaries
            // and arrays rebuilt below are the only references kept afterwards.
            this.Children.Clear();
            for (int i = 0; i < 3; i++)
            {
                // Layer bitmaps are map cells times blockSize pixels; for example a 20x15 map with
                // 48-pixel blocks gives 960x720. Pbgra32 matches GDI+ Format32bppPArgb
                // (premultiplied, BGRA in memory), so both APIs read the same bytes the same way.
                wBitmap[i] = new WriteableBitmap(map.width * RV.NowProject.blockSize, map.height * RV.NowProject.blockSize,
                    96, 96, PixelFormats.Pbgra32, null);
                // Passing BackBufferStride and BackBuffer makes GDI+ draw into the
                // WriteableBitmap's own memory, so no copy is needed after drawing.
                bmpBuff[i] =
                    new System.Drawing.Bitmap(map.width * RV.NowProject.blockSize, map.height * RV.NowProject.blockSize,
                        wBitmap[i].BackBufferStride,
                    System.Drawing.Imaging.PixelFormat.Format32bppPArgb, wBitmap[i].BackBuffer);
                g[i] = System.Drawing.Graphics.FromImage(bmpBuff[i]);
                mainImage[i] = new Image();
                mainImage[i].Width = map.width * RV.NowProject.blockSize;
                mainImage[i].Height = map.height * RV.NowProject.blockSize;
                mainImage[i].Focusable = false;
                // Layers get ZIndex 10, 20 and 30. This places them above the base backgrounds (1,
                // 2) and background decorations (5), and below foreground decorations (900).
                Panel.SetZIndex(mainImage[i], 10 + 10 * i);
                this.Children.Add(mainImage[i]);
            }

            // The canvas size uses a fixed 48 pixels per cell scaled by Scale, plus a 20-pixel
            // margin. For example a 20-cell-wide map at Scale 1 gives 980.
            this.Width = map.width * 48 * Scale + 20;
            this.Height = map.height * 48 * Scale + 20;
            startPoint = null;
            lines = new List<Line>();

            if (NeedLine)
                drawLine();

            // Both background rectangles are created even when no scene resource is found. In that
            // case they stay unfilled and are not added to the canvas.
            baseBackground1 = new Rectangle();
            baseBackground2 = new Rectangle();
            DResScene sc = RV.NowRes.FindResMap(map.backgroundId);
            if (sc != null)
            {

                drawBaseBackground(baseBackground1, sc.background1, 1);
                drawBaseBackground(baseBackground2, sc.background2, 2);
            }

            baseBackground1.Focusable = false;
            baseBackground2.Focusable = false;
            //背景装饰
            backDec = new Rectangle[map.width, map.height];

            //装饰
            Dec = new Rectangle[map.width, map.height];

            //怪物
            enemys = new Dictionary<DMap.DMapEnemy, FrameworkElement>();

            //内嵌指令
            inblocks = new Dictionary<DBlock, BInBlock>();

            //触发事件指示
            evetsRect = new Dictionary<DTrigger, FrameworkElement>();
            // Background and decoration grids store 0 for an empty cell and otherwise a decoration
            // id plus one. A stored 3 therefore draws decoration id 2.
            for (int xx = 0; xx < map.width; xx++)
            {
                for (int yy = 0; yy < map.height; yy++)
                {
                    if (map.background[xx, yy] > 0)
                    {
                        drawDecorate(backDec, xx, yy, (short)(map.background[xx,yy]-1), 5);
                    }
                    if (map.decorate[xx, yy] > 0)
                    {
                        drawDecorate(Dec, xx, yy, (short)(map.decorate[xx,yy] - 1), 900);
                    }
                }
            }
            // Layer drawing also creates inline-command markers and block trigger icons, so those
            // exist before drawEvents runs. Because addTrigger skips triggers already present,
            // nothing is added twice.
            for (int iii = 0; iii < 3; iii++)
            {
                reDraw(iii);
            }

            for (int iii = 0; iii < map.enemys.Count; iii++)
            {
                drawEnemy(map.enemys[iii]);
            }

            // The start marker only appears when the project's start map is this map.
            if (RV.NowProject.startId == map.id)
            {
                drawStart(RV.NowProject.startX, RV.NowProject.startY);
            }
            if (NeedEventsRect)
            drawEvents();
        }

        /// <summary>
        /// 重新绘制一层图块
        /// </summary>
        public void reDraw(int index)
        {
            // The WriteableBitmap must be locked while GDI+ writes into its back buffer. Clearing
            // to transparent first removes the previous drawing of the whole layer.
            wBitmap[index].Lock();
            g[index].Clear(System.Drawing.Color.Transparent);
            // The three branches are identical except for which map grid they read: index 0 draws
            // level1, 1 draws level2 and 2 draws level3.
            if (index == 0)
            {

                for (int x = 0; x < map.width; x++)
                {
                    for (int y = 0; y < map.height; y++)
                    {
                        if (map.level1[x, y] == null)
                        {
                            continue;
                        }
                        drawBlack(g[index], map.level1[x, y], x, y, 1, map.level1);

                        // makerInBlock reuses an existing marker for the block and only
                        // repositions it, so repeated redraws do not stack duplicate markers.
                        if (map.level1[x, y].inBlock != null && NeedInBlock)
                        {
                            makerInBlock(map.level1[x, y], x, y);
                        }
                        if (map.level1[x, y] != null && map.level1[x, y].trigger != null)
                        {
                            addTrigger(map.level1[x, y].trigger, x, y);
                        }

                    }
                }
            }
            if (index == 1)
            {
                for (int x = 0; x < map.width; x++)
                {
                    for (int y = 0; y < map.height; y++)
                    {
                        if (map.level2[x, y] == null)
                        {
                            continue;
                        }
                        drawBlack(g[index], map.level2[x, y], x, y, 1, map.level2);
                        if (map.level2[x, y].inBlock != null && NeedInBlock)
                        {
                            makerInBlock(map.level2[x, y], x, y);
                        }
                        if (map.level2[x, y] != null && map.level2[x, y].trigger != null)
                        {
                            addTrigger(map.level2[x, y].trigger, x, y);
                        }
                       

                    }
                }
            }
            if (index == 2)
            {
                for (int x = 0; x < map.width; x++)
                {
                    for (int y = 0; y < map.height; y++)
                    {
                        if (map.level3[x, y] == null)
                        {
                            continue;
                        }
                        drawBlack(g[index], map.level3[x, y], x, y, 1, map.level3);

                        if (map.level3[x, y].inBlock != null && NeedInBlock)
                        {
                            makerInBlock(map.level3[x, y], x, y);
                        }
                        if (map.level3[x, y] != null && map.level3[x, y].trigger != null)
                        {
                            addTrigger(map.level3[x, y].trigger, x, y);
                        }

                    }
                }
            }

           
            // Marking the full layer dirty tells WPF the whole image changed. Reassigning Source
            // afterwards makes sure the Image shows this bitmap after init.
            wBitmap[index].AddDirtyRect(new Int32Rect(0, 0, map.width * RV.NowProject.blockSize, map.height * RV.NowProject.blockSize));
            wBitmap[index].Unlock();
            mainImage[index].Source = wBitmap[index];
        }

        /// <summary>
        /// 重绘制 包含指定格子的某一层
        /// </summary>
        public void drawItem(int level,int x, int y, int w, int h)
        {
            //重绘区域比点击区域大，方便自动切换无fill图块上下边界
            //如果因此超出长宽，不进行下边或者右边的扩展
            int xx = x - 2;
            // The repaint area extends two cells left and up and one cell right and down beyond
            // the requested area, then is clipped to the map. For example x=5, y=5, w=h=1 repaints
            // cells 3..6 on both axes. With x=1 the start clamps to 0 and ww stays 4, covering
            // 0..3. On a 10-wide map, x=9 gives xx=7, and ww is cut from 4 to 3 so it ends at
            // column 9.
            int yy = y - 2;
            int ww = w + 3;
            int hh = h + 3;
            int size = RV.NowProject.blockSize;
            if (xx < 0)
                xx = 0;
            if (yy < 0)
                yy = 0;
            if (xx + ww > map.width)
                ww = map.width - xx;
            if (yy + hh > map.height)
                hh = map.height - yy;
            wBitmap[level].Lock();
            // The try/finally keeps the WriteableBitmap unlocked even if drawing a tile throws.
            // Otherwise the bitmap would stay locked for later calls.
            try
            {
            // SourceCopy makes the transparent fill replace the old pixels instead of blending
            // over them (blending transparency would change nothing). SourceOver is restored so
            // tiles drawn next composite normally.
            g[level].CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
            g[level].FillRectangle(System.Drawing.Brushes.Transparent, new System.Drawing.Rectangle(xx * size, yy * size, ww * size, hh * size));
            g[level].CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

            // Like reDraw, level 0, 1 and 2 select map.level1, level2 and level3. Neighbouring
            // auto-tiles inside the region are redrawn with their recomputed indexes.
            if (level == 0)
            {
                for (int iii = xx; iii < xx + ww; iii++)
                {
                    for (int iiii = yy; iiii < yy + hh; iiii++)
                    {
                        if (map.level1[iii, iiii] == null)
                        {
                            continue;
                        }
                        drawBlack(g[level], map.level1[iii, iiii], iii, iiii, 1, map.level1);
                        if (map.level1[iii, iiii].inBlock != null && NeedInBlock)
                        {
                            makerInBlock(map.level1[iii, iiii], iii, iiii);
                        }
                        if (map.level1[iii, iiii] != null && map.level1[iii, iiii].trigger != null)
                        {
                            addTrigger(map.level1[iii, iiii].trigger, iii, iiii);
                        }

                    }
                }
            }
            if (level == 1)
            {
                for (int iii = xx; iii < xx + ww; iii++)
                {
                    for (int iiii = yy; iiii < yy + hh; iiii++)
                    {
                        if (map.level2[iii, iiii] == null)
                        {
                            continue;
                        }
                        drawBlack(g[level], map.level2[iii, iiii], iii, iiii, 1, map.level2);

                        if (map.level2[iii, iiii].inBlock != null && NeedInBlock)
                        {
                            makerInBlock(map.level2[iii, iiii], iii, iiii);
                        }
                        if (map.level2[iii, iiii] != null && map.level2[iii, iiii].trigger != null)
                        {
                            addTrigger(map.level2[iii, iiii].trigger, iii, iiii);
                        }


                    }
                }
            }
            if (level == 2)
            {
                for (int iii = xx; iii < xx + ww; iii++)
                {
                    for (int iiii = yy; iiii < yy + hh; iiii++)
                    {
                        if (map.level3[iii, iiii] == null)
                        {
                            continue;
                        }
                        drawBlack(g[level], map.level3[iii, iiii], iii, iiii, 1, map.level3);

                        if (map.level3[iii, iiii].inBlock != null && NeedInBlock)
                        {
                            makerInBlock(map.level3[iii, iiii], iii, iiii);
                        }
                        if (map.level3[iii, iiii] != null && map.level3[iii, iiii].trigger != null)
                        {
                            addTrigger(map.level3[iii, iiii].trigger, iii, iiii);
                        }
                    }
                }
            }
            
            // Only the repainted pixel rectangle is marked dirty, in the same cell-to-pixel units
            // as the fill above.
            wBitmap[level].AddDirtyRect(new Int32Rect(xx * size, yy * size, ww * size, hh * size));
            }
            finally
            {
                wBitmap[level].Unlock();
            }
            mainImage[level].Source = wBitmap[level];
        }

        /// <summary>
        /// 更新主角出生点位置
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void updateStart(int x, int y)
        {
            // The marker is only created on first use. After that it is moved, with the same
            // 4-pixel inset inside a 48-pixel cell that drawStart uses.
            if (startPoint == null)
            {
                drawStart(x, y);
            }
            else
            {
                Canvas.SetLeft(startPoint, x * 48f + 4);
                Canvas.SetTop(startPoint, y * 48f + 4);
            }
        }

        /// <summary>
        /// 绘制新的主角出生点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void drawStart(int x, int y)
        {
            // Every call adds a new 40x40 marker and overwrites startPoint. Callers that want to
            // move an existing marker use updateStart instead.
            Rectangle ractStart = new Rectangle();
            ImageBrush start = new ImageBrush();
            start.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Project_Default/default_Graph/Animations/Man+Tiles/SetStartHere.png"));
            ractStart.Fill = start;
            ractStart.Width = 40;
            ractStart.Height = 40;
            Canvas.SetLeft(ractStart, x * 48 + 4);
            Canvas.SetTop(ractStart, y * 48 + 4);
            // ZIndex 88888888 puts the marker above tiles and decorations. Only grid lines
            // (99999990) stack higher.
            Panel.SetZIndex(ractStart, 88888888);
            this.Children.Add(ractStart);
            startPoint = ractStart;
        }

        /// <summary>
        /// 绘制装饰图块
        /// </summary>
        /// <param name="rects"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="id"></param>
        /// <param name="z"></param>
        public void drawDecorate(Rectangle[,] rects,int x,int y,short id,int z)
        {
            // Any existing decoration element in this cell is taken off the canvas first, so a
            // cell never shows two decorations.
            if (rects[x, y]!=null)
            {
                this.Children.Remove(rects[x,y]);
                rects[x, y] = null;
            }
            Rectangle ractStart = new Rectangle();
            ImageBrush start = new ImageBrush();
            var DResScene = RV.NowRes.FindResMap(map.backgroundId);
            // If the scene or its image cannot be found, the rectangle is still added and
            // registered, but with no image, size or position.
            var decImage = DResScene != null ? DResScene.getDecImage(id) : null;
            start.ImageSource = decImage;
            // With absolute viewbox units the viewbox is given in source-image pixels, so the
            // brush shows just this decoration's part of the sheet.
            start.ViewboxUnits = BrushMappingMode.Absolute;
            ractStart.Fill = start;
            if (decImage!=null)
            {
                var DResDecorate = DResScene.getDec(id);
                var viewRect = DResDecorate.getRect();
                start.Viewbox = viewRect;
                ractStart.Width = viewRect.Width;
                ractStart.Height = viewRect.Height;
                // Decorations are centered on the cell horizontally and their bottom edge sits on
                // the bottom of the cell. For example, with blockSize 48, a 96x64 decoration at
                // cell (2,3) gets left 96-24=72 and top 4*48-64=128. The subtraction is
                // integer-divided after the cast.
                int visionX = x * RV.NowProject.blockSize;
                visionX -= (int)(viewRect.Width - RV.NowProject.blockSize) / 2;
                int visionY = (y + 1) * RV.NowProject.blockSize;
                visionY = (int)(visionY - viewRect.Height);
                Canvas.SetLeft(ractStart, visionX);
                Canvas.SetTop(ractStart, visionY);
            }
            Panel.SetZIndex(ractStart, z);
            ractStart.Focusable = false;
            this.Children.Add(ractStart);
            rects[x, y] = ractStart;
        }

        /// <summary>
        /// 绘制怪物位置
        /// </summary>
        /// <param name="data"></param>
        public void drawEnemy(DMap.DMapEnemy data)
        {
            // An existing element for the same enemy placement is removed before a new one is
            // built and stored under that key.
            if (enemys.ContainsKey(data))
            {
                this.Children.Remove(enemys[data]);
                enemys[data] = null;
            }

            short id = data.eid;
            DSEnemy enem = RV.NowSetting.FindEnemy(id);

            // The iFEnemyMsg element receives the placement data and positions itself. No ZIndex
            // is set here.
            iFEnemyMsg pic = new iFEnemyMsg();

            pic.showMsg = NeedEnemy;

            pic.init(data);
            this.Children.Add(pic);

            enemys[data] = pic;
        }

        /// <summary>
        /// 绘制事件指示图标
        /// </summary>
        public void drawEvents()
        {
            // These triggers come from the map's own list and are added with x and y of -1. The
            // explicit cell coordinates only matter for triggers that have a father.
            for (int iii = 0; iii < map.trigger.Count; iii++)
            {
                addTrigger(map.trigger[iii],-1,-1);
            }
        }

        /// <summary>
        /// Repositions an existing trigger icon; it does nothing if the trigger has no icon. A
        /// non-null Tag marks sprite mode from MakerAMapTrigger, placed from the trigger's stored
        /// x/y (centered, bottom-aligned). Otherwise the icon is placed at the given cell with a
        /// 4-pixel inset.
        /// </summary>
        public void XYTrigger(DTrigger trigger, int x, int y)
        {
            if (!evetsRect.ContainsKey(trigger))
                return;
            var rect = evetsRect[trigger];
            if (rect.Tag != null)
            {
                int visionX = trigger.x * RV.NowProject.blockSize;
                visionX -= (int)(rect.Width - RV.NowProject.blockSize) / 2;
                int visionY = (trigger.y + 1) * RV.NowProject.blockSize;
                visionY = (int)(visionY - rect.Height);
                Canvas.SetLeft(rect, visionX);
                Canvas.SetTop(rect, visionY);
            }
            else
            {
                Canvas.SetLeft(rect, x * 48f + 4);
                Canvas.SetTop(rect, y * 48f + 4);
            }
        }

        /// <summary>
        /// 删除一个Trigger
        /// </summary>
        /// <param name="trigger"></param>
        public void delTrigger(DTrigger trigger)
        {
            // The trigger must already have an icon in evetsRect, since the indexer is read before
            // anything is removed.
            this.Children.Remove(evetsRect[trigger]);
            evetsRect.Remove(trigger);
        }

        /// <summary>
        /// 更新事件指令
        /// </summary>
        /// <param name="trigger"></param>
        public void updateTrigger(DTrigger trigger)
        {
            // Finds an entry with the same id that is keyed by a different top-level trigger
            // object (no father on either side), and moves its icon to the new object. The loop
            // breaks right after changing the dictionary, so enumeration does not continue over
            // the modified collection.
            foreach (var item in evetsRect)
            {
                if (item.Key.id == trigger.id && item.Key != trigger && item.Key.father == null && trigger.father == null)
                {
                    evetsRect.Add(trigger, item.Value);
                    evetsRect.Remove(item.Key);
                    break;
                }
            }
            // The indexer requires the trigger to be a key by now, either from before or through
            // the rekey above.
            var rect = evetsRect[trigger];
            if (rect == null)
                return;
            iFPicBox rectImage = rect as iFPicBox;
            MakerAMapTrigger(rectImage, trigger);
        }

        /// <summary>
        /// 新增触发器图标
        /// </summary>
        /// <param name="trigger"></param>
        public void addTrigger(DTrigger trigger, int x = -1, int y = -1)
        {
            // Returns early for triggers that already have an icon. This is what lets reDraw and
            // drawItem call it on every repaint.
            if (evetsRect.ContainsKey(trigger))
                return;
            // Top-level triggers get an iFPicBox built by MakerAMapTrigger. Triggers with a father
            // get a 20x20 marker at the given cell, inset 4 pixels.
            if (trigger.father == null)
            {
                iFPicBox r = new iFPicBox();
                MakerAMapTrigger(r, trigger);
                Panel.SetZIndex(r, 88888888);
                this.Children.Add(r);
                evetsRect[trigger] = r;
            }
            else
            {
                Rectangle ractStart = new Rectangle();
                ractStart.Focusable = false;
                ImageBrush start = new ImageBrush();
                start.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Project_Default/default_Graph/Animations/Man+Tiles/SetEventHere.png"));
                ractStart.Fill = start;
                ractStart.Width = 20;
                ractStart.Height = 20;
                Canvas.SetLeft(ractStart, x * 48f + 4);
                Canvas.SetTop(ractStart, y * 48f + 4);
                Panel.SetZIndex(ractStart, 88888888);
                this.Children.Add(ractStart);
                evetsRect[trigger] = ractStart;
            }
        }

        /// <summary>
        /// 生成或更改触发指令的显示
        /// </summary>
        /// <param name="r"></param>
        /// <param name="trigger"></param>
        private void MakerAMapTrigger(iFPicBox r, DTrigger trigger)
        {
            // The icon is a static, map-mode picture. needPic stays true only when the first page
            // has no image, meaning an id below 0.
            r.NoAnim = true;
            r.InMap = true;
            bool needPic=true;
            // Only the first page's image decides the icon.
            if (trigger.pages[0].image.id >= 0)
            {
                DTrigger.DTriggerImage im = trigger.pages[0].image;
                var act = RV.NowRes.FindResActor(im.id);
                if (act != null)
                {
                    List<DAnimRect>[] list = act.getListAry();
                    // The sprite is initialized only when actionIndex is inside the actor's
                    // animation list, that list has frames, and the sheet file exists on disk. An
                    // out-of-range index or unknown actor shows the cached flag icon instead.
                    if (im.actionIndex < list.Length)
                    {
                        if (list[im.actionIndex].Count > 0)
                        {
                            // The sheet path is the work path's Graphics/Animations folder plus
                            // the actor file name and the action suffix from files, for example an
                            // actionIndex of 1 selects the ".walkleft" sheet.
                            string file = RV.WorkPath + "Graphics/Animations/" + act.file + files[(int)im.actionIndex] + ".png";
                            if (System.IO.File.Exists(file))
                            { 
                                r.init(0, RF.CacheGet(RV.WorkPath + "Graphics/Animations/" + act.file + files[(int)im.actionIndex] + ".png", false), list[(int)im.actionIndex], false);
                            }
                        }
                    }
                    else
                    {
                        RF.CacheLoadApp("default_Icon/PIC_IA_FLAG.png");
                        r.init(0, RF.CacheGet("default_Icon/PIC_IA_FLAG.png", false), null, false);
                        r.opacity = im.opacity;
                    }
                }
                else
                {
                    RF.CacheLoadApp("default_Icon/PIC_IA_FLAG.png");
                    r.init(0, RF.CacheGet("default_Icon/PIC_IA_FLAG.png", false), null, false);
                    r.opacity = im.opacity;
                }

                // The picture is mirrored when the image direction is 0.
                r.Mirror = im.dir == 0;
                r.opacity = im.opacity;
                // Same placement as decorations: centered on the trigger's cell and
                // bottom-aligned, using the picture's current Width and Height.
                int visionX = trigger.x * RV.NowProject.blockSize;
                visionX -= (int)(r.Width - RV.NowProject.blockSize) / 2;
                int visionY = (trigger.y + 1) * RV.NowProject.blockSize;
                visionY = (int)(visionY - r.Height);
                Canvas.SetLeft(r, visionX);
                Canvas.SetTop(r, visionY);
                // Tag = true tells XYTrigger to use sprite-style placement for this icon.
                r.Tag = true;
                needPic = false;
            }
            if (needPic)
            {
                // Without an image the picture box is reset to a plain 40x40 icon, inset 4 pixels
                // in the trigger's 48-pixel cell.
                r.noInit();
                r.Width = 40;
                r.Height = 40;
                Canvas.SetLeft(r, trigger.x * 48f + 4);
                Canvas.SetTop(r, trigger.y * 48f + 4);
            }
        }

        /// <summary>
        /// 控制切换事件指示与内嵌指令显示
        /// </summary>
        /// <param name="vis"></param>
        public void showEvents(bool vis)
        {
            // Hidden here means dimmed to 30% opacity rather than removed, so the start point and
            // event icons stay visible for reference.
            if (startPoint != null)
            {
                startPoint.Opacity = vis ? 1 : 0.3;
            }
            if (evetsRect != null)
            {
                foreach (var item in evetsRect)
                {
                    item.Value.Opacity = vis ? 1 : 0.3;
                }
            }

            if (inblocks != null)
            {
                // Inline-command markers are not given vis; each refreshes itself through its own
                // update method.
                foreach (var item in inblocks)
                {
                    item.Value.update();
                }
            }
        }

        /// <summary>
        /// 控制切换图层变化的显示
        /// </summary>
        /// <param name="level"></param>
        public void showLevel(int level)
        {
            // A level of -1 shows all three layers at full opacity; any other value dims the other
            // layers to 40%. The early return covers calls made before init has created the
            // images.
            for (int i = 0; i < 3; i++)
            {
                if (mainImage[i] == null)
                    return;
                if (level == i || level == -1)
                {
                    mainImage[i].Opacity = 1;
                }
                else
                {
                    mainImage[i].Opacity = 0.4;
                }
            }
        }

        /// <summary>
        /// 绘制图块
        /// </summary>
        /// <param name="g"></param>
        /// <param name="block"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="autos"></param>
        public void drawBlack(System.Drawing.Graphics g, DBlock block, int x, int y, int z, DBlock[,] autos)
        {
            if (block == null)
                return;
            // A block without a bitmap is skipped silently.
            System.Drawing.Bitmap bm = block.GetBitmap(map);
            if (bm != null)
            {
                int size = RV.NowProject.blockSize;
                // drawType below 1 is a plain tile: its top-left width x height cell area of the
                // bitmap is copied unscaled. Larger drawTypes are auto-tiles, whose source piece
                // is chosen from the neighbours in autos.
                if (block.GetResBlock(map).drawType < 1)
                {
                    g.DrawImage(bm, new System.Drawing.RectangleF(x * size, y * size, block.width * size, block.height * size), new System.Drawing.RectangleF(0, 0, block.width * size, block.height * size), System.Drawing.GraphicsUnit.Pixel);
                }
                else
                {
                    //更新自动元件的draw信息
                    DBlock.GetIndex(map, autos, block, x, y);
                    System.Drawing.RectangleF sir = getAutoIndexRect(block);
                    // The auto-tile source is one block square, scaled to the block's full width x
                    // height destination.
                    g.DrawImage(bm, new System.Drawing.RectangleF(x * size, y * size, block.width * size, block.height * size), sir, System.Drawing.GraphicsUnit.Pixel);
                }
            }
        }

        /// <summary>
        /// 图块被删除后的反映
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rect_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only acts once the main panel exists. The event list is rebuilt only when the
            // unloaded rectangle carried a type -1 block with a trigger, directly or through its
            // inline command.
            if (RV.MainWindow.mainPlane == null)
                return;
            if (sender is Rectangle)
            {
                Rectangle r = sender as Rectangle;
                if (r.Tag != null)
                {
                    DBlock result = r.Tag as DBlock;
                    if (result.type == -1 &&
                        (result.trigger != null||(result.inBlock!=null&&result.inBlock.trigger!=null)))
                    {
                        RV.MainWindow.mainPlane.eventList.init(map);
                    }
                }
            }
        }

        /// <summary>
        /// 绘制辅助线
        /// </summary>
        private void drawLine()
        {
            // Draws one vertical line per column at x = i*blockSize and one horizontal line per
            // row, each spanning the full map. A 10-wide map therefore gets vertical lines at 0
            // through 9*blockSize, with no line on the right edge.
            for (int i = 0; i < map.width; i++)
            {
                var v = makrALine(new Point(RV.NowProject.blockSize * i, 0), new Point(RV.NowProject.blockSize * i,RV.NowProject.blockSize * map.height));
                lines.Add(v);
                v.Focusable = false;
                this.Children.Add(v);
            }
            for (int i = 0; i < map.height; i++)
            {
                var v = makrALine(new Point(0, RV.NowProject.blockSize * i), new Point(RV.NowProject.blockSize * map.width, RV.NowProject.blockSize * i));
                v.Focusable = false;
                lines.Add(v);
                this.Children.Add(v);
            }
        }

        /// <summary>
        /// 控制辅助线显示
        /// </summary>
        /// <param name="show"></param>
        public void showLine(bool show)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                // Hidden keeps each line's layout slot and only stops drawing it.
                lines[i].Visibility = show?Visibility.Visible:Visibility.Hidden;
            }
        }

        /// <summary>
        /// 绘制线条
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        private Line makrALine(Point p1, Point p2)
        {
            Line line = new Line();
            line.Stroke = new SolidColorBrush(lineColor);
            line.StrokeThickness = 1;
            line.X1 = p1.X;
            line.Y1 = p1.Y;
            line.X2 = p2.X;
            line.Y2 = p2.Y;

            // Grid lines use the highest ZIndex on the canvas, so they stay above tiles,
            // decorations and event icons.
            Panel.SetZIndex(line, 99999990);
            return line;
        }

        /// <summary>
        /// 绘制背景图
        /// </summary>
        /// <param name="back"></param>
        /// <param name="sc"></param>
        /// <param name="z"></param>
        private void drawBaseBackground(Rectangle back, DResScene.SecenBack sc, int z)
        {
            // Nothing is added to the canvas when either argument is null or the scene has no
            // image.
            if (back == null || sc == null)
                return;
            BitmapImage image = sc.getBitmapImage();
            if (image == null)
                return;

            ImageBrush brush = new ImageBrush(image);
            // Absolute viewport units make one tile exactly the image's pixel size.
            brush.ViewportUnits = BrushMappingMode.Absolute;
            int w = map.width * RV.NowProject.blockSize;
            int h = map.height * RV.NowProject.blockSize;
            // Type 0 repeats the image over the whole map area. Type 1 shows it once at its own
            // pixel size in the top-left corner. For any other type the rectangle is added without
            // a fill.
            if (sc.type == 0)//type==0，则为重复背景
            {
                brush.TileMode = TileMode.Tile;
                brush.Viewport = new Rect(0, 0, image.PixelWidth, image.PixelHeight);
                back.Fill = brush;
                back.Width = w;
                back.Height = h;
            }
            else if (sc.type == 1)
            {
                brush.TileMode = TileMode.None;
                brush.Viewport = new Rect(0, 0, image.PixelWidth, image.PixelHeight);
                back.Fill = brush;
                back.Width = image.PixelWidth;
                back.Height = image.PixelHeight;
            }
            Panel.SetZIndex(back, z);
            this.Children.Add(back);
        }
        /// <summary>
        /// 一次性重新绘制区域内自动将自动元件的draw信息
        /// </summary>
        /// <param name="rects"></param>
        /// <param name="autos"></param>
        public void updateAutoBlock(FrameworkElement[,] rects, DBlock[,] autos)
        {
            for (int x = 0; x < map.width; x++)
            {
                for (int y = 0; y < map.height; y++)
                {
                    if (rects[x, y] != null)
                    {
                        DBlock r = rects[x, y].Tag as DBlock;
                        if (r.GetResBlock(map).drawType >= 1)
                        {
                            DBlock.GetIndex(map, autos, r, x, y);
                            this.setAutoIndex(rects[x, y] as Rectangle);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 修改图块可见部分
        /// </summary>
        /// <param name="rect"></param>
        private void setAutoIndex(Rectangle rect)
        {
            // drawType 2 sheets are read as three pieces wide, and other auto-tile sheets as eight
            // wide. drawIndex is split into column (remainder) and row (quotient) of block-size
            // pieces.
            DBlock block = rect.Tag as DBlock;
            if (block.GetResBlock(map).drawType == 2)
            {
                int x = block.drawIndex % 3;
                int y = block.drawIndex / 3;
                ImageBrush brush = rect.Fill as ImageBrush;
                int size = RV.NowProject.blockSize;
                brush.Viewbox = new Rect(size * x, size * y, size, size);
            }
            else
            {
                int x = block.drawIndex % 8;
                int y = block.drawIndex / 8;
                ImageBrush brush = rect.Fill as ImageBrush;
                int size = RV.NowProject.blockSize;
                brush.Viewbox = new Rect(size * x, size * y, size, size);
            }
        }

        /// <summary>
        /// 绘制时重复部分
        /// </summary>
        /// <param name="at"></param>
        /// <returns></returns>
        private System.Drawing.RectangleF getAutoIndexRect(DBlock at)
        {
            // Same layout as setAutoIndex but returned as a GDI+ source rectangle. With blockSize
            // 48, drawType 2 and drawIndex 4, it gives column 1, row 1, so (48,48,48,48). With
            // another drawType and drawIndex 10 it gives column 2, row 1, so (96,48,48,48).
            if (at.GetResBlock(map).drawType == 2)
            {
                int x = at.drawIndex % 3;
                int y = at.drawIndex / 3;
                int size = RV.NowProject.blockSize;
                return new System.Drawing.RectangleF(size * x, size * y, size, size);
            }
            else
            {
                int x = at.drawIndex % 8;
                int y = at.drawIndex / 8;
                int size = RV.NowProject.blockSize;
                return new System.Drawing.RectangleF(size * x, size * y, size, size);
            }
        }


        /// <summary>
        /// 抬起鼠标清除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="level"></param>
        public void removeBlock(int x, int y, int level)
        {
            // Coordinates outside the map return without changes.
            if (!(x >= 0 && y >= 0 && x <= map.width - 1) || y > map.height - 1)
                return;
            // Enemies standing on the cell are removed from the canvas, from the enemys dictionary
            // and from the map's own list.
            for (int i = 0; i < map.enemys.Count; i++)
            {
                if (map.enemys[i].x == x && map.enemys[i].y == y)
                {
                    this.Children.Remove(enemys[map.enemys[i]]);
                    enemys.Remove(map.enemys[i]);
                    map.enemys.Remove(map.enemys[i]);
                }
            }

            // Background and foreground decorations on the cell are cleared in both the element
            // grid and the map data, and the map stores 0 for empty.
            if (map.background[x, y] > 0)
            {
                this.Children.Remove(backDec[x, y]);
                backDec[x, y] = null;
                map.background[x, y] = 0;
            }
            if (map.decorate[x, y] > 0)
            {
                this.Children.Remove(Dec[x, y]);
                Dec[x, y] = null;
                map.decorate[x, y] = 0;
            }
            
           

            // The block in the chosen layer is removed together with its inline-command marker and
            // trigger icon, when they are registered.
            if (map.getLevel(level)[x, y] != null)
            {
                if (map.getLevel(level)[x, y].inBlock != null&& inblocks.ContainsKey(map.getLevel(level)[x, y]))
                {
                    this.Children.Remove(inblocks[map.getLevel(level)[x, y]]);
                    inblocks.Remove(map.getLevel(level)[x, y]);
                }
                if (map.getLevel(level)[x, y].trigger != null && evetsRect.ContainsKey(map.getLevel(level)[x, y].trigger))
                {
                    this.Children.Remove(evetsRect[map.getLevel(level)[x, y].trigger]);
                    evetsRect.Remove(map.getLevel(level)[x, y].trigger);
                }
                map.getLevel(level)[x, y] = null;
            }

           
        }

        /// <summary>
        /// 生成或刷新内嵌指令位置
        /// </summary>
        /// <param name="bb"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void makerInBlock(DBlock bb, int x, int y)
        {
            // Markers sit 7 pixels left of the cell and end 15 pixels below its top, in fixed
            // 48-pixel cells. An existing marker is re-initialized in place with its height taken
            // as 80. For example, cell (2,3) gives left 89 and top 144-80+15=79.
            if (inblocks.ContainsKey(bb))
            {
                inblocks[bb].init(bb.inBlock, bb, map, new Point((double)x * 48 - 7, (double)(y * 48 - 80 + 15)), inblocks);
            }
            else
            {
                BInBlock b = new BInBlock();
                // Both handlers are attached only once, when the marker is first created.
                b.onSelect += new BInBlock.iFDelegate(Bib_onSelect);
                b.onEvent += new BInBlock.iFDelegate(Bib_onEvent);
                b.init(bb.inBlock, bb, map, new Point((double)x * 48 - 7, y * 48 - b.Height + 15), inblocks);
                this.Children.Add(b);
                inblocks.Add(bb, b);
            }




        }

        /// <summary>
        /// 设置事件指令
        /// </summary>
        /// <param name="data"></param>
        private void Bib_onEvent(BInBlock data)
        {
            // Only acts when SetPen is 4. The dialog edits the block's inline command. On OK, a
            // new event rebuilds the event list, otherwise updateRT refreshes the edited entry,
            // and the marker is refreshed in either case.
            if (RV.MainWindow.mainPlane.mapPlane.SetPen==4)
            {
                TMain window = new TMain(map,data.FB.inBlock);
                window.Owner = RV.MainWindow;
                if (window.ShowDialog() == true)
                {
                    if (window.newEvent)
                    {
                        RV.MainWindow.mainPlane.eventList.init(map);
                    }
                    else
                    {
                        RV.MainWindow.mainPlane.eventList.updateRT(1, window.data);
                    }
                    data.update();
                }
            }
        }

        /// <summary>
        /// 选择内嵌指令
        /// </summary>
        /// <param name="data"></param>
        private void Bib_onSelect(BInBlock data)
        {
            // Forwards the marker to OnInBlockSelect subscribers; the Boolean they return is
            // discarded.
            OnInBlockSelect(data);
        }

        /// <summary>
        /// 删除一个内嵌指令
        /// </summary>
        public void BibDel(BInBlock data)
        {
            // Clears the block's inline command first, then removes the marker, which must be
            // registered in inblocks for the indexer to succeed.
            data.FB.inBlock = null;
            this.Children.Remove(inblocks[data.FB]);
            inblocks.Remove(data.FB);
        }
    }
}
