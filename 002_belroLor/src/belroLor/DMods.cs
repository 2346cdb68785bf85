/*
 * Holds a list of mods read from a binary file and finds them by key. load checks a six-character
 * header against a StringTable entry, reads a count, and builds that many Mod records, each
 * reading its own fields from the shared reader in turn.
 */
using System.Collections.Generic;

namespace belroLor
{
    public class DMods
    {
        //mod管理器
        public List<Mod> mods;

        /// <summary>
        /// 查找MOD
        /// </summary>
        /// <param name="key">MOD KEY</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Mod findMod(string key)
        {
            // Linear scan in list order; when keys repeat, the earliest-added mod wins, and a
            // missing key returns null.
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
        /// 读取MOD管理器
        /// </summary>
        /// <param name="path"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void load(string path)
        {
            IRWFile rd = new IRWFile(path);
            // On a header mismatch nothing is added and nothing is raised, so mods stays as it
            // was.
            if (rd.ReadMs(6)== StringTable.Get(0))
            {
                int count = rd.ReadInt();
                for (int i = 0; i < count; i++)
                {
                    // Mods are appended, so calling load twice keeps earlier entries alongside the
                    // new ones.
                    mods.Add(new Mod(rd));
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DMods()
        {
            mods = new List<Mod>();
        }

        public class Mod
        {
            /// <summary>
            /// MOD工程
            /// </summary>
            public mod.DModProject project;
            /// <summary>
            /// MOD脚本列表
            /// </summary>
            public DScript script;
            /// <summary>
            /// MOD路径
            /// </summary>
            public string path;
            /// <summary>
            /// MOD KEY
            /// </summary>
            public string key;
            /// <summary>
            /// 初始化并读取MOD
            /// </summary>
            /// <param name="rd">File Read</param>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public Mod(IRWFile rd)
            {
                // Read order must match the file (project, scripts, path, key), since each read
                // advances the shared reader.
                project = new mod.DModProject();
                project.load(rd);
                script = new DScript(rd);
                path = rd.ReadString();
                key = rd.ReadString();
                if (project.codeNow >= 101)
                {
                    // Skips a block whose length is stored just before it, then moves four
                    // positions further.
                    rd.pos += rd.ReadInt();
                    rd.pos += 4;
                }
            }
        }
    }
}
