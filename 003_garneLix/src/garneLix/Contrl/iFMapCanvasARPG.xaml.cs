/*
 * Renders an ARPG map in a zoomable WPF canvas for editing. Three tile levels and an overlay of
 * flagged half-cells are painted with GDI+ into WriteableBitmaps. Grid lines, backgrounds, the
 * start marker, enemies, trigger icons and in-block overlays are separate child elements, stacked
 * by Z index. init must run first: it disposes the previous buffers, clears the canvas, rebuilds
 * the element dictionaries and paints each layer through reDraw, which calls drawBlack,
 * makerInBlock and addTrigger per cell. Afterwards drawItem repaints part of a layer, and the
 * removeBlock methods drop block data together with the elements tied to it.
 */
using GarneLix.Block;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.Trigger;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace GarneLix.Contrl
{
    /// <summary>
    /// 类：iFMapCanvasARPG
    /// 用途：RPG地图控件
    /// </summary>
    public partial class iFMapCanvasARPG : System.Windows.Controls.ZoomableCanvas
    {
        /// <summary>
        /// Signature for OnInBlockSelect. The handler receives the in-block overlay that was
        /// selected; its bool result is not read in this class.
        /// </summary>
        public delegate bool iFDelegate(BInBlockARPG data);

        /// <summary>
        /// 选择地图结构双击事件
        /// </summary>
        public event iFDelegate OnInBlockSelect;
        /// <summary>
        /// Display switches read while building. NeedLine and NeedEventsRect are read in init,
        /// NeedInBlock and NeedCurrent while painting layers, and NeedEnemy in drawEnemy, so a
        /// change only shows on the next init or repaint of the affected part.
        /// </summary>
        public bool NeedLine = true;
        public bool NeedInBlock = true;
        public bool NeedEventsRect = true;
        public bool NeedEnemy = true;
        public bool NeedCurrent = true;
        /// <summary>
        /// Map that every drawing and removal method reads; it is assigned only by init.
        /// </summary>
        DMapARPG map;

        /// <summary>
        /// Four parallel arrays with one slot per bitmap layer. Slots 0 to 2 paint map.level1,
        /// level2 and level3, and slot 3 paints the current-flag overlay. Each Image displays its
        /// WriteableBitmap, and each GDI+ Bitmap and Graphics write straight into that bitmap's
        /// back buffer.
        /// </summary>
        private System.Windows.Controls.Image[] mainImage = new System.Windows.Controls.Image[4];
        private WriteableBitmap[] wBitmap = new WriteableBitmap[4];
        private Bitmap[] bmpBuff = new Bitmap[4];
        public Graphics[] g = new Graphics[4];
        /// <summary>
        /// Live canvas elements keyed by their data object. Repeated paints use them to reuse or
        /// skip existing elements, and removals use them to find the element to take off the
        /// canvas.
        /// </summary>
        public Dictionary<DBlockARPG, BInBlockARPG> inblocks;
        public Dictionary<DTrigger, FrameworkElement> evetsRect;
        public Dictionary<DMap.DMapEnemy, FrameworkElement> enemys;
        /// <summary>
        /// The two background rectangles sit at Z index 0 and 1, beneath the layer images.
        /// startPoint is null until a start marker has been drawn.
        /// </summary>
        public Rectangle baseBackground1;
        public Rectangle baseBackground2;
        public Rectangle startPoint;
        /// <summary>
        /// Entries are picked by a trigger image's action index and inserted between the actor file
        /// name and ".png" when MakerAMapTrigger builds a sprite sheet path.
        /// </summary>
        private string[] filesARPG = new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public iFMapCanvasARPG()
        {
            InitializeComponent();

            // Half-transparent white (alpha 125) is used for every grid line, and makrALine also
            // gives each line opacity 0.7.
            lineColor = System.Windows.Media.Color.FromArgb(125, 255, 255, 255);
            lines = new List<Line>();
            lines2 = new List<Line>();
        }
        /// <summary>
        /// 方法：init
        /// 参数：map 地图数据
        /// 重新初始化地图并且开始绘制
        /// </summary>
        public void init(DMapARPG map)
        {
            // The map is stored before the null check. A null map returns here and leaves the
            // previous bitmaps and elements on the canvas.
            this.map = map;
            if (map == null) return;
            // Releases the previous layer buffers. The Image is detached from its bitmap, and the
            // GDI+ Bitmap and Graphics that wrap the old back buffer are disposed before new ones
            // are made.
            for (int i = 0; i < 4; i++)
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
            // Removes every earlier child, including lines, backgrounds, markers and overlays, so
            // each of them is rebuilt below.
            Children.Clear();

            for (int i = 0; i < 4; i++)
            {
                // The GDI+ Bitmap is built over the WriteableBitmap's BackBuffer pointer with the
                // same stride, so drawing through g[i] changes the WPF bitmap's pixels directly.
                // Pbgra32 and Format32bppPArgb share the same premultiplied 32-bit layout. For
                // example, a 20×15 map with blockSize 32 gives 640×480 pixel layers.
                wBitmap[i] = new WriteableBitmap(map.width * RV.NowProject.blockSize, map.height * RV.NowProject.blockSize, 96.0, 96.0, System.Windows.Media.PixelFormats.Pbgra32, null);
                bmpBuff[i] = new Bitmap(map.width * RV.NowProject.blockSize, map.height * RV.NowProject.blockSize, wBitmap[i].BackBufferStride, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, wBitmap[i].BackBuffer);
                g[i] = Graphics.FromImage(bmpBuff[i]);
                mainImage[i] = new System.Windows.Controls.Image();
                mainImage[i].Width = map.width * RV.NowProject.blockSize;
                mainImage[i].Height = map.height * RV.NowProject.blockSize;
                mainImage[i].Focusable = false;
                // Layer images get Z index 10, 20, 30 and 40. That puts them above the backgrounds
                // (0 and 1) and below markers (88888888) and grid lines (99999990).
                System.Windows.Controls.Panel.SetZIndex(mainImage[i], 10 + 10 * i);
                base.Children.Add(mainImage[i]);
            }
            // Re-applies the overlay opacity last set by showCurrent, because the overlay Image is
            // a new object after each init.
            mainImage[3].Opacity = cureentOpacity;

            // The canvas size follows the map's pixel size times the ZoomableCanvas Scale, plus a
            // 20 pixel margin.
            this.Width = map.width * RV.NowProject.blockSize * Scale + 20;
            this.Height = map.height * RV.NowProject.blockSize * Scale + 20;
            // The old marker was removed with Children.Clear, so the reference is dropped and
            // updateStart will create a new one.
            startPoint = null;

            lines = new List<Line>();
            lines2 = new List<Line>();
            if (NeedLine) drawLine();
            baseBackground1 = new Rectangle();
            baseBackground2 = new Rectangle();
            // Backgrounds are drawn only when the map's backgroundId resolves to a scene resource.
            // The rectangles exist either way, so later code can use them.
            DResSceneARPG r = RV.NowRes.FindResMapARPG(map.backgroundId);
            if (r != null)
            {
                drawBaseBackground(baseBackground1, r.background1, 0);
                drawBaseBackground(baseBackground2, r.background2, 1);
            }
            baseBackground1.Focusable = false;
            baseBackground2.Focusable = false;

            // The dictionaries are recreated before the layers are painted, because reDraw fills
            // them through makerInBlock and addTrigger.
            enemys = new Dictionary<DMap.DMapEnemy, FrameworkElement>();
            inblocks = new Dictionary<DBlockARPG, BInBlockARPG>();
            evetsRect = new Dictionary<DTrigger, FrameworkElement>();
            for (int i = 0; i < 4; i++)
            {
                reDraw(i);

            }
            for (int i = 0; i < map.enemys.Count; i++)
            {
                drawEnemy(map.enemys[i]);
            }
            // The start marker is shown only on the map that the project names as its start map.
            if (RV.NowProject.startId == map.id)
            {
                drawStart(RV.NowProject.startX, RV.NowProject.startY);
            }
            if (NeedEventsRect) drawEvents();
        }
        /// <summary>
        /// Repaints one whole bitmap layer from the map data, using the same slot numbering as the
        /// arrays above. While painting, it also creates or refreshes in-block overlays and adds
        /// trigger icons for cells that carry them. The caller must have run init so that map, the
        /// buffers and the dictionaries exist.
        /// </summary>
        public void reDraw(int index)
        {
            // The back buffer must be locked while GDI+ writes into it; it is unlocked after the
            // dirty rectangle is marked.
            this.wBitmap[index].Lock();
            this.g[index].Clear(System.Drawing.Color.Transparent);
            if (index == 0)//一楼
            {
                for (int x = 0; x < map.width; x++)
                {
                    for (int y = 0; y < map.height; y++)
                    {
                        // The three sub-layers of a cell are painted in order 0, 1, 2, so a higher
                        // sub-layer covers a lower one at the same cell.
                        for (int i = 0; i < 3; i++)
                        {
                            if (map.level1[i][x, y] != null)
                            {
                                drawBlack(this.g[index], map.level1[i][x, y], x, y, 1 + i, map.level1[i]);
                                if (map.level1[i][x, y].inBlock != null && NeedInBlock)
                                {
                                    makerInBlock(map.level1[i][x, y], x, y);
                                }
                                if (map.level1[i][x, y] != null && map.level1[i][x, y].trigger != null)
                                {
                                    addTrigger(map.level1[i][x, y].trigger, x, y);
                                }
                            }
                        }
                    }
                }

            }
            if (index == 1)//二楼
            {
                // Level 2 is painted in depth order rather than grid order. Each filled cell gets
                // a sort key from the row of its bottom edge, its column and its sub-layer. The
                // key string "i,y,x" is unique per cell, so Add cannot meet a duplicate.
                Dictionary<string, int> tmpOrder = new Dictionary<string, int>();
                for (int y = 0; y < map.height; y++)
                {
                    for (int x = 0; x < map.width; x++)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            if (map.level2[i][x, y] != null)
                            {
                                // Example: sub-layer 1 at x 5, y 2 with a block height of 2 gives
                                // 100 + (2 + 1) * 30 + 5 + 1 = 196. Blocks whose bottom edge is
                                // further down get larger keys, so they are drawn later and cover
                                // taller blocks from rows above.
                                int order = 100 + (y + (map.level2[i][x, y].height - 1)) * 30 + x + i;
                                tmpOrder.Add(i + "," + y + "," + x, order);
                            }
                        }
                    }
                }

                // Entries are sorted by ascending key and then enumerated in that order, so that
                // drawing follows depth.
                Dictionary<string, int> tmp = tmpOrder.OrderBy(o => o.Value).ToDictionary(o => o.Key, p => p.Value);

                foreach (var kv in tmp)
                {
                    // Recovers the sub-layer, row and column packed into the key string.
                    string[] tmsStrs = kv.Key.Split(new char[] { ',' });
                    int i = int.Parse(tmsStrs[0]);//是层
                    int y = int.Parse(tmsStrs[1]);//是行
                    int x = int.Parse(tmsStrs[2]);//是列

                    drawBlack(this.g[index], map.level2[i][x, y], x, y, kv.Value, map.level2[i]);
                    if (map.level2[i][x, y].inBlock != null && NeedInBlock)
                    {
                        makerInBlock(map.level2[i][x, y], x, y);
                    }
                    if (map.level2[i][x, y] != null && map.level2[i][x, y].trigger != null)
                    {
                        addTrigger(map.level2[i][x, y].trigger, x, y);
                    }
                }
            }
            if (index == 2)//3楼
            {
                for (int x = 0; x < map.width; x++)
                {
                    for (int y = 0; y < map.height; y++)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            if (map.level3[i][x, y] != null)
                            {
                                drawBlack(this.g[index], map.level3[i][x, y], x, y, 2001 + i, map.level3[i]);
                                if (map.level3[i][x, y].inBlock != null && NeedInBlock)
                                {
                                    makerInBlock(map.level3[i][x, y], x, y);
                                }
                                if (map.level3[i][x, y] != null && map.level3[i][x, y].trigger != null)
                                {
                                    addTrigger(map.level3[i][x, y].trigger, x, y);
                                }
                            }
                        }
                    }
                }
            }
            if (index == 3)//特殊层
            {
                if (NeedCurrent)
                {
                    // The current flags use a grid twice as fine as the map, so the loops run to
                    // width*2 and height*2, and each flag is a half-block square.
                    for (int x = 0; x < map.width * 2; x++)
                    {
                        for (int y = 0; y < map.height * 2; y++)
                        {
                            if (map.current[x, y])
                            {
                                drawCurrentRect(this.g[index], x, y);
                            }
                        }
                    }
                }
            }
            // The whole layer is marked dirty, since the whole bitmap was cleared and repainted.
            wBitmap[index].AddDirtyRect(new Int32Rect(0, 0, map.width * RV.NowProject.blockSize, map.height * RV.NowProject.blockSize));
            wBitmap[index].Unlock();
            // The source is assigned again after unlocking, so the Image shows the updated bitmap.
            mainImage[index].Source = wBitmap[index];
        }
        /// <summary>
        /// 方法：drawItem
        /// 参数：level层级 ，x,y,w,h是起点x,y  w/h：宽高
        /// 用途：重新绘制区域
        /// </summary>
        public void drawItem(int level, int x, int y, int w, int h)
        {
            bool locked = false;
            try
            {
                // Negative coordinates are ignored.
                if (x < 0 || y < 0) return;
                // Slot 1 is painted in a depth order that spans the whole map, so it is repainted
                // fully through reDraw and not by area.
                if (level == 1)
                {
                    reDraw(level);
                    return;
                }
                int tx = x;
                int ty = y;
                int tw = w;
                int th = h;
                // Slot 3 keeps the given rectangle in half-block cells, so its pixel unit is
                // blockSize/2.
                int size = RV.NowProject.blockSize / 2;
                // For block layers the area grows by two cells up and left and by one cell down
                // and right, then it is clamped to the map. Example: x 5, y 5, w 1, h 1 gives tx
                // 3, ty 3, tw 4, th 4, which covers cells 3 to 6, so nearby blocks that reach into
                // the edited cells are repainted too.
                if (level != 3)
                {
                    tx = x - 2;
                    ty = y - 2;
                    tw = w + 3;
                    th = h + 3;
                    if (tx < 0) tx = 0;
                    if (ty < 0) ty = 0;
                    if (tx + tw > map.width) tw = map.width - tx;
                    if (ty + th > map.height) th = map.height - ty;

                    size = RV.NowProject.blockSize;
                }
                wBitmap[level].Lock();
                // Tracks the lock so the catch block unlocks only a bitmap this call locked.
                locked = true;
                // SourceCopy writes the transparent fill over the existing pixels. With
                // SourceOver, a transparent fill would leave them unchanged. SourceOver is
                // restored afterwards so that tiles blend normally.
                g[level].CompositingMode = CompositingMode.SourceCopy;
                g[level].FillRectangle(System.Drawing.Brushes.Transparent, new System.Drawing.Rectangle(tx * size, ty * size, tw * size, th * size));
                g[level].CompositingMode = CompositingMode.SourceOver;
                if (level == 0)
                {
                    for (int a = tx; a < tx + tw; a++)
                    {
                        for (int b = ty; b < ty + th; b++)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                if (map.level1[i][a, b] != null)
                                {
                                    drawBlack(this.g[level], map.level1[i][a, b], a, b, 1 + i, map.level1[i]);
                                    if (map.level1[i][a, b].inBlock != null && NeedInBlock)
                                    {
                                        makerInBlock(map.level1[i][a, b], a, b);
                                    }
                                    if (map.level1[i][a, b] != null && map.level1[i][a, b].trigger != null)
                                    {
                                        addTrigger(map.level1[i][a, b].trigger, a, b);
                                    }
                                }
                            }
                        }
                    }
                }
                // Slot 2 is painted from map.level3, matching the reDraw numbering, and uses the
                // same z base of 2001.
                if (level == 2)
                {
                    for (int a = tx; a < tx + tw; a++)
                    {
                        for (int b = ty; b < ty + th; b++)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                if (map.level3[i][a, b] != null)
                                {
                                    drawBlack(this.g[level], map.level3[i][a, b], a, b, 2001 + i, map.level3[i]);
                                    if (map.level3[i][a, b].inBlock != null && NeedInBlock)
                                    {
                                        makerInBlock(map.level3[i][a, b], a, b);
                                    }
                                    if (map.level3[i][a, b] != null && map.level3[i][a, b].trigger != null)
                                    {
                                        addTrigger(map.level3[i][a, b].trigger, a, b);
                                    }
                                }
                            }
                        }
                    }
                }
                // The overlay loop is bounded by the caller's w and h from tx and ty, which are
                // not expanded for this layer.
                if (level == 3)
                {
                    for (int a = tx; a < tx + w; a++)
                    {
                        for (int b = ty; b < ty + h; b++)
                        {
                            if (map.current[a, b])
                            {
                                drawCurrentRect(this.g[level], a, b);
                            }

                        }
                    }
                }
                // Only the repainted pixel area is marked dirty, so WPF refreshes just that
                // region.
                wBitmap[level].AddDirtyRect(new Int32Rect(tx * size, ty * size, tw * size, th * size));
                wBitmap[level].Unlock();
                locked = false;
                mainImage[level].Source = wBitmap[level];
            }
            catch
            {
                // Keeps the bitmap from staying locked after a failed repaint.
                if (locked) wBitmap[level].Unlock();
            }
        }
        /// <summary>
        /// 方法：updateStart
        /// 参数： x,y 更新起点图标位置
        /// </summary>
        public void updateStart(int x, int y)
        {
            if (this.startPoint == null)
            {
                drawStart(x, y);
            }
            else
            {
                System.Windows.Controls.Canvas.SetLeft(this.startPoint, x * RV.NowProject.blockSize + 4);
                System.Windows.Controls.Canvas.SetTop(this.startPoint, y * RV.NowProject.blockSize + 4);
            }
        }
        private double cureentOpacity = 0.3;
        public double showCurrOp = 0.5;
        /// <summary>
        /// Sets the overlay layer's opacity and remembers it, so that init applies it again. Before
        /// the first init, the call does nothing.
        /// </summary>
        public void showCurrent(double op)
        {
            if (mainImage[3] == null) return;
            cureentOpacity = op;
            mainImage[3].Opacity = op;
        }
        /// <summary>
        /// 方法：drawCurrentRect
        /// 参数：g 画布 ，x,y 行列
        /// 绘制显示
        /// </summary>
        public void drawCurrentRect(System.Drawing.Graphics g, int x, int y)
        {
            // Fills one half-block cell. Example: with blockSize 32, cell (3, 5) fills pixels (48,
            // 80) with size 16×16.
            g.FillRectangle(System.Drawing.Brushes.MediumVioletRed, new System.Drawing.Rectangle(x * (RV.NowProject.blockSize / 2), y * (RV.NowProject.blockSize / 2), RV.NowProject.blockSize / 2, RV.NowProject.blockSize / 2));
        }
        /// <summary>
        /// 方法：drawStart
        /// 参数：x,y 起点的行列
        /// 绘制起点图片
        /// </summary>
        public void drawStart(int x, int y)
        {
            Rectangle rect = new Rectangle();
            ImageBrush image = new ImageBrush();
            image.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Images/Main/start.png"));
            rect.Fill = image;
            rect.Width = RV.NowProject.blockSize - 8;
            rect.Height = RV.NowProject.blockSize - 8;
            System.Windows.Controls.Canvas.SetLeft(rect, x * RV.NowProject.blockSize + 4);
            System.Windows.Controls.Canvas.SetTop(rect, y * RV.NowProject.blockSize + 4);
            System.Windows.Controls.Panel.SetZIndex(rect, 88888888);
            base.Children.Add(rect);
            startPoint = rect;
        }
        /// <summary>
        /// 方法：drawEnemy
        /// 参数：敌人数据
        /// </summary>
        public void drawEnemy(DMap.DMapEnemy data)
        {
            if (enemys.ContainsKey(data))
            {
                base.Children.Remove(enemys[data]);
                enemys[data] = null;
            }
            short id = data.eid;
            DSEnemy at = RV.NowSetting.FindEnemy(id);
            iFEnemyMsg rect = new iFEnemyMsg();
            // The NeedEnemy switch is copied into the element before init runs.
            rect.showMsg = NeedEnemy;
            rect.init(data);
            base.Children.Add(rect);
            enemys[data] = rect;
        }
        /// <summary>
        /// 方法：drawEvents
        /// 绘制地图触发图标
        /// </summary>
        public void drawEvents()
        {
            for (int i = 0; i < map.trigger.Count; i++)
            {
                addTrigger(map.trigger[i], -1, -1);
            }
        }
        /// <summary>
        /// 方法：XYTrigger
        /// 参数：事件 ，新坐标
        /// 地图触发图标更新位置
        /// </summary>
        public void XYTrigger(DTrigger trigger, int x, int y)
        {
            if (!evetsRect.ContainsKey(trigger)) return;
            FrameworkElement rect = evetsRect[trigger];
            if (rect.Tag != null)//固定坐标
            {
                // Centres the icon horizontally on its cell and puts its bottom on the cell's
                // bottom edge. Example: blockSize 32, x 3 and width 48 give 96 − 8 = 88.
                int tx = trigger.x * RV.NowProject.blockSize;
                tx -= (int)(rect.Width - RV.NowProject.blockSize) / 2;
                int ty = (trigger.y + 1) * RV.NowProject.blockSize;
                ty = (int)(ty - rect.Height);

                System.Windows.Controls.Canvas.SetLeft(rect, tx);
                System.Windows.Controls.Canvas.SetTop(rect, ty);
            }
            else//自由坐标
            {
                System.Windows.Controls.Canvas.SetLeft(rect, x * RV.NowProject.blockSize + 4);
                System.Windows.Controls.Canvas.SetTop(rect, y * RV.NowProject.blockSize + 4);
            }
        }
        /// <summary>
        /// Removes a trigger's icon from the canvas and the dictionary. The trigger must be
        /// present, because the indexer throws for a missing key.
        /// </summary>
        public void delTrigger(DTrigger trigger)
        {
            base.Children.Remove(evetsRect[trigger]);
            evetsRect.Remove(trigger);
        }
        /// <summary>
        /// Rebuilds the icon of a trigger that may be a new object for an existing entry. An entry
        /// with the same id, a different instance and no father on either side is moved to the new
        /// key. The loop stops at once after the dictionary is changed, so enumeration does not
        /// continue over a modified collection. The trigger must then be in the dictionary.
        /// </summary>
        public void updateTrigger(DTrigger trigger)
        {
            foreach (KeyValuePair<DTrigger, FrameworkElement> kv in evetsRect)
            {
                if (kv.Key.id == trigger.id && kv.Key != trigger && kv.Key.father == null && trigger.father == null)
                {
                    evetsRect.Add(trigger, kv.Value);
                    evetsRect.Remove(kv.Key);
                    break;
                }
            }
            FrameworkElement old = evetsRect[trigger];
            if (old == null) return;
            iFPicBox box = old as iFPicBox;
            MakerAMapTrigger(box, trigger);
        }
        /// <summary>
        /// Adds an icon for a trigger unless one already exists, which keeps repeated repaints from
        /// adding duplicates. A trigger without fatherA gets a picture box placed from its own
        /// data. Otherwise it gets a fixed 20×20 tip image at the given cell with a 4 pixel inset.
        /// </summary>
        public void addTrigger(DTrigger trigger, int x = -1, int y = -1)
        {
            if (evetsRect.ContainsKey(trigger)) return;
            if (trigger.fatherA == null)//父为空
            {
                iFPicBox rect = new iFPicBox();
                MakerAMapTrigger(rect, trigger);
                System.Windows.Controls.Panel.SetZIndex(rect, 88888888);
                base.Children.Add(rect);
                evetsRect[trigger] = rect;
            }
            else//父不为空图标
            {
                Rectangle store = new Rectangle();
                store.Focusable = false;
                ImageBrush image = new ImageBrush();
                image.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Images/Main/event_tip.png"));
                store.Fill = image;
                store.Width = 20;
                store.Height = 20;
                System.Windows.Controls.Canvas.SetLeft(store, x * RV.NowProject.blockSize + 4);
                System.Windows.Controls.Canvas.SetTop(store, y * RV.NowProject.blockSize + 4);
                System.Windows.Controls.Panel.SetZIndex(store, 88888888);
                base.Children.Add(store);
                evetsRect[trigger] = store;
            }
        }
        /// <summary>
        /// Sets up a trigger's picture box from the image on its first page. If the image id is
        /// negative, the box is emptied and sized as a square of blockSize-8, inset 4 pixels into
        /// the trigger's cell. Otherwise it shows the actor sprite or the generic trigger image, is
        /// tagged as using fixed positioning, and is centred and bottom-aligned on its cell.
        /// </summary>
        private void MakerAMapTrigger(iFPicBox r, DTrigger trigger)
        {
            r.NoAnim = true;
            r.InMap = true;
            bool bNone = true;
            if (trigger.pages[0].image.id >= 0)
            {
                DTrigger.DTriggerImage im = trigger.pages[0].image;
                DResActorARPG at = RV.NowRes.FindResActorARPG(im.id);
                // The actor sprite is used only when the actor exists and the direction index is
                // within the frame lists of that action. A missing actor or an out-of-range
                // direction falls back to the generic trigger image.
                if (at != null && !(im.dir > (at.getListAry())[im.actionIndex].Length - 1))
                {
                    // If the frame list is empty or the sheet file is missing, the box is not
                    // initialised, but it is still tagged and positioned below.
                    if ((at.getListAry())[im.actionIndex][im.dir].Count > 0)
                    {
                        string f = RV.WorkPath + "actor\\" + at.file + filesARPG[im.actionIndex] + ".png";
                        if (File.Exists(f))
                        {
                            r.init(0, RF.CacheGet(RV.WorkPath + "actor\\" + at.file + filesARPG[im.actionIndex] + ".png", false), (at.getListAry())[im.actionIndex][im.dir], false);
                            r.opacity = im.opacity;
                        }
                    }
                }
                else
                {
                    RF.CacheLoadApp(@"Images\Main\trigger_all.png");
                    r.init(0, RF.CacheGet(@"Images\Main\trigger_all.png", false), null, false);
                    r.opacity = im.opacity;
                }
                // A non-null Tag tells XYTrigger to position this box from the trigger's own
                // coordinates.
                r.Tag = true;
                int tx = trigger.x * RV.NowProject.blockSize;
                tx -= (int)(r.Width - RV.NowProject.blockSize) / 2;
                int ty = (trigger.y + 1) * RV.NowProject.blockSize;
                ty = (int)(ty - r.Height);

                System.Windows.Controls.Canvas.SetLeft(r, tx);
                System.Windows.Controls.Canvas.SetTop(r, ty);
                bNone = false;
            }
            if (bNone)
            {
                r.noInit();
                r.Width = RV.NowProject.blockSize - 8;
                r.Height = RV.NowProject.blockSize - 8;
                System.Windows.Controls.Canvas.SetLeft(r, trigger.x * RV.NowProject.blockSize + 4);
                System.Windows.Controls.Canvas.SetTop(r, trigger.y * RV.NowProject.blockSize + 4);
            }
        }
        /// <summary>
        /// 方法：showEvents
        /// 参数：vis 是否显示
        /// 事件显示还是隐藏
        /// </summary>
        public void showEvents(bool vis)
        {
            if (this.startPoint != null)
            {
                this.startPoint.Opacity = vis ? 1D : 0.3D;
            }
            if (evetsRect != null)
            {
                foreach (KeyValuePair<DTrigger, FrameworkElement> kv in evetsRect)
                {
                    kv.Value.Opacity = vis ? 1D : 0.3D;
                }
            }
            if (inblocks != null)
            {
                foreach (KeyValuePair<DBlockARPG, BInBlockARPG> kv in inblocks)
                {
                    kv.Value.update();
                }
            }
        }
        /// <summary>
        /// 方法：showLevel
        /// 参数：level取值0-2，-1为全部
        /// 显示指定层
        /// </summary>
        public void showLevel(int level)
        {

            for (int i = 0; i < 3; i++)
            {
                if (mainImage[i] == null) return;
                if (level == i || level == -1)
                {
                    mainImage[i].Opacity = 1D;
                }
                else
                {
                    mainImage[i].Opacity = 0.4D;
                }
            }
        }
        /// <summary>
        /// 方法：drawBlack
        /// 参数：g改层，block图块 x,y位置 z层级， autos瓦片解法[level][width,height]
        /// 图画绘制到指定层
        /// </summary>
        public void drawBlack(System.Drawing.Graphics g, DBlockARPG block, int x, int y, int z, DBlockARPG[,] autos)
        {
            Bitmap bitmap = block.GetBitmap(map);
            if (bitmap != null)
            {
                int width = block.width;
                int height = block.height;
                if (width <= 0) width = 1;
                if (height <= 0) height = 1;
                int ss = RV.NowProject.blockSize;
                // Auto blocks (drawType 1 or more) first recalculate their index against the
                // neighbour array autos, then draw one block-sized cell from the sheet chosen by
                // getAutoIndexRect. Other blocks copy the area at their own x and y, counted in
                // block units.
                if (block.GetResBlock(map).drawType >= 1)
                {
                    DBlockARPG.GetIndex(map, autos, block, x, y);
                    RectangleF orgin = getAutoIndexRect(block);
                    g.DrawImage(bitmap, new RectangleF(x * ss, y * ss, width * ss, height * ss), orgin, GraphicsUnit.Pixel);
                }
                else
                {
                    g.DrawImage(bitmap, new RectangleF(x * ss, y * ss, width * ss, height * ss), new RectangleF(block.x * ss, block.y * ss, width * ss, height * ss), GraphicsUnit.Pixel);
                }
            }
        }

        /// <summary>
        /// When a Rectangle tagged with a block of type -1 unloads, and that block has a trigger
        /// directly or through its inBlock, the main window's event list is rebuilt from the map.
        /// </summary>
        private void Rect_Unloaded(object sender, RoutedEventArgs e)
        {
            if (RV.MainWindow.mainPlaneARPG == null) return;
            if (sender is Rectangle)
            {
                Rectangle rect = sender as Rectangle;
                if (rect.Tag != null)
                {
                    DBlockARPG block = rect.Tag as DBlockARPG;
                    if (block.type == -1 && (block.trigger != null || (block.inBlock != null && block.inBlock.trigger != null)))
                    {
                        RV.MainWindow.mainPlaneARPG.eventList.init(map);
                    }
                }
            }
        }
        /// <summary>
        /// 方法：removeBlock
        /// 参数：x,y位置  rects图块数组
        /// 指定移除图块
        /// </summary>
        public bool removeBlock(int x, int y, FrameworkElement[,] rects)
        {
            if (rects[x, y] != null)
            {
                base.Children.Remove(rects[x, y]);

                rects[x, y] = null;
                return true;
            }
            return false;
        }
        private System.Windows.Media.Color lineColor;
        private List<Line> lines;
        private List<Line> lines2;

        /// <summary>
        /// Draws two grids, one line per column and row starting at 0. lines holds the block-edge
        /// lines and lines2 the half-block lines, so the two grids can be toggled separately.
        /// Example: width 3 with blockSize 32 gives vertical lines at 0, 32 and 64 in lines, and at
        /// 16, 48 and 80 in lines2.
        /// </summary>
        private void drawLine()
        {
            for (int x = 0; x < map.width; x++)
            {
                Line line = makrALine(new System.Windows.Point(RV.NowProject.blockSize * x, 0),
                    new System.Windows.Point(RV.NowProject.blockSize * x, RV.NowProject.blockSize * map.height));
                lines.Add(line);
                line.Focusable = false;
                base.Children.Add(line);

                Line line2 = makrALine(new System.Windows.Point(RV.NowProject.blockSize * x + RV.NowProject.blockSize / 2, 0),
                    new System.Windows.Point(RV.NowProject.blockSize * x + RV.NowProject.blockSize / 2, RV.NowProject.blockSize * map.height));
                lines2.Add(line2);
                line2.Focusable = false;
                base.Children.Add(line2);
            }

            for (int y = 0; y < map.height; y++)
            {
                Line line = makrALine(new System.Windows.Point(0, RV.NowProject.blockSize * y), new System.Windows.Point(RV.NowProject.blockSize * map.width, RV.NowProject.blockSize * y));
                line.Focusable = false;
                lines.Add(line);
                base.Children.Add(line);

                Line line2 = makrALine(new System.Windows.Point(0, RV.NowProject.blockSize * y + RV.NowProject.blockSize / 2), new System.Windows.Point(RV.NowProject.blockSize * map.width, RV.NowProject.blockSize * y + RV.NowProject.blockSize / 2));
                line2.Focusable = false;
                lines2.Add(line2);
                base.Children.Add(line2);
            }
        }
        /// <summary>
        /// Shows or hides the block-edge grid. Hidden keeps the lines' layout, and nothing happens
        /// before init has drawn them.
        /// </summary>
        public void showLine(bool show)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                lines[i].Visibility = show ? Visibility.Visible : Visibility.Hidden;
            }
        }
        /// <summary>
        /// Same as showLine, for the half-block grid.
        /// </summary>
        public void showLine2(bool show)
        {
            for (int i = 0; i < lines2.Count; i++)
            {
                lines2[i].Visibility = show ? Visibility.Visible : Visibility.Hidden;
            }
        }
        /// <summary>
        /// Builds a 1 pixel line at Z 99999990, above every other element this class adds.
        /// </summary>
        private Line makrALine(System.Windows.Point p1, System.Windows.Point p2)
        {
            Line line = new Line();
            line.Stroke = new SolidColorBrush(lineColor);
            line.StrokeThickness = 1;
            line.Opacity = 0.7;
            line.X1 = p1.X;
            line.Y1 = p1.Y;
            line.X2 = p2.X;
            line.Y2 = p2.Y;
            System.Windows.Controls.Panel.SetZIndex(line, 99999990);
            return line;
        }

        /// <summary>
        /// Adds a background rectangle under the layers. Type 0 tiles the image at its own pixel
        /// size over the whole map. Type 1 shows it once at its natural size. Any other type adds
        /// the rectangle with no fill. Absolute viewport units make the Viewport rectangle count in
        /// pixels.
        /// </summary>
        private void drawBaseBackground(Rectangle back, DResScene.SecenBack sc, int z)
        {
            if (back == null || sc == null) return;
            BitmapImage bi = sc.getBitmapImage();
            if (bi == null) return;
            ImageBrush image = new ImageBrush(bi);
            image.ViewportUnits = BrushMappingMode.Absolute;
            int w = map.width * RV.NowProject.blockSize;
            int h = map.height * RV.NowProject.blockSize;
            if (sc.type == 0)
            {
                image.TileMode = TileMode.Tile;
                image.Viewport = new Rect(0, 0, bi.PixelWidth, bi.PixelHeight);
                back.Fill = image;
                back.Width = w;
                back.Height = h;
            }
            else if (sc.type == 1)
            {
                image.TileMode = TileMode.None;
                image.Viewport = new Rect(0, 0, bi.PixelWidth, bi.PixelHeight);
                back.Fill = image;
                back.Width = bi.PixelWidth;
                back.Height = bi.PixelHeight;
            }
            System.Windows.Controls.Panel.SetZIndex(back, z);
            base.Children.Add(back);
        }

        /// <summary>
        /// Recalculates the auto-tile index of every element in rects whose tagged block is an auto
        /// block, then points that element's brush at the matching sheet cell. Non-null elements
        /// must be Rectangles with an ImageBrush fill and a DBlockARPG Tag.
        /// </summary>
        public void updateAutoBlock(FrameworkElement[,] rects, DBlockARPG[,] autos)
        {
            for (int i = 0; i < map.width; i++)
            {
                for (int j = 0; j < map.height; j++)
                {
                    if (rects[i, j] != null)
                    {
                        DBlockARPG at = rects[i, j].Tag as DBlockARPG;
                        if (at.GetResBlock(map).drawType >= 1)
                        {
                            DBlockARPG.GetIndex(map, autos, at, i, j);
                            
                            setAutoIndex(rects[i, j] as Rectangle);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// drawType 2 sheets are three cells wide and other auto sheets are eight cells wide. The
        /// index is split into column and row, in pixels of blockSize.
        /// </summary>
        private void setAutoIndex(Rectangle rect)
        {
            DBlockARPG at = rect.Tag as DBlockARPG;
            if (at.GetResBlock(map).drawType == 2)
            {
                int tx = at.drawIndex % 3;
                int ty = at.drawIndex / 3;
                ImageBrush brush = rect.Fill as ImageBrush;
                int size = RV.NowProject.blockSize;
                brush.Viewbox = new Rect(size * tx, size * ty, size, size);
            }
            else
            {
                int tx = at.drawIndex % 8;
                int ty = at.drawIndex / 8;
                ImageBrush brush = rect.Fill as ImageBrush;
                int size = RV.NowProject.blockSize;
                brush.Viewbox = new Rect(size * tx, size * ty, size, size);
            }
        }
        /// <summary>
        /// Gives the same sheet cell as setAutoIndex, as a source rectangle for GDI+. Example: with
        /// blockSize 32, drawIndex 5 on a drawType 2 sheet gives column 2, row 1, so (64, 32, 32,
        /// 32); on another sheet it gives column 5, row 0, so (160, 0, 32, 32).
        /// </summary>
        private RectangleF getAutoIndexRect(DBlockARPG at)
        {

            if (at.GetResBlock(map).drawType == 2)
            {
                int tx = at.drawIndex % 3;
                int ty = at.drawIndex / 3;
                int size = RV.NowProject.blockSize;
                return new RectangleF(size * tx, size * ty, size, size);
            }
            else
            {
                int tx = at.drawIndex % 8;
                int ty = at.drawIndex / 8;
                int size = RV.NowProject.blockSize;
                return new RectangleF(size * tx, size * ty, size, size);
            }
        }

        /// <summary>
        /// Erases at a cell of the array map.getLevel(1) returns. An enemy exactly at (x, y) is
        /// removed first, from canvas, dictionary and map, and the call stops there. Otherwise the
        /// whole map is scanned for blocks whose cell rectangle contains the target or is contained
        /// by it. Only data and overlays are removed; the bitmap layer is not repainted here.
        /// </summary>
        public void removeBlockAuto(int x, int y, int w, int h)
        {
            for (int i = 0; i < map.enemys.Count; i++)
            {
                if (map.enemys[i].x == x && map.enemys[i].y == y)
                {
                    base.Children.Remove(enemys[map.enemys[i]]);
                    enemys.Remove(map.enemys[i]);
                    map.enemys.Remove(map.enemys[i]);
                    return;
                }
            }
            Rect r = new Rect(x, y, w, h);
            for (int tx = 0; tx < map.width; tx++)
            {
                for (int ty = 0; ty < map.height; ty++)
                {
                    for (int l = 0; l < 3; l++)
                    {
                        if (map.getLevel(1)[l][tx, ty] != null)
                        {
                            DBlockARPG block = map.getLevel(1)[l][tx, ty];
                            Rect ar = new Rect(tx, ty, block.width, block.height);
                            // Example: target (5, 5, 1, 1) and a 2×2 block anchored at (4, 4) give
                            // (4, 4, 2, 2), which contains the target, so the block is removed. A
                            // block that only partly overlaps the target is kept.
                            if (r.Contains(ar) || ar.Contains(r))
                            {
                                if (block.inBlock != null && inblocks.ContainsKey(block))
                                {
                                    base.Children.Remove(inblocks[block]);
                                    inblocks.Remove(block);
                                }
                                map.getLevel(1)[l][tx, ty] = null;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clears all three sub-layers at one cell of the given level, removing their in-block
        /// overlays and trigger icons as well. An enemy on that cell is removed instead, and for
        /// level 1 the work goes to removeBlockAuto. Any exception, such as a coordinate past the
        /// map edge, is swallowed.
        /// </summary>
        public void removeBlock(int x, int y, int level)
        {
            if (x < 0 || y < 0) return;
            try
            {
                if (level == 1)
                {
                    removeBlockAuto(x, y, 1, 1);
                    return;
                }

                for (int i = 0; i < map.enemys.Count; i++)
                {
                    if (map.enemys[i].x == x && map.enemys[i].y == y)
                    {
                        base.Children.Remove(enemys[map.enemys[i]]);
                        enemys.Remove(map.enemys[i]);
                        map.enemys.Remove(map.enemys[i]);
                        return;
                    }
                }
                if (level != 1)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        if (map.getLevel(level)[i][x, y] != null)
                        {
                            if (map.getLevel(level)[i][x, y].inBlock != null && inblocks.ContainsKey(map.getLevel(level)[i][x, y]))
                            {
                                base.Children.Remove(inblocks[map.getLevel(level)[i][x, y]]);
                                inblocks.Remove(map.getLevel(level)[i][x, y]);
                            }
                            if (map.getLevel(level)[i][x, y].trigger != null && evetsRect.ContainsKey(map.getLevel(level)[i][x, y].trigger))
                            {
                                base.Children.Remove(evetsRect[map.getLevel(level)[i][x, y].trigger]);
                                evetsRect.Remove(map.getLevel(level)[i][x, y].trigger);
                            }
                            map.getLevel(level)[i][x, y] = null;

                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same as the public removeBlock over an element array: removes the element from the
        /// canvas, clears the slot and reports whether one existed.
        /// </summary>
        private bool removeTheBlock(FrameworkElement[,] elems, int x, int y)
        {

            if (elems[x, y] != null)
            {
                base.Children.Remove(elems[x, y]);
                elems[x, y] = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Places the in-block overlay for a block so that its bottom sits 15 pixels below the
        /// cell's top and its left edge sits 7 pixels left of the cell. An existing overlay is
        /// re-initialised with a fixed 80 pixel height in that formula; a new one uses its own
        /// Height and has its select and event handlers attached once. Example: blockSize 32, cell
        /// (2, 3) and height 80 give (57, 31).
        /// </summary>
        public void makerInBlock(DBlockARPG bb, int x, int y)
        {
            if (inblocks.ContainsKey(bb))
            {
                inblocks[bb].init(bb.inBlock, bb, map, new System.Windows.Point((double)(x * RV.NowProject.blockSize - 7), (double)(y * RV.NowProject.blockSize - 80 + 15)), inblocks);
            }
            else
            {
                BInBlockARPG bib = new BInBlockARPG();
                bib.onSelect += new BInBlockARPG.iFDelegate(Bib_onSelect);
                bib.onEvent += new BInBlockARPG.iFDelegate(Bib_onEvent);
                bib.init(bb.inBlock, bb, map, new System.Windows.Point((double)(x * RV.NowProject.blockSize - 7), (double)((double)(y * RV.NowProject.blockSize) - (double)bib.Height + 15.0)), inblocks);
                base.Children.Add(bib);
                inblocks.Add(bb, bib);
            }
        }

        /// <summary>
        /// Opens the event editor for an overlay's inBlock only when the main plane's pen mode is
        /// 4. On OK, a new event rebuilds the whole event list, while an edit updates just that
        /// entry, and the overlay then refreshes itself.
        /// </summary>
        private void Bib_onEvent(BInBlockARPG data)
        {
            if (RV.MainWindow.mainPlaneARPG.mapPlane.SetPen != 4) return;
            TMain tmain = new TMain(map, data.FB.inBlock);
            tmain.Owner = RV.MainWindow;
            bool? r = tmain.ShowDialog();
            if (r == true)
            {
                if (tmain.newEvent)
                {
                    RV.MainWindow.mainPlaneARPG.eventList.init(map);
                }
                else
                {
                    RV.MainWindow.mainPlaneARPG.eventList.updateRT(1, tmain.data);
                }
                data.update();
            }
        }

        /// <summary>
        /// Passes the overlay's select callback on to this control's OnInBlockSelect event.
        /// </summary>
        private void Bib_onSelect(BInBlockARPG data)
        {
            OnInBlockSelect(data);
        }
        /// <summary>
        /// Detaches the in-block data from its block, then removes the overlay from the canvas and
        /// the dictionary. The block must have an overlay entry, because the indexer throws
        /// otherwise.
        /// </summary>
        public void BibDel(BInBlockARPG data)
        {
            data.FB.inBlock = null;
            base.Children.Remove(this.inblocks[data.FB]);
            this.inblocks.Remove(data.FB);
        }
    }
}
