/*
 * Describes a trigger entry: name, key, script text, a three-byte colour, text, window size and a
 * list of argument records. The IRWFile constructor reads the fields in a fixed order: three
 * strings, 3 bytes, a string, two ints, then a count followed by that many argument records. The
 * stream must therefore follow exactly this order.
 */
using System;
using System.Collections.Generic;
using System.Security;

namespace belroLor.mod
{
    public class DModTrigger
    {
        public string name;

        public string key;

        public string js;

        public byte[] color;

        public string text;

        public int winWidth;

        public int winHeight;

        public List<DModTriggerArgs> args;

        public DModTrigger()
        {
            name = "";
            key = "";
            js = "";
            this.color = new byte[3];
            this.text = "";
            this.winWidth = 100;
            this.winHeight = 200;
            args = new List<DModTriggerArgs>();
        }

        /// <summary>
        /// Defaults are set first, and the values read from the stream then replace them.
        /// </summary>
        public DModTrigger(IRWFile rd)
        {
            name = "";
            key = "";
            js = "";
            this.color = new byte[3];
            text = "";
            winWidth = 100;
            winHeight = 200;
            args = new List<DModTriggerArgs>();
            name = rd.ReadString();
            key = rd.ReadString();
            js = rd.ReadString();
            color = rd.ReadByte(3);

            text = rd.ReadString();
            winWidth = rd.ReadInt();
            winHeight = rd.ReadInt();
            // Count prefix for the argument records. Zero or a negative value leaves the list
            // empty.
            int size = rd.ReadInt();
            for (int i = 0; i < size; i++)
            {
                args.Add(new DModTriggerArgs(rd));
            }
        }

        [Serializable]
        public class DModTriggerArgs
        {
            public string name;

            public int type;

            public string lastName;

            public DModTriggerArgs()
            {
            }

            public DModTriggerArgs(IRWFile rd)
            {
                name = rd.ReadString();
                type = rd.ReadInt();
                lastName = rd.ReadString();
                // At format code 101 or above, each record carries an extra trailing string. It is
                // read to keep the stream position but is not stored.
                if(DModProject.code >= 101)
                {
                    rd.ReadString();
                }
            }
        }
    }
}
