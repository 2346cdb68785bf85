/*
 * Reads a count, that many DModDllItem entries and then the initJs string, which SMain compiles
 * and runs for each mod after the script start call.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using belroLor;

namespace belroLor.mod
{
	public class DModJs
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModJs()
		{
			this.js = new List<DModDllItem>();
			this.initJs = "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModJs(IRWFile rd)
		{
			this.js = new List<DModDllItem>();
			this.initJs = "";
			int num = rd.ReadInt();
			for (int i = 0; i < num; i++)
			{
				this.js.Add(new DModDllItem(rd));
			}
			this.initJs = rd.ReadString();
		}

		public List<DModDllItem> js;

		public string initJs;
	}
}
