/*
 * Reads a list of named script texts, either from a file path or from a reader already positioned
 * inside a larger stream, as DMods.Mod does. Both forms read an int count followed by that many
 * name/script string pairs.
 */
using System.Collections.Generic;

namespace belroLor
{
    public class DScript
    {
        public List<DScriptItem> list;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DScript()
        {
            this.list = new List<DScriptItem>();
        }

        ///
        /// 初始化并读取文件
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DScript(string file)
        {
            IRWFile rd = new IRWFile(file);
            this.list = new List<DScriptItem>();
            // A count of zero or less leaves the list empty.
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                list.Add(new DScriptItem(rd));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DScript(IRWFile rd)
        {
            this.list = new List<DScriptItem>();
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                list.Add(new DScriptItem(rd));
            }
        }

        /// <summary>
        /// 脚本记录
        /// </summary>
        public class DScriptItem
        {
            public string name;
            public string script;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public DScriptItem(IRWFile rd)
            {
                // Name is read before script; swapping them would mislabel every entry.
                name = rd.ReadString();
                script = rd.ReadString();
            }
        }
    }
}
