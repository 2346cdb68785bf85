/*
 * Reads a mod's resource settings: a count and that many output file strings, then the resource
 * file string and two bools. A count of zero leaves outFile empty but still reads the remaining
 * fields.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using belroLor;

namespace belroLor.mod
{
	public class DModRes
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModRes()
		{
			this.outFile = new List<string>();
			this.resFile = "";
			this.isSelfDir = false;
			this.isAutoInput = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModRes(IRWFile rd)
		{
			this.outFile = new List<string>();
			this.resFile = "";
			this.isSelfDir = false;
			this.isAutoInput = false;
			int num = rd.ReadInt();
			for (int i = 0; i < num; i++)
			{
				this.outFile.Add(rd.ReadString());
			}
			this.resFile = rd.ReadString();
			this.isSelfDir = rd.ReadBool();
			this.isAutoInput = rd.ReadBool();
		}

		public List<string> outFile;

		public string resFile;

		public bool isSelfDir;

		public bool isAutoInput;
	}
}
