/*
 * Holds one selectable entry made of a file path, an index and a check flag. It reads and writes
 * itself as a string, an int and a bool, in that order. Setting the name, check state or check
 * text raises PropertyChanged for that property.
 */
using System;
using System.ComponentModel;

namespace GarneLix.mod
{
    [Serializable]
    public class DModDllItem : INotifyPropertyChanged
    {
        private string file;
        public int index; // 在所有功能中的索引
        private bool isCheck;
        private string checkText;

        public DModDllItem()
        {
        }

        public DModDllItem(GarneLix.Root.ReadData rd)
        {
            file = rd.ReadString();
            // DModOut.write uses this index to pick an entry from RV.NowScript.list, so the value
            // must stay within that list.
            index = rd.ReadInt();
            // Setting this through IsCheck rather than the field still invokes PropertyChanged,
            // but inside the constructor nothing can be subscribed yet.
            IsCheck = rd.ReadBool();
        }

        /// <summary>
        /// Field order matches the reading constructor; checkText is not stored and comes back null
        /// after a round trip.
        /// </summary>
        public byte[] write()
        {
            GarneLix.Root.WriteData wd = new GarneLix.Root.WriteData();
            wd.aString(file, -1);
            wd.aInt(index, -1);
            wd.aBool(isCheck, -1);

            return wd.getByts();
        }

        public string Name
        {
            get
            {
                // Shortens the file name by its byte count under Encoding.Default: over 19 bytes
                // keeps 18×scale chars plus "..", e.g. 12 chars of 2 bytes each gives 24 bytes,
                // scale 0.5, so 9 chars are kept.
                string names = file.Substring(file.LastIndexOf("/") + 1);
                int byteLength = System.Text.Encoding.Default.GetByteCount(names);
                int charLength = names.Length;
                float scale = charLength * 1.0f / byteLength * 1.0f;
                if (System.Text.Encoding.Default.GetByteCount(names) > 19)
                {
                    names = names.Substring(0, (int)(18.0f * scale)) + "..";
                }
                return names;
            }
            set
            {
                // The setter replaces the whole stored path, not just the shortened name that the
                // getter shows.
                file = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
            }
        }

        public string useName
        {
            // Same file name as Name but never shortened; with no "/" in the path, LastIndexOf
            // gives -1 and the whole string is returned.
            get { return file.Substring(file.LastIndexOf("/") + 1); }
        }

        public string getFile()
        {
            return file;
        }

        public bool IsCheck
        {
            get { return isCheck; }
            set
            {
                isCheck = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsCheck"));
            }
        }

        public string CheckText
        {
            get { return checkText; }
            set
            {
                checkText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CheckText"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
