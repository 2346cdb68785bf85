/*
 * Loads a mod project from a file in one fixed field order, which must match the writer exactly. A
 * header chooses the format: one header value is followed by an explicit format code, another
 * means code 100, and any other leaves the instance at its constructor defaults. The nested
 * readers (DModData, DModTrigger, DModJs, DModRes, DModUI) each consume their own part of the
 * stream in turn.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using belroLor;

namespace belroLor.mod
{
	public class DModProject
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void load(IRWFile rd)
		{
			// The header read with ReadMs(5) decides the format code, which is stored both in the
			// shared static and in this instance's codeNow.
			string text = rd.ReadMs(5);
			bool flag = text == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4834);
			if (flag)
			{
				DModProject.code = rd.ReadInt();
				this.codeNow = DModProject.code;
			}
			else
			{
				bool flag2 = text == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4848);
				if (flag2)
				{
					DModProject.code = 100;
					this.codeNow = DModProject.code;
				}
				else
				{
					// An unrecognised header stops loading here, so no further fields are read and
					// every field keeps its constructor default.
					return;
				}
			}
			this.projectKey = rd.ReadString();
			this.name = rd.ReadString();
			this.ver = rd.ReadString();
			this.type = rd.ReadInt();
			this.key = rd.ReadString();
			int num = rd.ReadInt();
			for (int i = 0; i < num; i++)
			{
				this.fromDll.Add(new DModDllItem(rd));
			}
			this.pPc = rd.ReadBool();
			this.pWeb = rd.ReadBool();
			this.pAndroid = rd.ReadBool();
			this.pIOS = rd.ReadBool();
			this.pWexin = rd.ReadBool();
			this.msg = rd.ReadString();
			this.isSelfWin = rd.ReadBool();
			this.dllIndex = rd.ReadInt();
			this.dllNameSpace = rd.ReadString();
			num = rd.ReadInt();
			for (int j = 0; j < num; j++)
			{
				this.data.Add(new DModData(rd));
			}
			num = rd.ReadInt();
			for (int k = 0; k < num; k++)
			{
				this.triggers.Add(new DModTrigger(rd));
			}
			this.js = new DModJs(rd);
			this.res = new DModRes(rd);
			// Only format 101 or later carries a UI section; a file with the code-100 header gets
			// an empty DModUI instead.
			bool flag3 = DModProject.code >= 101;
			if (flag3)
			{
				this.uis = new DModUI(rd);
			}
			else
			{
				this.uis = new DModUI();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModProject()
		{
			this.codeNow = 101;
			this.projectKey = "";
			this.savePath = "";
			this.name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4862);
			this.ver = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4878);
			this.type = -1;
			this.key = "";
			this.fromDll = new List<DModDllItem>();
			this.pPc = true;
			this.pWeb = false;
			this.pAndroid = false;
			this.pIOS = false;
			this.pWexin = false;
			this.msg = "";
			this.isSelfWin = false;
			this.dllIndex = -1;
			this.dllNameSpace = "";
			this.data = new List<DModData>();
			this.triggers = new List<DModTrigger>();
			this.js = new DModJs();
			this.res = new DModRes();
			this.uis = new DModUI();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static DModProject()
		{
			DModProject.code = 101;
		}

		/// <summary>
		/// Shared by every instance, so each load overwrites it for all projects; codeNow keeps the
		/// value for this instance.
		/// </summary>
		public static int code;

		public int codeNow;

		public string projectKey;

		public string savePath;

		public string name;

		public string ver;

		public int type;

		public string key;

		public List<DModDllItem> fromDll;

		public bool pPc;

		public bool pWeb;

		public bool pAndroid;

		public bool pIOS;

		public bool pWexin;

		public string msg;

		public bool isSelfWin;

		public int dllIndex;

		public string dllNameSpace;

		public List<DModData> data;

		public List<DModTrigger> triggers;

		public DModJs js;

		public DModRes res;

		public DModUI uis;

		private IRWFile rd;
	}
}
