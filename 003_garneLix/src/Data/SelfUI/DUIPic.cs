/*
 * Holds a picture control's settings and serialises them after the type tag 5 and the base block.
 * write always emits origin and preview. The ReadData constructor reads origin only when DUI.code
 * is at least 4 and preview only when it is at least 6, and otherwise uses 0 and an empty string.
 * This lets data without those trailing fields still be read while DUI.code is lower.
 */
using System.Runtime.CompilerServices;
using GarneLix.Root;

namespace GarneLix.SelfUI.Data
{
	[System.Serializable]
	public class DUIPic : DUICtrlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUIPic(string key) : base(key)
		{
			this.userType = 0;
			this.pic = "Other/01.png";
			this.script = "";
			this.preview = "";
			this.vid = 0;
			this.width = 100;
			this.height = 100;
			this.origin = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUIPic(ReadData rd) : base(rd)
		{
			this.userType = rd.ReadShort();
			this.pic = rd.ReadString();
			this.script = rd.ReadString();
			this.vid = rd.ReadInt();
			this.width = rd.ReadInt();
			this.height = rd.ReadInt();
			// preview is read last even though it is declared earlier, which matches its position
			// at the end of write.
			bool flag = DUI.code >= 4;
			if (flag)
			{
				this.origin = rd.ReadShort();
			}
			else
			{
				this.origin = 0;
			}
			bool flag2 = DUI.code >= 6;
			if (flag2)
			{
				this.preview = rd.ReadString();
			}
			else
			{
				this.preview = "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] write()
		{
			WriteData writeData = new WriteData();
			writeData.aShort(5, -1);
			writeData.aByte(base.write(), -1);
			writeData.aShort(this.userType, -1);
			writeData.aString(this.pic, -1);
			writeData.aString(this.script, -1);
			writeData.aInt(this.vid, -1);
			writeData.aInt(this.width, -1);
			writeData.aInt(this.height, -1);
			writeData.aShort(this.origin, -1);
			writeData.aString(this.preview, -1);
			return writeData.getByts();
		}

		public short userType;

		public string pic;

		public string script;

		public string preview;

		public int vid;

		public int width;

		public int height;

		public short origin;
	}
}
