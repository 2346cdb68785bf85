/*
 * Holds a bar control's settings and converts them to bytes and back. The string constructor fills
 * defaults for a new control. The ReadData constructor reads the fields in exactly the order write
 * emits them, after the type tag 2 and the base block, so adding or reordering a field means
 * changing both methods together.
 */
using System.Runtime.CompilerServices;
using GarneLix.Root;

namespace GarneLix.SelfUI.Data
{
	[System.Serializable]
	public class DUIBar : DUICtrlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUIBar(string key) : base(key)
		{
			this.pic1 = "System/01.MainUI/0_0.png";
			this.pic2 = "System/01.MainUI/0_1.png";
			this.userValue = 0;
			this.min = "";
			this.max = "";
			this.minValue = -1;
			this.maxValue = -1;
			this.previewValue = 30;
			this.dir = 0;
		}

		/// <summary>
		/// Expects the reader to be already past the type tag, which DUIMain.readCtrls consumes to
		/// choose this constructor; the base constructor reads the shared control block first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUIBar(ReadData rd) : base(rd)
		{
			this.pic1 = rd.ReadString();
			this.pic2 = rd.ReadString();
			this.userValue = rd.ReadShort();
			this.min = rd.ReadString();
			this.max = rd.ReadString();
			this.minValue = rd.ReadInt();
			this.maxValue = rd.ReadInt();
			this.previewValue = rd.ReadShort();
			this.dir = rd.ReadShort();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] write()
		{
			WriteData writeData = new WriteData();
			writeData.aShort(2, -1);
			writeData.aByte(base.write(), -1);
			writeData.aString(this.pic1, -1);
			writeData.aString(this.pic2, -1);
			writeData.aShort(this.userValue, -1);
			writeData.aString(this.min, -1);
			writeData.aString(this.max, -1);
			writeData.aInt(this.minValue, -1);
			writeData.aInt(this.maxValue, -1);
			writeData.aShort(this.previewValue, -1);
			writeData.aShort(this.dir, -1);
			return writeData.getByts();
		}

		public string pic1;

		public string pic2;

		public short userValue;

		public string min;

		public string max;

		public int minValue;

		public int maxValue;

		public short previewValue;

		public short dir;
	}
}
