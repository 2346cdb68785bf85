/*
 * Runs the game scene on a V8 JavaScript engine. init exposes host types and objects to scripts,
 * runs the embedded scripts and a script list read from a file, then any mod scripts, calls the
 * script's init and start functions, and launches a background logic thread. update is the draw
 * path: it paints the video bitmap when one is set, and otherwise calls the script's draw
 * function. updateLogic runs a fixed script snippet roughly every 17 ms on the background thread.
 * Both threads use the same engine, and the shared STOP flag halts both loops once a script error
 * is caught.
 */
using Microsoft.ClearScript;
using Microsoft.ClearScript.V8;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using belroLor.js;

namespace belroLor
{
	public class SMain : SceneBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SMain()
		{
			this.rand = new Random();
			// STOP starts false so that both update and the logic loop run until a script error
			// sets it.
			this.STOP = false;
			this.wait = 30;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void init()
		{
			// The scene rectangle always spans the full game area given by IVal.GWidth and
			// IVal.GHeight.
			IVal.SceneRect = new Rectangle(0, 0, IVal.GWidth, IVal.GHeight);
			Console.WriteLine(IVal.Text[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(662)]);
			Console.WriteLine(IVal.Text[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(748)]);
			Console.WriteLine("");
			Console.WriteLine(IVal.Text[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(852)]);
			Console.WriteLine("");
			Console.WriteLine(IVal.Text[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1144)] + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4146));
			Console.WriteLine(IVal.Text[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1144)] + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4164));
			V8ScriptEngineFlags v8ScriptEngineFlags = V8ScriptEngineFlags.None;
			this.engine = new V8ScriptEngine(v8ScriptEngineFlags);
			Console.WriteLine(IVal.Text[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1144)] + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4206) + IVal.Text[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1168)]);
			Console.WriteLine("");
			Console.WriteLine("");
			// AddHostType makes each type's static members reachable from scripts under the given
			// name, while AddHostObject below exposes specific instances; JSprite, JViewport and
			// JBCof get this scene so that script calls can reach back into it.
			this.engine.AddHostType(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4246), typeof(Console));
			this.engine.AddHostType(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4264), typeof(belroLor.js.JFuc));
			this.engine.AddHostType(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4284), typeof(IInput));
			this.engine.AddHostType(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4308), typeof(IAudio));
			this.engine.AddHostType(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4332), typeof(IWeb));
			this.engine.AddHostType(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4352), typeof(IFont));
			this.engine.AddHostType(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4374), typeof(IVal));
			this.jbitmap = new belroLor.js.JBitmap();
			this.jsprite = new belroLor.js.JSprite(this);
			this.jviewport = new belroLor.js.JViewport(this);
			this.jbcof = new belroLor.js.JBCof(this);
			this.engine.AddHostObject(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4394), this.jbitmap);
			this.engine.AddHostObject(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4414), this.jsprite);
			this.engine.AddHostObject(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4440), this.jviewport);
			this.engine.AddHostObject(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4470), this.jbcof);
			this.engine.AddHostType(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4492), typeof(IRWFile));
			this.engine.AddHostObject(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4518), new belroLor.js.JDll());
			// The if2d resource runs first, so whatever it defines is already present when the
			// file scripts, the ui resource and mod scripts run.
			V8Script script = this.engine.Compile(Properties.Resources.if2d);
			this.engine.Execute(script);
			IRWFile irwfile = new IRWFile(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4538));
			// The file holds a count and then that many string pairs; the first string of each
			// pair is read and discarded, and the second is appended. With a count of 2, four
			// strings are read and the 2nd and 4th are joined with no separator, so a piece ending
			// without a line break or semicolon runs into the next one.
			int num = irwfile.ReadInt();
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < num; i++)
			{
				irwfile.ReadString();
				stringBuilder.Append(new StringBuilder(irwfile.ReadString()));
			}
			V8Script script2 = this.engine.Compile(stringBuilder.ToString());
			this.engine.Execute(script2);
			V8Script script3 = this.engine.Compile(Properties.Resources.ui);
			this.engine.Execute(script3);
			// With mods loaded, each mod's script pieces are joined and run, then init and start
			// are called once each, and only after that does each mod's initJs run; without mods,
			// only start is called and init is never called.
			if (IVal.Mod != null)
			{
				for (int j = 0; j < IVal.Mod.mods.Count; j++)
				{
					// A mod with no script pieces is skipped here and gets no console line, but
					// its initJs still runs in the loop further down.
					if (IVal.Mod.mods[j].script.list.Count > 0)
					{
						StringBuilder stringBuilder2 = new StringBuilder();
						for (int k = 0; k < IVal.Mod.mods[j].script.list.Count; k++)
						{
							stringBuilder2.Append(IVal.Mod.mods[j].script.list[k].script);
						}
						V8Script script4 = this.engine.Compile(stringBuilder2.ToString());
						this.engine.Execute(script4);
						Console.WriteLine(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4566) + IVal.Text[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1144)] + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4574) + IVal.Mod.mods[j].project.name + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(3334) + IVal.Text[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1168)]);
					}
				}
				try
				{
					this.engine.Script.init();
				}
				catch (ScriptEngineException ex)
				{
					// In debug the error is only printed; otherwise a message box is shown and the
					// process is killed, so setting STOP matters only in debug.
					if (IVal.DEBUG)
					{
						Console.WriteLine(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4606) + ex.ErrorDetails);
					}
					else
					{
						MessageBox.Show(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4640) + ex.ErrorDetails, IVal.Text[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1198)], MessageBoxButtons.OK, MessageBoxIcon.Hand);
						Process.GetCurrentProcess().Kill();
					}
					this.STOP = true;
				}
				// start is still attempted after init has failed, because this try block runs
				// whatever happened above.
				try
				{
					this.engine.Script.start();
				}
				catch (ScriptEngineException ex2)
				{
					if (IVal.DEBUG)
					{
						Console.WriteLine(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4606) + ex2.ErrorDetails);
					}
					else
					{
						MessageBox.Show(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4640) + ex2.ErrorDetails, IVal.Text[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1198)], MessageBoxButtons.OK, MessageBoxIcon.Hand);
						Process.GetCurrentProcess().Kill();
					}
					this.STOP = true;
				}
				for (int l = 0; l < IVal.Mod.mods.Count; l++)
				{
					// initJs defaults to an empty string, so a mod that sets none compiles and
					// runs an empty script.
					V8Script script5 = this.engine.Compile(IVal.Mod.mods[l].project.js.initJs);
					this.engine.Execute(script5);
				}
			}
			else
			{
				try
				{
					this.engine.Script.start();
				}
				catch (ScriptEngineException ex3)
				{
					if (IVal.DEBUG)
					{
						Console.WriteLine(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4606) + ex3.ErrorDetails);
					}
					else
					{
						MessageBox.Show(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4640) + ex3.ErrorDetails, IVal.Text[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1198)], MessageBoxButtons.OK, MessageBoxIcon.Hand);
						Process.GetCurrentProcess().Kill();
					}
					this.STOP = true;
				}
			}
			this.logic = new Thread(this.updateLogic);
			// As a background thread, the logic loop does not keep the process alive once the
			// foreground threads end.
			this.logic.IsBackground = true;
			this.logic.Start();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void update()
		{
			// Nothing in this class resets STOP, so once a script error is caught, drawing stays
			// stopped for the life of the scene.
			if (this.STOP)
			{
				return;
			}
			try
			{
				// While IVal.Voideo is set, the script draw function is skipped entirely and only
				// the video frame is painted.
				if (IVal.Voideo != null)
				{
					if (IVal.VoideoBitmap != null)
					{
						double[] array = IVal.Voideo.tag as double[];
						// Element 2 of the tag selects the mode: 1.0 stretches the frame to GWidth
						// by GHeight, and any other value draws it at the origin at its own size.
						if (array[2] == 1.0)
						{
							IVal.Voideo.drawBitmapRect(IVal.VoideoBitmap, 0f, 0f, (float)IVal.GWidth, (float)IVal.GHeight, false);
						}
						else
						{
							IVal.Voideo.drawBitmap(IVal.VoideoBitmap, 0f, 0f, false);
						}
					}
				}
				else
				{
					this.engine.Script.draw();
				}
			}
			catch (ScriptEngineException ex)
			{
				this.engine.GetStackTrace();
				if (IVal.DEBUG)
				{
					Console.WriteLine(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4606) + ex.ErrorDetails);
				}
				else
				{
					MessageBox.Show(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4640) + ex.ErrorDetails, IVal.Text[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1198)], MessageBoxButtons.OK, MessageBoxIcon.Hand);
					Process.GetCurrentProcess().Kill();
				}
				this.STOP = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double GetTimestamp(DateTime d)
		{
			// Returns milliseconds since 1970-01-01 without regard to the DateTime kind; for
			// example, 1970-01-02 gives 86,400,000.
			return (d - new DateTime(1970, 1, 1)).TotalMilliseconds;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void updateLogic()
		{
			while (true)
			{
				// Sleeping 17 ms before each pass caps the loop at about 58 passes per second,
				// fewer once script time is added. STOP is checked after the sleep, so a stop
				// takes effect within one pass.
				Thread.Sleep(17);
				if (this.STOP)
				{
					break;
				}
				try
				{
					((ScriptEngine)this.engine).Execute(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4716));
				}
				catch (ScriptEngineException ex)
				{
					((ScriptEngine)this.engine).GetStackTrace();
					// Unlike update, errors on this thread are only printed, whatever the DEBUG
					// setting, and STOP then ends both loops.
					Console.WriteLine(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4606) + ex.ErrorDetails);
					this.STOP = true;
				}
				catch (Exception ex2)
				{
					Console.WriteLine(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2658) + ex2.Message);
					this.STOP = true;
				}
			}
		}

		/// <summary>
		/// Nothing is released here; the engine and the logic thread are left as they are.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void dispose()
		{
		}

		private Random rand;

		/// <summary>
		/// One engine is shared by init, update on the calling thread, and updateLogic on the
		/// background thread.
		/// </summary>
		private V8ScriptEngine engine;

		private Thread logic;

		/// <summary>
		/// Written by both threads and read by both loops to decide whether to continue.
		/// </summary>
		private bool STOP;

		public belroLor.js.JBitmap jbitmap;

		public belroLor.js.JSprite jsprite;

		public belroLor.js.JViewport jviewport;

		public belroLor.js.JBCof jbcof;

		private int wait;
	}
}
