/*
 * A WPF panel that edits the bullet definitions held by the owning settings window and previews
 * the selected one live on a canvas. init binds the list, fills the list box and starts a
 * background thread that runs updateGo on the UI thread about every 17 ms. Selecting an item loads
 * it through initItem; while isInit is set the change handlers do not write back, and otherwise
 * each one copies its control into now and calls win.edit(). updateGo moves the live preview
 * objects, and on every 61st tick fires a new volley fanned across the configured angle range.
 * Close stops the thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GarneLix;
using GarneLix.window;
using GarneLix.Root;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Game;
using GarneLix.Game;
using System.Windows.Media.Imaging;

namespace GarneLix.Setting
{
	public partial class SBullet : UserControl
	{
		private WSetting win;

		/// <summary>
		/// Assigned from win.ESet.setBullet in init; Add and Remove below act on that list, and the
		/// list box is rebuilt from it by listInit.
		/// </summary>
		private List<DSetBullet> data;

		/// <summary>
		/// The bullet being edited; every handler writes into it and the preview reads its fields
		/// each tick.
		/// </summary>
		private DSetBullet now;

		private Thread m_timer;

		/// <summary>
		/// True while initItem pushes stored values into the controls, so their change handlers
		/// skip writing back and marking the settings as edited.
		/// </summary>
		private bool isInit;

		/// <summary>
		/// Static, so the last selection carries over to the next instance and init reselects it.
		/// </summary>
		private static int oldIndex;

		/// <summary>
		/// baseLine shows the firing direction; zLine1 and zLine2 mark the two edges of the spread.
		/// </summary>
		private Line baseLine;

		private Line zLine1;

		private Line zLine2;

		/// <summary>
		/// Live preview objects; each one's Tag holds a double[] whose first two entries are its x
		/// and y velocity in pixels per tick.
		/// </summary>
		private List<GSprite> sprites;

		private List<GAnim> anims;

		private List<GParticle> particles;

		/// <summary>
		/// Ticks left before the next volley; maxTimes is the value it is reset to after each
		/// volley.
		/// </summary>
		private int times;

		private int maxTimes;

		private delegate void update();

		public SBullet()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Aborting makes runAnim leave its loop; until this runs the thread keeps invoking
		/// updateGo.
		/// </summary>
		public void Close()
		{
			if (m_timer != null)
			{
				m_timer.Abort();
				m_timer = null;
			}
			GC.Collect();
		}

		/// <summary>
		/// Runs on the background thread: each pass executes updateGo synchronously on the UI
		/// thread, then sleeps 17 ms, giving roughly 60 ticks per second. The abort from Close
		/// surfaces as ThreadAbortException, which is caught and logged.
		/// </summary>
		public void runAnim()
		{
			try
			{
				while (m_timer.ThreadState != System.Threading.ThreadState.Aborted)
				{
					Dispatcher.Invoke(new update(updateGo));
					Thread.Sleep(17);
				}
			}
			catch (ThreadAbortException ex)
			{
				RF.Log(ex.Message);
			}
		}

		public void init(WSetting win)
		{
			this.win = win;
			// For game type 1 the gravity checkbox is hidden.
			if (RV.NowProject.gameType == 1)
			{
				c1.Visibility = Visibility.Collapsed;
			}
			data = win.ESet.setBullet;
			// win must already be set here, since list_SelectionChanged ignores selections while
			// win is null and initItem calls into win.
			listInit(oldIndex);
			// Started after the list is filled, so a selected bullet normally exists by the first
			// tick.
			m_timer = new Thread((ThreadStart)delegate
			{
				runAnim();
			});
			m_timer.Start();
			list.ScrollIntoView(list.SelectedItem);
		}

		/// <summary>
		/// Loads a bullet into the controls and resets the preview; isInit brackets the whole load
		/// so the handlers fired by these assignments do not write back.
		/// </summary>
		private void initItem(DSetBullet data)
		{
			isInit = true;
			now = data;
			name.Text = now.name;
			msg.Text = now.msg;
			r1.IsChecked = now.userPic;
			r2.IsChecked = now.userAnim;
			btPic.IsEnabled = now.userPic;
			btAnim.IsEnabled = now.userAnim;
			// An empty file name shows a placeholder caption instead of a blank button.
			if ("" == now.picFile)
			{
				btPic.Content = RF.T("str_13626");
			}
			else
			{
				btPic.Content = now.picFile;
			}
			// setAnim's return value is stored back, so the id kept is whatever setAnim returns
			// for the button.
			now.animId = win.setAnim(btAnim, now.animId);
			c1.IsChecked = now.isGravity;
			c2.IsChecked = now.isTrack;
			c3.IsChecked = now.isPenetration;
			num.Value = now.bulletNum;
			speed.Value = now.bulletSpeed;
			time.Value = now.time;
			now.hitAnimId = win.setAnim(btjzhong, now.hitAnimId);
			s1.Value = now.angle;
			n1.Value = now.angle;
			s2.Value = now.range;
			n2.Value = now.range;
			initCanvas();
			isInit = false;
		}

		/// <summary>
		/// The new bullet gets an id from the settings' id maker; selecting the last index loads it
		/// into the editor.
		/// </summary>
		private void addBtn_Click(object sender, RoutedEventArgs e)
		{
			win.edit();
			short data = win.ESet.MakerBulletId();
			this.data.Add(new DSetBullet(data));
			listInit(this.data.Count - 1);
		}

		private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The selection is null while listInit clears the items, and win is null before init,
			// so both cases are skipped.
			if (list.SelectedItem != null && win != null)
			{
				g1.IsEnabled = true;
				ListBoxItem listBoxItem = list.SelectedItem as ListBoxItem;
				oldIndex = list.SelectedIndex;
				initItem(listBoxItem.Tag as DSetBullet);
			}
		}

		/// <summary>
		/// Rebuilds every item with an "id:name" caption and the bullet itself as Tag; setting
		/// SelectedIndex raises SelectionChanged, which loads that bullet.
		/// </summary>
		public void listInit(int index = 0)
		{
			list.Items.Clear();
			for (int i = 0; i < data.Count; i++)
			{
				ListBoxItem listBoxItem = new ListBoxItem();
				listBoxItem.Content = data[i].id + ":" + data[i].name;
				listBoxItem.Tag = data[i];
				list.Items.Add(listBoxItem);
			}
			list.SelectedIndex = index;
		}

		private void list_onCopy(int index)
		{
			if (list.SelectedItem != null)
			{
				ListBoxItem listBoxItem = list.SelectedItem as ListBoxItem;
				DSetBullet data = listBoxItem.Tag as DSetBullet;
				RF.SaveToClipboard(data);
			}
		}

		private void list_onPast(int index)
		{
			// A pasted bullet gets a fresh id so it does not share the id of the bullet it was
			// copied from.
			DSetBullet dSetBullet = RF.LoadForClipboard<DSetBullet>("str_25326");
			if (dSetBullet != null)
			{
				dSetBullet.id = win.ESet.MakerBulletId();
				data.Add(dSetBullet);
				listInit(data.Count - 1);
				win.edit();
			}
		}

		private void list_onDel(int index)
		{
			if (list.SelectedItem != null)
			{
				win.edit();
				ListBoxItem listBoxItem = list.SelectedItem as ListBoxItem;
				DSetBullet item = listBoxItem.Tag as DSetBullet;
				data.Remove(item);
				// After a delete the list is rebuilt with the first item selected.
				listInit();
			}
		}

		private void msg_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (now != null && !isInit)
			{
				now.msg = msg.Text;
				win.edit();
			}
		}

		private void name_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (now != null && !isInit)
			{
				now.name = name.Text;
				ListBoxItem listBoxItem = list.SelectedItem as ListBoxItem;
				// Keeps the list caption in step with the edited name.
				if (listBoxItem != null) listBoxItem.Content = now.id + ":" + now.name;
				win.edit();
			}
		}

		/// <summary>
		/// Picture and animation are exclusive: checking one clears the other flag and enables only
		/// the matching button.
		/// </summary>
		private void r1_Checked(object sender, RoutedEventArgs e)
		{
			if (now != null && !isInit)
			{
				now.userPic = r1.IsChecked.Value;
				now.userAnim = !now.userPic;
				btPic.IsEnabled = now.userPic;
				btAnim.IsEnabled = now.userAnim;
				win.edit();
			}
		}

		private void btPic_Click(object sender, RoutedEventArgs e)
		{
			WResSelect wResSelect = new WResSelect(6, now.picFile != "", -1, now.picFile);
			wResSelect.Owner = Window.GetWindow(this);
			if (wResSelect.ShowDialog() == true)
			{
				// The chosen path has the work path and its separator stripped, so picFile is
				// stored relative; updateGo rejoins it with the same separator.
				string text = (wResSelect.SelectItem as string).Replace(RV.WorkPath + "\\\\", "");
				now.picFile = text;
				btPic.Content = now.picFile;
				win.edit();
			}
		}

		private void r2_Checked(object sender, RoutedEventArgs e)
		{
			if (now != null && !isInit)
			{
				now.userAnim = r2.IsChecked.Value;
				now.userPic = !now.userAnim;
				btPic.IsEnabled = now.userPic;
				btAnim.IsEnabled = now.userAnim;
				win.edit();
			}
		}

		/// <summary>
		/// OK stores the chosen id, a delete in the dialog sets 0, and plain cancel leaves the id
		/// as it was; the button and edited flag are refreshed in every case.
		/// </summary>
		private void btAnim_Click(object sender, RoutedEventArgs e)
		{
			if (now != null)
			{
				WAnimSelect wAnimSelect = new WAnimSelect(now.animId, now.animId > 0);
				wAnimSelect.Owner = Window.GetWindow(this);
				if (wAnimSelect.ShowDialog() == true)
				{
					now.animId = wAnimSelect.SelectId;
				}
				else if (wAnimSelect.isDel)
				{
					now.animId = 0;
				}
				win.setAnim(btAnim, now.animId);
				win.edit();
			}
		}

		private void c1_Click(object sender, RoutedEventArgs e)
		{
			if (now != null && !isInit)
			{
				now.isGravity = c1.IsChecked.Value;
				win.edit();
			}
		}

		private void c2_Click(object sender, RoutedEventArgs e)
		{
			if (now != null && !isInit)
			{
				now.isTrack = c2.IsChecked.Value;
				win.edit();
			}
		}

		private void c3_Click(object sender, RoutedEventArgs e)
		{
			if (now != null && !isInit)
			{
				now.isPenetration = c3.IsChecked.Value;
				win.edit();
			}
		}

		private void num_OnValueChanged(iFNumberBox sender)
		{
			if (now != null && !isInit)
			{
				now.bulletNum = (short)num.Value;
				win.edit();
			}
		}

		private void speed_OnValueChanged(iFNumberBox sender)
		{
			if (now != null && !isInit)
			{
				now.bulletSpeed = (short)speed.Value;
				win.edit();
			}
		}

		private void time_OnValueChanged(iFNumberBox sender)
		{
			if (now != null && !isInit)
			{
				now.time = (short)time.Value;
				win.edit();
			}
		}

		private void btjzhong_Click(object sender, RoutedEventArgs e)
		{
			if (now != null)
			{
				WAnimSelect wAnimSelect = new WAnimSelect(now.hitAnimId, now.hitAnimId > 0);
				wAnimSelect.Owner = Window.GetWindow(this);
				if (wAnimSelect.ShowDialog() == true)
				{
					now.hitAnimId = wAnimSelect.SelectId;
				}
				else if (wAnimSelect.isDel)
				{
					now.hitAnimId = 0;
				}
				win.setAnim(btjzhong, now.hitAnimId);
				win.edit();
			}
		}

		/// <summary>
		/// Copies the slider, truncated to short, into n1; now.angle itself is written only in
		/// n1_OnValueChanged.
		/// </summary>
		private void s1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (now != null && !isInit)
			{
				n1.Value = (short)s1.Value;
				win.edit();
			}
		}

		/// <summary>
		/// Keeps slider and number box in step, stores the angle and redraws the guide lines.
		/// </summary>
		private void n1_OnValueChanged(iFNumberBox sender)
		{
			if (now != null && !isInit)
			{
				s1.Value = (double)n1.Value;
				now.angle = (short)n1.Value;
				updateLine();
				win.edit();
			}
		}

		private void s2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (now != null && !isInit)
			{
				n2.Value = (short)s2.Value;
				win.edit();
			}
		}

		private void n2_OnValueChanged(iFNumberBox sender)
		{
			if (now != null && !isInit)
			{
				s2.Value = (double)n2.Value;
				now.range = (short)n2.Value;
				updateLine();
				win.edit();
			}
		}

		/// <summary>
		/// Clears the canvas and the preview lists and, when a bullet is selected, builds fresh
		/// lists and guide lines; times = 0 makes the next tick fire a volley at once.
		/// </summary>
		public void initCanvas()
		{
			canvas.Children.Clear();
			if (sprites != null)
			{
				sprites.Clear();
			}
			if (anims != null)
			{
				anims.Clear();
			}
			if (particles != null)
			{
				particles.Clear();
			}
			if (now != null)
			{
				sprites = new List<GSprite>();
				anims = new List<GAnim>();
				particles = new List<GParticle>();
				baseLine = new System.Windows.Shapes.Line();
				baseLine.Stroke = Brushes.White;
				baseLine.StrokeThickness = 1.0;
				baseLine.Opacity = 0.5;
				zLine1 = new System.Windows.Shapes.Line();
				zLine1.Stroke = Brushes.Red;
				zLine1.StrokeThickness = 1.0;
				zLine1.Opacity = 0.8;
				zLine2 = new System.Windows.Shapes.Line();
				zLine2.Stroke = Brushes.Red;
				zLine2.StrokeThickness = 1.0;
				zLine2.Opacity = 0.8;
				updateLine();
				canvas.Children.Add(baseLine);
				canvas.Children.Add(zLine1);
				canvas.Children.Add(zLine2);
				times = 0;
				maxTimes = 60;
			}
		}

		/// <summary>
		/// Draws 1000-pixel guide lines from the canvas center. Canvas y grows downward, so angle
		/// 90 points straight down. range / 2 is integer division: angle 90 with range 45 puts the
		/// edges at 68 and 112 degrees.
		/// </summary>
		public void updateLine()
		{
			if (baseLine != null)
			{
				int num = 1000;
				baseLine.X1 = canvas.ActualWidth / 2.0;
				baseLine.Y1 = canvas.ActualHeight / 2.0;
				double num2 = Math.PI * ((double)now.angle * 1.0) / 180.0;
				baseLine.X2 = baseLine.X1 + (int)(Math.Cos(num2) * (double)num);
				baseLine.Y2 = baseLine.Y1 + (int)(Math.Sin(num2) * (double)num);
				zLine1.X1 = canvas.ActualWidth / 2.0;
				zLine2.X1 = zLine1.X1;
				zLine1.Y1 = canvas.ActualHeight / 2.0;
				zLine2.Y1 = zLine1.Y1;
				double num3 = Math.PI * ((double)(now.angle - now.range / 2) * 1.0) / 180.0;
				double num4 = Math.PI * ((double)(now.angle + now.range / 2) * 1.0) / 180.0;
				zLine1.X2 = zLine1.X1 + (int)(Math.Cos(num3) * (double)num);
				zLine1.Y2 = zLine1.Y1 + (int)(Math.Sin(num3) * (double)num);
				zLine2.X2 = zLine2.X1 + (int)(Math.Cos(num4) * (double)num);
				zLine2.Y2 = zLine2.Y1 + (int)(Math.Sin(num4) * (double)num);
			}
		}

		/// <summary>
		/// Tag layout for sprites and animations is [dx, dy, ticksStopped]. Gravity adds 0.04 to dy
		/// each tick. An object is removed after more than 180 ticks without moving, or on leaving
		/// the box from minus its own size up to 1000. The loops run backwards so removing an entry
		/// does not skip the next one.
		/// </summary>
		public void updateGo()
		{
			if (now != null)
			{
				if (sprites != null)
				{
					for (int num = sprites.Count - 1; num >= 0; num--)
					{
						double[] array = sprites[num].Tag as double[];
						sprites[num].X += array[0];
						sprites[num].Y += array[1];
						if (array[0] == 0.0 && array[1] == 0.0)
						{
							array[2] += 1.0;
						}
						if (now.isGravity)
						{
							array[1] += 0.04;
						}
						if (array[2] > 180.0 || sprites[num].X >= 1000.0 || sprites[num].Y >= 1000.0 || sprites[num].X < 0.0 - sprites[num].Width || sprites[num].Y < 0.0 - sprites[num].Height)
						{
							sprites[num].dispose();
							sprites.Remove(sprites[num]);
						}
					}
				}
				if (anims != null)
				{
					for (int num2 = anims.Count - 1; num2 >= 0; num2--)
					{
						double[] array2 = anims[num2].Tag as double[];
						anims[num2].update();
						anims[num2].X += array2[0];
						anims[num2].Y += array2[1];
						if (array2[0] == 0.0 && array2[1] == 0.0)
						{
							array2[2] += 1.0;
						}
						if (now.isGravity)
						{
							array2[1] += 0.04;
						}
						if (array2[2] > 180.0 || anims[num2].X >= 1000.0 || anims[num2].Y >= 1000.0 || anims[num2].X < 0.0 - anims[num2].Width || anims[num2].Y < 0.0 - anims[num2].Height)
						{
							anims[num2].dispose();
							anims.Remove(anims[num2]);
						}
					}
				}
				// Particles have no stop counter and are removed outside -100 to 1000 on either
				// axis.
				if (particles != null)
				{
					for (int num3 = particles.Count - 1; num3 >= 0; num3--)
					{
						double[] array3 = particles[num3].Tag as double[];
						particles[num3].play();
						particles[num3].x += array3[0];
						particles[num3].y += array3[1];
						if (now.isGravity)
						{
							array3[1] += 0.04;
						}
						if (particles[num3].x >= 1000.0 || particles[num3].y >= 1000.0 || particles[num3].x < -100.0 || particles[num3].y < -100.0)
						{
							particles[num3].dispose();
							particles.Remove(particles[num3]);
						}
					}
				}
				// Counts down 60 ticks between volleys, so a volley fires every 61st tick.
				if (times > 0)
				{
					times--;
					return;
				}
				times = maxTimes;
				double num4 = canvas.ActualWidth / 2.0;
				double num5 = canvas.ActualHeight / 2.0;
				// Only one kind of preview is shown at a time, so the other lists are cleared. The
				// start angle is angle - range/2 and the step is range/(bulletNum-1). With 1
				// bullet the divisor is forced to 1 to avoid dividing by zero, and the bullet
				// flies along angle itself. Example: angle 0, range 90, 3 bullets gives a start of
				// -45 and a step of 45, so the shots go at -45, 0 and 45 degrees, each at
				// bulletSpeed pixels per tick.
				if (now.userPic)
				{
					anims.Clear();
					particles.Clear();
					double num6 = now.angle - now.range / 2 * 1.0;
					double num7 = now.bulletNum - 1;
					if (num7 == 0.0)
					{
						num7 = 1.0;
					}
					double num8 = now.range / num7;
					string text = RV.WorkPath + "\\\\" + now.picFile;
					// Nothing is spawned when the picture file is absent.
					if (File.Exists(text))
					{
						for (int i = 0; i < now.bulletNum; i++)
						{
							GSprite gSprite = new GSprite(canvas, RF.CacheGet(text, false), default(Rect));
							gSprite.X = num4;
							gSprite.Y = num5;
							double num9 = Math.PI * ((num6 + num8 * (double)i) * 1.0) / 180.0;
							if (now.bulletNum == 1)
							{
								num9 = Math.PI * ((double)now.angle * 1.0) / 180.0;
							}
							double num10 = Math.Cos(num9) * (double)now.bulletSpeed;
							double num11 = Math.Sin(num9) * (double)now.bulletSpeed;
							if (now.bulletNum == 1)
							{
								gSprite.Angle = now.angle;
							}
							else
							{
								gSprite.Angle = num6 + num8 * (double)i;
							}
							gSprite.Tag = new double[]
							{
								num10,
								num11,
								0.0
							};
							sprites.Add(gSprite);
						}
					}
					return;
				}
				if (now.userAnim)
				{
					sprites.Clear();
					double num12 = now.angle - now.range / 2 * 1.0;
					double num13 = now.bulletNum - 1;
					if (num13 == 0.0)
					{
						num13 = 1.0;
					}
					double num14 = now.range / num13;
					DResAnimBase dResAnimBase = RV.NowRes.FindResAnim(now.animId);
					if (dResAnimBase != null)
					{
						// Frame animations spawn GAnim objects using the same fan of angles as
						// pictures.
						if (dResAnimBase is DResAnimFrame)
						{
							particles.Clear();
							for (int j = 0; j < now.bulletNum; j++)
							{
								GAnim gAnim = new GAnim(canvas, dResAnimBase as DResAnimFrame);
								gAnim.X = num4;
								gAnim.Y = num5;
								double num15 = Math.PI * ((num12 + num14 * (double)j) * 1.0) / 180.0;
								if (now.bulletNum == 1)
								{
									num15 = Math.PI * ((double)now.angle * 1.0) / 180.0;
								}
								double num16 = Math.Cos(num15) * (double)now.bulletSpeed;
								double num17 = Math.Sin(num15) * (double)now.bulletSpeed;
								if (now.bulletNum == 1)
								{
									gAnim.Angle = now.angle;
								}
								else
								{
									gAnim.Angle = num12 + num14 * (double)j;
								}
								gAnim.Tag = new double[]
								{
									num16,
									num17,
									0.0
								};
								anims.Add(gAnim);
							}
							return;
						}
						// Particle animations load every texture of the resource once and share
						// the array among all emitters. Their Tag carries only the two velocity
						// components.
						if (dResAnimBase is DResAnimParticle)
						{
							anims.Clear();
							DResAnimParticle dResAnimParticle = dResAnimBase as DResAnimParticle;
							BitmapImage[] array4 = new BitmapImage[dResAnimParticle.files.Count];
							for (int k = 0; k < array4.Length; k++)
							{
								array4[k] = RF.CacheGet(RV.WorkPath + "\\\\" + dResAnimParticle.files[k], false);
							}
							for (int l = 0; l < now.bulletNum; l++)
							{
								GParticle gParticle = new GParticle(canvas, array4, dResAnimParticle.number, dResAnimParticle.time, dResAnimParticle.launchType);
								gParticle.x = num4;
								gParticle.y = num5;
								gParticle.radii = dResAnimParticle.radius;
								gParticle.line = dResAnimParticle.distance;
								gParticle.dir = dResAnimParticle.dir;
								gParticle.isG = dResAnimParticle.isGravity;
								gParticle.rect = new Rect(num4, num4, (double)dResAnimParticle.width, (double)dResAnimParticle.height);
								double num18 = Math.PI * ((num12 + num14 * (double)l) * 1.0) / 180.0;
								if (now.bulletNum == 1)
								{
									num18 = Math.PI * ((double)now.angle * 1.0) / 180.0;
								}
								double num19 = Math.Cos(num18) * (double)now.bulletSpeed;
								double num20 = Math.Sin(num18) * (double)now.bulletSpeed;
								gParticle.Tag = new double[]
								{
									num19,
									num20
								};
								particles.Add(gParticle);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the preview when the control loads, so the guide lines and spawn point are
		/// computed from the canvas's laid-out ActualWidth and ActualHeight.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			initCanvas();
		}
	}
}
