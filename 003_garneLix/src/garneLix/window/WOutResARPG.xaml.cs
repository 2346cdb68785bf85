/*
 * Builds an export package from the resources a user ticks in a set of tree views, and writes it
 * to a file chosen in a save dialog. Each tab holds one tree (scenes, blocks, actors, animations,
 * audio, icons, pictures), which is filled on load or when its tab is first shown. Ticking a scene
 * in the first tree also forces the blocks that scene uses on in the block tree. On OK, each tree
 * is walked parent-first. Every ticked resource is added to the package's lists, the files it
 * needs are appended to one byte pack with an offset-and-length entry, and ticked folders are
 * mirrored as directory trees. The serialized package is then saved and its folder opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Collections;
using GarneLix.Data;
using GarneLix.Data;
using GarneLix.Contrl;
using System.Collections.ObjectModel;
using GarneLix.Trigger;
using System.Windows.Forms;
using System.Diagnostics;

namespace GarneLix.window
{
    /// <summary>
    /// Interaction logic for WOutResARPG.xaml
    /// </summary>
    public partial class WOutResARPG : WToolsBase
    {
        public WOutResARPG()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Filling trees r2 to r8 here means the export can read them even if their tabs are never
        /// opened, while the scene tree r1 is filled only from the tab handler. The isInit checks
        /// stop a tree from being filled twice once the tab handler has run. Subscribing to r1 here
        /// links scene ticks to the block tree.
        /// </summary>
        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            
            // Any language setting other than 2 gets a wider window and resource tab.
            if (Root.RV.TInfo.language != 2)
            {
                Width = 700;
                tabControlRes.Width = 310;
            }
            if (!r2.isInit) r2.init(iFResTreeView.TreeType.BLOCK, Root.RV.NowRes);
            if (!r4.isInit) r4.init(iFResTreeView.TreeType.ACTOR, Root.RV.NowRes);
            if (!r5.isInit) r5.init(iFResTreeView.TreeType.ANIMATION, Root.RV.NowRes);
            if (!r6.isInit) r6.init(iFResTreeView.TreeType.AUDIO, Root.RV.NowRes);
            if (!r7.isInit) r7.init(iFResTreeView.TreeType.ICON, Root.RV.NowRes);
            if (!r8.isInit) r8.init(iFResTreeView.TreeType.PIC, Root.RV.NowRes);
            r1.onSelectCheck +=R1_onSelectCheck;
        }
        /// <summary>
        /// Handles a tick change in the scene tree. A node carrying a DResSceneARPG applies the
        /// change to that scene's blocks. Any other node, such as a folder, applies it to every
        /// scene in the current resource set.
        /// </summary>
        private void R1_onSelectCheck(TTreeData ttd, bool isSelect)
        {
            DResSceneARPG rs = ttd.tag as DResSceneARPG;
            if(rs != null)
            {
                selectResScene(rs, isSelect);
            }
            else
            {
                for (int i = 0; i < Root.RV.NowRes.resSceneARPG.Count; i++)
                {
                    selectResScene(Root.RV.NowRes.resSceneARPG[i], isSelect);
                }
            }
        }

        /// <summary>
        /// Locks the blocks a scene uses while the scene is ticked. On select, each matching block
        /// node in r2 is disabled, its previous tick is stored in tag2, and it is forced on. On
        /// deselect, it is re-enabled and the stored tick restored, with a missing stored value
        /// treated as ticked. Block ids not found in r2 are skipped. Example: a block the user had
        /// unticked is forced on while its scene is selected, then returns to unticked when the
        /// scene is deselected.
        /// </summary>
        private void selectResScene(DResSceneARPG rs, bool isSelect)
        {
            for (int i = 0; i < rs.blocks.Count; i++)
            {
                TTreeData tt = r2.findTree(rs.blocks[i].id);
                if (tt != null)
                {
                    if (isSelect)
                    {
                        tt.IsEnable = false;
                        tt.tag2 = tt.IsCheckSelect;
                        tt.IsCheckSelect = true;
                    }
                    else { tt.IsEnable = true; tt.IsCheckSelect =( tt.tag2 == null) || ((bool)tt.tag2); }

                }
            }
        }

        /// <summary>
        /// Fills a tree the first time its tab is shown. Tab 0 maps to r1 and tab 1 to r2, then
        /// tabs 2 to 6 map to r4 to r8, so no r3 is involved.
        /// </summary>
        private void tabControlRes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that bubbles up from selector controls inside the
            // tabs, so checking the source keeps those events from being taken as tab switches.
            if (e.Source is System.Windows.Controls.TabControl)
            {
                int index = tabControlRes.SelectedIndex;
                if (index == 0)
                {
                    if (r1.isInit == false) r1.init(iFResTreeView.TreeType.SCENE, Root.RV.NowRes);
                }
                else if(index == 1)
                {
                    if (r2.isInit == false) r2.init(iFResTreeView.TreeType.BLOCK, Root.RV.NowRes);
                }
                else if (index == 2)
                {
                    if (r4.isInit == false) r4.init(iFResTreeView.TreeType.ACTOR, Root.RV.NowRes);
                }
                else if (index == 3)
                {
                    if (r5.isInit == false) r5.init(iFResTreeView.TreeType.ANIMATION, Root.RV.NowRes);
                }
                else if (index == 4)
                {
                    if (r6.isInit == false) r6.init(iFResTreeView.TreeType.AUDIO, Root.RV.NowRes);
                }
                else if (index == 5)
                {
                    if (r7.isInit == false) r7.init(iFResTreeView.TreeType.ICON, Root.RV.NowRes);
                }
                else if (index == 6)
                {
                    if (r8.isInit == false) r8.init(iFResTreeView.TreeType.PIC, Root.RV.NowRes);
                }
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The package is built only after a path is chosen, so cancelling the dialog writes
        /// nothing.
        /// </summary>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sf = new SaveFileDialog();
            sf.AddExtension = true;
            sf.Filter = "资源文件(*.ires)|*.ires";
            sf.Title = Root.RF.T("保存资源文件");
            if (sf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                String path = sf.FileName;
                // Name and description come from the window's text boxes and are set after the
                // package is built.
                DOutRes dor = makeOutRes();
                dor.name = name.Text;
                dor.msg = msg.Text;
                // Writes the serialized package, then shows a notice and opens the target folder
                // with the shell.
                Root.WriteData.writeFile(dor.write(), path);
                System.Windows.MessageBox.Show(this,Root.RF.T("输出成功！"), Root.RF.T("提示"));
                Process.Start(Path.GetDirectoryName(path));
            }
        }

        /// <summary>
        /// Collects every ticked resource into a new DOutRes. pos and listByte are shared by all
        /// sections: each appended file moves pos by its length, so entries in fileList point at
        /// consecutive offsets in one pack. Sections run in a fixed order (scenes, blocks, actors,
        /// animations, audio, icons, pictures), which is also the order of the bytes in the pack.
        /// Each section starts its walk from the first root of its tree.
        /// </summary>
        DOutRes makeOutRes()
        {
            DOutRes dr = new DOutRes();
            long pos = 0;
            List<byte> listByte = new List<byte>();
            #region AR
            ObservableCollection<TTreeData> otList = r1.getTreeData();
            // Scenes are walked with a null directory, so no folder tree is kept for them. Only
            // nodes that have a tag and are ticked count as resources; folder nodes are passed
            // over.
            foreach (TTreeData tt in eachTree(otList[0], null))
            {
                if (tt.tag != null && tt.IsCheckSelect)
                {
                    DResSceneARPG rs = tt.tag as DResSceneARPG;
                    dr.res.resSceneARPG.Add(rs);
                    
                    // Background files are read from the res folder and tile files from map. An
                    // empty background name means no file is written.
                    if (rs.background1.file != "")
                    {
                        writeFile(Root.RV.WorkPath + "res" + "/" + rs.background1.file,ref pos,listByte,dr.fileList);
                    }
                    if (rs.background2.file != "")
                    {
                        writeFile(Root.RV.WorkPath + "res" + "/" + rs.background2.file, ref pos, listByte, dr.fileList);
                    }
                    for (int i = 0; i < rs.tiles.Count; i++)
                    {
                        writeFile(Root.RV.WorkPath + "map" + "/" + rs.tiles[i].file, ref pos, listByte, dr.fileList);
                    }
                }
            }

            #endregion
            #region block
            dr.decorateDir = new DTreeBase(Root.RF.T("背景地图"));
            ObservableCollection<TTreeData> otList2 = r2.getTreeData();
            dr.blockDir = new DTreeBase(Root.RF.T("块地图"));
            // Ticked folders met during the walk are added under blockDir, mirroring the tree the
            // user sees.
            foreach(TTreeData tt in eachTree(otList2[0],dr.blockDir))
            {
                if (tt.tag != null && tt.IsCheckSelect)
                {
                    DResBaseBlock rs = tt.tag as DResBaseBlock;
                    dr.res.resBBlock.Add(rs);
                    if (rs.file != "")
                    {
                        writeFile(Root.RV.WorkPath + "map" + "/" + rs.file, ref pos, listByte, dr.fileList);
                    }
                }
            }
            #endregion

            #region act
            // Action names follow the order of the actor's animation lists. List d is written as
            // the actor's file name plus animAction[d] plus .ianim. Example: with d = 4 and file
            // a, the name is aattack.ianim.
            string[] animAction = new string[] { "idle", "move", "jump", "fall", "attack", "skill1",
                "skill2", "skill3", "skill4", "skill5","suffer","dead","bullet","cross","bless","bufficon"};
            ObservableCollection<TTreeData> otList4 = r4.getTreeData();
            dr.actorDir = new DTreeBase(Root.RF.T("角色库"));
            foreach(TTreeData tt in eachTree(otList4[0],dr.actorDir))
            {
                if (tt.tag != null && tt.IsCheckSelect)
                {
                    DResActorARPG rs = tt.tag as DResActorARPG;
                    dr.res.resActorARPG.Add(rs);
                    List<DAnimRect>[][] aads = rs.getListAry();
                    for (int d = 0; d < aads.Length; d++)
                    {
                        // Only actions whose first list has entries get a file.
                        if (aads[d][0].Count > 0)
                        {
                            writeFile(Root.RV.WorkPath + "actor" + "/" + rs.file + animAction[d] + ".ianim", ref pos, listByte, dr.fileList);
                        }
                    }
                }
            }
            #endregion

            #region ani

            ObservableCollection<TTreeData> otList5 = r5.getTreeData();
            dr.animationDir = new DTreeBase(Root.RF.T("动画库"));
            foreach (TTreeData tt in eachTree(otList5[0], dr.animationDir))
            {
                if (tt.tag != null && tt.IsCheckSelect)
                {
                    DResAnimBase rs = tt.tag as DResAnimBase;
                    dr.res.resAnim.Add(rs);
                    // A frame animation has one file, written only if it has frames and a name. A
                    // particle animation has a list of files, and each non-empty name in it is
                    // written.
                    if (rs is DResAnimFrame)
                    {
                        DResAnimFrame rsf = rs as DResAnimFrame;
                        if (rsf.anims.Count > 0 && rsf.file.Length > 0)
                        {
                            writeFile(Root.RV.WorkPath + "anim" + "/" + rsf.file, ref pos, listByte, dr.fileList);
                        }
                    }
                    else if (rs is DResAnimParticle)
                    {
                        DResAnimParticle rsf = rs as DResAnimParticle;
                        for (int i = 0; i < rsf.files.Count; i++)
                        {
                            if (rsf.files[i].Length > 0)
                            {
                                writeFile(Root.RV.WorkPath + "anim" + "/" + rsf.files[i], ref pos, listByte, dr.fileList);
                            }
                        }
                    }
                }
            }

            #endregion

            #region audio
            ObservableCollection<TTreeData> otList6 = r6.getTreeData();
            dr.audioDir = new DTreeBase(Root.RF.T("音效库"));
            foreach (TTreeData tt in eachTree(otList6[0], dr.audioDir))
            {
                if (tt.tag != null && tt.IsCheckSelect)
                {
                    // Audio, icon and picture nodes hold the full file path as their tag, so the
                    // tag is passed on unchanged.
                    writeFile(tt.tag as string, ref pos, listByte, dr.fileList);
                }
            }
            #endregion

            #region icon
            ObservableCollection<TTreeData> otList7 = r7.getTreeData();
            dr.iconDir = new DTreeBase(Root.RF.T("图标库"));
            foreach (TTreeData tt in eachTree(otList7[0], dr.iconDir))
            {
                if (tt.tag != null && tt.IsCheckSelect)
                {
                    writeFile(tt.tag as string, ref pos, listByte, dr.fileList);
                }
            }

            #endregion

            #region pic
            ObservableCollection<TTreeData> otList8 = r8.getTreeData();
            dr.picDir = new DTreeBase(Root.RF.T("图片库"));
            foreach (TTreeData tt in eachTree(otList8[0], dr.picDir))
            {
                if (tt.tag != null && tt.IsCheckSelect)
                {
                    writeFile(tt.tag as string, ref pos, listByte, dr.fileList);
                }
            }
            #endregion

            // Copies all appended bytes into the package in the order they were added.
            dr.pack = listByte.ToArray();

            return dr;
        }
        /// <summary>
        /// 写入文件数据
        /// </summary>
        internal static void writeFile(string file, ref long pos, List<byte> list, DFileList files)
        {
            // Appends one file to the pack and records where it lies. Missing files are skipped
            // with no entry, leaving pos and the list unchanged. point is the running offset
            // before the add and length is the byte count. Example: files of 100 then 40 bytes get
            // points 0 and 100, leaving pos at 140. The stored path is the file's folder with the
            // work path removed, plus a slash. Offsets and lengths are cast to int.
            if (File.Exists(file))
            {
                Root.ReadData rd = new Root.ReadData(file);
                DFileList.DFile df = new DFileList.DFile();
                df.point = (int)pos;
                df.path = Path.GetDirectoryName(file).Replace(Root.RV.WorkPath, "") + "/";
                df.name = Path.GetFileName(file);
                df.length = (int)rd.getLength();
                list.AddRange(rd.getData());
                pos += df.length;
                files.list.Add(df);
            }
        }
        /// <summary>
        /// Lazy pre-order walk that yields a node and then all of its descendants, so callers see
        /// parents before children. A ticked folder node (one with no tag) gets a new DTreeBase,
        /// named after the node with the work path removed. That DTreeBase is attached under dir
        /// when dir is set and becomes the parent for the node's subtree. An unticked folder
        /// creates nothing, so its children attach to the nearest ticked ancestor's directory.
        /// Every node is yielded whatever its tick, leaving filtering to the caller, and
        /// directories appear only as the caller enumerates.
        /// </summary>
        internal static IEnumerable eachTree(TTreeData data, DTreeBase dir)
        {
            DTreeBase nowdir = dir;
            if (data.tag == null && data.IsCheckSelect)
            {
                nowdir = new DTreeBase(data.Name.Replace(Root.RV.WorkPath, ""));
                if (dir != null)
                {
                    dir.children.Add(nowdir);
                }
            }
            yield return data;
            for (int i = 0; i < data.Children.Count; i++)
            {
                foreach (TTreeData td in eachTree(data.Children[i], nowdir))
                {
                    yield return td;
                }
                
            }
        }
    }
}
