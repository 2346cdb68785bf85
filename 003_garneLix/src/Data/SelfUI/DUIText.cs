/*
 * Holds a text control's content source, style, colours and line settings, serialises them after
 * the type tag 8 and the base block, and resolves the text to show. write always emits every
 * field. The ReadData constructor reads isAutoNewLine and lineSize only when DUI.code is at least
 * 3, and lineHeight only when it is at least 5. Otherwise it falls back to false, 200 and 120, the
 * same values the key constructor uses.
 */
using System.Runtime.CompilerServices;
using GarneLix.DataAvg;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.SelfUI.Data
{
	[System.Serializable]
	public class DUIText : DUICtrlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUIText(string key) : base(key)
		{
			this.textType = 0;
			this.text = "DUIText";
			this.vid = 0;
			this.textStyle = 0;
			this.textStyleColor = new DColor(0, 0, 0);
			this.isAutoUpdate = false;
			this.fontSize = 18;
			this.fontColor = new DColor(255, 255, 255);
			this.isAutoNewLine = false;
			this.lineSize = 200;
			this.lineHeight = 120;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUIText(ReadData rd) : base(rd)
		{
			this.textType = rd.ReadShort();
			this.text = rd.ReadString();
			this.vid = rd.ReadInt();
			this.textStyle = rd.ReadShort();
			this.textStyleColor = new DColor(rd);
			this.isAutoUpdate = rd.ReadBool();
			this.fontSize = rd.ReadInt();
			this.fontColor = new DColor(rd);
			bool flag = DUI.code >= 3;
			if (flag)
			{
				this.isAutoNewLine = rd.ReadBool();
				this.lineSize = rd.ReadInt();
			}
			else
			{
				this.isAutoNewLine = false;
				this.lineSize = 200;
			}
			bool flag2 = DUI.code >= 5;
			if (flag2)
			{
				// lineHeight is a short on both sides: it is read with ReadShort and written with
				// aShort.
				this.lineHeight = rd.ReadShort();
			}
			else
			{
				this.lineHeight = 120;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] write()
		{
			WriteData writeData = new WriteData();
			writeData.aShort(8, -1);
			writeData.aByte(base.write(), -1);
			writeData.aShort(this.textType, -1);
			writeData.aString(this.text, -1);
			writeData.aInt(this.vid, -1);
			writeData.aShort(this.textStyle, -1);
			writeData.aByte(this.textStyleColor.write(), -1);
			writeData.aBool(this.isAutoUpdate, -1);
			writeData.aInt(this.fontSize, -1);
			writeData.aByte(this.fontColor.write(), -1);
			writeData.aBool(this.isAutoNewLine, -1);
			writeData.aInt(this.lineSize, -1);
			writeData.aShort(this.lineHeight, -1);
			return writeData.getByts();
		}

		/// <summary>
		/// textType 0 shows text, and 1 shows the string form of RF.FindValue(vid), or an empty
		/// string if that is null. Any other type shows the base msg when it is non-empty, or else
		/// a fixed placeholder string. Unlike DUIMText, this method does not fall back to text.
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
					bool flag4 = base.msg != null && base.msg.Length > 0;
					if (flag4)
					{
						str = base.msg;
					}
					else
					{
						str = "调试文本";
					}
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

		public bool isAutoNewLine;

		public int lineSize;

		public short lineHeight;
	}
}
