/*
 * Reads one entry as a string, an int and a bool, in that order; the parameterless constructor
 * leaves all three at their defaults.
 */
using System.Runtime.CompilerServices;
using belroLor;

namespace belroLor.mod
{
	public class DModDllItem
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModDllItem()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModDllItem(IRWFile rd)
		{
			this.file = rd.ReadString();
			this.index = rd.ReadInt();
			this.isCheck = rd.ReadBool();
		}

		public string file;

		public int index;

		public bool isCheck;
	}
}
