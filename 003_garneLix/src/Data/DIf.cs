/*
 * Holds a compound condition: a list of DIfItem rows joined by one connective chosen by type, plus
 * a haveElse flag. The ReadData constructor and write() mirror each other: int type, bool
 * haveElse, int item count, then each item's own bytes. Changing the order on one side means
 * changing it on the other, or saved data no longer reads back. getShowText asks each item for its
 * own text and joins the results.
 */
using System.Collections.Generic;
using GarneLix.Root;
using btFy13pd5uf4WC4h18;

namespace GarneLix.Data
{
    [System.Serializable]
    public class DIf
    {
        public int type = 0;

        public bool haveElse = true;

        public System.Collections.Generic.List<DIfItem> items = new List<DIfItem>();

        public DIf()
        {
        }

        public DIf(ReadData rd)
        {
            type = rd.ReadInt();
            haveElse = rd.ReadBool();
            // The count is read before the items, so a count of 0 leaves items empty and
            // getShowText falls back to its placeholder.
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                items.Add(new DIfItem(rd));
            }
        }

        public byte[] write()
        {
            List<byte> bytes = new List<byte>();
            WriteData.writeInt(bytes, type, -1);
            WriteData.writeBool(bytes, haveElse, -1);
            WriteData.writeInt(bytes, items.Count, -1);
            for (int i = 0; i < items.Count; i++)
            {
                bytes.AddRange(items[i].write());
            }
            return bytes.ToArray();
        }

        public string getShowText()
        {
            string space = kgbOBx7BanbFa22Hp9.ol99ukmDA(108);
            string text = "";
            if (items.Count > 0)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    text += items[i].getShowText();
                    if (i != items.Count - 1)
                    {
                        // The joining word goes only between items, so three items give item,
                        // word, item, word, item. Type 0 picks one word and every other type picks
                        // the second.
                        text += space + RF.T(type == 0 ? kgbOBx7BanbFa22Hp9.ol99ukmDA(46872) : kgbOBx7BanbFa22Hp9.ol99ukmDA(46890)) + space;
                    }
                }
            }
            else
            {
                // An empty list still produces text, a single fixed placeholder, so callers never
                // get an empty string from a DIf.
                text += space + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(18866)) + space;
            }
            return text;
        }
    }
}
