/*
 * Represents one block placed on an ARPG map: a position and size in block units, an id, a draw
 * index, an optional nested block, an optional trigger and an auto flag. The block writes itself
 * to a fixed binary field order and reads itself back from the same order. It looks up its
 * resource data through the current project's settings and resources, caching the results per map
 * background id. It can build a WPF rectangle or a bitmap for drawing. Types 0 and up crop a
 * region from one of the scene's tile images. Negative types draw one cell chosen by the
 * resource's drawType. The static GetIndex sets drawIndex for a block by checking its eight grid
 * neighbours with minCan or minCan2.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using GarneLix.Root;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace GarneLix.Data
{
    /// <summary>
    /// The class is marked serializable and also has its own binary form through write and the
    /// ReadData constructor; those two must keep the same field order.
    /// </summary>
    [Serializable]
    public class DBlockARPG
    {
        /// <summary>
        /// Values 0 and up are used directly as an index into the scene's tiles list; negative
        /// values send GetResBlock and MakerRect through resource lookups instead.
        /// </summary>
        public short type;//0-999已放置 -2地点选定 -1事件选定

        /// <summary>
        /// For type -2 this indexes the scene resource's blocks list, and for type -1 it is passed
        /// to FindBlockId. GetIndex also compares it between neighbours, so only blocks with equal
        /// id join up.
        /// </summary>
        public short id;//id

        /// <summary>
        /// Set by GetIndex from the neighbour pattern: 0 to 8 for drawType 2 and 0 to 47 for
        /// drawType 1. It is saved and loaded, but MakerRect does not read it.
        /// </summary>
        public short drawIndex;

        /// <summary>
        /// Position and size are in block units, not pixels; MakerRect multiplies them by the
        /// project's blockSize.
        /// </summary>
        public short x;
        public short y;
        public short width;
        public short height;

        /// <summary>
        /// Written and read recursively, so a chain of nested blocks is stored depth first inside
        /// its parent.
        /// </summary>
        public DBlockARPG inBlock;//包含图块

        public DTrigger trigger;//触发器

        public bool isAuto;//是否是自动块

        /// <summary>
        /// Caches for GetResBlock (info1), GetSet (info2) and getSceenBlock (info3). info1 and
        /// info3 share the single mapId, so when either lookup updates it, the other's cache check
        /// changes too.
        /// </summary>
        private DResBaseBlock info1;

        private DSetInteractionBlock info2;
        private DResSceneARPG.SceneBlock info3;

        /// <summary>
        /// Background id the cached info1 or info3 was resolved for. It starts at -1, so the first
        /// lookup misses the cache unless the map's background id is itself -1.
        /// </summary>
        private short mapId = -1;

        /// <summary>
        /// Rebuilt on every read from the current blockSize and indexed by drawType in MakerRect.
        /// With blockSize 32, entry 1 is (224, 160, 32, 32), the cell at column 7, row 5.
        /// </summary>
        public static Rect[] AutoRectU => new[]
        {
            new Rect(0, 0, RV.NowProject.blockSize, RV.NowProject.blockSize),
            new Rect(7 * RV.NowProject.blockSize, 5 * RV.NowProject.blockSize, RV.NowProject.blockSize,
                RV.NowProject.blockSize),
            new Rect(RV.NowProject.blockSize, 0, RV.NowProject.blockSize, RV.NowProject.blockSize),
            new Rect(0, 0, 0.5, 1)
        };

        /// <summary>
        /// Creates a 1x1 block at the origin with no nested block and no trigger; isAuto starts
        /// true.
        /// </summary>
        public DBlockARPG(short type, short id)
        {
            this.type = type;
            this.id = id;
            drawIndex = 0;
            x = 0;
            y = 0;
            width = 1;
            height = 1;

            trigger = null;
            inBlock = null;

            isAuto = true;
        }

        /// <summary>
        /// id keeps its default of 0. The rect's values are truncated to short, so a width of 2.9
        /// becomes 2.
        /// </summary>
        public DBlockARPG(short index, Rect rect)
        {
            type = index;
            drawIndex = 0;
            x = (short) rect.X;
            y = (short) rect.Y;
            width = (short) rect.Width;
            height = (short) rect.Height;

            trigger = null;
            inBlock = null;
            isAuto = true;
        }

        /// <summary>
        /// Reads fields in exactly the order write emits them: type, id, x, y, width, height,
        /// drawIndex, then a flag and a nested block, then a flag and a trigger, then isAuto.
        /// </summary>
        public DBlockARPG(ReadData rd)
        {
            type = rd.ReadShort();
            id = rd.ReadShort();
            x = rd.ReadShort();
            y = rd.ReadShort();
            width = rd.ReadShort();
            height = rd.ReadShort();
            drawIndex = rd.ReadShort();
            bool isIn = rd.ReadBool();
            if (isIn)
            {
                inBlock = new DBlockARPG(rd);
            }
            isIn = rd.ReadBool();
            if (isIn)
            {
                trigger = new DTrigger(rd);
                // Gives the loaded trigger a back-reference to the block that owns it.
                trigger.fatherA = this;
            }

            // Data written before project code 104 has no isAuto field, so it is not read there
            // and defaults to true, as in the other constructors.
            if (DProject.code >= 104) isAuto = rd.ReadBool();
            else isAuto = true;
        }


        /// <summary>
        /// Always appends isAuto at the end, so the output is in the layout the reader expects for
        /// code 104 and later. Each optional part is preceded by a bool presence flag.
        /// </summary>
        public byte[] write()
        {
            List<byte> list = new List<byte>();
            WriteData.writeShort(list, type);
            WriteData.writeShort(list, id);
            WriteData.writeShort(list, x);
            WriteData.writeShort(list, y);
            WriteData.writeShort(list, width);
            WriteData.writeShort(list, height);
            WriteData.writeShort(list, drawIndex);
            WriteData.writeBool(list, inBlock != null);
            if (inBlock != null) list.AddRange(inBlock.write());
            WriteData.writeBool(list, trigger != null);
            if (trigger != null) list.AddRange(trigger.save());
            WriteData.writeBool(list, isAuto);

            return list.ToArray();
        }

        /// <summary>
        /// Caches the setting found for id. A null result is not remembered, so the lookup is
        /// repeated on each call until it succeeds.
        /// </summary>
        public DSetInteractionBlock GetSet()
        {
            if (info2 != null) return info2;
            info2 = RV.NowSetting.FindBlockId(id);
            return info2;
        }

        /// <summary>
        /// Resolves the scene block entry for type -2 blocks. A cached value is reused only while
        /// the map's backgroundId equals mapId.
        /// </summary>
        public DResSceneARPG.SceneBlock getSceenBlock(DMapARPG map)
        {
            if (info3 != null && map.backgroundId == mapId) return info3;
            else if (type == -2)
            {
                mapId = map.backgroundId;

                DResSceneARPG resBlock = RV.NowRes.FindResMapARPG(map.backgroundId);

                // Only an upper bound on id is checked against blocks.Count; an id past the end
                // gives null.
                info3 = resBlock != null && id < resBlock.blocks.Count ? resBlock.blocks[id] : null;

                return info3;
            }

            // Other types get no lookup and receive whatever info3 already holds, which may be
            // null.
            return info3;
        }

        /// <summary>
        /// Resolves the base resource block for drawing. Type -1 goes through the interaction
        /// setting, type -2 through the scene's block list, and any other type gets a placeholder
        /// with drawType 0.
        /// </summary>
        public DResBaseBlock GetResBlock(DMapARPG map)
        {
            if (info1 != null && map.backgroundId == mapId)
            {
                return info1;
            }

            if (type == -1)
            {
                mapId = map.backgroundId;

                DSetInteractionBlock set = GetSet();
                // Returns before info1 is set, although mapId has already been updated to this
                // map.
                if (set == null) return null;
                info1 = set.FindBlock();
            }
            else if (type == -2)
            {
                mapId = map.backgroundId;

                DResSceneARPG resBlock = RV.NowRes.FindResMapARPG(map.backgroundId);

                if (resBlock != null && id < resBlock.blocks.Count)
                {
                    // The scene entry's own id, not this block's id, selects the base resource
                    // block.
                    info1 = RV.NowRes.FindResBlock(resBlock.blocks[id].id);
                }
                else
                {
                    info1 = null;
                }
            }
            else
            {
                // This branch leaves mapId as it is. A later call reuses this placeholder only
                // when mapId already equals the map's background id; otherwise a new one is made.
                info1 = new DResBaseBlock(-9);
                info1.drawType = 0;

                return info1;
            }

            return info1;
        }


        /// <summary>
        /// Builds a rectangle filled with an image brush, tagged with this block and placed at
        /// z-order z. It returns null only when a negative-type block has no resource.
        /// </summary>
        public FrameworkElement MakerRect(DMapARPG map, int z)
        {
            Rectangle re = new Rectangle();
            ImageBrush brush = new ImageBrush();

            if (type >= 0)
            {
                DResSceneARPG set = RV.NowRes.FindResMapARPG(map.backgroundId);

                // Same as type < tiles.Count. When this fails, the rectangle is still returned,
                // with an empty brush and no size set.
                if (set != null && set.tiles.Count >= type + 1)
                {
                    BitmapImage image = set.tiles[type].getImage();

                    brush.ViewboxUnits = BrushMappingMode.RelativeToBoundingBox;
                    // The viewbox is given as fractions of the image. With blockSize 32, x=2, y=1,
                    // width=height=1 and a 256x128 image, it is (0.25, 0.25, 0.125, 0.25).
                    brush.Viewbox = new Rect(
                        x * RV.NowProject.blockSize / (double) image.PixelWidth,
                        y * RV.NowProject.blockSize / (double) image.PixelHeight,
                        width * RV.NowProject.blockSize / (double) image.PixelWidth,
                        height * RV.NowProject.blockSize / (double) image.PixelHeight);
                    re.Width = width * RV.NowProject.blockSize;
                    re.Height = height * RV.NowProject.blockSize;
                    brush.ImageSource = image;
                }
            }
            else
            {
                DResBaseBlock block = GetResBlock(map);
                if (block == null) return null;

                brush.ImageSource = block.getBitmapImage();
                brush.ViewboxUnits = BrushMappingMode.Absolute;
                // For negative types, one cell of the resource image is shown in pixel units,
                // chosen by drawType through AutoRectU, at a size of one block.
                brush.Viewbox = AutoRectU[block.drawType];
                re.Width = RV.NowProject.blockSize;
                re.Height = RV.NowProject.blockSize;
            }

            re.Fill = brush;
            // Lets callers get back from the drawn shape to this block.
            re.Tag = this;
            Panel.SetZIndex(re, z);
            return re;
        }

        public Rect GetRect()
        {
            // Returned in block units, unlike the pixel sizes set in MakerRect.
            return new Rect(x, y, width, height);
        }

        /// <summary>
        /// Unlike MakerRect, this returns the whole tile or resource bitmap without cropping to x,
        /// y, width and height. It gives null when the lookup fails.
        /// </summary>
        public Bitmap GetBitmap(DMapARPG map)
        {
            if (type >= 0)
            {
                DResSceneARPG set = RV.NowRes.FindResMapARPG(map.backgroundId);

                if (set == null || set.tiles.Count < type + 1) return null;
                return set.tiles[type].getBitmap();
            }
            else
            {
                DResBaseBlock block = GetResBlock(map);
                if (block == null) return null;

                return block.getBitmap();
            }
        }

        public BitmapImage GetImage()
        {
            return null;
        }

        /// <summary>
        /// Sets point.drawIndex for the block at cell (x, y). autos must be indexed [x, y] and
        /// cover at least map.width by map.height.
        /// </summary>
        public static void GetIndex(DMapARPG map, DBlockARPG[,] autos, DBlockARPG point, int x, int y)
        {
            // block must not be null here: the drawType read just below would throw if GetResBlock
            // found nothing.
            DResBaseBlock block = point.GetResBlock(map);

            if (block.drawType == 2)
            {
                // Flags follow a 3x3 keypad layout around the cell (5 is the cell itself): 1
                // top-left, 2 top, 3 top-right, 4 left, 6 right, 7 bottom-left, 8 bottom, 9
                // bottom-right. A neighbour off the map counts as matching, so blocks along the
                // border look as if they continue past it.
                bool type1 = !(x > 0 && y > 0) || minCan2(x - 1, y - 1, autos, point, map);
                bool type2 = y <= 0 || minCan2(x, y - 1, autos, point, map);
                bool type3 = !(x < map.width - 1 && y > 0) || minCan2(x + 1, y - 1, autos, point, map);
                bool type4 = x <= 0 || minCan2(x - 1, y, autos, point, map);
                bool type6 = x >= map.width - 1 || minCan2(x + 1, y, autos, point, map);
                bool type7 = !(x > 0 && y < map.height - 1) || minCan2(x - 1, y + 1, autos, point, map);
                bool type8 = y >= map.height - 1 || minCan2(x, y + 1, autos, point, map);
                bool type9 = !(x < map.width - 1 && y < map.height - 1) || minCan2(x + 1, y + 1, autos, point, map);

                // For drawType 2, every combination of diagonal flags within one edge pattern
                // gives the same index, so only flags 2, 4, 6 and 8 matter. The indices form a 3x3
                // frame: 0 top-left, 1 top, 2 top-right, 3 left, 4 centre, 5 right, 6 bottom-left,
                // 7 bottom, 8 bottom-right.
                if (type1 && type2 && type3 && type4 && type6 && type7 && type8 && type9)
                {
                    point.drawIndex = 4;
                }

                else if (!type1 && type2 && type3 && type4 && type6 && type7 && type8 && type9)
                {
                    point.drawIndex = 4;
                }

                else if (type1 && type2 && !type3 && type4 && type6 && type7 && type8 && type9)
                {
                    point.drawIndex = 4;
                }

                else if (!type1 && type2 && !type3 && type4 && type6 && type7 && type8 && type9)
                {
                    point.drawIndex = 4;
                }

                else if (type1 && type2 && type3 && type4 && type6 && type7 && type8 && !type9)
                {
                    point.drawIndex = 4;
                }

                else if (!type1 && type2 && type3 && type4 && type6 && type7 && type8 && !type9)
                {
                    point.drawIndex = 4;
                }

                else if (type1 && type2 && !type3 && type4 && type6 && type7 && type8 && !type9)
                {
                    point.drawIndex = 4;
                }

                else if (!type1 && type2 && !type3 && type4 && type6 && type7 && type8 && !type9)
                {
                    point.drawIndex = 4;
                }

                else if (type1 && type2 && type3 && type4 && type6 && !type7 && type8 && type9)
                {
                    point.drawIndex = 4;
                }

                else if (!type1 && type2 && type3 && type4 && type6 && !type7 && type8 && type9)
                {
                    point.drawIndex = 4;
                }

                else if (type1 && type2 && !type3 && type4 && type6 && !type7 && type8 && type9)
                {
                    point.drawIndex = 4;
                }

                else if (!type1 && type2 && !type3 && type4 && type6 && !type7 && type8 && type9)
                {
                    point.drawIndex = 4;
                }

                else if (type1 && type2 && type3 && type4 && type6 && !type7 && type8 && !type9)
                {
                    point.drawIndex = 4;
                }

                else if (!type1 && type2 && type3 && type4 && type6 && !type7 && type8 && !type9)
                {
                    point.drawIndex = 4;
                }

                else if (type1 && type2 && !type3 && type4 && type6 && !type7 && type8 && !type9)
                {
                    point.drawIndex = 4;
                }

                else if (!type1 && type2 && !type3 && type4 && type6 && !type7 && type8 && !type9)
                {
                    point.drawIndex = 4;
                }

                else if (type2 && type3 && !type4 && type6 && type8 && type9)
                {
                    // Left edge: everything matches except the left neighbour.
                    point.drawIndex = 3;
                }

                else if (type2 && !type3 && !type4 && type6 && type8 && type9)
                {
                    point.drawIndex = 3;
                }

                else if (type2 && type3 && !type4 && type6 && type8 && !type9)
                {
                    point.drawIndex = 3;
                }

                else if (type2 && !type3 && !type4 && type6 && type8 && !type9)
                {
                    point.drawIndex = 3;
                }

                else if (!type2 && type4 && type6 && type7 && type8 && type9)
                {
                    point.drawIndex = 1;
                }

                else if (!type2 && type4 && type6 && type7 && type8 && !type9)
                {
                    point.drawIndex = 1;
                }

                else if (!type2 && type4 && type6 && !type7 && type8 && type9)
                {
                    point.drawIndex = 1;
                }

                else if (!type2 && type4 && type6 && !type7 && type8 && !type9)
                {
                    point.drawIndex = 1;
                }

                else if (type1 && type2 && type4 && !type6 && type7 && type8)
                {
                    point.drawIndex = 5;
                }

                else if (type1 && type2 && type4 && !type6 && !type7 && type8)
                {
                    point.drawIndex = 5;
                }

                else if (!type1 && type2 && type4 && !type6 && type7 && type8)
                {
                    point.drawIndex = 5;
                }

                else if (!type1 && type2 && type4 && !type6 && !type7 && type8)
                {
                    point.drawIndex = 5;
                }

                else if (type1 && type2 && type3 && type4 && type6 && !type8)
                {
                    point.drawIndex = 7;
                }

                else if (!type1 && type2 && type3 && type4 && type6 && !type8)
                {
                    point.drawIndex = 7;
                }

                else if (type1 && type2 && !type3 && type4 && type6 && !type8)
                {
                    point.drawIndex = 7;
                }

                else if (!type1 && type2 && !type3 && type4 && type6 && !type8)
                {
                    point.drawIndex = 7;
                }

                else if (type2 && !type4 && !type6 && type8)
                {
                    // Isolated strips and single cells reuse frame pieces. A vertical strip (top
                    // and bottom match) uses the centre, 4, and a horizontal strip uses the top
                    // edge, 1.
                    point.drawIndex = 4;
                }

                else if (!type2 && type4 && type6 && !type8)
                {
                    point.drawIndex = 1;
                }

                else if (!type2 && !type4 && type6 && type8 && type9)
                {
                    point.drawIndex = 0;
                }

                else if (!type2 && !type4 && type6 && type8 && !type9)
                {
                    point.drawIndex = 0;
                }

                else if (!type2 && type4 && !type6 && type7 && type8)
                {
                    point.drawIndex = 2;
                }
                else if (!type2 && type4 && !type6 && !type7 && type8)
                {
                    point.drawIndex = 2;
                }
                else if (type1 && type2 && type4 && !type6 && !type8)
                {
                    point.drawIndex = 8;
                }
                else if (!type1 && type2 && type4 && !type6 && !type8)
                {
                    point.drawIndex = 8;
                }
                else if (type2 && type3 && !type4 && type6 && !type8)
                {
                    point.drawIndex = 6;
                }
                else if (type2 && !type3 && !type4 && type6 && !type8)
                {
                    point.drawIndex = 6;
                }
                else if (!type2 && !type4 && !type6 && type8)
                {
                    point.drawIndex = 1;
                }
                else if (!type2 && !type4 && type6 && !type8)
                {
                    point.drawIndex = 0;
                }
                else if (type2 && !type4 && !type6 && !type8)
                    point.drawIndex = 7;

                else if (!type2 && type4 && !type6 && !type8)
                    point.drawIndex = 2;

                else if (!type2 && !type4 && !type6 && !type8)
                    point.drawIndex = 1;

                else point.drawIndex = 1;
            }
            else if (block.drawType == 1)
            {
                // For drawType 1, the same eight flags choose one of 48 indices, and here the
                // diagonals matter.
                bool type1 = !(x > 0 && y > 0) || minCan(x - 1, y - 1, autos, point, map);
                bool type2 = y <= 0 || minCan(x, y - 1, autos, point, map);
                bool type3 = !(x < map.width - 1 && y > 0) || minCan(x + 1, y - 1, autos, point, map);
                bool type4 = x <= 0 || minCan(x - 1, y, autos, point, map);
                bool type6 = x >= map.width - 1 || minCan(x + 1, y, autos, point, map);
                bool type7 = !(x > 0 && y < map.height - 1) || minCan(x - 1, y + 1, autos, point, map);
                bool type8 = y >= map.height - 1 || minCan(x, y + 1, autos, point, map);
                bool type9 = !(x < map.width - 1 && y < map.height - 1) || minCan(x + 1, y + 1, autos, point, map);

                // When all four edge neighbours match, the index is 1 per missing top-left, 2 per
                // missing top-right, 4 per missing bottom-right and 8 per missing bottom-left.
                // With only 3 and 9 missing, that gives 2 + 4 = 6.
                if (type1 && type2 && type3 && type4 && type6 && type7 && type8 && type9)
                {
                    point.drawIndex = 0;
                }

                else if (!type1 && type2 && type3 && type4 && type6 && type7 && type8 && type9)
                {
                    point.drawIndex = 1;
                }
                else if (type1 && type2 && !type3 && type4 && type6 && type7 && type8 && type9)
                {
                    point.drawIndex = 2;
                }
                else if (!type1 && type2 && !type3 && type4 && type6 && type7 && type8 && type9)
                {
                    point.drawIndex = 3;
                }
                else if (type1 && type2 && type3 && type4 && type6 && type7 && type8 && !type9)
                {
                    point.drawIndex = 4;
                }
                else if (!type1 && type2 && type3 && type4 && type6 && type7 && type8 && !type9)
                {
                    point.drawIndex = 5;
                }
                else if (type1 && type2 && !type3 && type4 && type6 && type7 && type8 && !type9)
                {
                    point.drawIndex = 6;
                }
                else if (!type1 && type2 && !type3 && type4 && type6 && type7 && type8 && !type9)
                {
                    point.drawIndex = 7;
                }
                else if (type1 && type2 && type3 && type4 && type6 && !type7 && type8 && type9)
                {
                    point.drawIndex = 8;
                }
                else if (!type1 && type2 && type3 && type4 && type6 && !type7 && type8 && type9)
                {
                    point.drawIndex = 9;
                }
                else if (type1 && type2 && !type3 && type4 && type6 && !type7 && type8 && type9)
                {
                    point.drawIndex = 10;
                }
                else if (!type1 && type2 && !type3 && type4 && type6 && !type7 && type8 && type9)
                {
                    point.drawIndex = 11;
                }
                else if (type1 && type2 && type3 && type4 && type6 && !type7 && type8 && !type9)
                {
                    point.drawIndex = 12;
                }
                else if (!type1 && type2 && type3 && type4 && type6 && !type7 && type8 && !type9)
                {
                    point.drawIndex = 13;
                }
                else if (type1 && type2 && !type3 && type4 && type6 && !type7 && type8 && !type9)
                {
                    point.drawIndex = 14;
                }
                else if (!type1 && type2 && !type3 && type4 && type6 && !type7 && type8 && !type9)
                {
                    point.drawIndex = 15;
                }
                else if (type2 && type3 && !type4 && type6 && type8 && type9)
                {
                    // Left missing: 16, plus 1 if the top-right is missing and 2 if the
                    // bottom-right is missing.
                    point.drawIndex = 16;
                }
                else if (type2 && !type3 && !type4 && type6 && type8 && type9)
                {
                    point.drawIndex = 17;
                }
                else if (type2 && type3 && !type4 && type6 && type8 && !type9)
                {
                    point.drawIndex = 18;
                }
                else if (type2 && !type3 && !type4 && type6 && type8 && !type9)
                {
                    point.drawIndex = 19;
                }
                else if (!type2 && type4 && type6 && type7 && type8 && type9)
                {
                    // Top missing: 20, plus 1 for a missing bottom-right and 2 for a missing
                    // bottom-left.
                    point.drawIndex = 20;
                }
                else if (!type2 && type4 && type6 && type7 && type8 && !type9)
                {
                    point.drawIndex = 21;
                }
                else if (!type2 && type4 && type6 && !type7 && type8 && type9)
                {
                    point.drawIndex = 22;
                }
                else if (!type2 && type4 && type6 && !type7 && type8 && !type9)
                {
                    point.drawIndex = 23;
                }
                else if (type1 && type2 && type4 && !type6 && type7 && type8)
                {
                    // Right missing: 24, plus 1 for a missing bottom-left and 2 for a missing
                    // top-left.
                    point.drawIndex = 24;
                }
                else if (type1 && type2 && type4 && !type6 && !type7 && type8)
                {
                    point.drawIndex = 25;
                }
                else if (!type1 && type2 && type4 && !type6 && type7 && type8)
                {
                    point.drawIndex = 26;
                }
                else if (!type1 && type2 && type4 && !type6 && !type7 && type8)
                {
                    point.drawIndex = 27;
                }
                else if (type1 && type2 && type3 && type4 && type6 && !type8)
                {
                    // Bottom missing: 28, plus 1 for a missing top-left and 2 for a missing
                    // top-right.
                    point.drawIndex = 28;
                }
                else if (!type1 && type2 && type3 && type4 && type6 && !type8)
                {
                    point.drawIndex = 29;
                }
                else if (type1 && type2 && !type3 && type4 && type6 && !type8)
                {
                    point.drawIndex = 30;
                }
                else if (!type1 && type2 && !type3 && type4 && type6 && !type8)
                {
                    point.drawIndex = 31;
                }
                else if (type2 && !type4 && !type6 && type8)
                {
                    // 32 is a vertical strip and 33 a horizontal strip. 34 to 41 are the four
                    // two-sided corners, each with a +1 variant when its inner diagonal is
                    // missing.
                    point.drawIndex = 32;
                }
                else if (!type2 && type4 && type6 && !type8)
                {
                    point.drawIndex = 33;
                }
                else if (!type2 && !type4 && type6 && type8 && type9)
                {
                    point.drawIndex = 34;
                }
                else if (!type2 && !type4 && type6 && type8 && !type9)
                {
                    point.drawIndex = 35;
                }
                else if (!type2 && type4 && !type6 && type7 && type8)
                {
                    point.drawIndex = 36;
                }
                else if (!type2 && type4 && !type6 && !type7 && type8)
                {
                    point.drawIndex = 37;
                }
                else if (type1 && type2 && type4 && !type6 && !type8)
                {
                    point.drawIndex = 38;
                }
                else if (!type1 && type2 && type4 && !type6 && !type8)
                {
                    point.drawIndex = 39;
                }
                else if (type2 && type3 && !type4 && type6 && !type8)
                {
                    point.drawIndex = 40;
                }
                else if (type2 && !type3 && !type4 && type6 && !type8)
                {
                    point.drawIndex = 41;
                }
                else if (!type2 && !type4 && !type6 && type8)
                {
                    // 42 to 45 have exactly one matching edge neighbour (bottom, right, top, left)
                    // and 46 has none.
                    point.drawIndex = 42;
                }
                else if (!type2 && !type4 && type6 && !type8)
                {
                    point.drawIndex = 43;
                }
                else if (type2 && !type4 && !type6 && !type8)
                {
                    point.drawIndex = 44;
                }
                else if (!type2 && type4 && !type6 && !type8)
                {
                    point.drawIndex = 45;
                }
                else if (!type2 && !type4 && !type6 && !type8)
                {
                    point.drawIndex = 46;
                }
                else point.drawIndex = 47;
            }
        }

        /// <summary>
        /// A neighbour joins only if it exists, both it and point resolve to drawType 1, and the
        /// ids are equal. point's resource is fetched again on each call but normally comes from
        /// its info1 cache.
        /// </summary>
        private static bool minCan(int x, int y, DBlockARPG[,] autos, DBlockARPG point, DMapARPG map)
        {
            DBlockARPG n = autos[x, y];
            DResBaseBlock block = point.GetResBlock(map);
            DResBaseBlock nu = null;

            if (n != null) nu = n.GetResBlock(map);

            return n != null && block.drawType == 1 &&
                   nu != null && nu.drawType == 1 && n.id == point.id;
        }

        /// <summary>
        /// Same test as minCan, but for drawType 2.
        /// </summary>
        private static bool minCan2(int x, int y, DBlockARPG[,] autos, DBlockARPG point, DMapARPG map)
        {
            DBlockARPG n = autos[x, y];
            DResBaseBlock block = point.GetResBlock(map);
            DResBaseBlock nu = null;

            if (n != null) nu = n.GetResBlock(map);

            return n != null && block.drawType == 2 &&
                   nu != null && nu.drawType == 2 && n.id == point.id;
        }
    }
}
