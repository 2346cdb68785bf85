/*
 * Describes one styled text item with its position and alignment, serialises it field by field,
 * and resolves it to display text on demand. Unlike the control classes, it derives from no
 * control base, so write emits no type tag and no base block. The ReadData constructor reads every
 * field unconditionally, in the same order write uses.
 */
using System.Runtime.CompilerServices;
using GarneLix.DataAvg;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.SelfUI.Data
{
	[System.Serializable]
	public class DUIMText
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUIMText() : base()
		{
			this.textType = 0;
			this.text = "";
			this.vid = 0;
			this.textStyle = 0;
			this.textStyleColor = new DColor(0, 0, 0);
			this.isAutoUpdate = false;
			this.fontSize = 16;
			this.fontColor = new DColor(255, 255, 255);
			this.HAlign = 1;
			this.VAlign = 1;
			this.x = 0;
			this.y = 0;
		}

		/// <summary>
		/// Uses the same defaults as the parameterless constructor, except that the given string
		/// becomes the text.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUIMText(string text) : base()
		{
			this.textType = 0;
			this.text = text;
			this.vid = 0;
			this.textStyle = 0;
			this.textStyleColor = new DColor(0, 0, 0);
			this.isAutoUpdate = false;
			this.fontSize = 16;
			this.fontColor = new DColor(255, 255, 255);
			this.HAlign = 1;
			this.VAlign = 1;
			this.x = 0;
			this.y = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUIMText(ReadData rd) : base()
		{
			this.textType = rd.ReadShort();
			this.text = rd.ReadString();
			this.vid = rd.ReadInt();
			this.textStyle = rd.ReadShort();
			this.textStyleColor = new DColor(rd);
			this.isAutoUpdate = rd.ReadBool();
			this.fontSize = rd.ReadInt();
			this.fontColor = new DColor(rd);
			this.HAlign = rd.ReadShort();
			this.VAlign = rd.ReadShort();
			this.x = rd.ReadInt();
			this.y = rd.ReadInt();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] write()
		{
			WriteData writeData = new WriteData();
			writeData.aShort(this.textType, -1);
			writeData.aString(this.text, -1);
			writeData.aInt(this.vid, -1);
			writeData.aShort(this.textStyle, -1);
			// Each colour is nested as its own byte block from DColor.write, and the ReadData
			// constructor reads it back through DColor(rd) at the same position.
			writeData.aByte(this.textStyleColor.write(), -1);
			writeData.aBool(this.isAutoUpdate, -1);
			writeData.aInt(this.fontSize, -1);
			writeData.aByte(this.fontColor.write(), -1);
			writeData.aShort(this.HAlign, -1);
			writeData.aShort(this.VAlign, -1);
			writeData.aInt(this.x, -1);
			writeData.aInt(this.y, -1);
			return writeData.getByts();
		}

		/// <summary>
		/// textType chooses the source: 0 returns text, and 1 returns the string form of the value
		/// RF.FindValue gives for vid, or an empty string when that is null. Any other type falls
		/// back to text.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string getDrawText()
		{
			string str = "";
			bool flag = this.textType == 0;
			if (flag)
			{
				str = this.text;
			}
			else
			{
				bool flag2 = this.textType == 1;
				if (flag2)
				{
					DValue dValue = RF.FindValue(this.vid);
					bool flag3 = dValue != null;
					if (flag3)
					{
						str = dValue.getStringValue();
					}
				}
				else
				{
					str = this.text;
				}
			}
			return str;
		}

		public short textType;

		public string text;

		public int vid;

		public short textStyle;

		public DColor textStyleColor;

		public bool isAutoUpdate;

		public int fontSize;

		public DColor fontColor;

		public short HAlign;

		public short VAlign;

		public int x;

		public int y;
	}
}
