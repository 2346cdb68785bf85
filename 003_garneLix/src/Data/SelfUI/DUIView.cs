/*
 * Holds a container control's size, flags and nested control list, and serialises them after the
 * type tag 4 and the base block. Its children are written as a count followed by each child's
 * tagged bytes, and are read back through DUIMain.readCtrls. This lets views nest to any depth,
 * and DUIMain.MakerKey and getNum walk into them.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GarneLix.Root;

namespace GarneLix.SelfUI.Data
{
	[System.Serializable]
	public class DUIView : DUICtrlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUIView(string key) : base(key)
		{
			this.width = 300;
			this.height = 300;
			this.type = 0;
			this.dir = 0;
			this.isMove = true;
			this.isAutoMove = true;
			this.ctrls = new List<DUICtrlBase>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUIView(ReadData rd) : base(rd)
		{
			this.width = rd.ReadInt();
			this.height = rd.ReadInt();
			this.type = rd.ReadInt();
			this.dir = rd.ReadInt();
			this.isMove = rd.ReadBool();
			this.isAutoMove = rd.ReadBool();
			// Each child's bytes start with its own tag, which readCtrls uses to choose that
			// child's constructor.
			this.ctrls = DUIMain.readCtrls(rd);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] write()
		{
			WriteData writeData = new WriteData();
			writeData.aShort(4, -1);
			writeData.aByte(base.write(), -1);
			writeData.aInt(this.width, -1);
			writeData.aInt(this.height, -1);
			writeData.aInt(this.type, -1);
			writeData.aInt(this.dir, -1);
			writeData.aBool(this.isMove, -1);
			writeData.aBool(this.isAutoMove, -1);
			writeData.aInt(this.ctrls.Count, -1);
			for (int i = 0; i < this.ctrls.Count; i++)
			{
				writeData.aByte(this.ctrls[i].write(), -1);
			}
			return writeData.getByts();
		}

		public int width;

		public int height;

		public int type;

		public int dir;

		public bool isMove;

		public bool isAutoMove;

		public List<DUICtrlBase> ctrls;
	}
}
