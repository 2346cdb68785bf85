/*
 * Manages the list of installed mods: addMod unpacks the files a mod package carries onto disk and
 * records the mod, and save and load persist the whole list under the mark "mods01". While adding,
 * each file named by the project's fromDll entries or res.outFile list is looked up in the
 * package's file table. Its bytes are copied out of the package block only after isInside confirms
 * the resolved target stays under the work directory or the program's base directory. Each Mod
 * entry serializes its project, script, install path, key and a length-prefixed UI block.
 */
using GarneLix.mod;
using GarneLix.Root;
using GarneLix.Data;
using GarneLix.SelfUI.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GarneLix.Data
{
    /// <summary>
    /// 模组列表
    /// </summary>
    public class DMods
    {
        /// <summary>
        /// 模组节点列表
        /// </summary>
        public List<Mod> mods;

        /// <summary>
        /// 创建空的模组列表
        /// </summary>
        public DMods()
        {
            mods = new List<Mod>();
        }

        /// <summary>
        /// 获取指定主键的模组节点，没有则返回 null
        /// </summary>
        public Mod findMod(string key)
        {
            // Linear search; the first mod with an equal key is returned, so a later mod with the
            // same key is never found here.
            for (int i = 0; i < mods.Count; i++)
            {
                if (mods[i].key == key)
                {
                    return mods[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 增加一个模组节点
        /// </summary>
        /// <param name="o"> 模组输出数据 </param>
        /// <param name="path"> 在文件内的绝对地址 </param>
        public void addMod(DModOut o, string path)
        {
            var bp = System.AppDomain.CurrentDomain.BaseDirectory;
            Mod m = new Mod(o.project, o.script, o.uis);

            // Entries whose file name is not in the package's file table are skipped without any
            // error.
            for (int i = 0; i < o.project.fromDll.Count; i++)
            {
                var file = o.project.fromDll[i].getFile();
                var res = o.files.find(file);
                if (res != null)
                {
                    if (o.project.fromDll[i].IsCheck)//放到工程目录下
                    {
                        // A target that resolves outside its base directory, for example a name
                        // containing ..\ segments, is not written and no error is raised.
                        if (isInside(RV.WorkPath, RV.WorkPath + res.name))
                            writeFile(o, res, RV.WorkPath + res.name);
                    }
                    else//放到程序目录下
                    {
                        if (isInside(bp, bp + "/" + res.name))
                            writeFile(o, res, bp + "/" + res.name);
                    }
                }
            }
            for (int i = 0; i < o.project.res.outFile.Count; i++)
            {
                var file = o.project.res.outFile[i];
                var res = o.files.find(file);
                if (res != null && isInside(RV.WorkPath, RV.WorkPath + "/" + res.name))
                {
                    writeFile(o, res, RV.WorkPath + "/" + res.name);
                }
            }

            // The mod is recorded even when some of its files were skipped; its key comes from the
            // project.
            m.path = path;
            m.key = o.project.key;
            mods.Add(m);
        }

        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        private static bool isInside(string baseDir, string path)
        {
            // An empty or null base falls back to the current directory; the trailing separator is
            // appended so that a base of C:\game does not accept C:\game2\x.
            var root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(path);
            // GetFullPath collapses .. first, so C:\game\..\x.dll becomes C:\x.dll and fails the
            // prefix test; the comparison ignores case.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 使用输出节点写出文件
        /// </summary>
        /// <param name="o"> 模组输出数据 </param>
        /// <param name="file"> 文件节点 </param>
        /// <param name="path"> 想写出的位置 </param>
        private void writeFile(DModOut o, DFileList.DFile file,string path)
        {
            // Creates the parent folder from everything up to and including the last backslash;
            // with no backslash, LastIndexOf gives -1 and an empty string is passed.
            RP.DirCreat(path.Substring(0, path.LastIndexOf(@"\") + 1));
            // A fresh reader over the whole package block is positioned at the entry's offset and
            // exactly length bytes are copied.
            ReadData rd = new ReadData(o.pack);
            rd.pos = file.point;
            var byts = rd.ReadByte(file.length);
            WriteData.writeFile(byts, path);
        }

        /// <summary>
        /// 保存模组列表
        /// </summary>
        /// <param name="path"> 模组列表的位置 </param>
        public void save(string path)
        {
            var w = new WriteData();
            w.aMString("mods01");
            w.aInt(mods.Count);
            for (int i = 0; i < mods.Count; i++)
            {
                w.aByte(mods[i].write());
            }
            WriteData.writeFile(w.getByts(), path);
        }

        /// <summary>
        /// 加载模组列表数据
        /// </summary>
        /// <param name="path"> 模组列表数据位置 </param>
        public void load(string path)
        {
            ReadData rd = new ReadData(path);
            // Entries are appended to whatever mods already holds; on a different mark nothing is
            // added.
            if (rd.ReadMs(6) == "mods01")
            {
                int size = rd.ReadInt();
                for (int i = 0; i < size; i++)
                {
                    mods.Add(new Mod(rd));
                }
            }
        }

        /// <summary>
        /// 模组节点
        /// </summary>
        public class Mod
        {
            /// <summary>
            /// 工程
            /// </summary>
            public DModProject project;

            /// <summary>
            /// 脚本
            /// </summary>
            public DScript script;
            
            /// <summary>
            /// 界面
            /// </summary>
            public DUI uis;

            /// <summary>
            /// 放置的位置
            /// </summary>
            public string path;

            /// <summary>
            /// 主键
            /// </summary>
            public string key;

            public Mod(DModProject p,DScript s,DUI ui)
            {
                project = p;
                script = s;
                uis = ui;
            }

            public Mod(ReadData rd)
            {
                project = new DModProject();
                project.load(rd);
                script = new DScript(rd);
                path = rd.ReadString();
                key = rd.ReadString();
                // Projects whose codeNow is below 101 carry no UI block, so an empty DUI is built
                // instead of reading one.
                if (project.codeNow >= 101)
                {
                    // The length prefix that write puts in front of the UI block is consumed here
                    // so the reader sits at the start of the UI data.
                    var length2 = rd.ReadInt();
                    uis = new DUI(rd);
                }
                else
                {
                    uis = new DUI("");
                }
            }

            public byte[] write()
            {
                var w = new WriteData();
                w.aByte(project.write());
                w.aByte(script.write());
                w.aString(path);
                w.aString(key);
                var b = uis.write();
                w.aInt(b.Length);
                w.aByte(b);
                return w.getByts();
            }
        }
    }
}
