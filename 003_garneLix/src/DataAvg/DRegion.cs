/*
 * DColor keeps an RGBA color as four shorts, converts it to and from a WPF Color and writes or
 * reads it as four shorts through WriteData and ReadData. DRegion is a tree node: parent points
 * up, regions holds the children, and type, code, args and events describe the node. Its computed
 * properties supply text, indent margins and guide-line geometry for a WPF list, and setting Image
 * raises PropertyChanged. write and the ReadData constructor store and restore a whole subtree in
 * matching field order. The static methods flatten a list of regions into DEvent lists, either one
 * level deep or recursively.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;

namespace GarneLix.DataAvg
{
	[System.Serializable]
	public class DColor
	{
		/// <summary>
		/// Channels are shorts but ToColor narrows each one to a byte, so values are meant to lie
		/// in 0–255.
		/// </summary>
		public short R;
		public short G;
		public short B;
		public short A;
        public DColor()
        {
            R = 0;
            G = 0;
            B = 0;
            A = 255;
        }
		/// <summary>
		/// Reads comma-separated numbers with no parentheses, such as "255,128,0", which gives
		/// alpha 255.
		/// </summary>
		public DColor(string c)
		{
			string[] itemList = c.Split(',');
			if (itemList.Length == 3)
			{
				R = short.Parse(itemList[0]);
				G = short.Parse(itemList[1]);
				B = short.Parse(itemList[2]);
				A = 255;
			}
			else if (itemList.Length == 4)
			{
			}
		}
		public DColor(short r, short g, short b)
		{
			R = r;
			G = g;
			B = b;
			A = 255;
		}
		public DColor(short r, short g, short b, short a)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}
        public Color ToColor()
        {
            // Color.FromArgb takes alpha first, so the order here differs from the field order.
            return Color.FromArgb((byte)A,(byte)R,(byte)G,(byte)B);
        }
		/// <summary>
		/// Drops alpha and adds parentheses, so (255,0,0,128) gives "(255,0,0)". That text is not
		/// the comma-only form the string constructor reads.
		/// </summary>
		public string TColor()
		{
			return "(" + R.ToString() + "," + G.ToString() + "," + B.ToString() + ")";
		}
        public void SetColor(Color color)
        {
            R = color.R;
            G = color.G;
            B = color.B;
            A = color.A;
        }
        /// <summary>
        /// Reads R, G, B, A in the same order that write emits them, so the two must change
        /// together.
        /// </summary>
        public DColor(GarneLix.Root.ReadData rd)
        {
            R = rd.ReadShort();
            G = rd.ReadShort();
            B = rd.ReadShort();
            A = rd.ReadShort();
        }
        public byte[] write()
        {
            GarneLix.Root.WriteData wd = new GarneLix.Root.WriteData();
            wd.aShort(R);
            wd.aShort(G);
            wd.aShort(B);
            wd.aShort(A);
            return wd.getByts();
        }
	}

	[System.Serializable]
    public class DRegion:INotifyPropertyChanged
	{
        /// <summary>
        /// Selects the text rules in Title and Msg. -77 marks a create-event row, 0–5 are ordinary
        /// kinds, and 1000 uses code to pick its text.
        /// </summary>
        public short type;
        public short code;
        public string[] args;
        public List<GarneLix.Data.DEvent> events;
        /// <summary>
        /// Null marks a node that cannot hold children. write stores this as -1 and the reader
        /// keeps it null.
        /// </summary>
        public List<DRegion> regions;
        /// <summary>
        /// Not serialized. The ReadData constructor sets it again on each child it reads, and a
        /// root read from bytes has no parent.
        /// </summary>
        public DRegion parent;
        public Dictionary<int,bool> animSet;
        public Dictionary<int,regionSet> picSet;
        public WriteableBitmap image;
        public System.Drawing.Bitmap bitmapBuff;

        public event PropertyChangedEventHandler PropertyChanged;
        public string Title
        {
            get{
                // Fixed labels go through RF.T. Type 0 instead shows args[0] of its first event
                // whose code is code_110_avgMove, or an empty string when there is none.
                if (type == -77)
                {
                    return "=>" + GarneLix.Root.RF.T("创建事件");
                }
                else if (type == 0)
                {
                    for (int i = 0; i < events.Count; i++)
                    {
                        if (events[i].code == DataEvent.code_110_avgMove)
                        {
                            return events[i].args[0];
                        }
                    }
                    return "";
                }
                else if (type == 1)
                {
                    return GarneLix.Root.RF.T("任意满足项");
                }
                else if (type == 2)
                {
                    return GarneLix.Root.RF.T("按钮");
                }
                else if (type == 3)
                {
                    return GarneLix.Root.RF.T("事件");
                }
                else if (type == 4)
                {
                    return GarneLix.Root.RF.T("属性判定");
                }
                else if (type == 5)
                {
                    return GarneLix.Root.RF.T("连续动作步骤");
                }
                else if (type == 1000)
                {
                    if (code == 2031)
                    {
                        return GarneLix.Root.RF.T("等待动画停止");
                    }
                    else if (code == 2032)
                    {
                        return GarneLix.Root.RF.T("等待声音停止");
                    }
                    else
                    {
                        // Needs at least one arg. A region made by the default constructor has an
                        // empty args array.
                        return args[0];
                    }
                }
                else
                    return "";
            }
        }

        public string Msg
        {
            get
            {
                if (type == 0)
                {
                    for (int i = 0; i < events.Count; i++)
                    {
                        if (events[i].code == DataEvent.code_110_avgMove)
                        {
                            // Uses the second arg of the same move event that Title shows. Without
                            // one, the fixed fallback text is returned instead.
                            return events[i].args[1];
                        }
                    }
                    return GarneLix.Root.RF.T("如果:");
                }
                else if (type == 1)
                {
                    return string.Join(",", args);
                }
                else if (type == 2)
                {
                    // Wraps this region's code and args in a temporary DEvent so TIf can turn them
                    // into display text. The args array is shared, not copied.
                    GarneLix.Data.DEvent evt = new GarneLix.Data.DEvent(null);
                    evt.code = code;
                    evt.args = args;
                    return GarneLix.Trigger.TIf.DEvent2DIf(evt).getShowText();
                }
                else if (type == 3)
                {
                    return GarneLix.Root.RF.T("事件组");
                }
                else if (type == 4)
                {
                    return args[0];
                }
                else if (type == 5)
                {
                    // Lists the first arg of each child. With children "a" and "b" the loop builds
                    // "a, b, " and the trim gives "a, b". Needs regions to be non-null.
                    string num = "";
                    for (int a = 0; a < regions.Count; a++)
                    {
                        num += regions[a].args[0] + ", ";
                    }
                    if (num.Length >= 2)
                        num = num.Substring(0, num.Length - 2);
                    return num;
                }
                else
                    return "";
            }
        }

        public System.Windows.Media.Geometry DeepData
        {
            get {
                int deep = Deep;
                // Guide lines are 56 units tall for types 0–999 and 28 for negative types or types
                // of 1000 and above.
                int ou = 56;
                if (type < 0 || type >= 1000)
                {
                    ou = 28;
                }
                Path path = new Path();
                string str = "";
                // Draws one vertical line per ancestor at x = 5 + 10·i, matching the 10-unit
                // indent of DeepMargin. Depth 2 with type 0 gives lines at x 5 and 15, each
                // running from 0 to 56.
                for (int i = 0; i < deep; i++)
                {
                    if (type == -77 && i == deep - 1)
                    {
                        // On a create-event row the deepest line becomes an L shape. At depth 1 it
                        // runs down from (5,0) to (5,20) and then right to (20,20).
                        str += "M " + (5 + i * 10).ToString() + "," + 0.ToString() + " L " + (5 + i * 10).ToString() + "," + (20 + i * 10).ToString() + " " + (5 + i * 10).ToString() + "," + (20 + i * 10).ToString() + " " + (20 + i * 10).ToString() + "," + (20 + i * 10).ToString() + "";
                    }
                    else
                    {
                        str += "M " + (5 + i * 10).ToString() + "," + 0.ToString() + " L " + (5 + i * 10).ToString() + "," + ou.ToString() + "";
                    }
                }
                // Parses the built string as WPF path markup into a Geometry.
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(Geometry));
                return (Geometry)converter.ConvertFrom(str);
            }
        }

        public int Deep
        {
            get{
                // Counts ancestors, so a root returns 0. The loop ends only if the parent chain
                // reaches null.
                int d = 0;
                DRegion node = this;
                while (true)
                {
                    if (node.parent == null)
                    {
                        break;
                    }
                    else
                    {
                        d++;
                        node = node.parent;
                    }
                }
                return d;
            }
        }

        public WriteableBitmap Image
        {
            get {
                return image;
            }
            set {
                // Raising PropertyChanged makes bound UI reload the bitmap. Writing the image
                // field directly skips that notice.
                image = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Image"));
                }
            }
        }

        public Thickness DeepMargin
        {
            get{
                int deep = Deep;
                // Indents 10 units per level plus a 2-unit base, so depth 3 gives a left margin of
                // 32.
                return new Thickness(deep * 10 + 2, 2, 2, 2);
            }
        }

        public Thickness DeepMargin2
        {
            get
            {
                int deep = Deep;
                // Adds a further 90 units to DeepMargin, so depth 3 gives 122.
                return new Thickness(deep * 10 + 2 + 90, 2, 2, 2);
            }
        }

        public DRegion(DRegion parent = null,bool autoAdd = false)
        {
            this.parent = parent;
            events = new List<GarneLix.Data.DEvent>();
            animSet = new Dictionary<int, bool>();
            picSet = new Dictionary<int, regionSet>();
            // New nodes start with no child list. Before a node can be a parent for addParent, its
            // regions must be set to a list.
            regions = null;
            type = 0;
            code = 0;
            args = new string[0];
            if (autoAdd)
            {
                addParent();
            }
        }

        /// <summary>
        /// An index of -1 appends. Any other index inserts at that position in the parent's
        /// children. Nothing happens when parent is null.
        /// </summary>
        public void addParent(int index = -1)
        {
            if (parent != null)
            {
                if (index == -1)
                {
                    parent.regions.Add(this);
                }
                else
                {
                    parent.regions.Insert(index,this);
                }
            }
        }

        //构造函数，从Byte中加载
        public DRegion(GarneLix.Root.ReadData rd)
        {
            events = new List<GarneLix.Data.DEvent>();
            animSet = new Dictionary<int, bool>();
            picSet = new Dictionary<int, regionSet>();
            // Field order is type, code, args, events, children, animSet and then picSet, the same
            // order write uses.
            type = rd.ReadShort();
            code = rd.ReadShort();
            int num = rd.ReadInt();
            args = new string[num];
            for (int i = 0; i < args.Length; i++)
            {
                args[i] = rd.ReadString();
            }
            num = rd.ReadInt();
            for (int i = 0; i < num; i++)
            {
                GarneLix.Data.DEvent de = new GarneLix.Data.DEvent(null);
                de.read(rd);
                events.Add(de);
            }
            // A negative count leaves regions null, which matches the -1 that write emits for a
            // node with no child list.
            num = rd.ReadInt();
            if (num >= 0)
            {
                regions = new List<DRegion>();
                for (int i = 0; i < num; i++)
                {
                    DRegion dr = new DRegion(rd);
                    dr.parent = this;
                    regions.Add(dr);
                }
            }
            num = rd.ReadInt();
            for (int i = 0; i < num; i++)
            {
                // Dictionary.Add throws if the stream holds the same key twice.
                animSet.Add(rd.ReadInt(), rd.ReadBool());
            }
            num = rd.ReadInt();
            for (int i = 0; i < num; i++)
            {
                picSet.Add(rd.ReadInt(), new regionSet(rd));
            }
        }
        public byte[] write()
        {
            GarneLix.Root.WriteData wd = new GarneLix.Root.WriteData();
            wd.aShort(type);
            wd.aShort(code);
            wd.aInt(args.Length);
            for (int i = 0; i < args.Length; i++)
            {
                wd.aString(args[i]);
            }
            wd.aInt(events.Count);
            for (int i = 0; i < events.Count; i++)
            {
                // Each event is stored through its own save(), and the reader restores it with
                // DEvent.read.
                wd.aByte(events[i].save());
            }
            if(regions == null)
            {
                wd.aInt(-1);
            }
            else
            {
                wd.aInt(regions.Count);
                for (int i = 0; i < regions.Count; i++)
                {
                    // Children are written recursively, so the whole subtree goes into one byte
                    // array.
                    wd.aByte(regions[i].write());
                }
            }
            wd.aInt(animSet.Count);
            foreach(KeyValuePair<int,bool> b in animSet)
            {
                wd.aInt(b.Key);
                wd.aBool(b.Value);
            }
            wd.aInt(picSet.Count);
            foreach (KeyValuePair<int, regionSet> b in picSet)
            {
                wd.aInt(b.Key);
                wd.aByte(b.Value.write());
            }
            return wd.getByts();
        }

        /// <summary>
        /// Goes down only one level. A region with events adds those same event objects, and a
        /// region with only children adds one new DEvent with its code and args and an empty event
        /// list. A region with neither adds nothing.
        /// </summary>
        public static List<GarneLix.Data.DEvent> regionsToEventsSp(List<DRegion> regions)
        {
            List<GarneLix.Data.DEvent> events = new List<GarneLix.Data.DEvent>();
            for (int i = 0; i < regions.Count; i++)
            {
                DRegion re = regions[i];
                if (re.events.Count > 0)
                {
                    events.AddRange(re.events);
                }
                else if (re.regions != null && re.regions.Count > 0)
                {
                    GarneLix.Data.DEvent evt = new GarneLix.Data.DEvent(null);
                    evt.code = re.code;
                    evt.args = re.args;
                    evt.events = new List<GarneLix.Data.DEvent>();
                    events.Add(evt);
                }
            }
            return events;
        }

        /// <summary>
        /// Each top-level region is expanded by regionOne with no parent event, and the results are
        /// joined in order.
        /// </summary>
        public static List<GarneLix.Data.DEvent> regionsToEvents(List<DRegion> regions,bool isSelectOne)
        {
            List<GarneLix.Data.DEvent> events = new List<GarneLix.Data.DEvent>();
            for (int i = 0; i < regions.Count; i++)
            {
                List<GarneLix.Data.DEvent> oneEvents = regionOne(regions[i],null, isSelectOne);
                events.AddRange(oneEvents);
            }
            return events;
        }

        /// <summary>
        /// A region with events returns those events and sets their parent to evt, which changes
        /// the shared objects. A region with children becomes one new DEvent that holds its
        /// children's results.
        /// </summary>
        static List<GarneLix.Data.DEvent> regionOne(DRegion region,GarneLix.Data.DEvent evt,bool isSelectOne)
        {
            List<GarneLix.Data.DEvent> events = new List<GarneLix.Data.DEvent>();
            if (region.events.Count > 0)
            {
                events.AddRange(region.events);
                for (int i = 0; i < events.Count; i++)
                {
                    events[i].parent = evt;
                }
            }
            else if (region.regions != null && region.regions.Count > 0)
            {
                GarneLix.Data.DEvent nowEvent = new GarneLix.Data.DEvent(evt);
                nowEvent.code = region.code;
                nowEvent.args = region.args;
                nowEvent.events = new List<GarneLix.Data.DEvent>();
                for (int i = 0; i < region.regions.Count; i++)
                {
                    if (isSelectOne)
                    {
                        // In select-one mode, a child at index 1 or later with code 2031, 2032,
                        // 1031 or 1051 stops the loop, but such a child at index 0 is kept. Child
                        // codes [2031, 5, 2032] keep the first two.
                        if(region.regions[i].code == 2031||
                        region.regions[i].code == 2032||
                        region.regions[i].code == 1031||
                        region.regions[i].code == 1051)
                        {
                            if (i > 0)
                            {
                                break;
                            }
                        }

                        nowEvent.events.AddRange(regionOne(region.regions[i], nowEvent, isSelectOne));
                    }
                    else
                    {
                        nowEvent.events.AddRange(regionOne(region.regions[i], nowEvent, isSelectOne));
                    }
                }
                events.Add(nowEvent);
            }
            return events;
        }

        [System.Serializable]
        public class regionSet
        {
            /// <summary>
            /// Both flags are written and read in the same order, isLock then relation.
            /// </summary>
            public bool isLock;//锁定
            public bool relation;//解锁判定
            public regionSet()
            {
                isLock = false;
                relation = false;
            }
            public regionSet(GarneLix.Root.ReadData rd)
            {
                isLock = rd.ReadBool();
                relation = rd.ReadBool();
            }
            public byte[] write()
            {
                GarneLix.Root.WriteData wd = new GarneLix.Root.WriteData();
                wd.aBool(isLock);
                wd.aBool(relation);
                return wd.getByts();
            }
        }
	}
}
