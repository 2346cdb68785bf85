/*
 * A user control that edits a list of animation resources through a tree and reports changes to
 * whichever of two host windows set it up: init sets a WRes host and initAVG sets a WSettingAVG
 * host. Tree events for create, paste, select and menu add entries to the shared data list and
 * show ap for DResAnimParticle or af for DResAnimFrame. The host field that is not null decides
 * where new IDs come from and where edit and apply calls go, so one of the init methods must run
 * before tree events arrive. The static oldTag carries the last selected tag across instances.
 */
namespace GarneLix.Res
{
	/// <summary>
	/// RAnim.xaml 的交互逻辑
	/// </summary>
	public partial class RAnim : System.Windows.Controls.UserControl
	{
		GarneLix.window.WRes win;
		GarneLix.WindowAVG.WSettingAVG winAVG;

		System.Collections.Generic.List<GarneLix.Data.DResAnimBase> data;//数据源

		GarneLix.Data.DRes res;

		GarneLix.Trigger.TTreeData nowTree;//当前选择树

		/// <summary>
		/// Static, so every RAnim instance shares it; selection writes it and init or initAVG read
		/// it to reselect that item after the tree is rebuilt.
		/// </summary>
		static object oldTag;

		public RAnim()
		{
			this.InitializeComponent();
			this.tree.NeedMenu = true;
			this.tree.onCreatElement += this.Tree_onCreatElement;
			this.tree.onPastItem += this.Tree_onPastItem;
			this.tree.onSelectItem += this.Tree_onSelectItem;
			this.tree.onMenus += this.Tree_onMenus;
		}

		/// <summary>
		/// Pastes a copy with a fresh ID and file name AF&lt;id&gt;.bin under the target node.
		/// Example: ID 7 into folder C:\w\anim with work path C:\w stores anim\AF7.bin.
		/// </summary>
		void Tree_onPastItem(string path, GarneLix.Trigger.TTreeData ttd, object obj)
		{
			GarneLix.Data.DResAnimBase newAnim = GarneLix.Root.RP.Copy(obj) as GarneLix.Data.DResAnimBase;
			newAnim.id = this.makerID();
			string OldFile = Root.RV.WorkPath + @"\" + newAnim.file;
			string NewFile = ttd.Name + @"\AF" + newAnim.id.ToString() + ".bin";
			if (newAnim is GarneLix.Data.DResAnimParticle)
			{
				newAnim.file = NewFile.Replace(Root.RV.WorkPath + @"\", "");
				ttd.add(tree.makerFile(newAnim.msg, tree.imgPath + GarneLix.Root.RF.T(@"avg\frame16.png") + this.tree.DocumentString + newAnim.name, newAnim));
			}
			else
			{
				// Only frame animations copy their existing file, overwriting any file at the new
				// path; particle pastes just get the new path.
				if (System.IO.File.Exists(OldFile))
				{
					System.IO.File.Copy(OldFile, NewFile, true);
				}
				newAnim.file = NewFile.Replace(Root.RV.WorkPath + @"\", "");
				ttd.add(tree.makerFile(newAnim.msg, tree.imgPath + GarneLix.Root.RF.T(@"avg\frame19.png") + this.tree.DocumentString + newAnim.name, newAnim));
			}
			this.data.Add(newAnim);
			this.editor();
		}

		void Tree_onCreatElement(string path, GarneLix.Trigger.TTreeData ttd)
		{
			// Strips the work path prefix so the stored file path is relative.
			string newPath = path.Replace(GarneLix.Root.RV.WorkPath + @"\", "");//处理地址

			//创建窗口
			RWAnimCreat wgb = new RWAnimCreat();
			wgb.Owner = System.Windows.Window.GetWindow(this);
			bool? b = wgb.ShowDialog();
			if (b == true)
			{
				GarneLix.Data.DResAnimBase newAnim = null;
				short nowId = this.makerID();
				// Index 1 creates a particle animation and index 2 a frame animation; each gets
				// its own tree icon.
				if (wgb.selectIndex == 1)//粒子动画
				{
					newAnim = new GarneLix.Data.DResAnimParticle(nowId);
                    newAnim.file = newPath + @"\AF" + newAnim.id.ToString() + ".bin";
					ttd.add(tree.makerFile(newAnim.msg,tree.imgPath + GarneLix.Root.RF.T(@"avg\frame16.png") + this.tree.DocumentString + newAnim.name, newAnim));
				}
				else if (wgb.selectIndex == 2)//帧动画
				{
					newAnim = new GarneLix.Data.DResAnimFrame(nowId);
                    newAnim.file = newPath + @"\AF" + newAnim.id.ToString() + ".bin";
					ttd.add(tree.makerFile(newAnim.msg, tree.imgPath + GarneLix.Root.RF.T(@"avg\frame19.png") + this.tree.DocumentString + newAnim.name, newAnim));
				}
				data.Add(newAnim);
				editor();
			}
		}

		void Tree_onMenus(string path, GarneLix.Trigger.TTreeData ttd)
		{
			// Every menu action marks the host as edited; only the "application" path also
			// applies.
			this.editor();
			if (path == "application")
			{
				application();
			}
		}

		void Tree_onSelectItem(string path, GarneLix.Trigger.TTreeData ttd)
		{
			// A null node or a node without a tag hides and closes both panels.
			if (ttd == null)
			{
				this.closeItem();
			}
			else
			{
				if (ttd.tag == null)
				{
					this.closeItem();
				}
				else
				{
					nowTree = ttd;
					this.g1.IsEnabled = true;
					oldTag = ttd.tag;
					this.nowTree = ttd;
					this.initItem(ttd.tag as GarneLix.Data.DResAnimBase);
				}
			}
		}

		void closeItem()
		{
			ap.Visibility = System.Windows.Visibility.Hidden;
			af.Visibility = System.Windows.Visibility.Hidden;
			ap.close();
			af.close();
		}

		/// <summary>
		/// Shows the panel matching the animation type and closes the other; any other type leaves
		/// both panels as they were.
		/// </summary>
		void initItem(GarneLix.Data.DResAnimBase ab)
		{
			if (ab is GarneLix.Data.DResAnimParticle)
			{
				ap.Visibility = System.Windows.Visibility.Visible;
				ap.init(ab as GarneLix.Data.DResAnimParticle, this, this.nowTree);
				af.Visibility = System.Windows.Visibility.Hidden;
				af.close();
			}
			else if (ab is GarneLix.Data.DResAnimFrame)
			{
				af.Visibility = System.Windows.Visibility.Visible;
				af.init(ab as GarneLix.Data.DResAnimFrame, this, this.nowTree);
				ap.Visibility = System.Windows.Visibility.Hidden;
				ap.close();
			}
		}

		//初始化系统
		public void init(GarneLix.window.WRes win, System.Collections.Generic.List<GarneLix.Data.DResAnimBase> anims, GarneLix.Data.DRes res)
		{
			this.win = win;
			this.data = anims;
			this.res = res;
			this.tree.init(5, anims, -1, "");
			this.tree.needDraw = true;
			// Reselects and expands the remembered item if it still exists, otherwise expands the
			// default node.
			if (oldTag != null)
			{
                nowTree = this.tree.findTree(oldTag);
				if (nowTree != null)
				{
					nowTree.IsSelected = true;
					this.tree.ExpandedItem(nowTree);
				}
				else
				{
					this.tree.ExpandeOne();
				}
			}
			else
			{
				this.tree.ExpandeOne();
			}
		}

		//初始化系统
		public void initAVG(GarneLix.WindowAVG.WSettingAVG win, System.Collections.Generic.List<GarneLix.Data.DResAnimBase> anims)
		{
			this.winAVG = win;
			this.data = anims;
			this.tree.init(5, anims, -1, "");
			this.tree.needDraw = true;
			if (oldTag != null)
			{
                nowTree = this.tree.findTree(oldTag);
				if (nowTree != null)
				{
					nowTree.IsSelected = true;
					this.tree.ExpandedItem(nowTree);
				}
				else
				{
					this.tree.ExpandeOne();
				}
			}
			else
			{
				this.tree.ExpandeOne();
			}
		}

		public void editor()
		{
			// The resource window takes precedence; with no host set nothing happens.
			if (this.win != null)
			{
				this.win.editor();
			}
			else if (this.winAVG != null)
			{
				this.winAVG.edit();
			}
		}

		public short makerID()
		{
            short NewAnimID = -1;
            // A WRes host draws IDs from the DRes given to init; otherwise the AVG host's ESet
            // supplies them.
            if (this.win != null)
			{
				NewAnimID = this.res.getMaxAnimId();
			}
			else
			{
				NewAnimID = this.winAVG.ESet.MakerAnimId();
			}
			return NewAnimID;
		}

		public void application()
		{
			if (win != null)
			{
				this.win.application();
			}
			else if (this.winAVG != null)
			{
				this.winAVG.application();
			}
		}
		/// <summary>
		/// Closes both panels without changing their visibility.
		/// </summary>
		public void Close()
		{
			this.ap.close();
			this.af.close();
		}
	}
}
