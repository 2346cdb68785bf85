/*
 * Builds a resource package from the items the user ticks in eight tabbed trees: scenes, blocks,
 * decorations, actors, animations, audio, icons and pictures. Each tree is built once from NowRes,
 * on load or the first time its tab is shown. Ticking a scene locks and ticks the blocks and
 * decorations it uses. On OK, makeOutRes walks every tree with eachTree and adds each ticked
 * item's data to the package. It also appends that item's file bytes through writeFile to one
 * shared buffer and records their offsets, and the result is saved to the chosen path.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.Trigger;
using GarneLix.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using static GarneLix.Root.RF;
using static GarneLix.Root.RV;

namespace GarneLix.window
{
    /// <summary>
    /// 导出资源包
    /// </summary>
    public partial class WOutRes : WToolsBase
    {
        public WOutRes():base()
        {
            InitializeComponent();
        }

        /** 加载 */
        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Every language setting except 2 widens the window and the tab panel.
            if(TInfo.language != 2)
            {
                Width = 700;
                tabControlRes.Width = 310;
            }
            
            // Trees for the block to picture tabs are built here, so makeOutRes and selectResScene
            // can read them even if those tabs are never opened. The isInit checks stop a later
            // tab switch from rebuilding them.
            if (!r2.isInit) r2.init(ResourceType.RES_BLOCK, NowRes);
            if (!r3.isInit) r3.init(ResourceType.RES_DECORATE, NowRes);
            if (!r4.isInit) r4.init(ResourceType.RES_ACTOR, NowRes);
            if (!r5.isInit) r5.init(ResourceType.RES_ANIM, NowRes);
            if (!r6.isInit) r6.init(ResourceType.RES_AUDIO, NowRes);
            if (!r7.isInit) r7.init(ResourceType.RES_ICON, NowRes);
            if (!r8.isInit) r8.init(ResourceType.RES_PIC, NowRes);

            // From here on, ticking or unticking in the scene tree changes the block and
            // decoration trees.
            r1.onSelectCheck += R1_onSelectCheck;
        }

        /// <summary>
        /// 相关资源 选择复选框变化委托
        /// </summary>
        private void R1_onSelectCheck(TTreeData ttd,bool isSelect)
        {
            // A node tagged with a DResScene is one scene. Any other node, such as a folder,
            // applies the change to every scene in NowRes, not only those under it.
            DResScene drs = ttd.tag as DResScene;
            if(drs != null)
            {
                selectResScene(drs, isSelect);
            }
            else
            {
                for(int i = 0; i < NowRes.resScene.Count; i++)
                {
                    selectResScene(NowRes.resScene[i], isSelect);
                }
            }
        }

        /// <summary>
        /// 选择 场景
        /// </summary>
        private void selectResScene(DResScene rs, bool isSelect)
        {
            // Ticking a scene disables and ticks each block it uses, saving the block's earlier
            // tick in tag2. Unticking re-enables the block and restores the saved tick, and no
            // saved value counts as ticked. Example: an unticked block becomes ticked and locked,
            // then unticked again.
            for (int i = 0; i < rs.blocks.Count; i++)
            {
                TTreeData ttd = r2.findTree(rs.blocks[i].id);
                if (ttd != null)
                {
                    if (isSelect)
                    {
                        ttd.IsEnable = false;
                        ttd.tag2 = ttd.IsCheckSelect;
                        ttd.IsCheckSelect = true;
                    }
                    else
                    {
                        ttd.IsEnable = true;
                        ttd.IsCheckSelect = ttd.tag2 == null || (bool)ttd.tag2;
                    }
                }
            }
            // Decorations get the same lock and restore steps as blocks.
            for (int i = 0; i < rs.decorates.Count; i++)
            {
                // Decorations are looked up by the list element itself, while blocks are looked up
                // by their id.
                TTreeData ttd = r3.findTree(rs.decorates[i]);
                if (ttd != null)
                {
                    if (isSelect)
                    {
                        ttd.IsEnable = false;
                        ttd.tag2 = ttd.IsCheckSelect;
                        ttd.IsCheckSelect = true;
                    }
                    else
                    {
                        ttd.IsEnable = true;
                        ttd.IsCheckSelect = ttd.tag2 == null || (bool)ttd.tag2;
                    }
                }
            }
        }

        /** 切换 */
        private void tabControlRes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged also bubbles up from selectors inside the tabs, so only events
            // raised by the tab control itself are handled.
            if (e.Source is TabControl)
            {
                // Each tab index maps to one tree and resource type, and a tree is built only the
                // first time its tab is shown.
                int index = tabControlRes.SelectedIndex;
                if (index == 0)
                {
                    if (!r1.isInit) r1.init(ResourceType.RES_SCENE, NowRes);
                }
                else if (index == 1)
                {
                    if (!r2.isInit) r2.init(ResourceType.RES_BLOCK, NowRes);
                }
                else if (index == 2)
                {
                    if (!r3.isInit) r3.init(ResourceType.RES_DECORATE, NowRes);
                }
                else if (index == 3)
                {
                    if (!r4.isInit) r4.init(ResourceType.RES_ACTOR, NowRes);
                }
                else if (index == 4)
                {
                    if (!r5.isInit) r5.init(ResourceType.RES_ANIM, NowRes);
                }
                else if (index == 5)
                {
                    if (!r6.isInit) r6.init(ResourceType.RES_AUDIO, NowRes);
                }
                else if (index == 6)
                {
                    if (!r7.isInit) r7.init(ResourceType.RES_ICON, NowRes);
                }
                else if (index == 7)
                {
                    if (!r8.isInit) r8.init(ResourceType.RES_PIC, NowRes);
                }
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // If the save dialog is cancelled, nothing is built or written and the window stays
            // open.
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.AddExtension = true;
            dialog.Filter = T("garneLix资源包") + "(*.zip)|*.zip";
            dialog.Title = T("garneLix资源包");

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                String file = dialog.FileName;

                // The package is built only after a path is chosen. Its name and message come from
                // the two text boxes.
                DOutRes obj = makeOutRes();
                obj.name = name.Text;
                obj.msg = msg.Text;

                // The bytes from obj.write() are saved to the chosen file, and then the folder
                // holding it is opened.
                WriteData.writeFile(obj.write(), file);
                MessageBox.Show(this, T("导出完成！"), T("完成"));
                Process.Start(Path.GetDirectoryName(file));
            }
        }

        /// <summary>
        /// 制作 资源包
        /// </summary>
        private DOutRes makeOutRes()
        {
            DOutRes r = new DOutRes();
            // pos is the running byte offset into bpack, and every writeFile call shares it, so
            // each file entry records where its bytes start.
            long pos = 0;
            // bpack holds the contents of every packed file, one after another, in the order the
            // trees are walked.
            List<byte> bpack = new List<byte>();
            //场景背景
            ObservableCollection<TTreeData> cTree1 = r1.getTreeData();
            // cTree1[0] is taken as the root. Scenes are walked with a null directory, so no
            // folder tree is kept for them. A ticked scene packs each background image whose file
            // name is not empty.
            foreach (TTreeData td in eachTree(cTree1[0],null))
            {
                // Tagged nodes are resources. Tagless nodes are folders, which eachTree turns into
                // directory entries only.
                if (td.tag != null && td.IsCheckSelect)
                {
                    DResScene obj = td.tag as DResScene;
                    r.res.resScene.Add(obj);
                    if (obj.background1.file != "")
                    {
                        writeFile(WorkPath + "/explore/background/" + obj.background1.file, ref pos, bpack, r.fileList);
                    }
                    if (obj.background2.file != "")
                    {
                        writeFile(WorkPath + "/explore/background/" + obj.background2.file, ref pos, bpack, r.fileList);
                    }
                }
            }

            //积木文件
            ObservableCollection<TTreeData> cTree2 = r2.getTreeData();
            // Every later category gets its own named root directory, which eachTree fills with
            // the ticked folders beneath it.
            r.blockDir = new DTreeBase(T("积木"));
            foreach (TTreeData td in eachTree(cTree2[0], r.blockDir))
            {
                if (td.tag != null && td.IsCheckSelect)
                {
                    DResBaseBlock obj = td.tag as DResBaseBlock;
                    r.res.resBBlock.Add(obj);
                    if (obj.file != "")
                    {
                        writeFile(WorkPath + "/res/block/" + obj.file, ref pos, bpack, r.fileList);
                    }
                }
            }

            //装饰文件
            ObservableCollection<TTreeData> cTree3 = r3.getTreeData();
            r.decorateDir = new DTreeBase(T("装饰"));
            foreach (TTreeData td in eachTree(cTree3[0], r.decorateDir))
            {
                if (td.tag != null && td.IsCheckSelect)
                {
                    DResDecorate obj = td.tag as DResDecorate;
                    r.res.resDecorate.Add(obj);
                    if (obj.file != "")
                    {
                        writeFile(WorkPath + "/res/decorate/" + obj.file, ref pos, bpack, r.fileList);
                    }
                }
            }

            //角色文件
            ObservableCollection<TTreeData> cTree4 = r4.getTreeData();
            r.actorDir = new DTreeBase(T("角色"));
            foreach (TTreeData td in eachTree(cTree4[0], r.actorDir))
            {
                if (td.tag != null && td.IsCheckSelect)
                {
                    DResActor obj = td.tag as DResActor;
                    r.res.resActor.Add(obj);
                    // getListAry and getActorFiles are read by the same index i. Image i is packed
                    // only when list i is not empty, and its name is file, then the i-th entry of
                    // getActorFiles(), then .png. Example: lists of sizes 3, 0 and 2 pack only the
                    // first and third images.
                    List<DAnimRect>[] la = obj.getListAry();
                    for (int i = 0; i < la.Length; i++)
                    {
                        if (la[i].Count > 0)
                        {
                            writeFile(WorkPath + "/res/actor/" + obj.file + obj.getActorFiles()[i] + ".png", ref pos, bpack, r.fileList);
                        }
                    }
                }
            }

            //动画文件
            ObservableCollection<TTreeData> cTree5 = r5.getTreeData();
            r.animationDir = new DTreeBase(T("动画"));
            foreach (TTreeData td in eachTree(cTree5[0], r.animationDir))
            {
                if (td.tag != null && td.IsCheckSelect)
                {
                    DResAnimBase obj = td.tag as DResAnimBase;
                    r.res.resAnim.Add(obj);
                    // A frame animation packs its one file, and only when it has frames and a file
                    // name. A particle animation packs every non-empty name in files.
                    if (obj is DResAnimFrame)
                    {
                        DResAnimFrame oj = obj as DResAnimFrame;
                        if (oj.anims.Count > 0 && oj.file.Length > 0)
                        {
                            writeFile(WorkPath + "/res/animation/" + oj.file, ref pos, bpack, r.fileList);
                        }
                    }
                    else if (obj is DResAnimParticle)
                    {
                        DResAnimParticle oj = obj as DResAnimParticle;
                        for (int i = 0; i < oj.files.Count; i++)
                        {
                            if (oj.files[i].Length > 0)
                            {
                                writeFile(WorkPath + "/res/animation/" + oj.files[i], ref pos, bpack, r.fileList);
                            }
                        }
                    }
                }
            }

            //音频文件
            ObservableCollection<TTreeData> cTree6 = r6.getTreeData();
            r.audioDir = new DTreeBase(T("音频"));
            foreach (TTreeData td in eachTree(cTree6[0], r.audioDir))
            {
                if (td.tag != null && td.IsCheckSelect)
                {
                    // Audio, icon and picture nodes carry a full file path as their tag. The path
                    // goes to writeFile unchanged, and nothing is added to r.res.
                    String ss = td.tag as String;
                    writeFile(ss, ref pos, bpack, r.fileList);
                }
            }

            //图标文件
            ObservableCollection<TTreeData> cTree7 = r7.getTreeData();
            r.iconDir = new DTreeBase(T("图标"));
            foreach (TTreeData td in eachTree(cTree7[0], r.iconDir))
            {
                if (td.tag != null && td.IsCheckSelect)
                {
                    String ss = td.tag as String;
                    writeFile(ss, ref pos, bpack, r.fileList);
                }
            }

            //图片文件
            ObservableCollection<TTreeData> cTree8 = r8.getTreeData();
            r.picDir = new DTreeBase(T("图片"));
            foreach (TTreeData td in eachTree(cTree8[0], r.picDir))
            {
                if (td.tag != null && td.IsCheckSelect)
                {
                    String ss = td.tag as String;
                    writeFile(ss, ref pos, bpack, r.fileList);
                }
            }
            // All categories share this one buffer and one file list, in tab order.
            r.pack = bpack.ToArray();
            return r;
        }

        /// <summary>
        /// 写入文件
        /// </summary>
        private void writeFile(String file,ref long pos, List<byte> list, DFileList files)
        {
            // A file missing on disk adds no entry and no bytes, and pos stays unchanged.
            if (File.Exists(file))
            {
                ReadData rd = new ReadData(file);
                DFileList.DFile obj = new DFileList.DFile();
                // Example: a 100-byte file written first gets point 0 and moves pos to 100. A
                // 50-byte file after it gets point 100 and moves pos to 150.
                obj.point = (int)pos;
                // The stored path is the directory with WorkPath removed, plus a trailing slash,
                // so the list holds paths relative to the working folder.
                obj.path = Path.GetDirectoryName(file).Replace(WorkPath, "") + "/";
                obj.name = Path.GetFileName(file);
                obj.length = (int)rd.getLength();
                list.AddRange(rd.getData());
                pos += obj.length;
                files.list.Add(obj);
            }
        }

        /// <summary>
        /// 遍历树
        /// </summary>
        private IEnumerable eachTree(TTreeData data , DTreeBase dir)
        {
            // Walks depth-first. A ticked tagless node becomes a directory named after it with
            // WorkPath stripped. That directory is added under dir and passed down as the parent
            // for its descendants. Any other node passes dir down unchanged. With a null dir, as
            // for scenes, nothing is attached.
            DTreeBase dir2 = dir;
            if(data.tag == null && data.IsCheckSelect)
            {
                dir2 = new DTreeBase(data.Name.Replace(WorkPath, ""));
                if(dir != null) dir.children.Add(dir2);
            }
            // A node is yielded before its children. Because this is an iterator, directories are
            // created only as the caller enumerates, so the caller's loop must run to the end to
            // build the full tree.
            yield return data;
            for (int i = 0; i < data.Children.Count; i++)
            {
                foreach (TTreeData td in eachTree(data.Children[i],dir2))
                {
                    yield return td;
                }
            }
        }
    }
}
