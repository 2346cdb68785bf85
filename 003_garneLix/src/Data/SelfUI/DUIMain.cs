/*
 * Defines a main screen's settings, its condition and event blocks, and its list of controls, plus
 * static helpers that the other containers share. The helpers read control lists, find controls by
 * key, and build keys and counts for each control kind. write emits the scalar fields, the nested
 * blocks, then a control count followed by each control's own bytes. The ReadData constructor
 * reads the same sequence and hands the control part to readCtrls. DUISelfCtrl and DUIView also
 * use readCtrls, so nested views are read recursively.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.SelfUI.Data
{
	[System.Serializable]
	public class DUIMain : DUIBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUIMain(int id) : base()
		{
			// id and level are first set to 0 and 100 and then overwritten, so a new screen ends
			// up with the given id and level 1500.
			this.id = 0;
			this.level = 100;
			this.id = id;
			this.level = 1500;
			this.name = RF.T("自定义主界面") + "_" + id.ToString();
			this.isEsc = true;
			this.isMouse = true;
			this.isParallel = false;
			this.isAutoStart = false;
			this.startIf = new DIf();
			this.scrpit = "";
			this.initEvent = new DUIDO();
			this.initAfterEvent = new DUIDO();
			this.updateEvent = new DUIDO();
			this.closeEvent = new DUIDO();
			// A new screen's close block starts with one event whose code is 703, so write emits
			// it along with any events added later.
			DEvent dEvent = new DEvent(null, false);
			dEvent.code = 703;
			this.closeEvent.eventEvents.Add(dEvent);
			this.ctrls = new List<DUICtrlBase>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DUIMain(ReadData rd) : base()
		{
			this.id = 0;
			this.level = 100;
			this.id = rd.ReadInt();
			this.level = rd.ReadInt();
			this.name = rd.ReadString();
			this.isEsc = rd.ReadBool();
			this.isMouse = rd.ReadBool();
			this.isParallel = rd.ReadBool();
			this.isAutoStart = rd.ReadBool();
			this.startIf = new DIf(rd);
			this.scrpit = rd.ReadString();
			this.initEvent = new DUIDO(rd);
			this.initAfterEvent = new DUIDO(rd);
			this.updateEvent = new DUIDO(rd);
			this.closeEvent = new DUIDO(rd);
			this.ctrls = DUIMain.readCtrls(rd);
		}

		/// <summary>
		/// Searches one list linearly and returns the first control whose key matches, or null;
		/// controls inside views are not searched.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DUICtrlBase findCtrl(string key, List<DUICtrlBase> ctrls)
		{
			for (int i = 0; i < ctrls.Count; i++)
			{
				if (ctrls[i].key == key)
				{
					return ctrls[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Appends the first free numeric suffix starting at 1. For key "btn" with "btn_1" and
		/// "btn_2" taken, it rejects both and returns "btn_3". A candidate counts as taken if it
		/// matches a top-level control or a direct child of a top-level view; deeper nesting is not
		/// checked.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string MakerKey(string key, List<DUICtrlBase> ctrls)
		{
			int num = 1;
			while (true)
			{
				bool flag = false;
				int i = 0;
				while (i < ctrls.Count)
				{
					bool flag2 = ctrls[i].key == key + "_" + num.ToString();
					if (flag2)
					{
						flag = true;
						break;
					}
					bool flag3 = ctrls[i] is DUIView;
					if (flag3)
					{
						DUIView dUIView = ctrls[i] as DUIView;
						for (int j = 0; j < dUIView.ctrls.Count; j++)
						{
							bool flag4 = dUIView.ctrls[j].key == key + "_" + num.ToString();
							if (flag4)
							{
								flag = true;
								// This break only ends the child scan. The outer scan keeps going,
								// but flag is already true, so the candidate is still rejected.
								break;
							}
						}
					}
					i++;
				}
				bool flag5 = !flag;
				if (flag5)
				{
					break;
				}
				num++;
			}
			return key + "_" + num.ToString();
		}

		/// <summary>
		/// Counts the controls whose kind matches key (a name as returned by returnKey) and returns
		/// that count plus 1; for example, two buttons give 3 for "DUIButton". Every view is
		/// searched recursively whatever the key, and the nested result, which itself starts at 1,
		/// is added in. An unknown key therefore yields 1 plus 1 for each view at any depth.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int getNum(List<DUICtrlBase> ctrls, string key)
		{
			int num = 1;
			for (int i = 0; i < ctrls.Count; i++)
			{
				bool flag = key == "DUIButton" && ctrls[i] is DUIButton;
				if (flag)
				{
					num++;
				}
				bool flag2 = key == "DUIBar" && ctrls[i] is DUIBar;
				if (flag2)
				{
					num++;
				}
				bool flag3 = key == "DUICheck" && ctrls[i] is DUICheck;
				if (flag3)
				{
					num++;
				}
				bool flag4 = ctrls[i] is DUIView;
				if (flag4)
				{
					bool flag5 = key == "DUIView";
					if (flag5)
					{
						num++;
					}
					DUIView dUIView = ctrls[i] as DUIView;
					num += DUIMain.getNum(dUIView.ctrls, key);
				}
				bool flag6 = key == "DUIPic" && ctrls[i] is DUIPic;
				if (flag6)
				{
					num++;
				}
				bool flag7 = key == "DUIAutoPic" && ctrls[i] is DUIAutoPic;
				if (flag7)
				{
					num++;
				}
				bool flag8 = key == "DUIRegion" && ctrls[i] is DUIRegion;
				if (flag8)
				{
					num++;
				}
				bool flag9 = key == "DUIText" && ctrls[i] is DUIText;
				if (flag9)
				{
					num++;
				}
				bool flag10 = key == "DUICtrlItem" && ctrls[i] is DUICtrlItem;
				if (flag10)
				{
					num++;
				}
				bool flag11 = key == "DUIGroup" && ctrls[i] is DUIGroup;
				if (flag11)
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Maps a control to the kind name getNum expects, testing types in a fixed order and
		/// returning "DUI" for any other control.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string returnKey(DUICtrlBase ctrl)
		{
			bool flag = ctrl is DUIButton;
			string result;
			if (flag)
			{
				result = "DUIButton";
			}
			else
			{
				bool flag2 = ctrl is DUIBar;
				if (flag2)
				{
					result = "DUIBar";
				}
				else
				{
					bool flag3 = ctrl is DUICheck;
					if (flag3)
					{
						result = "DUICheck";
					}
					else
					{
						bool flag4 = ctrl is DUIView;
						if (flag4)
						{
							result = "DUIView";
						}
						else
						{
							bool flag5 = ctrl is DUIPic;
							if (flag5)
							{
								result = "DUIPic";
							}
							else
							{
								bool flag6 = ctrl is DUIAutoPic;
								if (flag6)
								{
									result = "DUIAutoPic";
								}
								else
								{
									bool flag7 = ctrl is DUIRegion;
									if (flag7)
									{
										result = "DUIRegion";
									}
									else
									{
										bool flag8 = ctrl is DUIText;
										if (flag8)
										{
											result = "DUIText";
										}
										else
										{
											bool flag9 = ctrl is DUICtrlItem;
											if (flag9)
											{
												result = "DUICtrlItem";
											}
											else
											{
												bool flag10 = ctrl is DUIGroup;
												if (flag10)
												{
													result = "DUIGroup";
												}
												else
												{
													result = "DUI";
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] write()
		{
			WriteData writeData = new WriteData();
			writeData.aInt(this.id, -1);
			writeData.aInt(this.level, -1);
			writeData.aString(this.name, -1);
			writeData.aBool(this.isEsc, -1);
			writeData.aBool(this.isMouse, -1);
			writeData.aBool(this.isParallel, -1);
			writeData.aBool(this.isAutoStart, -1);
			writeData.aByte(this.startIf.write(), -1);
			writeData.aString(this.scrpit, -1);
			writeData.aByte(this.initEvent.write(), -1);
			writeData.aByte(this.initAfterEvent.write(), -1);
			writeData.aByte(this.updateEvent.write(), -1);
			writeData.aByte(this.closeEvent.write(), -1);
			// The count prefix tells readCtrls how many tagged controls follow.
			writeData.aInt(this.ctrls.Count, -1);
			for (int i = 0; i < this.ctrls.Count; i++)
			{
				writeData.aByte(this.ctrls[i].write(), -1);
			}
			return writeData.getByts();
		}

		/// <summary>
		/// Reads a count, then for each entry a short type tag from 1 to 10 that chooses which
		/// control constructor reads the rest. Each control's write puts its own tag first; for
		/// example, DUIBar writes 2 and DUIView writes 4. A tag outside 1 to 10 adds nothing to the
		/// list and reads nothing further for that entry.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<DUICtrlBase> readCtrls(ReadData rd)
		{
			List<DUICtrlBase> list = new List<DUICtrlBase>();
			int num = rd.ReadInt();
			for (int i = 0; i < num; i++)
			{
				short num2 = rd.ReadShort();
				bool flag = num2 == 1;
				if (flag)
				{
					DUIButton value = new DUIButton(rd);
					list.Add(value);
				}
				else
				{
					bool flag2 = num2 == 2;
					if (flag2)
					{
						DUIBar value2 = new DUIBar(rd);
						list.Add(value2);
					}
					else
					{
						bool flag3 = num2 == 3;
						if (flag3)
						{
							DUICheck value3 = new DUICheck(rd);
							list.Add(value3);
						}
						else
						{
							bool flag4 = num2 == 4;
							if (flag4)
							{
								DUIView value4 = new DUIView(rd);
								list.Add(value4);
							}
							else
							{
								bool flag5 = num2 == 5;
								if (flag5)
								{
									DUIPic value5 = new DUIPic(rd);
									list.Add(value5);
								}
								else
								{
									bool flag6 = num2 == 6;
									if (flag6)
									{
										DUIAutoPic value6 = new DUIAutoPic(rd);
										list.Add(value6);
									}
									else
									{
										bool flag7 = num2 == 7;
										if (flag7)
										{
											DUIRegion value7 = new DUIRegion(rd);
											list.Add(value7);
										}
										else
										{
											bool flag8 = num2 == 8;
											if (flag8)
											{
												DUIText value8 = new DUIText(rd);
												list.Add(value8);
											}
											else
											{
												bool flag9 = num2 == 9;
												if (flag9)
												{
													DUICtrlItem value9 = new DUICtrlItem(rd);
													list.Add(value9);
												}
												else
												{
													bool flag10 = num2 == 10;
													if (flag10)
													{
														DUIGroup value10 = new DUIGroup(rd);
														list.Add(value10);
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return list;
		}

		public int id;

		public int level;

		public string name;

		public bool isEsc;

		public bool isMouse;

		public bool isParallel;

		public bool isAutoStart;

		public DIf startIf;

		public string scrpit;

		public DUIDO initEvent;

		public DUIDO initAfterEvent;

		public DUIDO updateEvent;

		public DUIDO closeEvent;
	}
}
