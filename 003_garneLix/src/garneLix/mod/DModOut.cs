/*
 * Builds or loads a packaged module. The stream holds the project section, the selected scripts,
 * UI data, a file table and one blob of concatenated file contents. write copies each referenced
 * file into tl, recording its offset (pos) and length in files. It then emits the table and blob
 * after the other sections and returns null, or returns the first path that does not exist. The
 * path constructor reads the sections back in the same order and keeps the remaining bytes as
 * pack.
 */
using System.Collections.Generic;
using System.IO;
using GarneLix.Root;

namespace GarneLix.mod
{
    public class DModOut
    {
        public DModProject project;
        public GarneLix.Data.DFileList files;
        public GarneLix.SelfUI.Data.DUI uis;
        public GarneLix.Data.DScript script;
        public byte[] pack;

        /// <summary>
        /// Running offset into the blob for the next file; it starts at 0 and is advanced only by
        /// writeFile.
        /// </summary>
        private int pos;
        private List<byte> tl;

        public DModOut(DModProject mp)
        {
            project = new DModProject();
            files = new GarneLix.Data.DFileList();
            project = mp;
            script = new GarneLix.Data.DScript();
            uis = new GarneLix.SelfUI.Data.DUI("");
        }

        public DModOut(string path)
        {
            project = new DModProject();
            files = new GarneLix.Data.DFileList();
            ReadData rd = new ReadData(path);
            project = new DModProject();
            project.load(rd);

            script = new GarneLix.Data.DScript(rd);
            // The UI section exists only for version 101 and later; older files get an empty DUI.
            if (!(project.codeNow < 101))
                uis = new GarneLix.SelfUI.Data.DUI(rd);
            else
                uis = new GarneLix.SelfUI.Data.DUI("");

            files = new GarneLix.Data.DFileList(rd);

            pack = rd.ReadByteToEnd();
        }

        public string write(string path)
        {
            tl = new List<byte>();

            WriteData wd = new WriteData();
            wd.aByte(project.write(), -1);

            for (int i = 0; i < project.js.js.Count; i++)
            {
                // Each js entry's index selects a script from RV.NowScript.list, so scripts are
                // packed in the js list order.
                script.list.Add(RV.NowScript.list[project.js.js[i].index]);
            }

            wd.aByte(script.write(), -1);

            // UI data is rebuilt from project.uis on every write instead of reusing what was
            // loaded.
            uis = new GarneLix.SelfUI.Data.DUI("");
            project.uis.addUI(uis);
            wd.aByte(uis.write(), -1);

            for (int i = 0; i < project.fromDll.Count; i++)
            {
                string fname = project.fromDll[i].getFile();
                // The stored name keeps the leading slash, e.g. "a/b/x.dll" becomes "/x.dll".
                if (!writeFile(fname, fname.Substring(fname.LastIndexOf("/"))))
                {
                    return fname;
                }
            }

            for (int i = 0; i < project.res.outFile.Count; i++)
            {
                string fname = project.res.outFile[i];
                // Stored relative to the work path, e.g. RV.WorkPath + "/img/a.png" becomes
                // "img/a.png".
                if (!writeFile(fname, fname.Replace(RV.WorkPath + "/", "")))
                {
                    return fname;
                }
            }

            // An empty resFile means no resource is selected.
            if (project.res.resFile != "")
            {
                string fname = project.res.resFile;
                if (!writeFile(fname, fname.Substring(fname.LastIndexOf("/"))))
                {
                    return fname;
                }
            }

            // The table is written only after every writeFile call, so it lists all entries; a
            // missing file returns before anything reaches path.
            wd.aByte(files.writeFileList(), -1);

            pack = tl.ToArray();

            wd.aByte(pack, -1);

            WriteData.writeFile(wd.getByts(), path);
            return null;
        }

        private bool writeFile(string path, string savePath)
        {
            if (File.Exists(path))
            {
                ReadData r = new ReadData(path);

                GarneLix.Data.DFileList.DFile it = new GarneLix.Data.DFileList.DFile();
                it.path = path;
                it.name = savePath;

                // Offset of this file inside the blob, e.g. a first file of 100 bytes gets 0 and
                // the next one gets 100.
                it.point = pos;
                it.length = (int)r.getLength();

                tl.AddRange(r.getData());

                pos += it.length;
                files.list.Add(it);

                return true;
            }
            else
                return false;
        }
    }
}
