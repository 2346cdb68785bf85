/*
 * Holds one command of an event script as a tree node: a numeric code, positional string
 * arguments, an optional list of child commands and a link back to the parent node. The display
 * properties (Deep, DeepText, TextColor, LeftText, EventText) turn that data into indentation, a
 * brush and a one-line summary that WPF list items can bind to. ToString branches on code and
 * reads the arguments at fixed positions, looking up the names of referenced project entries, and
 * it falls back to a per-code template for codes it does not handle itself. FMod formats mod
 * trigger arguments by their declared type, and makeGameDataText formats a typed game-data
 * reference. read and save walk the tree recursively in the same field order: code, argument
 * count, arguments, then either a child count with the children or a negative marker when there is
 * no child list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using btFy13pd5uf4WC4h18;
using static GarneLix.Data.DMods;
using GarneLix.DataAvg;
using GarneLix.mod;
using GarneLix.SelfUI.Data;
using GarneLix.Root;
using GarneLix.Trigger;

namespace GarneLix.Data
{
	/// <summary>
	/// The tree is linked in both directions through events and parent. The constructor leaves
	/// events null, and only read or a caller creates the list, so any code that walks children
	/// must accept null. save writes null as a negative count, which read turns back into null.
	/// </summary>
	[Serializable]
	public class DEvent
	{
		/// <summary>
		/// Chooses the summary format in ToString and the brush in TextColor. It is stored as a
		/// two-byte short by read and save, so values must fit in that range.
		/// </summary>
		public short code;

		/// <summary>
		/// The meaning of each position depends on code. Many branches index fixed positions (codes
		/// 306 and 307 read up to args[11]) and pass some entries to int.Parse or short.Parse, so
		/// an array that is too short, or text that is not a number, makes ToString throw
		/// IndexOutOfRangeException or FormatException.
		/// </summary>
		public string[] args;

		/// <summary>
		/// Null means there is no child list at all, which is not the same as an empty list. save
		/// writes a negative count for null, and read only allocates a list when the count is zero
		/// or more, so the difference survives a save and load.
		/// </summary>
		public List<DEvent> events;

		/// <summary>
		/// Used by Deep to measure nesting and by addParent to find the list to join. It is not
		/// written by save; read sets it again for every child it creates.
		/// </summary>
		public DEvent parent;

		public const string po_right = "right", po_left = "left", po_bottom = "center";

		/// <summary>
		/// Counts ancestors by following parent links until it reaches a node with no parent. A
		/// root returns 0; a node whose parent's parent is the root returns 2. The chain is walked
		/// again on every call.
		/// </summary>
		public int Deep
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				int num = 0;
				for (DEvent dEvent = this; dEvent.parent != null; dEvent = dEvent.parent)
				{
					num++;
				}
				return num;
			}
		}

		/// <summary>
		/// A fixed 10-unit left margin for the text column (Thickness takes left, top, right,
		/// bottom). A new struct is returned on each read.
		/// </summary>
		public Thickness LeftText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return new Thickness(10.0, 0.0, 0.0, 0.0);
			}
		}

		/// <summary>
		/// For the mod trigger code the colour comes from the trigger's first three colour bytes.
		/// Every other code indexes RE.EColor with the code cast to int, so each code that may
		/// appear in a list needs an entry at that index.
		/// </summary>
		public SolidColorBrush TextColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// args[0] holds two keys separated by 'Φ': the mod key first, then the trigger
				// key. For example "aΦb" looks up mod "a" and then trigger "b" in that mod's
				// project. A missing mod or trigger gives black instead of throwing.
				if (code == -32286)
				{
					string[] array = args[0].Split('Φ');
					Mod mod = RV.Mods.findMod(array[0]);
					if (mod == null)
					{
						return Brushes.Black;
					}
					DModTrigger dModTrigger = mod.project.FindTrigger(array[1]);
					if (dModTrigger == null)
					{
						return Brushes.Black;
					}
					// Color.FromRgb takes the bytes as red, green, blue. Elements after index 2 of
					// the trigger's colour array are not used.
					return new SolidColorBrush(Color.FromRgb(dModTrigger.color[0], dModTrigger.color[1], dModTrigger.color[2]));
				}
				return new SolidColorBrush(RE.EColor[(int)code]);
			}
		}

		/// <summary>
		/// Builds an indent prefix of one piece per nesting level; a root node returns the empty
		/// string. Only the innermost piece can differ: with Deep 3, two copies of the common piece
		/// are followed either by the alternate piece (when code is -77) or by a third common
		/// piece.
		/// </summary>
		public string DeepText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				string text = "";
				// Deep walks the parent chain, so its value is read once here rather than on each
				// pass of the loop.
				int deep = Deep;
				for (int i = 0; i < deep; i++)
				{
					// Only the last pass, the piece nearest the text, checks the code.
					if (i == deep - 1)
					{
						if (code == -77)
						{
							text += kgbOBx7BanbFa22Hp9.ol99ukmDA(41636);
						}
						else
						{
							text += kgbOBx7BanbFa22Hp9.ol99ukmDA(41646);
						}
					}
					else
					{
						text += kgbOBx7BanbFa22Hp9.ol99ukmDA(41646);
					}
				}
				return text;
			}
		}

		/// <summary>
		/// Exposes ToString as a property so that data bindings, which need a property, can show
		/// the summary.
		/// </summary>
		public string EventText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ToString();
			}
		}

		/// <summary>
		/// Builds the one-line summary by checking code against each handled value in turn. Each
		/// branch joins fragments, most passed through RF.T, with raw argument text and the names
		/// of looked-up entries. A lookup that finds nothing appends a fallback fragment or the raw
		/// id instead of failing, but argument parsing and table indexing are not guarded. Codes
		/// with no branch use the RE.EText template at the end.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			string text = "";
			// Codes -77 and -78 read no arguments, so an empty args array is enough for them.
			if (code == -77)
			{
				text = kgbOBx7BanbFa22Hp9.ol99ukmDA(41656) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(41664));
			}
			else if (code == -78)
			{
				text = kgbOBx7BanbFa22Hp9.ol99ukmDA(41698);
			}
			else if (code == 101)
			{
				// args[1] chooses between a fixed fragment and the text of args[2]; args[3] is
				// always appended, so at least four arguments are needed, while args[0] is not
				// read here.
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(41800)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				if (args[1] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(41826)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41866);
				}
				else
				{
					text = text + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(41874);
				}
				text += args[3];
			}
			else if (code == 201)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(41882)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374) + args[0] + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(32942));
			}
			else if (code == 202)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(41908)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41942);
				// args[0] is parsed as an int value id. DValue.showText is called with the result
				// before the null check below, so it is given null when the id does not exist.
				DValue dValue = RF.FindValue(int.Parse(args[0]));
				text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(41950) + DValue.showText(dValue) + kgbOBx7BanbFa22Hp9.ol99ukmDA(14372);
				// The rest depends on the value's type field (0, 1 or 2). A missing value, or any
				// other type, leaves only the header and the value name.
				if (dValue != null)
				{
					// For type 0, args[1] picks one of three forms; in two of them args[2] is
					// parsed as a second value id and shown through showText.
					if (dValue.type == 0)
					{
						if (args[1] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582))
						{
							text += ((!(args[2] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))) ? (RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(41956)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41978)) : (kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(41956)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41990)));
						}
						else if (args[1] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
						{
							text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42000)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(42026) + DValue.showText(RF.FindValue(int.Parse(args[2]))) + kgbOBx7BanbFa22Hp9.ol99ukmDA(14372) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42034));
						}
						else if (args[1] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12588))
						{
							text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42000)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(42026) + DValue.showText(RF.FindValue(int.Parse(args[2]))) + kgbOBx7BanbFa22Hp9.ol99ukmDA(14372) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42070));
						}
					}
					else if (dValue.type == 1)
					{
						// For type 1, a six-entry table is indexed by int.Parse(args[1]), so
						// args[1] must be 0 to 5. args[2] then picks the right-hand side: raw
						// args[3], the value whose id is in args[3], a pair args[3] and args[4],
						// or a game-data reference from args[3..5] parsed as shorts.
						string[] array = new string[6]
						{
							kgbOBx7BanbFa22Hp9.ol99ukmDA(23714),
							kgbOBx7BanbFa22Hp9.ol99ukmDA(15524),
							kgbOBx7BanbFa22Hp9.ol99ukmDA(7004),
							kgbOBx7BanbFa22Hp9.ol99ukmDA(23720),
							kgbOBx7BanbFa22Hp9.ol99ukmDA(23726),
							kgbOBx7BanbFa22Hp9.ol99ukmDA(13380)
						};
						text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + array[int.Parse(args[1])] + kgbOBx7BanbFa22Hp9.ol99ukmDA(108);
						if (args[2] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582))
						{
							text += args[3];
						}
						else if (args[2] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
						{
							text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(41950) + DValue.showText(RF.FindValue(int.Parse(args[3]))) + kgbOBx7BanbFa22Hp9.ol99ukmDA(14372);
						}
						else if (args[2] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12588))
						{
							text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42104)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[3] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[4] + kgbOBx7BanbFa22Hp9.ol99ukmDA(20132);
						}
						else if (args[2] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12594))
						{
							// Hands the three shorts to makeGameDataText; a value outside the
							// short range makes short.Parse throw OverflowException.
							text += makeGameDataText(short.Parse(args[3]), short.Parse(args[4]), short.Parse(args[5]));
						}
					}
					else if (dValue.type == 2)
					{
						// For type 2, args[1] is appended as raw text after a label.
						text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42130)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374) + args[1];
					}
				}
			}
			else if (code == 203)
			{
				// The prefix comes from element 0 of the code's RE.EText entry, and the condition
				// text comes from TIf.DEvent2DIf(this). Code 708 reuses this path by building a
				// temporary 203 event.
				string[] array2 = RE.EText[(int)code];
				text = array2[0];
				text += TIf.DEvent2DIf(this).getShowText();
			}
			else if (code == 206)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42158)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				DSet.DSetEvent dSetEvent;
				// A project with gameType 2 looks the event up in RV.NowSettingAVG; every other
				// game type uses RV.NowSetting. Both are searched with args[0] parsed as int.
				if (RV.NowProject.gameType == 2)
				{
					dSetEvent = RV.NowSettingAVG.FindEventId(int.Parse(args[0]));
				}
				else
				{
					dSetEvent = RV.NowSetting.FindEventId(int.Parse(args[0]));
				}
				if (dSetEvent != null)
				{
					text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(41950) + dSetEvent.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(14372);
				}
				else
				{
					text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42196));
				}
			}
			else if (code == 207)
			{
				// args[4] is shown first. args[0] then picks one of two labels, each followed by
				// args[1..3] as a triple; any other args[0] value leaves only the header and
				// args[4].
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42244)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41950) + args[4] + kgbOBx7BanbFa22Hp9.ol99ukmDA(14372);
				if (args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582))
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42276)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(20124) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[3] + kgbOBx7BanbFa22Hp9.ol99ukmDA(20132);
				}
				else if (args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42320)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(20124) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[3] + kgbOBx7BanbFa22Hp9.ol99ukmDA(20132);
				}
			}
			else if (code == 210)
			{
				// The same shape as code 207 but with two numbers, args[1] and args[2], and no
				// leading name.
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42362)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				if (args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582))
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42276)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(20124) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(20132);
				}
				else if (args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42320)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(20124) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(20132);
				}
			}
			else if (code == 211)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42392)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				// A nine-entry table indexed by args[0] and a two-entry table indexed by args[1],
				// so args[0] must be 0 to 8 and args[1] must be 0 or 1.
				string[] array3 = new string[9]
				{
					kgbOBx7BanbFa22Hp9.ol99ukmDA(12630),
					kgbOBx7BanbFa22Hp9.ol99ukmDA(12636),
					kgbOBx7BanbFa22Hp9.ol99ukmDA(12642),
					kgbOBx7BanbFa22Hp9.ol99ukmDA(12648),
					kgbOBx7BanbFa22Hp9.ol99ukmDA(12654),
					kgbOBx7BanbFa22Hp9.ol99ukmDA(12660),
					kgbOBx7BanbFa22Hp9.ol99ukmDA(12666),
					kgbOBx7BanbFa22Hp9.ol99ukmDA(12672),
					kgbOBx7BanbFa22Hp9.ol99ukmDA(12678)
				};
				text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + array3[int.Parse(args[0])];
				string[] array4 = new string[2]
				{
					kgbOBx7BanbFa22Hp9.ol99ukmDA(28060),
					kgbOBx7BanbFa22Hp9.ol99ukmDA(28052)
				};
				text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(41956)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + array4[int.Parse(args[1])];
			}
			else if (code == 220)
			{
				// Codes 220 and 221 always search RV.NowSettingAVG, whatever the game type. An
				// unknown id keeps the fallback label instead of a name.
				DSetCG dSetCG = RV.NowSettingAVG.FindCGId(int.Parse(args[0]));
				string text2 = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42424));
				if (dSetCG != null)
				{
					text2 = dSetCG.name;
				}
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42446)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374) + text2;
			}
			else if (code == 221)
			{
				DSetBGM dSetBGM = RV.NowSettingAVG.FindBGMId(int.Parse(args[0]));
				string text3 = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42464));
				if (dSetBGM != null)
				{
					text3 = dSetBGM.name;
				}
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42486)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374) + text3;
			}
			else if (code == 222)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42504)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				// Only the first args[0] form resolves a story: its id is formatted and joined to
				// its name. A missing story leaves just the header; any other args[0] value shows
				// args[1] wrapped after a label.
				if (args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582))
				{
					DStory dStory = RV.NowProject.findStory(int.Parse(args[1]));
					if (dStory != null)
					{
						text = text + dStory.id.ToString(kgbOBx7BanbFa22Hp9.ol99ukmDA(7520)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(7474) + dStory.name;
					}
				}
				else
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42522)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
				}
			}
			else if (code == 301)
			{
				// Codes 301 and 303 concatenate args[0..4] in fixed order, so both need at least
				// five arguments.
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42556)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41942) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42584)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(42610) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42618)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[3] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[4] + kgbOBx7BanbFa22Hp9.ol99ukmDA(20132);
			}
			else if (code == 302)
			{
				// When args[0] equals the compared literal, a fixed label replaces the args[0]
				// field. Both forms still read args[1] and args[2].
				text = ((!(args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(18160))) ? (RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42646)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41942) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42584)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(42610) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42710)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(42610) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(21224)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(20132)) : (RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42646)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41942) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42674)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42710)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(42610) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(21224)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(20132)));
			}
			else if (code == 303)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42734)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41942) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42584)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(42610) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42618)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[3] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[4] + kgbOBx7BanbFa22Hp9.ol99ukmDA(20132);
			}
			else if (code == 304)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42764)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41942) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42584)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(20132);
			}
			else if (code == 305)
			{
				string[] array5 = new string[5]
				{
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42796)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42832)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42868)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42904)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42940))
				};
				// A five-entry table, so args[0] must be 0 to 4.
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42976)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374) + array5[int.Parse(args[0])];
			}
			else if (code == 306)
			{
				// Reads all twelve positions, args[0] to args[11]. args[1] and args[4] each add an
				// extra label before the next number, args[3] picks between two labels, and
				// args[11] adds a trailing fragment or nothing.
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43008)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41942) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43040)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052) + ((args[1] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590)) ? (RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42522)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470)) : kgbOBx7BanbFa22Hp9.ol99ukmDA(29470)) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052) + ((args[3] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582)) ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43078)) : RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43060))) + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23978)) + ((args[4] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590)) ? (RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42522)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470)) : kgbOBx7BanbFa22Hp9.ol99ukmDA(29470)) + args[5] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[6] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43098)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[7] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43114) + args[8] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43122) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43134)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[9] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43156)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[10] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052) + ((args[11] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590)) ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43174)) : "");
			}
			else if (code == 307)
			{
				// The same layout as code 306, except that args[1] appears under a different label
				// and args[2] picks between two labels.
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43204)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41942) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43040)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42584)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052) + ((args[2] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590)) ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(41882)) : RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43236))) + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + ((args[3] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582)) ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43078)) : RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43060))) + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23978)) + ((args[4] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590)) ? (RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42522)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470)) : kgbOBx7BanbFa22Hp9.ol99ukmDA(29470)) + args[5] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[6] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43098)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[7] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43114) + args[8] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43122) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43134)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[9] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43156)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[10] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052) + ((args[11] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590)) ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43174)) : "");
			}
			else if (code == 308)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43266)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41942) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43040)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
			}
			else if (code == 309)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43296)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41942) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43328)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42584)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
			}
			else if (code == 311)
			{
				// args[1] picks the target form. In the first form args[2] is checked against two
				// literal values, each giving a fixed label, before it falls back to showing the
				// raw number.
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43350)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43040)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41950) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43376);
				if (args[1] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582))
				{
					text = ((!(args[2] == kgbOBx7BanbFa22Hp9.ol99ukmDA(20592))) ? ((args[2] == kgbOBx7BanbFa22Hp9.ol99ukmDA(18064)) ? (text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23948)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(108)) : (text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23948)) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43040)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41950) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43376))) : (text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(6552)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(108)));
				}
				else if (args[1] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43384)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41950) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43376);
				}
				// The animation is looked up from RV.NowRes whichever target form was chosen.
				// args[3] is parsed as short, and args[4] can add a trailing fragment.
				DResAnimBase dResAnimBase = RV.NowRes.FindResAnim(short.Parse(args[3]));
				if (dResAnimBase != null)
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(4156)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41950) + dResAnimBase.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(14372);
				}
				else
				{
					text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43406));
				}
				if (args[4] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
				{
					text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43442));
				}
			}
			else if (code == 313)
			{
				text = ((!(args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(18160))) ? (RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43476)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41942) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42584)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(42610) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42710)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(42610) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(21224)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(20132)) : (RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43476)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41942) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42674)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42710)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(42610) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(21224)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(33174) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(20132)));
			}
			else if (code == 314)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43350)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43040)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41950) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43376);
				// The same layout as code 311, but the animation comes from RV.NowSettingAVG, the
				// target is always args[0], and args[2] and args[3] are appended as a pair.
				DResAnimBase dResAnimBase2 = RV.NowSettingAVG.FindAnimId(short.Parse(args[1]));
				if (dResAnimBase2 != null)
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(4156)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41950) + dResAnimBase2.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(43376);
				}
				else
				{
					text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43406));
				}
				text = text + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[3];
				if (args[4] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
				{
					text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43442));
				}
			}
			else if (code == 401)
			{
				// args[0] matches one of two literal values or is shown as a number. args[1],
				// args[2] and args[3] each add a fragment only when they equal the same literal,
				// so several fragments can be combined.
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43494));
				if (args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(20592))
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(6552)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(27162);
				}
				else if (args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(18064))
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23948)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(27162);
				}
				else
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(17010)) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43040)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43526);
				}
				if (args[1] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43536)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(27162);
				}
				if (args[2] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43580)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(27162);
				}
				if (args[3] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
				{
					text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43620));
				}
			}
			else if (code == 411)
			{
				// Shares the three optional flag fragments of code 401, but args[0] is always
				// shown as a raw wrapped value.
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43660));
				text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
				if (args[1] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43536)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(27162);
				}
				if (args[2] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43580)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(27162);
				}
				if (args[3] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
				{
					text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43620));
				}
			}
			else if (code == 4101)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43692)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				// An eight-entry table, so args[0] must be 0 to 7; args[2] chooses between two
				// trailing fragments.
				string[] array6 = new string[8]
				{
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43722)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43754)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43786)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43818)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43850)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43882)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43914)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43946))
				};
				text = text + array6[int.Parse(args[0])] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052) + ((args[2] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582)) ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43996)) : RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43978)));
			}
			else if (code == 4102)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44012)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(44040) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(44048) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052) + ((args[2] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582)) ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43996)) : RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43978)));
			}
			else if (code == 4106)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44060)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				// gameType 0 and 1 search different actor tables. For any other game type only the
				// header is returned, without the id.
				if (RV.NowProject.gameType == 0)
				{
					DResActor dResActor = RV.NowRes.FindResActor(short.Parse(args[0]));
					if (dResActor != null)
					{
						text += dResActor.name;
					}
					else
					{
						text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44100)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
					}
				}
				else if (RV.NowProject.gameType == 1)
				{
					DResActorARPG dResActorARPG = RV.NowRes.FindResActorARPG(short.Parse(args[0]));
					if (dResActorARPG != null)
					{
						text += dResActorARPG.name;
					}
					else
					{
						text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44100)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
					}
				}
			}
			else if (code == 4107)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23996)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				// The list starts with the entries of RI.GAME_DIR_ACT or RI.GAME_DIR_RPG,
				// depending on game type, and four fixed entries follow. The same args[0]
				// therefore names different entries per game type: if the first array has n
				// entries, index n picks the first appended entry. Other game types have only the
				// four appended entries, so the index must be 0 to 3.
				List<string> list = new List<string>();
				if (RV.NowProject.gameType == 0)
				{
					list.AddRange(RI.GAME_DIR_ACT);
				}
				else if (RV.NowProject.gameType == 1)
				{
					list.AddRange(RI.GAME_DIR_RPG);
				}
				list.Add(RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(20782)));
				list.Add(RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(20812)));
				list.Add(RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(20842)));
				list.Add(RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(20872)));
				text += list[int.Parse(args[0])];
			}
			else if (code == 4111)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44150)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				if (RV.NowProject.gameType == 0)
				{
					// Codes 4111 and 4121 pass the parsed index to a different RI function for
					// each game type; other game types get only the header.
					text += RI.GET_GAME_ACTION_TYPE(int.Parse(args[0]));
				}
				else if (RV.NowProject.gameType == 1)
				{
					text += RI.GET_GAME_ACTION_TYPE_ARPG(int.Parse(args[0]));
				}
			}
			else if (code == 4121)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44190)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				if (RV.NowProject.gameType == 0)
				{
					text += RI.GET_GAME_ACTION_TYPE(int.Parse(args[0]));
				}
				else if (RV.NowProject.gameType == 1)
				{
					text += RI.GET_GAME_ACTION_TYPE_ARPG(int.Parse(args[0]));
				}
			}
			else if (code == 4118)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44226)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				// The block id is parsed as short; an unknown id shows a fallback label with the
				// raw id in brackets.
				DResBaseBlock dResBaseBlock = RV.NowRes.FindResBlock(short.Parse(args[0]));
				if (dResBaseBlock != null)
				{
					text += dResBaseBlock.name;
				}
				else
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44268)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
				}
			}
			else if (code == 402)
			{
				// A ten-entry table, so args[0] must be 0 to 9. The second entry is not passed
				// through RF.T, unlike the others.
				string[] array7 = new string[10]
				{
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(27144)),
					kgbOBx7BanbFa22Hp9.ol99ukmDA(44320),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23786)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23804)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23838)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23854)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23870)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23886)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(21224)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23902))
				};
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44330)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374) + array7[int.Parse(args[0])] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
			}
			else if (code == 403)
			{
				// args[0] chooses between a label followed by args[1] and a fixed fragment.
				// args[2] picks one of two fragments, and args[3] closes the line wrapped.
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44364));
				if (args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582))
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43384)) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(108);
				}
				else
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(6552)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(108);
				}
				text = text + ((args[2] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582)) ? kgbOBx7BanbFa22Hp9.ol99ukmDA(23822) : kgbOBx7BanbFa22Hp9.ol99ukmDA(23830)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[3] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
			}
			else if (code == 404)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44396)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				// args[0] picks one of two fragments. args[1] is parsed as short to find the
				// skill; a missing skill shows a fallback label and the raw id.
				text += ((args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582)) ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(27170)) : RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44430)));
				DSetSkill dSetSkill = RV.NowSetting.FindSkillId(short.Parse(args[1]));
				if (dSetSkill != null)
				{
					text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + dSetSkill.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
				}
				else
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44460)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
				}
			}
			else if (code == 405)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44504)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				if (args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582))
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43384)) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(108);
				}
				else
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(6552)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(108);
				}
				// The comparison here is inverted: when args[2] differs from the literal, the
				// first fragment is used. args[3] is the state id.
				text += ((args[2] != kgbOBx7BanbFa22Hp9.ol99ukmDA(12582)) ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44540)) : RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44582)));
				DSetState dSetState = RV.NowSetting.FindStateId(short.Parse(args[3]));
				if (dSetState != null)
				{
					text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + dSetState.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
				}
				else
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44624)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[3] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
				}
			}
			else if (code == 406)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44670)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				DSActor dSActor = RV.NowSetting.FindActorId(short.Parse(args[0]));
				if (dSActor != null)
				{
					// The trailing fragment for args[1] is added only when the actor exists; the
					// not-found form ignores args[1].
					text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + dSActor.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052) + ((args[1] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590)) ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44710)) : "");
				}
				else
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44758)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
				}
			}
			else if (code == 407)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44808)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374) + ((args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582)) ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(27062)) : RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44848))) + kgbOBx7BanbFa22Hp9.ol99ukmDA(108);
				// args[0] decides both the label above and which table args[1] is looked up in:
				// arms for the compared literal, armor otherwise.
				if (args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582))
				{
					DSetArms dSetArms = RV.NowSetting.FindArmsId(short.Parse(args[1]));
					if (dSetArms != null)
					{
						text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + dSetArms.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
					}
					else
					{
						text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44870)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
					}
				}
				else
				{
					DSetArmor dSetArmor = RV.NowSetting.FindArmorId(short.Parse(args[1]));
					if (dSetArmor != null)
					{
						text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + dSetArmor.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
					}
					else
					{
						text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44922)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
					}
				}
			}
			else if (code == 412)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44974)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052);
				// args[1] and args[2] are independent flags, each picking one of two fragments,
				// joined by a separator.
				text += ((args[1] != kgbOBx7BanbFa22Hp9.ol99ukmDA(4590)) ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45014)) : RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45072)));
				text += kgbOBx7BanbFa22Hp9.ol99ukmDA(108);
				text += ((args[2] != kgbOBx7BanbFa22Hp9.ol99ukmDA(4590)) ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45130)) : RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45186)));
			}
			else if (code == 413)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45242)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052);
			}
			else if (code == 414)
			{
				// args[3] is shown before args[1] and args[2], so the display order differs from
				// the storage order.
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45274)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[3] + kgbOBx7BanbFa22Hp9.ol99ukmDA(43052) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45312)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
			}
			else if (code == 415)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45352)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(108);
				if (args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(20592))
				{
					text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(6552)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
				}
				else if (args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(18064))
				{
					text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23948)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
				}
				else
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(17010)) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43040)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[0] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
				}
				text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45390)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(45432);
				// args[1] picks one of three fragments; any other value adds nothing, but the
				// closing piece is still appended.
				if (args[1] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582))
				{
					text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(960));
				}
				else if (args[1] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
				{
					text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(922));
				}
				else if (args[1] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12588))
				{
					text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(884));
				}
				text += kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
			}
			else if (code == 601)
			{
				text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45440)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				// Each argument is split on '|' into a kind and an id, and the id is parsed as
				// short. The kind picks the item, arms or armor table. A found name is followed by
				// a separator; an unknown kind adds nothing for that entry.
				for (int i = 0; i < args.Length; i++)
				{
					string[] array8 = args[i].Split('|');
					if (array8[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582))
					{
						DSetItem dSetItem = RV.NowSetting.FindItemId(short.Parse(array8[1]));
						if (dSetItem != null)
						{
							text = text + dSetItem.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(27162);
						}
						else
						{
							text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(19884)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + array8[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
						}
					}
					else if (array8[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
					{
						DSetArms dSetArms2 = RV.NowSetting.FindArmsId(short.Parse(array8[1]));
						if (dSetArms2 != null)
						{
							text = text + dSetArms2.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(27162);
						}
						else
						{
							text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(19904)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + array8[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
						}
					}
					else if (array8[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12588))
					{
						DSetArmor dSetArmor2 = RV.NowSetting.FindArmorId(short.Parse(array8[1]));
						if (dSetArmor2 != null)
						{
							text = text + dSetArmor2.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(27162);
						}
						else
						{
							text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(19926)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + array8[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
						}
					}
				}
			}
			else if (code == 602)
			{
				string[] array9 = new string[4]
				{
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45466)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45502)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45538)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45574))
				};
				// text is still empty at this point, so the result starts with the header. The
				// four-entry table needs args[0] to be 0 to 3.
				text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45610)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374) + array9[int.Parse(args[0])];
			}
			else if (code == 607)
			{
				text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45644)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				// args[0] is the kind and args[1] the id, resolved as in code 601; args[2] is then
				// appended after a label, whichever kind was given.
				if (args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582))
				{
					DSetItem dSetItem2 = RV.NowSetting.FindItemId(short.Parse(args[1]));
					if (dSetItem2 != null)
					{
						text = text + dSetItem2.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(27162);
					}
					else
					{
						text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(19884)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
					}
				}
				else if (args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590))
				{
					DSetArms dSetArms3 = RV.NowSetting.FindArmsId(short.Parse(args[1]));
					if (dSetArms3 != null)
					{
						text = text + dSetArms3.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(27162);
					}
					else
					{
						text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(19904)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
					}
				}
				else if (args[0] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12588))
				{
					DSetArmor dSetArmor3 = RV.NowSetting.FindArmorId(short.Parse(args[1]));
					if (dSetArmor3 != null)
					{
						text = text + dSetArmor3.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(27162);
					}
					else
					{
						text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(19926)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[1] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
					}
				}
				text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45676)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
			}
			else if (code == 608)
			{
				text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45714)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
				string[] array10 = new string[9]
				{
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45748)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45786)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45824)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45862)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(24056)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45900)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45938)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(45976)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46014))
				};
				// num counts the positions j whose argument equals the literal, and text2 collects
				// array10[j] for each of them. With no match a single fragment is used; when every
				// argument matches, another; otherwise the collected list. For example, nine
				// arguments with matches at positions 1 and 4 give two names, each followed by a
				// separator. The table has nine entries, so more than nine arguments overflows it
				// once a late position matches.
				int num = 0;
				string text2 = "";
				for (int j = 0; j < args.Length; j++)
				{
					if (args[j] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582))
					{
						text2 = text2 + array10[j] + kgbOBx7BanbFa22Hp9.ol99ukmDA(46052);
						num++;
					}
				}
				text = ((num != 0) ? ((num >= args.Length) ? (text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46106))) : (text + text2)) : (text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46064))));
			}
			else if (code == 609)
			{
				string text4 = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46148));
				// args[0] is compared with every base UI id as text, then with each mod key plus a
				// separator plus a mod UI id. Later matches overwrite earlier ones, so a mod match
				// wins over a base match, and within a list the last match wins. Without any match
				// the fallback label stays.
				for (int k = 0; k < RV.UIs.uis.Count; k++)
				{
					if (args[0] == (RV.UIs.uis[k].id.ToString() ?? ""))
					{
						text4 = RV.UIs.uis[k].name;
					}
				}
				for (int l = 0; l < RV.Mods.mods.Count; l++)
				{
					DUI uis = RV.Mods.mods[l].uis;
					for (int m = 0; m < uis.uis.Count; m++)
					{
						if (args[0] == RV.Mods.mods[l].key + kgbOBx7BanbFa22Hp9.ol99ukmDA(3604) + uis.uis[m].id)
						{
							text4 = uis.uis[m].name + kgbOBx7BanbFa22Hp9.ol99ukmDA(20124) + RV.Mods.mods[l].project.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(20132);
						}
					}
				}
				text = string.Format(RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46190)), text4);
			}
			else if (code == 701)
			{
				// Fills eight placeholders from args in the order 0, 1, 4, 5, 6, 7, 9, 8; args[2]
				// and args[3] are not shown. At least ten arguments are needed, and the format
				// string from RF.T must not use placeholders beyond index 7.
				text = string.Format(RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46228)), args[0], args[1], args[4], args[5], args[6], args[7], args[9], args[8]);
			}
			else if (code == 702)
			{
				text = string.Format(RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46256)), args[0]);
			}
			else if (code == 704)
			{
				text = string.Format(RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46284)), args[0], args[1]);
			}
			else if (code == 705)
			{
				string text5 = args[2];
				// When args[1] equals the compared literal, args[3] is joined to args[2] with a
				// separator, so that form needs four arguments.
				if (args[1] == kgbOBx7BanbFa22Hp9.ol99ukmDA(12594))
				{
					text5 = args[2] + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640) + args[3];
				}
				text = string.Format(RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46312)), args[0], text5);
			}
			else if (code == 706)
			{
				text = string.Format(RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46340)), args[0], args[1], args[2]);
			}
			else if (code == 707)
			{
				text = string.Format(RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46368)), args[0], args[2]);
			}
			else if (code == 708)
			{
				// args[0] is shown on its own, and the remaining arguments, shifted down by one,
				// become the arguments of a temporary code 203 event, so the condition text is
				// produced exactly as for code 203. For example, args ["a","b","c"] gives the
				// temporary event ["b","c"]. An empty args array makes the length -1 and the
				// allocation throws.
				string[] array11 = new string[args.Length - 1];
				for (int n = 0; n < array11.Length; n++)
				{
					array11[n] = args[n + 1];
				}
				DEvent dEvent = new DEvent();
				dEvent.code = 203;
				dEvent.args = array11;
				text = string.Format(RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46396)), args[0], TIf.DEvent2DIf(dEvent).getShowText());
			}
			else if (code == 710)
			{
				text = string.Format(RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46424)), args[0], args[2]);
			}
			else if (code == -32286)
			{
				// The same 'Φ' key split as in TextColor. A missing mod or trigger returns the
				// fallback text at once, skipping the formatting below.
				string[] array12 = args[0].Split('Φ');
				Mod mod = RV.Mods.findMod(array12[0]);
				if (mod == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46454));
				}
				DModTrigger dModTrigger = mod.project.FindTrigger(array12[1]);
				if (dModTrigger == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46454));
				}
				text += dModTrigger.name;
				// Only arguments after the key are formatted. args[i+1] is paired with the
				// trigger's declared argument i, passed through FMod, and the results fill the
				// placeholders of the trigger's text. The trigger must declare at least
				// args.Length - 1 arguments, or the indexing throws.
				if (args.Length > 1)
				{
					text += kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
					string[] array13 = new string[args.Length - 1];
					for (int num2 = 0; num2 < array13.Length; num2++)
					{
						array13[num2] = FMod(args[num2 + 1], dModTrigger.args[num2].type);
					}
					text += string.Format(dModTrigger.text, array13);
				}
			}
			else
			{
				// Fallback for all other codes: element 0 of the code's RE.EText entry is a
				// literal prefix, and each later element is a decimal index into args. Each
				// referenced argument has one substring replaced, and a separator follows every
				// argument except the last. For example, a template ["X","2","0"] gives X, then
				// args[2], a separator, then args[0]. A template with only the prefix gives just
				// the prefix.
				string[] array14 = RE.EText[(int)code];
				text = array14[0];
				for (int num3 = 1; num3 < array14.Length; num3++)
				{
					if (num3 == array14.Length - 1)
					{
						text += args[int.Parse(array14[num3])].Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(29348), kgbOBx7BanbFa22Hp9.ol99ukmDA(108));
					}
					else
					{
						text = text + args[int.Parse(array14[num3])].Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(29348), kgbOBx7BanbFa22Hp9.ol99ukmDA(108)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(11640);
					}
				}
			}
			return text;
		}

		/// <summary>
		/// Turns one raw trigger argument into display text according to the trigger's declared
		/// type. Several types pass the value through unchanged, type 3 maps it to one of two fixed
		/// strings, type 6 indexes a game-type list, and types 13 to 29 look up a named entry, with
		/// a fallback label when the id is unknown. Type 7 and any type not listed return the empty
		/// string. Parse failures for the lookup types throw.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string FMod(string value, int type)
		{
			if (type == 0)
			{
				return value;
			}
			if (type == 1)
			{
				return value;
			}
			if (type == 2)
			{
				return value;
			}
			if (type == 3)
			{
				// Only the one compared literal gives the first result; any other value, including
				// the empty string, gives the second.
				return (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(4590)) ? kgbOBx7BanbFa22Hp9.ol99ukmDA(46494) : kgbOBx7BanbFa22Hp9.ol99ukmDA(46480);
			}
			if (type == 4)
			{
				return value;
			}
			if (type == 5)
			{
				return value;
			}
			if (type == 6)
			{
				// For a game type other than 0 or 1 the list stays empty, so every index throws
				// ArgumentOutOfRangeException.
				List<string> list = new List<string>();
				if (RV.NowProject.gameType == 0)
				{
					list.AddRange(RI.GAME_DIR_ACT);
				}
				else if (RV.NowProject.gameType == 1)
				{
					list.AddRange(RI.GAME_DIR_RPG);
				}
				return list[int.Parse(value)];
			}
			if (type == 7)
			{
				return "";
			}
			if (type == 8)
			{
				string text;
				// Uses the same three target forms as code 401 in ToString, including the trailing
				// separator piece.
				if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(20592))
				{
					text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(6552)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(27162);
				}
				else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(18064))
				{
					text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23948)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(27162);
				}
				else
				{
					text = RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(17010)) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43040)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + value + kgbOBx7BanbFa22Hp9.ol99ukmDA(43526);
				}
				return text;
			}
			if (type == 9)
			{
				// The value is shown raw between two labels and brackets, with no lookup.
				return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46506)) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43040)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(29470) + value + kgbOBx7BanbFa22Hp9.ol99ukmDA(29476);
			}
			if (type == 10)
			{
				return value;
			}
			if (type == 11)
			{
				return value;
			}
			if (type == 12)
			{
				return value;
			}
			if (type == 13)
			{
				// Searches only the RV.NowRes actor table, whatever the project's game type,
				// unlike code 4106.
				DResActor dResActor = RV.NowRes.FindResActor(short.Parse(value));
				if (dResActor == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46528));
				}
				return dResActor.name;
			}
			if (type == 14)
			{
				DResBaseBlock dResBaseBlock = RV.NowRes.FindResBlock(short.Parse(value));
				if (dResBaseBlock == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44268));
				}
				return dResBaseBlock.name;
			}
			if (type == 15)
			{
				DResAnimBase dResAnimBase = RV.NowRes.FindResAnim(short.Parse(value));
				if (dResAnimBase == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46566));
				}
				return dResAnimBase.name;
			}
			if (type == 16)
			{
				return value;
			}
			if (type == 17)
			{
				// Types 17 to 20 resolve the id in the same way, through RF.FindValue with an int
				// id, and show the value's name.
				DValue dValue = RF.FindValue(int.Parse(value));
				if (dValue == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(14686));
				}
				return dValue.name;
			}
			if (type == 18)
			{
				DValue dValue2 = RF.FindValue(int.Parse(value));
				if (dValue2 == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(14686));
				}
				return dValue2.name;
			}
			if (type == 19)
			{
				DValue dValue3 = RF.FindValue(int.Parse(value));
				if (dValue3 == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(14686));
				}
				return dValue3.name;
			}
			if (type == 20)
			{
				DValue dValue4 = RF.FindValue(int.Parse(value));
				if (dValue4 == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(14686));
				}
				return dValue4.name;
			}
			if (type == 21)
			{
				DSActor dSActor = RV.NowSetting.FindActorId(short.Parse(value));
				if (dSActor == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46602));
				}
				return dSActor.name;
			}
			if (type == 22)
			{
				DSetItem dSetItem = RV.NowSetting.FindItemId(short.Parse(value));
				if (dSetItem == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(19884));
				}
				return dSetItem.name;
			}
			if (type == 23)
			{
				DSetArms dSetArms = RV.NowSetting.FindArmsId(short.Parse(value));
				if (dSetArms == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46648));
				}
				return dSetArms.name;
			}
			if (type == 24)
			{
				DSetArmor dSetArmor = RV.NowSetting.FindArmorId(short.Parse(value));
				if (dSetArmor == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46668));
				}
				return dSetArmor.name;
			}
			if (type == 25)
			{
				DSEnemy dSEnemy = RV.NowSetting.FindEnemy(short.Parse(value));
				if (dSEnemy == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46688));
				}
				return dSEnemy.name;
			}
			if (type == 26)
			{
				DSetState dSetState = RV.NowSetting.FindStateId(short.Parse(value));
				if (dSetState == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46726));
				}
				return dSetState.name;
			}
			if (type == 27)
			{
				DSetSkill dSetSkill = RV.NowSetting.FindSkillId(short.Parse(value));
				if (dSetSkill == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(27198));
				}
				return dSetSkill.name;
			}
			if (type == 28)
			{
				DSetBullet dSetBullet = RV.NowSetting.FindBulletId(short.Parse(value));
				if (dSetBullet == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46764));
				}
				return dSetBullet.name;
			}
			if (type == 29)
			{
				// The id is parsed as short here, while code 206 parses it as int, so ids beyond
				// the short range work there but throw here.
				DSet.DSetEvent dSetEvent = RV.NowSetting.FindEventId(short.Parse(value));
				if (dSetEvent == null)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46804));
				}
				return dSetEvent.name;
			}
			return "";
		}

		/// <summary>
		/// Formats a typed game-data reference for the type 1 value branch of code 202. Types 0 to
		/// 2 return a name with a suffix, or a fallback label. Type 3 indexes an eleven-entry table
		/// with s1, so s1 must be 0 to 10. Types 4 and 6 build text that depends on s1 and s2; type
		/// 5 returns one of four labels. Any other type, or a type 5 s1 outside 0 to 3, returns the
		/// empty string. s2 is read only by types 4 and 6.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string makeGameDataText(short type, short s1, short s2)
		{
			string text = "";
			if (type == 0)
			{
				DSetItem dSetItem = RV.NowSetting.FindItemId(s1);
				if (dSetItem != null)
				{
					return dSetItem.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23754));
				}
				return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(19884));
			}
			if (type == 1)
			{
				DSetArms dSetArms = RV.NowSetting.FindArmsId(s1);
				if (dSetArms != null)
				{
					return dSetArms.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23754));
				}
				return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46648));
			}
			if (type == 2)
			{
				DSetArmor dSetArmor = RV.NowSetting.FindArmorId(s1);
				if (dSetArmor != null)
				{
					return dSetArmor.name + kgbOBx7BanbFa22Hp9.ol99ukmDA(108) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23754));
				}
				return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46668));
			}
			if (type == 3)
			{
				// Holds the same entries as the ten-entry table of code 402, but the entry that is
				// first there comes last here, and two extra entries sit at positions 2 and 3, so
				// the same index names different entries in the two tables.
				string[] array = new string[11]
				{
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23786)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23804)),
					kgbOBx7BanbFa22Hp9.ol99ukmDA(23822),
					kgbOBx7BanbFa22Hp9.ol99ukmDA(23830),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23838)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23854)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23870)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23886)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(21224)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23902)),
					RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(27144))
				};
				return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23918)) + array[(int)s1];
			}
			if (type == 4)
			{
				// s1 values -10 and -20 map to fixed labels; any other value is shown through a
				// format string after a label.
				if (s1 == -10)
				{
					text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(6552));
				}
				else if (s1 == -20)
				{
					text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23948));
				}
				else
				{
					text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(17010)) + s1.ToString(kgbOBx7BanbFa22Hp9.ol99ukmDA(7520));
				}
				text += kgbOBx7BanbFa22Hp9.ol99ukmDA(7474);
				// s2 0 and 1 add one of two pieces before a shared label, and s2 2 adds another
				// label; any other s2 adds nothing after the separator.
				if (s2 == 0)
				{
					text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(12768) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23978));
				}
				else if (s2 == 1)
				{
					text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(12774) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23978));
				}
				else if (s2 == 2)
				{
					text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23996));
				}
			}
			else if (type == 5)
			{
				// Each s1 value from 0 to 3 returns at once; other values fall through to the
				// final return with empty text.
				if (s1 == 0)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46842)) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43040));
				}
				if (s1 == 1)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(24056));
				}
				if (s1 == 2)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(24094));
				}
				if (s1 == 3)
				{
					return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(24124));
				}
			}
			else if (type == 6)
			{
				// s1 is shown in plain decimal between labels, and the s2 suffixes follow the same
				// rules as type 4.
				text = text + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43384)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41950) + s1.ToString() + kgbOBx7BanbFa22Hp9.ol99ukmDA(46864);
				if (s2 == 0)
				{
					text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(12768) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23978));
				}
				else if (s2 == 1)
				{
					text = text + kgbOBx7BanbFa22Hp9.ol99ukmDA(12774) + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23978));
				}
				else if (s2 == 2)
				{
					text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23996));
				}
			}
			return text;
		}

		/// <summary>
		/// Stores the parent without joining its list unless autoAdd is set. args starts as an
		/// empty array rather than null, so save and the length checks work on a new node, and
		/// events starts as null. With autoAdd, parent.events must already exist, or addParent
		/// throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DEvent(DEvent parent = null, bool autoAdd = false)
		{
			this.parent = parent;
			code = 0;
			args = new string[0];
			events = null;
			if (autoAdd)
			{
				addParent();
			}
		}

		/// <summary>
		/// With no parent nothing happens. Index -1 appends; any other index inserts at that
		/// position, which List.Insert rejects outside 0 to Count. Nothing checks whether the node
		/// is already in the list, so a second call adds it twice.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void addParent(int index = -1)
		{
			if (parent != null)
			{
				if (index == -1)
				{
					parent.events.Add(this);
				}
				else
				{
					parent.events.Insert(index, this);
				}
			}
		}

		/// <summary>
		/// Reads fields in the order save writes them: code, argument count, the arguments, then
		/// the child count. A negative count leaves events untouched, which is null for a node made
		/// by the constructor. Each child is built with this node as parent but without autoAdd, so
		/// it enters events only once, through the Add below.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void read(ReadData rd)
		{
			code = rd.ReadShort();
			// A negative argument count makes the array allocation throw, so the data must come
			// from save.
			int num = rd.ReadInt();
			args = new string[num];
			for (int i = 0; i < args.Length; i++)
			{
				args[i] = rd.ReadString();
			}
			num = rd.ReadInt();
			if (num >= 0)
			{
				events = new List<DEvent>();
				for (int j = 0; j < num; j++)
				{
					DEvent dEvent = new DEvent(this);
					dEvent.read(rd);
					dEvent.parent = this;
					events.Add(dEvent);
				}
			}
		}

		/// <summary>
		/// Children are written recursively right after their parent's count, depth first. For
		/// example, code 5 with args ["a"] and null events gives the short, the int 1, the string
		/// and then the negative marker.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] save()
		{
			List<byte> list = new List<byte>();
			WriteData.writeShort(list, code);
			WriteData.writeInt(list, args.Length);
			for (int i = 0; i < args.Length; i++)
			{
				WriteData.writeString(list, args[i]);
			}
			if (events == null)
			{
				// Any negative count makes read skip the child list, so the events stays null
				// after loading.
				WriteData.writeInt(list, -3398);
			}
			else
			{
				WriteData.writeInt(list, events.Count);
				for (int j = 0; j < events.Count; j++)
				{
					list.AddRange(events[j].save());
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// The copy holds the same parent reference and so has the same Deep, but it is not
		/// inserted into parent.events; call addParent to place it. args and events go through
		/// RP.Copy, and a null events stays null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DEvent copy()
		{
			return new DEvent
			{
				code = code,
				args = RP.Copy(args),
				events = ((events == null) ? null : RP.Copy(events)),
				parent = parent
			};
		}

		/// <summary>
		/// Assigns the array reference, so afterwards both events share one array, and changing an
		/// element through either one shows in both.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void updateArgs(DEvent evt)
		{
			args = evt.args;
		}

		/// <summary>
		/// Assigns the list reference, so both events share one child list. The children's parent
		/// fields still point at their former parent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void updateEvents(DEvent evt)
		{
			events = evt.events;
		}
	}
}
