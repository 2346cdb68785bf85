/*
 * Builds a preview of a scene's sprite and dialogue state by replaying a list of events, then
 * renders that state into a small thumbnail image held by a region. DoEvent walks the event tree
 * depth first, storing speaker name and message and keeping sprite and animation entries in
 * dictionaries keyed by zero-based slot. makerImage attaches a 70x40 WPF bitmap and a GDI+ bitmap
 * that shares its pixel memory to the region, then calls updateImage. updateImage composes the
 * sprites at game resolution into one shared static canvas and scales the result into that shared
 * buffer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

using GarneLix.Root;

using GarneLix.Data;

namespace GarneLix.DataAvg
{
	/// <summary>
	/// Holds the replayed display state; the constructor runs the events immediately, so the state
	/// reflects the whole list as soon as the object exists.
	/// </summary>
	public class DShowData
	{
		// 图片
		public class DShowMin
		{
			/// <summary>
			/// Image path relative to the picture root; it stays null when the referenced value
			/// cannot be found.
			/// </summary>
			public string path;
			public int x, y;
			public double zoomx;
			public double zoomy;
			public double angle;
			public double opacity;
			public int z;

			/// <summary>
			/// Set only when the event argument equals the string "是".
			/// </summary>
			public bool isMirror;
			
			/// <summary>
			/// Anchor fractions: both are 0.5 when the centring flag is "是", otherwise 0, and yx
			/// and yy always get the same value.
			/// </summary>
			public double yx;
			public double yy;
		}

		public string name; //主要用于AVG 显示说话人名称
		public string msg; // 主要用于AVG 显示对话

		/// <summary>
		/// Game-resolution canvas shared by every instance; it is created on first use and never
		/// resized afterwards.
		/// </summary>
		private static System.Drawing.Bitmap bitmapC;

		//精灵
		public Dictionary<int, DShowMin> pics;
		//动画
		public Dictionary<int, DShowMin> anims;

		/// <summary>
		/// Both dictionaries must exist before DoEvent runs, because the sprite events write into
		/// them.
		/// </summary>
		public DShowData(List<DEvent> list)
		{
			pics = new Dictionary<int, DShowMin>();
			anims = new Dictionary<int, DShowMin>();

			DoEvent(list); // 运行事件
		}

		// 生成底层背景指针
		public void makerImage(DRegion region)
		{
			if (region.image == null)
			{
				// 70x40 thumbnail at 96 DPI; its back buffer becomes the backing memory for
				// bitmapBuff below.
				region.image = new System.Windows.Media.Imaging.WriteableBitmap(
					70, 40,
					96, 96,
					System.Windows.Media.PixelFormats.Bgra32,
					null);
			}
			
			if (region.bitmapBuff == null)
			{
				// Wraps the WPF back buffer directly, so anything drawn into bitmapBuff lands in
				// region.image's pixels without a copy; this is why image must be created first.
				region.bitmapBuff = new System.Drawing.Bitmap(
					70, 40,
					region.image.BackBufferStride,
					System.Drawing.Imaging.PixelFormat.Format32bppPArgb,
					region.image.BackBuffer);
			}

			// 刷新图片
			updateImage(region);
		}

		// 刷新图片
		public void updateImage(DRegion region)
		{
			// Locking the WriteableBitmap is required while GDI+ writes into its back buffer.
			region.image.Lock();

			if (bitmapC == null)
			{
				bitmapC = new System.Drawing.Bitmap(Root.RV.NowProject.gameWidth, Root.RV.NowProject.gameHeight);
			}
			
			var g = Graphics.FromImage(bitmapC);
			
			// The canvas is reused between calls, so it is cleared to avoid leftover pixels from
			// the previous render.
			g.Clear(System.Drawing.Color.Transparent);



			// Sorted by ascending slot so higher slots are drawn later and appear on top, e.g.
			// slot 2 covers slot 0.
			var arrData = pics.OrderBy(p => p.Key).ToDictionary(p => p.Key, o => o.Value);
			foreach (var p in arrData)
			{
				DShowMin p2 = p.Value;
				// Images come from a cache by full path; a missing file yields null and that
				// sprite is skipped.
				System.Drawing.Bitmap p3 = Root.RF.CacheGetBitmap(Root.RV.WorkPath + Config.PictureRoot + p2.path, false);
				if (p3 != null)
				{
					// The three destination points are the upper-left, upper-right and lower-left
					// corners at the image's own size, so only position and opacity are applied
					// here and zoom, angle and mirroring are not.
					g.DrawImage(p3,
						new Point[]{
							new Point(p2.x, p2.y),
							new Point(p2.x + p3.Width, p2.y),
							new Point(p2.x, p2.y + p3.Height), 
						},
						new Rectangle(0, 0, p3.Width, p3.Height),
						GraphicsUnit.Pixel, GetAlphaImgAttr(p2.opacity));
				}
			}

			//缩放
			System.Drawing.Graphics gBuff = System.Drawing.Graphics.FromImage(region.bitmapBuff);
			// Scales the full game-sized canvas down into the 70x40 buffer.
			gBuff.DrawImage(bitmapC, 0, 0, 70, 40);
			
			g.Dispose();
			
			// Marks the whole thumbnail dirty so WPF redraws it after Unlock.
			region.image.AddDirtyRect(new System.Windows.Int32Rect(0, 0, 70, 40));
			region.image.Unlock();
		}
		
		// 设置背景全局透明度
		public ImageAttributes GetAlphaImgAttr(double opcity)
		{
			
			// Rejects values outside 0 to 100; sprite opacity from DoEvent is already divided by
			// 255, so it normally falls in 0 to 1.
			if (opcity < 0 || opcity > 100)
				throw new ArgumentOutOfRangeException("n   必须介于   0   和   100   之间。");
			
			// Identity matrix except for the alpha diagonal, so colour is unchanged and alpha is
			// multiplied by opcity; for example, 128/255 ≈ 0.502 roughly halves each pixel's
			// alpha.
			float[][]  matrixItems =    {
				                          new float[]{1,    0,    0,    0,    0},
				                          new float[]{0,    1,    0,    0,    0},
				                          new float[]{0,    0,    1,    0,    0},
				                          new float[]{0,    0,    0,    (float)opcity,    0},
				                          new float[]{0,    0,    0,    0,    1}
			                          };
			
			ColorMatrix  colorMatrix  =  new  ColorMatrix(matrixItems);
			
			ImageAttributes  imageAtt  =  new  ImageAttributes();
			imageAtt.SetColorMatrix(colorMatrix,  ColorMatrixFlag.Default,    ColorAdjustType.Bitmap);
			return  imageAtt;
		}

		// 运行事件
		public void DoEvent(List<DEvent> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				var e = list[i];
				if (e.events != null && e.events.Count > 0)
				{
					// Child events are applied before the parent's own code, so a parent's sprite
					// change overrides anything its children set.
					DoEvent(e.events); // 子事件
				}
				if (e.code == DataEvent.code_110_avgMove)
				{
					name = e.args[0];
					msg = e.args[1];
				}
				// 增加精灵图
				if (e.code == DataEvent.code_306_avgSprite)
				{
					// Slots in the arguments are 1-based and are stored 0-based, so "1" becomes
					// key 0 and z 100.
					int index = int.Parse(e.args[0]) - 1;

					DShowMin nPic = new DShowMin();

					// With "变量" the path is taken as given; otherwise args[2] names a value whose
					// string content becomes the path.
					if (e.args[1] == "变量")
					{
						nPic.path = e.args[2];
					}
					else
					{
						DValue p1 = Root.RF.FindValue(e.args[2]);
						if (p1 != null)
						{
							nPic.path = p1.getStringValue();
						}
					}

					double p1x = 0;

					if (e.args[3] == "是")
					{
						p1x = 0.5;
					}


					int x = 0;
					int y = 0;


					// With "变量" the coordinates are parsed directly; otherwise they come from the
					// defValue of named values, and each stays 0 if its lookup fails.
					if (e.args[4] == "变量")
					{
						x = int.Parse(e.args[5]);
						y = int.Parse(e.args[6]);
					}
					else
					{
						DValue p3 = Root.RF.FindValue(e.args[5]);
						if (p3 != null)
							x = int.Parse(p3.defValue);
						DValue p4 = Root.RF.FindValue(e.args[6]);
						if (p4 != null)
							y = int.Parse(p4.defValue);
					}
					nPic.yx = nPic.yy = p1x;
					nPic.x = x;
					nPic.y = y;
					// Zoom is given as a percentage (150 gives 1.5), and opacity on a 0 to 255
					// scale (255 gives 1.0).
					nPic.zoomx = double.Parse(e.args[7]) / 100;
					nPic.zoomy = double.Parse(e.args[8]) / 100;
					nPic.opacity = double.Parse(e.args[9]) / 255;
					nPic.angle = double.Parse(e.args[10]);

					nPic.isMirror = e.args[11] == "是";

					nPic.z = 100 + index;

					// Indexer assignment replaces any sprite already in the slot instead of
					// throwing.
					pics[index] = nPic;
				}

				// 修改精灵图
				else if (e.code == DataEvent.code_307_avgSpriteChange)
				{
					int index = int.Parse(e.args[0]) - 1;
					if (pics.ContainsKey(index))
					{
						DShowMin p = pics[index];

						double p1x = 0;
						if (e.args[3] == "是")
						{
							p1x = 0.5;
						}


						int x = 0;
						int y = 0;
						if (e.args[4] == "变量")
						{
							x = int.Parse(e.args[5]);
							y = int.Parse(e.args[6]);
						}
						else
						{
							DValue p3 = Root.RF.FindValue(e.args[5]);
							if (p3 != null)
								x = int.Parse(p3.defValue);
							DValue p4 = Root.RF.FindValue(e.args[6]);
							if (p4 != null)
								y = int.Parse(p4.defValue);
						}

						p.yx = p.yy = p1x;
						p.x = x;
						p.y = y;
						p.zoomx = double.Parse(e.args[7]) / 100;
						p.zoomy = double.Parse(e.args[8]) / 100;
						p.opacity = double.Parse(e.args[9]) / 255;
						p.angle = double.Parse(e.args[10]);

						p.isMirror = e.args[11] == "是";
					}
				}

				// 去除精灵图
				else if (e.code == DataEvent.code_308_avgSpriteRemove)
				{
					int index = int.Parse(e.args[0]) - 1;
					if (pics.ContainsKey(index))
					{
						pics.Remove(index);
					}
				}

				// 增加动画图
				if (e.code == DataEvent.code_314_avgSpriteAnim)
				{
					int index = int.Parse(e.args[0]) - 1;

					DShowMin nPic = new DShowMin();

					nPic.path = e.args[1];

					nPic.x = int.Parse(e.args[2]);
					nPic.y = int.Parse(e.args[3]);

					nPic.isMirror = e.args[4] == "是";


					// Animation z is one higher than a sprite's z for the same slot.
					nPic.z = 101 + index;

					anims[index] = nPic;
				}

				// 去除动画图
				else if (e.code == DataEvent.code_312_avgSpriteAnimRemove)
				{
					int index = int.Parse(e.args[0]) - 1;
					if (anims.ContainsKey(index))
					{
						anims.Remove(index);
					}
				}
			}
		}
	}
}
