/*
 * Defines the editor's resource records for blocks, decorations and two kinds of scenes. Each
 * record can be built blank from an id or read from a Root.ReadData stream, and its write or save
 * method emits the same fields in the same order. Scene blocks store only an id and a type code.
 * Their display properties look the id up in Root.RV.NowRes each time they are read, so they
 * reflect whatever resource set is current. Images are fetched through the Root.RF cache from
 * subfolders of Root.RV.WorkPath, and equality between records of one kind compares only their
 * ids.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace GarneLix.Data
{
    [System.Serializable]
    public class DResBase
    {}

    /// <summary>
    /// A block (tile) resource: an image file, a draw mode, a depth value, a death flag with a
    /// count, and animation frame rectangles.
    /// </summary>
    [System.Serializable]
    public class DResBaseBlock : DResBase
    {
        public short id;
        /// <summary>
        /// 绘制类型，0完整，1左右2角3中心四田，4左中右，5上中下
        /// </summary>
        public short drawType;
        public short z;
        public string file;
        public string name;
        public string msg;
        public bool mDie;
        /// <summary>
        /// 可死亡次数
        /// </summary>
        public short mNum;
        /// <summary>
        /// 装备后 
        /// anim[index][0] 未破坏
        /// anim[index][1] 破坏后
        /// anim[index][2] 第一级
        /// anim[index][3] 第二级
        /// anim[index][4] 第三级
        /// anim[first,kong][index] 砖块帧
        /// </summary>
        public List<DAnimRect> anim;
        /// <summary>
        /// When a field is assigned twice here, the later value wins. A new block therefore starts
        /// with drawType 0, mDie false and mNum 30.
        /// </summary>
        public DResBaseBlock(short id)
        {
            drawType = 0;
            mDie = true;
            mNum = 30;
            this.id = id;
            drawType = 0;
            this.file = "";
            this.name = "";
            this.msg = "";
            z = 0;
            this.mDie = false;
            this.mNum = 30;
            anim = new List<DAnimRect>();
        }

        /// <summary>
        /// mDie and mNum get defaults before reading, because streams older than format code 7 omit
        /// them and keep these values.
        /// </summary>
        public DResBaseBlock(Root.ReadData rd)
        {
            drawType = 0;
            mDie = true;
            mNum = 30;
            anim = new List<DAnimRect>();
            this.id = rd.ReadShort();
            drawType = rd.ReadShort();
            this.file = rd.ReadString();
            this.name = rd.ReadString();
            this.msg = rd.ReadString();
            this.z = rd.ReadShort();
            if (DRes.code >= 7)
            {
                this.mDie = rd.ReadBool();
                this.mNum = rd.ReadShort();
            }
            // The frame list is an Int32 count followed by that many DAnimRect records.
            int l1 = rd.ReadInt();
            for (int i = 0; i < l1; i++)
                anim.Add(new DAnimRect(rd));
        }

        /// <summary>
        /// Appends to a byte list through the static WriteData helpers. mDie and mNum are always
        /// written, so the output matches the reader only when DRes.code is 7 or higher.
        /// </summary>
        public byte[] save()
        {
            List<byte> bs = new List<byte>();
            Root.WriteData.writeShort(bs, id);
            Root.WriteData.writeShort(bs, drawType);
            Root.WriteData.writeString(bs, file);
            Root.WriteData.writeString(bs, name);
            Root.WriteData.writeString(bs, msg);
            Root.WriteData.writeShort(bs, z);
            Root.WriteData.writeBool(bs, mDie);
            Root.WriteData.writeShort(bs, mNum);
            Root.WriteData.writeInt(bs, anim.Count);
            // No length is written for each frame, so each DAnimRect.write must produce exactly
            // the bytes that DAnimRect(rd) consumes.
            for (int i = 0; i < anim.Count; i++)
                bs.AddRange(anim[i].write());
            return bs.ToArray();
        }

        public static DResBaseBlock FindResBaseBlock(int id)
        {
            return null;
        }

        /// <summary>
        /// Builds the path as WorkPath + "/base/" + file. With file "a.png" that is
        /// "&lt;WorkPath&gt;/base/a.png". getBitmap uses the same path for a System.Drawing bitmap.
        /// </summary>
        public BitmapImage getBitmapImage()
        {
            return Root.RF.CacheGet(Root.RV.WorkPath + "/base/" + this.file);
        }

        public System.Drawing.Bitmap getBitmap()
        {
            return Root.RF.CacheGetBitmap(Root.RV.WorkPath + "/base/" + this.file);
        }

        /// <summary>
        /// Equality by id alone. A null or a different type makes the cast null, and the id access
        /// then throws. The catch turns that into false.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                DResBaseBlock bb = obj as DResBaseBlock;
                return bb.id == this.id;
            }
            catch
            {
                return false;
            }
        }

    }

    /// <summary>
    /// A decoration resource: an image with animation frames, a type, an Int32 time (5 by default)
    /// and a back-layer flag (true by default).
    /// </summary>
    [System.Serializable]
    public class DResDecorate : DResBase
    {
        public short id;
        public string name;
        public string file;
        public short type;
        public int time;
        public bool isBack;
        public List<DAnimRect> anim;
        public DResDecorate(short id)
        {
            this.id = id;
            name = Root.RF.T("装饰") + id;
            file = "";
            anim = new List<DAnimRect>();
            type = 0;
            time = 5;
            isBack = true;
        }

        /// <summary>
        /// time is read as an Int32 here, not a short. There is no format-code gate, so every
        /// stream must contain all of these fields.
        /// </summary>
        public DResDecorate(Root.ReadData rd)
        {
            anim = new List<DAnimRect>();
            id = rd.ReadShort();
            name = rd.ReadString();
            file = rd.ReadString();
            type = rd.ReadShort();
            time = rd.ReadInt();
            isBack = rd.ReadBool();
            int l1 = rd.ReadInt();
            for (int i = 0; i < l1; i++)
            {
                anim.Add(new DAnimRect(rd));
            }
        }

        /// <summary>
        /// Mirrors the reader field for field, including the Int32 time.
        /// </summary>
        public byte[] write()
        {
            Root.WriteData wd = new Root.WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aString(file);
            wd.aShort(type);
            wd.aInt(time);
            wd.aBool(isBack);
            wd.aInt(anim.Count);
            for (int i = 0; i < anim.Count; i++)
                wd.aByte(anim[i].write());
            return wd.getByts();
        }

        /// <summary>
        /// Decoration images live under WorkPath + "/dec/".
        /// </summary>
        public BitmapImage getBitmapImage()
        {
            return Root.RF.CacheGet(Root.RV.WorkPath + "/dec/" + this.file);
        }

        public System.Drawing.Bitmap getBitmap()
        {
            return Root.RF.CacheGetBitmap(Root.RV.WorkPath + "/dec/" + this.file);
        }

        /// <summary>
        /// Returns the first frame's rectangle. An empty anim list makes the index throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public System.Windows.Rect getRect()
        {
            return anim[0].getRect();
        }

        public override bool Equals(object obj)
        {
            try
            {
                DResDecorate dec = obj as DResDecorate;
                return dec.id == this.id;
            }
            catch
            {
                return false;
            }
        }

    }

    /// <summary>
    /// An ARPG-mode scene. It has two backgrounds of the action-scene type, placed blocks that
    /// carry a level, and tile images with per-key levels.
    /// </summary>
    [System.Serializable]
    public class DResSceneARPG : DResBase
    {
        public short id;
        public string name;
        public string msg;
        public DResScene.SecenBack background1;
        public DResScene.SecenBack background2;
        /// <summary>
        /// type 0-base -1-decorate -2-other
        /// </summary>
        public List<SceneBlock> blocks;
        public List<SceneTile> tiles;

        public DResSceneARPG(short id)
        {
            this.id = id;
            name = Root.RF.T("场景") + id;
            msg = "";
            background1 = new DResScene.SecenBack();
            background2 = new DResScene.SecenBack();
            this.blocks = new List<SceneBlock>();
            this.tiles = new List<SceneTile>();
        }

        /// <summary>
        /// Order: id, name, msg, two backgrounds, the count-prefixed blocks, then the
        /// count-prefixed tiles. Unlike DResScene, msg is part of this stream.
        /// </summary>
        public DResSceneARPG(Root.ReadData rd)
        {
            blocks = new List<SceneBlock>();
            tiles = new List<SceneTile>();
            this.id = rd.ReadShort();
            this.name = rd.ReadString();
            this.msg = rd.ReadString();
            this.background1 = new DResScene.SecenBack(rd);
            this.background2 = new DResScene.SecenBack(rd);
            int l1 = rd.ReadInt();
            for (int i = 0; i < l1; i++)
            {
                SceneBlock sb = new SceneBlock(rd);
                blocks.Add(sb);
            }
            l1 = rd.ReadInt();
            for (int i = 0; i < l1; i++)
            {
                tiles.Add(new SceneTile(rd));
            }
        }

        /// <summary>
        /// Pads the id to five characters for sorted lists. Id 42 with name "Cave" gives "00042
        /// Cave", and id -3 gives "000-3 Cave" because the sign counts toward the width.
        /// </summary>
        public override string ToString()
        {
            return id.ToString().PadLeft(5, '0') + " " + name;
        }

        /// <summary>
        /// Must keep the reader's order, with blocks before tiles, each list preceded by its Int32
        /// count.
        /// </summary>
        public byte[] write()
        {
            Root.WriteData wd = new Root.WriteData();
            wd.aShort(id);
            wd.aString(name);

            wd.aString(msg);

            wd.aByte(background1.write());
            wd.aByte(background2.write());
            wd.aInt(blocks.Count);
            for (int i = 0; i < blocks.Count; i++)
            {
                wd.aByte(blocks[i].write());
            }
            wd.aInt(tiles.Count);
            for (int i = 0; i < tiles.Count; i++)
            {
                wd.aByte(tiles[i].write());
            }
            return wd.getByts();
        }

        public override bool Equals(object obj)
        {
            try
            {
                DResSceneARPG sc = obj as DResSceneARPG;
                return sc.id == this.id;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A tile image together with a map from string keys to short level values.
        /// </summary>
        [System.Serializable]
        public class SceneTile
        {
            public string file;
            public Dictionary<string, short> mapLevel;
            public SceneTile(string file)
            {
                this.file = file;
                this.mapLevel = new Dictionary<string, short>();
            }

            /// <summary>
            /// Dictionary.Add throws ArgumentException if the stream holds the same key twice.
            /// </summary>
            public SceneTile(Root.ReadData rd)
            {
                this.file = rd.ReadString();
                this.mapLevel = new Dictionary<string, short>();
                int l1 = rd.ReadInt();
                for (int i = 0; i < l1; i++)
                {
                    this.mapLevel.Add(rd.ReadString(),rd.ReadShort());
                }
            }

            /// <summary>
            /// Pairs are written in dictionary enumeration order. The reader rebuilds a dictionary,
            /// so that order does not affect lookups.
            /// </summary>
            public byte[] write()
            {
                Root.WriteData wd = new Root.WriteData();
                wd.aString(this.file);
                wd.aInt(mapLevel.Count);
                foreach (var kv in mapLevel)
                {
                    wd.aString(kv.Key);
                    wd.aShort(kv.Value);
                }
                return wd.getByts();
            }

            /// <summary>
            /// A null file returns null. An empty file is not caught and yields the folder path
            /// itself.
            /// </summary>
            public BitmapImage getImage()
            {
                if (this.file != null)
                    return Root.RF.CacheGet(Root.RV.WorkPath + "/arpgScene/" + this.file);
                else return null;
            }

            public System.Drawing.Bitmap getBitmap()
            {
                if (this.file != null)
                    return Root.RF.CacheGetBitmap(Root.RV.WorkPath + "/arpgScene/" + this.file);
                else return null;
            }
        }

        /// <summary>
        /// type 0-base -1-decorate -2-other
        /// </summary>
        [System.Serializable]
        public class SceneBlock
        {
            /// <summary>
            /// Interpreted through type: a block id for type 0 and above, a decoration id for -1.
            /// </summary>
            public short id;
            public short type;
            /// <summary>
            /// Stored zero-based. The Level property shows it one-based.
            /// </summary>
            public short level;

            /// <summary>
            /// Type -1 loads the decoration's image, and -2 loads a fixed application image. Any
            /// other value, including negatives below -2, is treated as a block id.
            /// </summary>
            public BitmapImage Image
            {
                get
                {
                    if (type == -1)
                    {
                        return Root.RV.NowRes.FindResDecorate(id).getBitmapImage();
                    }
                    else if (type == -2)
                    {
                        return Root.RF.loadBitmapFormApp("Data/garnelix/image/function.png");
                    }
                    else
                    {
                        return Root.RV.NowRes.FindResBlock(id).getBitmapImage();
                    }
                }
            }

            /// <summary>
            /// For type 0 and above the type indexes GAME_BLOCK_TYPE_ARPG, so a type past the
            /// array's end throws.
            /// </summary>
            public string Format
            {
                get
                {
                    if (type >= 0)
                        return Root.RI.GAME_BLOCK_TYPE_ARPG[type];
                    else return "";
                }
            }

            /// <summary>
            /// Displays level + 1, so a stored level of 2 shows "3". Negative types show an empty
            /// string.
            /// </summary>
            public string Level
            {
                get
                {
                    if (type >= 0)
                        return this.level+1+"" ?? "";
                    else return "";
                }
            }

            /// <summary>
            /// Type -2 uses relative units, so the unit Viewbox spans the whole image. Every other
            /// type uses absolute pixel rectangles from its resource.
            /// </summary>
            public System.Windows.Media.BrushMappingMode Units
            {
                get
                {
                    if (type == -2)
                    {
                        return System.Windows.Media.BrushMappingMode.RelativeToBoundingBox;
                    }
                    else if (type == -1)
                    {
                        return System.Windows.Media.BrushMappingMode.Absolute;
                    }
                    else
                    {
                        return System.Windows.Media.BrushMappingMode.Absolute;
                    }
                }
            }

            /// <summary>
            /// Picks the source region: for -2 the whole image, for -1 the decoration's first
            /// frame, and for others the DBlock.AutoRectU entry chosen by the block's drawType.
            /// </summary>
            public System.Windows.Rect Viewbox
            {
                get
                {
                    if (this.type == -2)
                    {
                        return new System.Windows.Rect(0, 0, 1, 1);
                    }
                    else if (this.type == -1)
                    {
                        GarneLix.Data.DResDecorate dec = GarneLix.Root.RV.NowRes.FindResDecorate(id);
                        return dec.anim[0].getRect();
                    }
                    else
                    {
                        GarneLix.Data.DResBaseBlock bk = GarneLix.Root.RV.NowRes.FindResBlock(id);
                        return GarneLix.Data.DBlock.AutoRectU[bk.drawType];
                    }
                }
            }

            /// <summary>
            /// Types -1 and above are shown. -2 and anything lower are collapsed.
            /// </summary>
            public System.Windows.Visibility Visible
            {
                get {
                    if (this.type >= -1)
                    {
                        return System.Windows.Visibility.Visible;
                    }
                    else return System.Windows.Visibility.Collapsed;
                }
            }

            public SceneBlock(short id, short type)
            {
                this.id = id;
                this.type = type;
                this.level = 0;
            }

            /// <summary>
            /// Reads exactly three shorts, matching write.
            /// </summary>
            public SceneBlock(Root.ReadData rd)
            {
                id = rd.ReadShort();
                type = rd.ReadShort();
                level = rd.ReadShort();
            }

            public byte[] write()
            {
                Root.WriteData wd = new Root.WriteData();
                wd.aShort(id);
                wd.aShort(type);
                wd.aShort(level);
                return wd.getByts();
            }
        }
    }

    /// <summary>
    /// An action-mode scene: two backgrounds, placed blocks and a list of decoration ids.
    /// </summary>
    [System.Serializable]
    public class DResScene
    {
        public short id;
        public string name;
        public string msg;
        public SecenBack background1;
        public SecenBack background2;
        /// <summary>
        /// type 0-base -1-decorate -2-other
        /// </summary>
        public List<SceneBlock> blocks;
        /// <summary>
        /// Decoration ids. getDec, getDecImage and getDecBitmap index into this list by position.
        /// </summary>
        public List<short> decorates;

        public DResScene(short id)
        {
            this.id = id;
            name = Root.RF.T("场景") + id;
            msg = "";
            background1 = new SecenBack();
            background2 = new SecenBack();
            this.blocks = new List<SceneBlock>();
            decorates = new List<short>();
        }

        /// <summary>
        /// msg is not part of this stream, so a scene loaded here keeps msg null.
        /// </summary>
        public DResScene(Root.ReadData rd)
        {
            blocks = new List<SceneBlock>();
            decorates = new List<short>();
            this.id = rd.ReadShort();
            this.name = rd.ReadString();
            this.background1 = new SecenBack(rd);
            this.background2 = new SecenBack(rd);
            int l1 = rd.ReadInt();
            for (int i = 0; i < l1; i++)
            {
                SceneBlock sb = new SceneBlock(rd);
                blocks.Add(sb);
            }
            l1 = rd.ReadInt();
            for (int i = 0; i < l1; i++)
            {
                decorates.Add(rd.ReadShort());
            }
        }

        public override string ToString()
        {
            return id.ToString().PadLeft(5, '0') + " " + name;
        }

        /// <summary>
        /// Mirrors the reader: id, name, backgrounds, the count-prefixed blocks, then the
        /// count-prefixed decoration ids as shorts.
        /// </summary>
        public byte[] write()
        {
            Root.WriteData wd = new Root.WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aByte(background1.write());
            wd.aByte(background2.write());
            wd.aInt(blocks.Count);
            for (int i = 0; i < blocks.Count; i++)
            {
                wd.aByte(blocks[i].write());
            }
            wd.aInt(decorates.Count);
            for (int i = 0; i < decorates.Count; i++)
            {
                wd.aShort(decorates[i]);
            }
            return wd.getByts();
        }

        public override bool Equals(object obj)
        {
            try
            {
                DResScene sc = obj as DResScene;
                return sc.id == this.id;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Out-of-range positions return null. With 3 ids, index 3 or -1 gives null, and index 2
        /// looks up the third id.
        /// </summary>
        public DResDecorate getDec(int index)
        {
            if (index < decorates.Count && index >= 0)
            {
                return Root.RV.NowRes.FindResDecorate(decorates[index]);
            }
            else return null;
        }

        /// <summary>
        /// The same bounds check applies, then the decoration found is asked for its image.
        /// </summary>
        public BitmapImage getDecImage(int index)
        {
            if (index < decorates.Count && index >= 0)
            {
                return Root.RV.NowRes.FindResDecorate(decorates[index]).getBitmapImage();
            }
            else return null;
        }

        public System.Drawing.Bitmap getDecBitmap(int index)
        {
            if (index < decorates.Count && index >= 0)
            {
                return Root.RV.NowRes.FindResDecorate(decorates[index]).getBitmap();
            }
            else return null;
        }

        /// <summary>
        /// A scene background: an image file and a type code. An empty file means a plain-colour
        /// background.
        /// </summary>
        [System.Serializable]
        public class SecenBack
        {
            public string file;
            public short type;

            public SecenBack()
            {
                this.file = "";
                this.type = 0;
            }

            public SecenBack(Root.ReadData rd)
            {
                this.file = rd.ReadString();
                this.type = rd.ReadShort();
            }

            public byte[] write()
            {
                Root.WriteData wd = new Root.WriteData();
                wd.aString(this.file);
                wd.aShort(this.type);
                return wd.getByts();

            }

            /// <summary>
            /// An empty file shows the translated label for a plain background. Otherwise the file
            /// name is shown as it is.
            /// </summary>
            public override string ToString()
            {
                if (file == "")
                {
                    return Root.RF.T("纯色背景");
                }
                else
                {
                    return file;
                }
            }

            /// <summary>
            /// Background images live under WorkPath + "/bg/".
            /// </summary>
            public BitmapImage getBitmapImage()
            {
                return Root.RF.CacheGet(Root.RV.WorkPath + "/bg/" + this.file);
            }
        }

        /// <summary>
        /// type 0-base -1-decorate -2-other
        /// </summary>
        [System.Serializable]
        public class SceneBlock
        {
            /// <summary>
            /// Same type codes as the ARPG block, but there is no level. Only id and type are
            /// stored.
            /// </summary>
            public short id;
            public short type;

            public BitmapImage Image
            {
                get
                {
                    if (type == -1)
                    {
                        return Root.RV.NowRes.FindResDecorate(id).getBitmapImage();
                    }
                    else if(type == -2)
                    {
                        return Root.RF.loadBitmapFormApp("Data/garnelix/image/function.png");
                    }
                    else
                    {
                        return Root.RV.NowRes.FindResBlock(id).getBitmapImage();
                    }
                }
            }

            /// <summary>
            /// Uses GAME_BLOCK_TYPE_ACT for type 0 and above. Type -1 shows the decoration's name,
            /// and -2 and lower show an empty string.
            /// </summary>
            public string Format
            {
                get
                {
                    if(type >= 0)
                        return Root.RI.GAME_BLOCK_TYPE_ACT[type];
                    else if(type == -1)
                    {
                        return Root.RV.NowRes.FindResDecorate(id).name;
                    }
                    else return "";
                }
            }

            public System.Windows.Media.BrushMappingMode Units
            {
                get
                {
                    if (type == -2)
                    {
                        return System.Windows.Media.BrushMappingMode.RelativeToBoundingBox;
                    }
                    else if (type == -1)
                    {
                        return System.Windows.Media.BrushMappingMode.Absolute;
                    }
                    else
                    {
                        return System.Windows.Media.BrushMappingMode.Absolute;
                    }
                }
            }

            public System.Windows.Rect Viewbox
            {
                get
                {
                    if (this.type == -2)
                    {
                        return new System.Windows.Rect(0, 0, 1, 1);
                    }
                    else if (this.type == -1)
                    {
                        GarneLix.Data.DResDecorate dec = GarneLix.Root.RV.NowRes.FindResDecorate(id);
                        return dec.anim[0].getRect();
                    }
                    else
                    {
                        GarneLix.Data.DResBaseBlock bk = GarneLix.Root.RV.NowRes.FindResBlock(id);
                        return GarneLix.Data.DBlock.AutoRectU[bk.drawType];
                    }
                }
            }

            public System.Windows.Visibility Visible
            {
                get {
                    if (this.type >= -1)
                    {
                        return System.Windows.Visibility.Visible;
                    }
                    else return System.Windows.Visibility.Collapsed;
                }
            }

            public SceneBlock(short id, short type)
            {
                this.id = id;
                this.type = type;
            }

            /// <summary>
            /// Reads two shorts, id then type, in the order write emits them.
            /// </summary>
            public SceneBlock(Root.ReadData rd)
            {
                id = rd.ReadShort();
                type = rd.ReadShort();
            }

            public byte[] write()
            {
                Root.WriteData wd = new Root.WriteData();
                wd.aShort(id);
                wd.aShort(type);
                return wd.getByts();
            }
        }
    }
}
