/*
 * Builds one element's set of DShow animations from a row of text fields. Field 0 is the id, field
 * 1 a file-name template and field 2 the z value; when is2 is set, fields 3 and 4 give a second
 * template and z. Each template yields one DShow per key.
 */
using System.Collections.Generic;
using System.IO;

namespace GarneLix.Data
{
    public class DShowElement
    {
        private string[] key;
        public int id;
        public DShow[] data;
        public DShow[] s2;
        public int z;
        public int z2;
        public DShowElement(List<string> list, string basePath,bool is2=false)
        {
            key = new string[] { "sv", "sd", "sad", "sa", "sda", "sl", "sr", "sw", "swa", "swd", "sj" };
            id = int.Parse(list[0]);
            data = new DShow[key.Length];
            for(int i=0;i< data.Length; i++)
            {
                data[i] = new DShow();
                // Each key replaces every "__" in the template, so template "run__" with key "sd"
                // and id 5 gives basePath + "5\runsd.ifa". A missing file leaves an empty DShow in
                // that slot.
                string path = list[1].Replace("__", key[i]);
                string path2 = basePath + id + "\\" + path + ".ifa";
                if (File.Exists(path2))
                {
                    data[i].read(path2,basePath+id+"\\");
                }
            }
            z = int.Parse(list[2]);
            if (is2)
            {
                s2 = new DShow[key.Length];
                for (int i = 0; i < s2.Length; i++)
                {
                    s2[i] = new DShow();
                    string path = list[3].Replace("__", key[i]);
                    string path2 = basePath + id + "\\" + path + ".ifa";
                    if (File.Exists(path2))
                    {
                        s2[i].read(path2, basePath + id + "\\");
                    }
                }
                z2 = int.Parse(list[4]);
            }
        }
    }
}
