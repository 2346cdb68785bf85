/*
 * Holds a region's size, a longTime value and five event blocks, and serialises them after the
 * type tag 7 and the base block. write always emits all five blocks. The ReadData constructor
 * reads leaveEvent only when DUI.code is at least 2 and otherwise gives it an empty block, so both
 * constructors leave every event field non-null.
 */
using System.Runtime.CompilerServices;
using GarneLix.Root;

namespace GarneLix.SelfUI.Data
{
	[System.Serializable]
	public class DUIRegion : DUICtrlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUIRegion(string key) : base(key)
		{
			this.width = 100;
			this.height = 100;
			this.longTime = 120;
			this.hoverEvent = new DUIDO();
			this.downEvent = new DUIDO();
			this.clickEvent = new DUIDO();
			this.longEvent = new DUIDO();
			this.leaveEvent = new DUIDO();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUIRegion(ReadData rd) : base(rd)
		{
			this.width = rd.ReadInt();
			this.height = rd.ReadInt();
			// The event blocks are read in the fixed order hover, down, click, long, leave, which
			// is the same order write uses.
			this.longTime = rd.ReadInt();
			this.hoverEvent = new DUIDO(rd);
			this.downEvent = new DUIDO(rd);
			this.clickEvent = new DUIDO(rd);
			this.longEvent = new DUIDO(rd);
			bool flag = DUI.code >= 2;
			if (flag)
			{
				this.leaveEvent = new DUIDO(rd);
			}
			else
			{
				this.leaveEvent = new DUIDO();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] write()
		{
			WriteData writeData = new WriteData();
			writeData.aShort(7, -1);
			writeData.aByte(base.write(), -1);
			writeData.aInt(this.width, -1);
			writeData.aInt(this.height, -1);
			writeData.aInt(this.longTime, -1);
			writeData.aByte(this.hoverEvent.write(), -1);
			writeData.aByte(this.downEvent.write(), -1);
			writeData.aByte(this.clickEvent.write(), -1);
			writeData.aByte(this.longEvent.write(), -1);
			writeData.aByte(this.leaveEvent.write(), -1);
			return writeData.getByts();
		}

		public int width;

		public int height;

		public int longTime;

		public DUIDO hoverEvent;

		public DUIDO downEvent;

		public DUIDO clickEvent;

		public DUIDO longEvent;

		public DUIDO leaveEvent;
	}
}
