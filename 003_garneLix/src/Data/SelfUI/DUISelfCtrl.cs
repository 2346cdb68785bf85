/*
 * Holds an id, name, script, three event blocks and a list of controls, and serialises them
 * without a type tag of its own. write emits the fields in the order the ReadData constructor
 * reads them. It ends with the control count and each control's tagged bytes, which the
 * constructor reads back through DUIMain.readCtrls.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.SelfUI.Data
{
	[System.Serializable]
	public class DUISelfCtrl : DUIBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUISelfCtrl(int id) : base()
		{
			this.id = id;
			// The default name is RF.T's result for a fixed label, then an underscore and the id,
			// so id 3 gives a name ending in "_3".
			this.name = RF.T("自定义控件") + "_" + id.ToString();
			this.script = "";
			this.initEvent = new DUIDO();
			this.initAfterEvent = new DUIDO();
			this.updateEvent = new DUIDO();
			this.ctrls = new List<DUICtrlBase>();
		}

		/// <summary>
		/// Returns the first top-level control with the key, or null; children of views are not
		/// searched.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUICtrlBase findCtlr(string key)
		{
			for (int i = 0; i < this.ctrls.Count; i++)
			{
				bool flag = this.ctrls[i].key == key;
				if (flag)
				{
					return this.ctrls[i];
				}
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUISelfCtrl(ReadData rd) : base()
		{
			this.id = rd.ReadInt();
			this.name = rd.ReadString();
			this.script = rd.ReadString();
			this.initEvent = new DUIDO(rd);
			this.initAfterEvent = new DUIDO(rd);
			this.updateEvent = new DUIDO(rd);
			this.ctrls = DUIMain.readCtrls(rd);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] write()
		{
			WriteData writeData = new WriteData();
			writeData.aInt(this.id, -1);
			writeData.aString(this.name, -1);
			writeData.aString(this.script, -1);
			writeData.aByte(this.initEvent.write(), -1);
			writeData.aByte(this.initAfterEvent.write(), -1);
			writeData.aByte(this.updateEvent.write(), -1);
			writeData.aInt(this.ctrls.Count, -1);
			for (int i = 0; i < this.ctrls.Count; i++)
			{
				writeData.aByte(this.ctrls[i].write(), -1);
			}
			return writeData.getByts();
		}

		public int id;

		public string name;

		public string script;

		public DUIDO initEvent;

		public DUIDO initAfterEvent;

		public DUIDO updateEvent;
	}
}
