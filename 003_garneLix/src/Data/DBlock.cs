/*
 * Each DBlock is one map tile, described by a type, an id, a size, a draw index, an optional
 * nested block, an optional trigger and an auto flag. The tile is written to a byte stream and
 * read back in one fixed field order. Its resource block is found through the global RV settings
 * and resources, and the result is cached against the map's background id. MakerRect turns that
 * resource into a WPF Rectangle painted with one cell of the tile image. GetIndex sets the
 * auto-tile drawIndex by checking which of the eight neighbours in a grid of blocks share the same
 * drawType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using GarneLix.Root;

namespace GarneLix.Data
{
    /// <summary>
    /// The Serializable attribute also takes in the private cache fields info1, info2 and mapId,
    /// because none of them is marked NonSerialized.
    /// </summary>
    [Serializable]
    public class DBlock
    {
        /// <summary>
        /// A value of -1 sends GetResBlock through the interaction settings (GetSet). Any other
        /// value sends it through the map's background scene.
        /// </summary>
        public short type;
        /// <summary>
        /// For a normal type, id is an index into the scene's blocks list. For type -1, it is the
        /// key passed to FindBlockId.
        /// </summary>
        public short id;
        /// <summary>
        /// GetIndex writes this field: 0 to 47 for drawType 1 and 0 to 8 for drawType 2. Other draw
        /// types leave it as it is.
        /// </summary>
        public short drawIndex;
        public short width;
        public short height;
        /// <summary>
        /// A nested block that write() and the reading constructor handle recursively, each with
        /// its own presence flag.
        /// </summary>
        public DBlock inBlock;
        public DTrigger trigger;
        public bool isAuto;

        /// <summary>
        /// Cached resource block. It is only valid while mapId equals the background id of the map
        /// passed to GetResBlock.
        /// </summary>
        private DResBaseBlock info1;
        /// <summary>
        /// Cached interaction setting. Once it is non-null it is never looked up again.
        /// </summary>
        private DSetInteractionBlock info2;
        /// <summary>
        /// Starts at -1, so the first GetResBlock call always does a lookup unless a map's
        /// background id is also -1.
        /// </summary>
        private short mapId;

        public DBlock(short type, short id)
        {
            this.isAuto = true;
            this.info1 = null;
            this.info2 = null;
            this.mapId = -1;
            this.type = type;
            this.id = id;
            this.drawIndex = 0;
            this.width = 1;
            this.height = 1;
            this.trigger = null;
            this.inBlock = null;
            isAuto = true;
        }
        /// <summary>
        /// Reads the fields in exactly the order write() emits them: type, id, width, height,
        /// drawIndex, then a flag plus inBlock, then a flag plus trigger, then isAuto. Any change
        /// to one side must be made to the other too.
        /// </summary>
        public DBlock(ReadData rd)
        {
            this.isAuto = true;
            this.info1 = null;
            this.info2 = null;
            this.mapId = -1;
            type = rd.ReadShort();
            id = rd.ReadShort();
            width = rd.ReadShort();
            height = rd.ReadShort();
            drawIndex = rd.ReadShort();
            // A bool flag comes before each optional part. When it is false, nothing else is read
            // for that part, and the field stays null.
            bool have = rd.ReadBool();
            if (have)
            {
                inBlock = new DBlock(rd);
            }
            have = rd.ReadBool();
            if (have)
            {
                trigger = new DTrigger(rd);
                // Links the loaded trigger back to its owning block.
                trigger.father = this;
            }
            // The isAuto bool is only read when DProject.code is 104 or above. For lower codes it
            // defaults to true. write() always emits it, so the code must match the version of the
            // stream being read.
            if (DProject.code >= 104) { isAuto = rd.ReadBool(); }else { isAuto = true; }
        }
        /// <summary>
        /// Builds the byte form in the same order the reading constructor expects. The nested block
        /// and the trigger are serialised inline, straight after their presence flags.
        /// </summary>
        public byte[] write()
        {
            List<byte> data = new List<byte>();
            WriteData.writeShort(data, type);
            WriteData.writeShort(data, id);
            WriteData.writeShort(data, width);
            WriteData.writeShort(data, height);
            WriteData.writeShort(data, drawIndex);
            WriteData.writeBool(data, inBlock != null);
            if (inBlock != null)
            {
                data.AddRange(inBlock.write());
            }
            WriteData.writeBool(data, trigger != null);
            if (trigger != null)
            {
                data.AddRange(trigger.save());
            }
            WriteData.writeBool(data, isAuto);
            return data.ToArray();
        }

        /// <summary>
        /// Looks the setting up by id and keeps it. A null result is not stored, so the next call
        /// searches again.
        /// </summary>
        public DSetInteractionBlock GetSet()
        {
            if (info2 != null)
            {
                return info2;
            }
            info2 = RV.NowSetting.FindBlockId(this.id);
            return info2;
        }
        /// <summary>
        /// Resolves the resource block for this tile on the given map. On a cache miss, mapId is
        /// updated to the map's background before the lookup, so the cache follows background
        /// changes. A null result is stored as null, which forces a new lookup on every call.
        /// </summary>
        public DResBaseBlock GetResBlock(DMap map)
        {
            if (info1 != null && map.backgroundId == mapId)
            {
                return info1;
            }
            // Normal tiles go from background id to scene, then take the entry at index id in
            // scene.blocks, then resolve that entry's own id to a resource block.
            if (type != -1)
            {
                mapId = map.backgroundId;
                DResScene resScene = RV.NowRes.FindResMap(map.backgroundId);
                // If the scene is missing or id is not below the scene's block count, the result
                // is null instead of an exception.
                if (resScene != null && id < resScene.blocks.Count)
                {
                    info1 = RV.NowRes.FindResBlock(resScene.blocks[id].id);
                }
                else
                {
                    info1 = null;
                }
            }
            else
            {
                // Interaction tiles (type -1) take their resource from the interaction setting.
                // That setting itself is cached separately in info2 and does not depend on the
                // background.
                mapId = map.backgroundId;
                DSetInteractionBlock interaction = GetSet();
                if (interaction == null) return null;
                info1 = interaction.FindBlock();
            }
            return info1;
        }

        /// <summary>
        /// A list of four rectangles indexed like drawType, written as fractions rather than
        /// pixels.
        /// </summary>
        public static Rect[] AutoRect = {
            new Rect(0,0,1,1),
            new Rect(0.5,0.333333333,0.125,0.16666666),//drawType1
            new Rect(0.33333333,0,0.3333333,0.3333333),
            new Rect(0,0,0.5,1)
        };
        /// <summary>
        /// Pixel viewbox rectangles, indexed by drawType and rebuilt on every read from the current
        /// project blockSize. For example, with blockSize 32, entry 1 is (128, 64, 32, 32) and
        /// entry 2 is (32, 0, 32, 32). Entry 3 is not scaled. NoInlining keeps the getter from
        /// being inlined.
        /// </summary>
        public static Rect[] AutoRectU
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                int a = RV.NowProject.blockSize;
                return new Rect[]
                {
                    new Rect(0,0,a ,a),
                new Rect(a*4d,(a*2d),a,a),//drawType1
                new Rect(a,0,a,a),
                new Rect(0,0,0.5,1)

                };
             }
        }
        /// <summary>
        /// Returns null when no resource block resolves. Otherwise it returns a square of blockSize
        /// pixels, filled with the part of the tile bitmap that AutoRectU picks for the resource's
        /// drawType.
        /// </summary>
        public System.Windows.FrameworkElement MakerRect(DMap map, int z)
        {

            DResBaseBlock rb = this.GetResBlock(map);
            if (rb == null) return null;
            Rectangle r2 = new Rectangle();
            ImageBrush imageBrush = new ImageBrush();
            imageBrush.ImageSource = rb.getBitmapImage();
            // Absolute units make the Viewbox rectangles from AutoRectU count as pixels of the
            // source image, not fractions of it.
            imageBrush.ViewboxUnits = BrushMappingMode.Absolute;
            // drawType must be 0 to 3, or the array index throws.
            imageBrush.Viewbox = AutoRectU[rb.drawType];
            r2.Fill = imageBrush;
            r2.Width = RV.NowProject.blockSize;
            r2.Height = RV.NowProject.blockSize;
            // The Tag carries the DBlock, so a code holding the visual element can get back to the
            // tile data.
            r2.Tag = this;
            // The layer z is multiplied by 10, so layer 2 sits at ZIndex 20. This leaves nine free
            // ZIndex values between layers.
            Canvas.SetZIndex(r2, z * 10);
            return r2;
        }

        public System.Windows.Media.Imaging.BitmapImage GetImage()
        {
            
            return null;
        }
        /// <summary>
        /// Returns null when the resource block cannot be resolved for this map.
        /// </summary>
        public System.Drawing.Bitmap GetBitmap(DMap map)
        {
            DResBaseBlock rb = this.GetResBlock(map);
            if (rb == null) return null;
            return rb.getBitmap();
        }


        /// <summary>
        /// Neighbours are named p0 to p7 in reading order: top-left, top, top-right, left, right,
        /// bottom-left, bottom, bottom-right. autos is indexed [x, y] and must cover map.width by
        /// map.height. A neighbour outside the map counts as true (connected), so tiles on the map
        /// edge join seamlessly. The block passed in must resolve to a resource, or rb.drawType
        /// throws.
        /// </summary>
        public static void GetIndex(DMap map, DBlock[,] autos, DBlock point, int x, int y)
        {
            DResBaseBlock rb = point.GetResBlock(map);
            // drawType 2 uses only a 3x3 set of indices (0 to 8). The corner neighbours only
            // decide which row of rules applies.
            if (rb.drawType == 2)
            {
                bool p0 = x > 0 && y > 0 ? minCan2(x - 1, y - 1, autos, point, map) : true;
                bool p1 = y > 0 ? minCan2(x, y - 1, autos, point, map) : true;
                bool p2 = x < map.width - 1 && y > 0 ? minCan2(x + 1, y - 1, autos, point, map) : true;
                bool p3 = x > 0 ? minCan2(x - 1, y, autos, point, map) : true;
                bool p4 = x < map.width - 1 ? minCan2(x + 1, y, autos, point, map) : true;
                bool p5 = x > 0 && y < map.height - 1 ? minCan2(x - 1, y + 1, autos, point, map) : true;
                bool p6 = y < map.height - 1 ? minCan2(x, y + 1, autos, point, map) : true;
                bool p7 = x < map.width - 1 && y < map.height - 1 ? minCan2(x + 1, y + 1, autos, point, map) : true;
                // The rules are tried in order and the first match wins. The later rules test
                // fewer neighbours, so moving a rule changes the result. Example: with p1 false
                // and p3, p4, p5, p6, p7 true, the first rule reached is the !p1 row, which gives
                // 1. With only p3 false, the result is 3.
                if (p0 && p1 && p2 && p3 && p4 && p5 && p6 && p7) { point.drawIndex = 4; }
                else if (!p0 && p1 && p2 && p3 && p4 && p5 && p6 && p7) { point.drawIndex = 4; }
                else if (p0 && p1 && !p2 && p3 && p4 && p5 && p6 && p7) { point.drawIndex = 4; }
                else if (!p0 && p1 && !p2 && p3 && p4 && p5 && p6 && p7) { point.drawIndex = 4; }
                else if (p0 && p1 && p2 && p3 && p4 && p5 && p6 && !p7) { point.drawIndex = 4; }
                else if (!p0 && p1 && p2 && p3 && p4 && p5 && p6 && !p7) { point.drawIndex = 4; }
                else if (p0 && p1 && !p2 && p3 && p4 && p5 && p6 && !p7) { point.drawIndex = 4; }
                else if (!p0 && p1 && !p2 && p3 && p4 && p5 && p6 && !p7) { point.drawIndex = 4; }
                else if (p0 && p1 && p2 && p3 && p4 && !p5 && p6 && p7) { point.drawIndex = 4; }
                else if (!p0 && p1 && p2 && p3 && p4 && !p5 && p6 && p7) { point.drawIndex = 4; }
                else if (p0 && p1 && !p2 && p3 && p4 && !p5 && p6 && p7) { point.drawIndex = 4; }
                else if (!p0 && p1 && !p2 && p3 && p4 && !p5 && p6 && p7) { point.drawIndex = 4; }
                else if (p0 && p1 && p2 && p3 && p4 && !p5 && p6 && !p7) { point.drawIndex = 4; }
                else if (!p0 && p1 && p2 && p3 && p4 && !p5 && p6 && !p7) { point.drawIndex = 4; }
                else if (p0 && p1 && !p2 && p3 && p4 && !p5 && p6 && !p7) { point.drawIndex = 4; }
                else if (!p0 && p1 && !p2 && p3 && p4 && !p5 && p6 && !p7) { point.drawIndex = 4; }
                else if (p1 && p2 && !p3 && p4 && p6 && p7) { point.drawIndex = 3; }
                else if (p1 && !p2 && !p3 && p4 && p6 && p7) { point.drawIndex = 3; }
                else if (p1 && p2 && !p3 && p4 && p6 && !p7) { point.drawIndex = 3; }
                else if (p1 && !p2 && !p3 && p4 && p6 && !p7) { point.drawIndex = 3; }
                else if (!p1 && p3 && p4 && p5 && p6 && p7) { point.drawIndex = 1; }
                else if (!p1 && p3 && p4 && p5 && p6 && !p7) { point.drawIndex = 1; }
                else if (!p1 && p3 && p4 && !p5 && p6 && p7) { point.drawIndex = 1; }
                else if (!p1 && p3 && p4 && !p5 && p6 && !p7) { point.drawIndex = 1; }
                else if (p0 && p1 && p3 && !p4 && p6 && p5) { point.drawIndex = 5; }
                else if (p0 && p1 && p3 && !p4 && !p5 && p6) { point.drawIndex = 5; }
                else if (!p0 && p1 && p3 && !p4 && p6 && p5) { point.drawIndex = 5; }
                else if (!p0 && p1 && p3 && !p4 && !p5 && p6) { point.drawIndex = 5; }
                else if (p0 && p1 && p2 && p3 && p4 && !p6) { point.drawIndex = 7; }
                else if (!p0 && p1 && p2 && p3 && p4 && !p6) { point.drawIndex = 7; }
                else if (p0 && p1 && !p2 && p3 && p4 && !p6) { point.drawIndex = 7; }
                else if (!p0 && p1 && !p2 && p3 && p4 && !p6) { point.drawIndex = 7; }
                else if (p1 && !p3 && !p4 && p6) { point.drawIndex = 4; }
                else if (!p1 && p3 && p4 && !p6) { point.drawIndex = 1; }
                else if (!p1 && !p3 && p4 && p6 && p7) { point.drawIndex = 0; }
                else if (!p1 && !p3 && p4 && p6 && !p7) { point.drawIndex = 0; }
                else if (!p1 && p3 && !p4 && p5 && p6) { point.drawIndex = 2; }
                else if (!p1 && p3 && !p4 && !p5 && p6) { point.drawIndex = 2; }
                else if (p0 && p1 && p3 && !p4 && !p6) { point.drawIndex = 8; }
                else if (!p0 && p1 && p3 && !p4 && !p6) { point.drawIndex = 8; }
                else if (p1 && p2 && !p3 && p4 && !p6) { point.drawIndex = 6; }
                else if (p1 && !p2 && !p3 && p4 && !p6) { point.drawIndex = 6; }
                else if (!p1 && !p3 && !p4 && p6) { point.drawIndex = 1; }
                else if (!p1 && !p3 && p4 && !p6) { point.drawIndex = 0; }
                else if (p1 && !p3 && !p4 && !p6) { point.drawIndex = 7; }
                else if (!p1 && p3 && !p4 && !p6) { point.drawIndex = 2; }
                else if (!p1 && !p3 && !p4 && !p6) { point.drawIndex = 1; }
                else
                {
                    // Fallback for any combination that no rule above matched.
                    point.drawIndex = 1;
                }
            }
            else if (rb.drawType == 1)
            {
                // drawType 1 gives each tested neighbour pattern its own index, from 0 to 47.
                bool p0 = x > 0 && y > 0 ? minCan(x - 1, y - 1, autos, point, map) : true;
                bool p1 = y > 0 ? minCan(x, y - 1, autos, point, map) : true;
                bool p2 = x < map.width - 1 && y > 0 ? minCan(x + 1, y - 1, autos, point, map) : true;
                bool p3 = x > 0 ? minCan(x - 1, y, autos, point, map) : true;
                bool p4 = x <map.width-1? minCan(x + 1, y, autos, point, map) : true;
                bool p5 = x > 0 && y < map.height - 1? minCan(x - 1, y + 1, autos, point, map) : true;
                bool p6 = y < map.height - 1 ? minCan(x, y + 1, autos, point, map) : true;
                bool p7 = x < map.width - 1 && y < map.height - 1 ? minCan(x + 1, y + 1, autos, point, map) : true;
                // Example: with all eight neighbours connected, the index is 0. With only the
                // top-left missing, it is 1. With both top corners missing, it is 3. With none of
                // the four edge neighbours (p1, p3, p4, p6) connected, the chain reaches 46.
                if (p0 && p1 && p2 && p3 && p4 && p5 && p6 && p7 ) { point.drawIndex = 0; }
                else if (!p0 && p1 && p2 && p3 && p4 && p5 && p6 && p7 ) { point.drawIndex = 1; }
                else if (p0 && p1 && !p2 && p3 && p4 && p5 && p6 && p7 ) { point.drawIndex = 2; }
                else if (!p0 && p1 && !p2 && p3 && p4 && p5 && p6 && p7 ) { point.drawIndex = 3; }
                else if (p0 && p1 && p2 && p3 && p4 && p5 && p6 && !p7 ) { point.drawIndex = 4; }
                else if (!p0 && p1 && p2 && p3 && p4 && p5 && p6 && !p7 ) { point.drawIndex = 5; }
                else if (p0 && p1 && !p2 && p3 && p4 && p5 && p6 && !p7 ) { point.drawIndex = 6; }
                else if (!p0 && p1 && !p2 && p3 && p4 && p5 && p6 && !p7 ) { point.drawIndex = 7; }
                else if (p0 && p1 && p2 && p3 && p4 && !p5 && p6 && p7) { point.drawIndex = 8; }
                else if (!p0 && p1 && p2 && p3 && p4 && !p5 && p6 && p7 ) { point.drawIndex = 9; }
                else if (p0 && p1 && !p2 && p3 && p4 && !p5 && p6 && p7 ) { point.drawIndex = 10; }
                else if (!p0 && p1 && !p2 && p3 && p4 && !p5 && p6 && p7 ) { point.drawIndex = 11; }
                else if (p0 && p1 && p2 && p3 && p4 && !p5 && p6 && !p7 ) { point.drawIndex = 12; }
                else if (!p0 && p1 && p2 && p3 && p4 && !p5 && p6 && !p7 ) { point.drawIndex = 13; }
                else if (p0 && p1 && !p2 && p3 && p4 && !p5 && p6 && !p7 ) { point.drawIndex = 14; }
                else if (!p0 && p1 && !p2 && p3 && p4 && !p5 && p6 && !p7 ) { point.drawIndex = 15; }
                else if (p1 && p2 && !p3 && p4 && p6 && p7 ) { point.drawIndex = 16; }
                else if (p1 && !p2 && !p3 && p4 && p6 && p7 ) { point.drawIndex = 17; }
                else if (p1 && p2 && !p3 && p4 && p6 && !p7 ) { point.drawIndex = 18; }
                else if (p1 && !p2 && !p3 && p4 && p6 && !p7 ) { point.drawIndex = 19; }
                else if (!p1 && p3 && p4 && p5 && p6 && p7 ) { point.drawIndex = 20; }
                else if (!p1 && p3 && p4 && p5 && p6 && !p7 ) { point.drawIndex = 21; }
                else if (!p1 && p3 && p4 && !p5 && p6 && p7 ) { point.drawIndex = 22; }
                else if (!p1 && p3 && p4 && !p5 && p6 && !p7 ) { point.drawIndex = 23; }
                else if (p0 && p1 && p3 && !p4 && p6 && p5 ) { point.drawIndex = 24; }
                else if (p0 && p1 && p3 && !p4  && !p5 && p6 ) { point.drawIndex = 25; }
                else if (!p0 && p1 && p3 && !p4 && p6 && p5 ) { point.drawIndex = 26; }
                else if (!p0 && p1 && p3 && !p4 && !p5 && p6 ) { point.drawIndex = 27; }
                else if (p0 && p1 && p2 && p3 && p4  && !p6 ) { point.drawIndex = 28; }
                else if (!p0 && p1 && p2 && p3 && p4  && !p6 ) { point.drawIndex = 29; }
                else if (p0 && p1 && !p2 && p3 && p4  && !p6 ) { point.drawIndex = 30; }
                else if (!p0 && p1 && !p2 && p3 && p4  && !p6 ) { point.drawIndex = 31; }
                else if (p1 && !p3 && !p4 && p6 ) { point.drawIndex = 32; }
                else if (!p1 && p3 && p4  && !p6 ) { point.drawIndex = 33; }
                else if (!p1 && !p3 && p4 && p6 && p7 ) { point.drawIndex = 34; }
                else if (!p1 && !p3 && p4 && p6 && !p7 ) { point.drawIndex = 35; }
                else if (!p1 && p3 && !p4 && p5 && p6 ) { point.drawIndex = 36; }
                else if (!p1 && p3 && !p4 && !p5 && p6 ) { point.drawIndex = 37; }
                else if (p0 && p1 && p3 && !p4 && !p6 ) { point.drawIndex = 38; }
                else if (!p0 && p1 && p3 && !p4 && !p6 ) { point.drawIndex = 39; }
                else if (p1 && p2 && !p3 && p4 && !p6 ) { point.drawIndex = 40; }
                else if (p1 && !p2 && !p3 && p4 && !p6 ) { point.drawIndex = 41; }
                else if (!p1 && !p3 && !p4 && p6 ) { point.drawIndex = 42; }
                else if (!p1 && !p3 && p4 && !p6 ) { point.drawIndex = 43; }
                else if (p1 && !p3 && !p4 && !p6 ) { point.drawIndex = 44; }
                else if (!p1 && p3 && !p4 && !p6 ) { point.drawIndex = 45; }
                else if (!p1 && !p3 && !p4 && !p6 ) { point.drawIndex = 46; }
                else
                {
                    // Fallback for any pattern the chain above does not match.
                    point.drawIndex = 47;
                }
            }
        }
        /// <summary>
        /// A neighbour counts only if it exists, resolves to a resource block, and both it and the
        /// centre block have drawType 1. Any drawType 1 neighbour connects, whatever its id.
        /// </summary>
        public static bool minCan(int x, int y, DBlock[,] autos, DBlock point, DMap map)
        {
            DBlock p = autos[x, y];
            // The centre block is resolved again on each of the eight calls. The mapId cache in
            // GetResBlock turns the repeats into a field read while the background stays the same.
            DResBaseBlock rbp = point.GetResBlock(map);
            DResBaseBlock rb = null;
            if (p != null)
            {
                rb = p.GetResBlock(map);
            }
            return  p != null && rbp.drawType == 1 && rb != null && rb.drawType == 1;
        }
        /// <summary>
        /// Same test as minCan, but it requires drawType 2 on both the centre and the neighbour.
        /// GetIndex calls it for drawType 2 tiles.
        /// </summary>
        public static bool minCan2(int x, int y, DBlock[,] autos, DBlock point, DMap map)
        {
            DBlock p = autos[x, y];
            DResBaseBlock rbp = point.GetResBlock(map);
            DResBaseBlock rb = null;
            if (p != null)
            {
                rb = p.GetResBlock(map);
            }
            return  p != null && rbp.drawType == 2 && rb != null && rb.drawType == 2;
        }
    }
}
