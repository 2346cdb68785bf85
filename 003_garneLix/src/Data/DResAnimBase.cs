/*
 * Defines the shared fields of an animation resource (id, name, message, file and an anchor point)
 * and DResAnimFrame, which adds a list of DAnimRect frames and a list of per-frame actions. Each
 * type has a ReadData constructor and a write method that use the same field order; nested objects
 * write into their own buffer, and the parent appends those bytes with aByte. DResAnimFrameAction
 * reads its actor-flash fields only when DRes.code is at least 11 but always writes them. The
 * ToString methods build display text from RF.T labels joined with RF separator helpers.
 */
using System;
using System.Collections.Generic;
using GarneLix.Root;

namespace GarneLix.Data
{
    [Serializable]
    public class DResAnimBase
    {
        public short id;
        public string name, msg, file;
        /// <summary>
        /// The base class never assigns this; both DResAnimFrame constructors do.
        /// </summary>
        public DResAnimPoint point;

        /// <summary>
        /// Compares by id only, so any two DResAnimBase instances with equal ids are equal. A null
        /// or non-matching argument ends in a caught null dereference and returns false.
        /// </summary>
        public override bool Equals(Object obj)
        {
            try
            {
                DResAnimBase a = obj as DResAnimBase;
                return a.id == this.id;
            }
            catch
            {
                return false;
            }
        }

        [Serializable]
        public class DResAnimPoint
        {
			/// <summary>
			/// Serialized as four shorts in the order type, x, y, dir.
			/// </summary>
			public short type, x, y, dir;

            /// <summary>
            /// Type 0 selects the direction-based branch of ToString.
            /// </summary>
            public DResAnimPoint()
            {
                type = 0;
                x = 0;
                y = 0;
                dir = 0;
            }

            public DResAnimPoint(ReadData rd)
            {
                type = rd.ReadShort();
                x = rd.ReadShort();
                y = rd.ReadShort();
                dir = rd.ReadShort();
            }

            public byte[] write()
            {
                WriteData wd = new WriteData();
                wd.aShort(type);
                wd.aShort(x);
                wd.aShort(y);
                wd.aShort(dir);
                return wd.getByts();
            }

            /// <summary>
            /// Type 0 shows a label and the dir-th entry of a six-item array, so dir outside 0 to 5
            /// throws IndexOutOfRangeException; any other type shows x and y. The expression 2 - 2
            /// is just 0.
            /// </summary>
            public override string ToString()
            {
                string str1 = "";
                string[] array1 = new String[]{RF.T("DResAnimPoint"), RF.T("DResAnimPoint-10v050a"), RF.T("DResAnimPoint-ot0rmbgg"), RF.T("DResAnimPoint-pur0a15t"), RF.T("DResAnimPoint-tfj6yj7e"), RF.T("DResAnimPoint-p0mfza1v")};
                if (type == (2 - 2)){
                    str1 = RF.T("DResAnimPoint-0uwxdd0l") + RF.CP() + (array1[dir]);
                }else{
                    str1 = RF.T("DResAnimPoint-in9v1cu2") + RF.CP() + (x.ToString()) + RF.BSQ() + (y.ToString());
                }
                return str1;
            }
        }
    }

    [Serializable]
    public class DResAnimFrame : DResAnimBase
    {
        /// <summary>
        /// Per-frame effects; each entry's index names the frame it belongs to.
        /// </summary>
        public List<DResAnimFrameAction> actionList;
        public List<DAnimRect> anims;

        public DResAnimFrame(short id)
        {
            this.id = id;
            name = RF.T("DResAnimFrame");
            name += id.ToString();
            msg = "";
            point = new DResAnimPoint();
            actionList = new List<DResAnimFrameAction>();
            anims = new List<DAnimRect>();
            file = "";
        }

        /// <summary>
        /// Reads id, name, msg, the four-short point, file, a count-prefixed frame list and a
        /// count-prefixed action list, in the same order write uses.
        /// </summary>
        public DResAnimFrame(ReadData rd)
        {
			anims = new List<DAnimRect>();
			actionList = new List<DResAnimFrameAction>();
            id = rd.ReadShort();
            name = rd.ReadString();
            msg = rd.ReadString();
            point = new DResAnimPoint(rd);
            file = rd.ReadString();
            int animCount = rd.ReadInt();
            for (int i = 0; i < animCount; i++)
            {
                anims.Add(new DAnimRect(rd));
            }
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                actionList.Add(new DResAnimFrameAction(rd));
            }
        }

        /// <summary>
        /// Nested point, frames and actions write into their own buffers, and their bytes are
        /// appended in place.
        /// </summary>
        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aString(msg);
            wd.aByte(point.write());
            wd.aString(file);
            wd.aInt(anims.Count);
            for (int i = 0; i < anims.Count; i++)
            {
                wd.aByte(anims[i].write());
            }
            wd.aInt(actionList.Count);
            for (int i = 0; i < actionList.Count; i++)
            {
                wd.aByte(actionList[i].write());
            }
            return wd.getByts();
        }

        [Serializable]
        public class DResAnimFrameAction
        {
            /// <summary>
            /// Frame number this action applies to; the parameterless constructor starts it at 1.
            /// </summary>
            public short index;
            public bool isAtk = false;
            /// <summary>
            /// Attack box fields, defaulting to a 100×100 box at 0,0.
            /// </summary>
            public short AtkX = 0, AtkY = 0, AtkWidth = 100, AtkHeight = 100;

            public bool isFlash = false;
            /// <summary>
            /// Both constructors replace this array with {0, 0, 0, 255}.
            /// </summary>
            public short[] color = new short[4];
            public short flashTime = 20;

            public bool isOpacity = false;
            public short opacity = 255;
            public short opacityTime = 20;

            public bool isZoom = false;
            public short zoomX = 100;
            public short zoomY = 100;
            public short zoomTime = 20;

            public bool isActorFlash = false;
            /// <summary>
            /// Left at its initial contents when the stream predates level 11.
            /// </summary>
            public short[] actorColor = new short[4];
            public short actorFlashTime = 20;

            public DResAnimFrameAction()
            {
                color = new short[] { 0, 0, 0, 255 };
                index = 1;
            }

            /// <summary>
            /// Field order must match write exactly; color is reset before its four components are
            /// read.
            /// </summary>
            public DResAnimFrameAction(ReadData rd)
            {
                color = new short[] { 0, 0, 0, 255 };
                index = rd.ReadShort();
                isAtk = rd.ReadBool();
                AtkX = rd.ReadShort();
                AtkY = rd.ReadShort();
                AtkWidth = rd.ReadShort();
                AtkHeight = rd.ReadShort();
                isFlash = rd.ReadBool();
                color[0] = rd.ReadShort();
                color[1] = rd.ReadShort();
                color[2] = rd.ReadShort();
                color[3] = rd.ReadShort();
                flashTime = rd.ReadShort();
                isOpacity = rd.ReadBool();
                opacity = rd.ReadShort();
                opacityTime = rd.ReadShort();
                isZoom = rd.ReadBool();
                zoomX = rd.ReadShort();
                zoomY = rd.ReadShort();
                zoomTime = rd.ReadShort();
                // Below level 11 the actor-flash fields keep their defaults: off, zeroed color and
                // time 20.
                if (DRes.code >= 11)
                {
                    isActorFlash = rd.ReadBool();
                    actorColor[0] = rd.ReadShort();
                    actorColor[1] = rd.ReadShort();
                    actorColor[2] = rd.ReadShort();
                    actorColor[3] = rd.ReadShort();
                    actorFlashTime = rd.ReadShort();
                }
            }

            /// <summary>
            /// Always appends the actor-flash block, so these bytes line up with the reader only
            /// when DRes.code is at least 11.
            /// </summary>
            public byte[] write()
            {
                WriteData wd = new WriteData();
                wd.aShort(index);
                wd.aBool(isAtk);
                wd.aShort(AtkX);
                wd.aShort(AtkY);
                wd.aShort(AtkWidth);
                wd.aShort(AtkHeight);
                wd.aBool(isFlash);
                wd.aShort(color[0]);
                wd.aShort(color[1]);
                wd.aShort(color[2]);
                wd.aShort(color[3]);
                wd.aShort(flashTime);
                wd.aBool(isOpacity);
                wd.aShort(opacity);
                wd.aShort(opacityTime);
                wd.aBool(isZoom);
                wd.aShort(zoomX);
                wd.aShort(zoomY);
                wd.aShort(zoomTime);
                wd.aBool(isActorFlash);
                wd.aShort(actorColor[0]);
                wd.aShort(actorColor[1]);
                wd.aShort(actorColor[2]);
                wd.aShort(actorColor[3]);
                wd.aShort(actorFlashTime);
                return wd.getByts();
            }

            /// <summary>
            /// Appends one segment for each enabled effect, in the fixed order attack, flash,
            /// opacity, zoom, actor flash. With none enabled, only the header holding index is
            /// returned.
            /// </summary>
            public override string ToString()
            {
                string str1 = "";
                if (isAtk)
                {
                    str1 += "DResAnimFrameAction-4jkc4j31" + AtkX.ToString() + RF.CP() + AtkY.ToString() + RF.CP() + AtkWidth.ToString() + RF.CP() + AtkHeight.ToString() + RF.BSQ();
                }
                if (isFlash)
                {
                    str1 += RF.T("DResAnimFrameAction-l8cs1s25") + RF.BST() + flashTime.ToString() + RF.CP() + color[0].ToString() + RF.BSQ() + color[1].ToString() + RF.BSQ() + color[2].ToString() + RF.BSQ() + color[3].ToString() + RF.KHY();
                }
                if (isOpacity)
                {
                    str1 += RF.T("DResAnimFrameAction-ofnuj800") + RF.BST() + opacityTime.ToString() + RF.CP() + opacity.ToString() + RF.KHY();
                }
                if (isZoom)
                {
                    str1 += RF.T("DResAnimFrameAction-zomma0g3") + RF.BST() + zoomX.ToString() + RF.CP() + zoomY.ToString() + RF.CP() + zoomTime.ToString();
                }
                if (isActorFlash)
                {
                    str1 += RF.T("DResAnimFrameAction-hkanxaja") + RF.BST() + actorFlashTime.ToString() + RF.CP() + actorColor[0].ToString() + RF.BSQ() + actorColor[1].ToString() + RF.BSQ() + actorColor[2].ToString() + RF.BSQ() + actorColor[3].ToString() + RF.BSQ();
                }
                return RF.T("DResAnimFrameAction-c7g1155x") + index.ToString() + RF.T("DResAnimFrameAction-vtslsk4k") + RF.NM() + str1;
            }
        }
    }
}
