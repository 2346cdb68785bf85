/*
 * Imports a packed resource bundle (DOutRes) into the project's main resource set (DRes). The
 * window shows the bundle's scenes, blocks, actors, animations, audio, icons and pictures as
 * checkable trees r1 to r8, and OK calls InResPack. InResPack reads file bytes from the bundle's
 * packed array through its file list and writes them under Root.RV.WorkPath. It also gives each
 * imported record a fresh id from the main DRes, rewrites its file path and appends it to the main
 * lists. makeOutRes, with the instance writeFile and eachTree, goes the other way: it packs the
 * files of checked tree items into one byte list with offsets.
 */
using ICSharpCode.AvalonEdit.Document;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.Trigger;
using GarneLix.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.window
{
    public partial class WInResARPG : WToolsBase
    {
        /// <summary>
        /// Bundle being imported; its file list and directory trees feed the tree controls and
        /// InResPack.
        /// </summary>
        DOutRes res;
        /// <summary>
        /// Destination resource set that supplies new ids and receives the imported records.
        /// </summary>
        DRes mainRes;
        /// <summary>
        /// Static because InResPack and its static helpers read it. Each InResPack call overwrites
        /// it, so its value holds for the whole of that import.
        /// </summary>
        private static bool isNewDir=false;
        /// <summary>
        /// Root folder for each resource kind. The int passed to eachTreeBase indexes this array (1
        /// block, 3 actor, 4 animation, 5 audio, 6 icon, 7 picture), and InResPack uses 0 for scene
        /// backgrounds and 8 for tiles.
        /// </summary>
        static string[] basePath = { "image/", "block/", "scene/", "actor/", "animation/", "audio/", "icon/", "picture/", "tile/" };

        /// <summary>
        /// InitializeComponent must run first so the named controls exist before Loaded uses them.
        /// </summary>
        public WInResARPG(DOutRes res,DRes main)
        {
            InitializeComponent();
            this.res = res;
            mainRes = main;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Any language setting other than 2 gets a fixed window width of 700 and a tab width
            // of 310.
            if(Root.RV.TInfo.language!=2)
            {
                this.Width = 700;
                tabControlRes.Width = 310;
            }
            // Each resource tree shares the bundle's file list, so all of them see the same packed
            // entries.
            r2.files = res.fileList;
            r4.files = res.fileList;
            r5.files = res.fileList;
            r6.files = res.fileList;
            r7.files = res.fileList;
            r8.files = res.fileList;
            // The first number passed to each init call selects the resource kind that tree shows;
            // the third argument is the bundle's directory tree for that kind.
            r2.init(0,res.res,res.blockDir);
            r4.init(13,res.res,res.actorDir);
            r5.init(5, res.res, res.animationDir);
            r6.init(3, res.res, res.audioDir);
            r7.init(8, res.res, res.iconDir);
            r8.init(9, res.res, res.picDir);
            // Scene checks in r1 must drive the block checks in r2, so the handler is attached
            // before the root nodes are checked below.
            r1.onSelectCheck += R1_onSelectCheck;
            // Checking each root node starts every tree fully selected; for r1 this raises
            // R1_onSelectCheck, which locks the scenes' blocks in r2.
            r1.getTreeData()[0].IsCheckSelect = true;
            r2.getTreeData()[0].IsCheckSelect = true;
            r4.getTreeData()[0].IsCheckSelect = true;
            r5.getTreeData()[0].IsCheckSelect = true;
            r6.getTreeData()[0].IsCheckSelect = true;
            r7.getTreeData()[0].IsCheckSelect = true;
            r8.getTreeData()[0].IsCheckSelect = true;
            name.Text = res.name;
            msg.Text = res.msg;
            // Opens the first tab, in r1, r2, r4 to r8 order, whose root has any children. If
            // every root is empty, the tab selection is left as it is.
            if(r1.getTreeData()[0].Children.Count>0)
            {
                tabControlRes.SelectedIndex = 0;
            }
            else if (r2.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 1;
            }
            else if (r4.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 2;
            }
            else if (r5.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 3;
            }
            else if (r6.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 4;
            }
            else if (r7.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 5;
            }
            else if (r8.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 6;
            }
        }

        /// <summary>
        /// A checked node holding a DResScene affects only that scene. Any other node, such as the
        /// root or a folder, applies the change to every scene in the bundle.
        /// </summary>
        private void R1_onSelectCheck(TTreeData ttd, bool isSelect)
        {
            if (ttd.tag is DResScene rs)
            {
                selectResScene(rs, isSelect);
            }
            else
            {
                for (int i = 0; i < res.res.resScene.Count; i++)
                {
                    selectResScene(res.res.resScene[i], isSelect);
                }
            }
        }

        /// <summary>
        /// Ties a scene's blocks to the scene. While the scene is checked its blocks are forced
        /// checked and disabled, so a scene cannot be selected without the blocks it uses.
        /// </summary>
        void selectResScene(DResScene rs, bool isSelect)
        {
            for (int i = 0; i < rs.blocks.Count; i++)
            {
                // Block ids without a matching node in r2 are skipped.
                TTreeData blc = r2.findTree(rs.blocks[i].id);
                if (blc != null)
                {
                    if (isSelect)
                    {
                        blc.IsEnable = false;
                        // tag2 keeps the block's own check state from before the lock, so
                        // unchecking the scene can put it back.
                        blc.tag2 = blc.IsCheckSelect;
                        blc.IsCheckSelect = true;
                    }
                    else
                    {
                        blc.IsEnable = true;
                        // A block that was never locked has tag2 null and comes back checked.
                        // Otherwise its saved state returns; for example, a block the user had
                        // unchecked before the scene was checked returns unchecked.
                        blc.IsCheckSelect = blc.tag2 == null || (bool)blc.tag2;
                    }
                }
            }
        }

        /// <summary>
        /// SelectionChanged is a routed event that also bubbles up from selectors inside the tabs.
        /// The Source check keeps those from triggering tree initialization.
        /// </summary>
        private void tabControlRes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source is TabControl)
            {
                int selectIndex = tabControlRes.SelectedIndex;
                if (selectIndex == 0)
                {
                    // Trees are built only the first time their tab is shown, so switching tabs
                    // again does not rebuild them or lose check states.
                    if (!r1.isInit)
                    {
                        r1.init(12, res.res, null);
                        ObservableCollection<TTreeData> rs1 = r1.getTreeData();
                        for (int i = 0; i < rs1.Count; i++)
                        {
                            // Collapses every top-level node and its direct children; deeper nodes
                            // keep their visibility.
                            rs1[i].Visible = Visibility.Collapsed;
                            for (int j = 0; j < rs1[i].Children.Count; j++)
                            {
                                rs1[i].Children[j].Visible = Visibility.Collapsed;
                            }
                        }
                    }
                }
                else if (selectIndex == 1)
                {
                    // Same type codes as in Loaded, but with no directory tree, for a control that
                    // is still uninitialized.
                    if (!r2.isInit) r2.init(0, res.res, null);
                }
                else if (selectIndex == 2)
                {
                    if (!r4.isInit) r4.init(13, res.res, null);
                }
                else if (selectIndex == 3)
                {
                    if (!r5.isInit) r5.init(5, res.res, null);
                }
                else if (selectIndex == 4)
                {
                    if (!r6.isInit) r6.init(3, res.res, null);
                }
                else if (selectIndex == 5)
                {
                    if (!r7.isInit) r7.init(8, res.res, null);
                }
                else if (selectIndex == 6)
                {
                    if (!r8.isInit) r8.init(9, res.res, null);
                }
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Imports into mainRes using the current "new directory" checkbox state; the tree
        /// selections are not passed along.
        /// </summary>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            InResPack(res,newDir.IsChecked.Value,mainRes);
            MessageBox.Show(this, Root.RF.T("推送成功"), Root.RF.T("提示"));
            // Setting DialogResult closes a window shown as a dialog and reports success to the
            // caller.
            this.DialogResult = true;
        }

        /// <summary>
        /// Steps run in a fixed order. Files are copied kind by kind, and each record is
        /// re-identified and appended to main. Blocks must be processed before scenes, because the
        /// scene loop remaps block ids through blockid, which only the block loop fills.
        /// </summary>
        public static void InResPack(DOutRes data,bool newDirChecked,DRes main)
        {
            isNewDir = newDirChecked;
            // One reader over the bundle's packed bytes, shared by every write below; each DFile
            // reads its own bytes from it.
            ReadData rd = new ReadData(data.pack);
            // Maps each block's id in the bundle to the new id it gets in main.
            Dictionary<Int16, Int16> blockid = new Dictionary<short, short>();
            Dictionary<Int16, Int16> bodyid = new Dictionary<short, short>();
            // Audio, icon and picture folders are copied as whole trees (copyFile true) without
            // any record rewriting. Each import starts at children[0], the folder node that
            // eachTree creates for the tree's root.
            if (data.audioDir.children.Count > 0)
            {
                eachTreeBase(data, data.audioDir.children[0], 5, true,rd);
            }
            if (data.iconDir.children.Count > 0)
            {
                eachTreeBase(data, data.iconDir.children[0], 6, true, rd);
            }
            if (data.picDir.children.Count > 0)
            {
                eachTreeBase(data, data.picDir.children[0], 7, true, rd);
            }
            if (data.animationDir.children.Count > 0)
            {
                // For animations the tree walk only creates folders; the file copying and renaming
                // is done per record below.
                eachTreeBase(data, data.animationDir.children[0], 4, false, rd);
                for (int i = 0; i < data.res.resAnim.Count; i++)
                {
                    DResAnimBase animBase = data.res.resAnim[i];
                    // Every imported animation takes the id main reports as next; the file names
                    // below are built from that new id.
                    animBase.id = main.getMaxAnimId();
                    string basefile = basePath[4];
                    string olddir = basePath[4] + animBase.file;
                    // olddir is the folder of the bundle path. For file "fx/fire.bin" it is
                    // "animation/fx/".
                    olddir = olddir.Substring(0, olddir.LastIndexOf("/") + 1);
                    if (isNewDir)
                    {
                        // With isNewDir and bundle name "pack", "animation/" becomes
                        // "animation/pack/", so "fx/fire.bin" maps to newdir "animation/pack/fx/".
                        basefile = basefile.Replace(basePath[4], basePath[4] + data.name + "/");
                    }
                    basefile += animBase.file;
                    string newdir = basefile.Substring(0, basefile.LastIndexOf("/") + 1);
                    string filename = basefile.Substring(basefile.LastIndexOf("/") + 1);
                    if (animBase is DResAnimFrame aFrame)
                    {
                        // The frame file is looked up in the file list under the old folder and
                        // original name, then renamed on disk. For example, id 7 gives WorkPath +
                        // "animation/pack/fx/frame7.bin", and the record's file becomes
                        // "pack/fx/frame7.bin".
                        writeFile(data.fileList, olddir,filename, rd,Root.RV.WorkPath + newdir +"frame" + animBase.id.ToString() + ".bin");
                        string afile = animBase.file.Substring(0, animBase.file.LastIndexOf("/") + 1) + "frame" + animBase.id.ToString() + ".bin";
                        if (isNewDir)
                        {
                            afile = data.name + "/" + afile;
                        }
                        animBase.file = afile;
                    }
                    else if(animBase is DResAnimParticle aParticle)
                    {
                        for (int k=0;k<aParticle.files.Count;k++)
                        {
                            // Each particle file k is looked up by its own file name in the folder
                            // of animBase.file and saved as frame{id}_{k}.bin; files[k] is then
                            // rewritten to that new relative path.
                            writeFile(data.fileList, olddir, aParticle.files[k].Substring(aParticle.files[k].LastIndexOf("/") + 1), rd, Root.RV.WorkPath + newdir + "frame" + animBase.id.ToString() +"_"+k.ToString()+ ".bin");
                            string afile = animBase.file.Substring(0, animBase.file.LastIndexOf("/") + 1) + "frame" + animBase.id.ToString() + "_" + k.ToString() + ".bin";
                            if (isNewDir)
                            {
                                afile = data.name + "/" + afile;
                            }
                            aParticle.files[k] = afile;
                        }
                    }
                    // The record itself, with its changed id and paths, is added to main.
                    main.resAnim.Add(animBase);
                }
            }
            // Action suffixes in the same order as the lists returned by getListAry: index k of
            // that array pairs with actorsubname[k].
            string[] actorsubname = { "idle_left", "idle_right", "move_left", "move_right", "hurt_left", "hurt_right", "death_left", "death_right", "attack01_left", "attack01_right", "attack02_left", "attack02_right", "attack03_left", "attack03_right", "skill01_left", "skill01_right" };
            if (data.actorDir.children.Count > 0)
            {
                eachTreeBase(data, data.actorDir.children[0], 3, false, rd);
                for (int i = 0; i < data.res.resActorARPG.Count; i++)
                {
                    DResActorARPG actor = data.res.resActorARPG[i];
                    actor.id = main.getMaxActorARPGId();
                    // One entry per action; a file for an action exists only when the first rect
                    // list at rs[k][0] is non-empty.
                    List<DAnimRect>[][] rs = actor.getListAry();
                    string basefile = basePath[3];
                    if (isNewDir)
                    {
                        basefile = basefile + data.name + "/";
                    }
                    string olddir = basePath[3] + actor.file;
                    // Folder part of the actor path. For actor.file "hero/knight" this is "hero/".
                    string newdir = actor.file.Substring(0, actor.file.LastIndexOf("/") + 1);
                    for (int k = 0; k < rs.Length; k++)
                    {
                        if (rs[k][0].Count > 0)
                        {
                            // Source entry is path "actor/hero/" with name "knightidle_left.bin";
                            // with id 3 the target is WorkPath + "actor/hero/actor3idle_left.bin",
                            // or "actor/pack/hero/..." with isNewDir.
                            writeFile(data.fileList, basePath[3] + newdir,actor.file.Substring(actor.file.LastIndexOf("/") + 1)+ actorsubname[k] + ".bin", rd, Root.RV.WorkPath + basefile + newdir + "actor" + actor.id.ToString() + actorsubname[k] + ".bin");
                        }
                    }
                    // The stored actor path has no action suffix or extension ("hero/actor3");
                    // readers append actorsubname[k] + ".bin" themselves, as makeOutRes does.
                    actor.file = newdir + "actor" + actor.id.ToString();
                    if (isNewDir)
                    {
                        actor.file = data.name + "/" + actor.file;
                    }
                    main.resActorARPG.Add(actor);
                }
            }
            if (data.blockDir.children.Count > 0)
            {
                eachTreeBase(data, data.blockDir.children[0], 1, false, rd);
                for (int i = 0; i < data.res.resBBlock.Count; i++)
                {
                    DResBaseBlock block = data.res.resBBlock[i];
                    Int16 index = main.getMaxBlockId();
                    // Dictionary.Add throws if two bundle blocks share an id, which stops the
                    // import partway through.
                    blockid.Add(block.id, index);
                    block.id = index;
                    string basefile = basePath[1];
                    if (isNewDir)
                    {
                        basefile = basefile + data.name + "/";
                    }
                    string olddir = basePath[1] + block.file;
                    string newdir = block.file.Substring(0, block.file.LastIndexOf("/") + 1);
                    // Block files are renamed to block{newId}.bin inside the same relative folder.
                    writeFile(data.fileList, basePath[1] + newdir,block.file.Substring(block.file.LastIndexOf("/") + 1), rd, Root.RV.WorkPath + basefile + newdir + "block" + block.id.ToString() + ".bin");
                    block.file = newdir + "block" + block.id.ToString() + ".bin";
                    if (isNewDir)
                    {
                        block.file = data.name + "/" + block.file;
                    }
                    main.resBBlock.Add(block);
                }
            }
            // Scenes do not go through eachTreeBase; their folders are created by writeFile when
            // files are written.
            for (int i = 0; i < data.res.resSceneARPG.Count; i++)
            {
                DResSceneARPG map = data.res.resSceneARPG[i];
                map.id = main.getMaxMapARPGId();
                string basefile = basePath[0];
                if (isNewDir)
                {
                    basefile = basefile + data.name + "/";
                }
                // Only blocks imported in this call are remapped. Ids not found in blockid are
                // kept as they are, so they still point at blocks main already had.
                for (int j = 0; j < map.blocks.Count; j++)
                {
                    if (blockid.ContainsKey(map.blocks[j].id))
                    {
                        map.blocks[j].id = blockid[map.blocks[j].id];
                    }
                }
                // An empty background path means no background, so nothing is copied.
                if (map.background1.file != "")
                {
                    string olddir = basePath[0] + map.background1.file;
                    string newdir = map.background1.file.Substring(0, map.background1.file.LastIndexOf("/") + 1);
                    // Backgrounds keep their original file names; only the optional bundle-name
                    // folder is added to the path.
                    string filename = map.background1.file.Substring(map.background1.file.LastIndexOf("/") + 1);
                    writeFile(data.fileList, basePath[0] + newdir, filename, rd, Root.RV.WorkPath + basefile + newdir + filename);
                    map.background1.file = newdir + filename;
                    if (isNewDir)
                    {
                        map.background1.file = data.name + "/" + map.background1.file;
                    }
                }
                if (map.background2.file != "")
                {
                    string olddir = basePath[0] + map.background2.file;
                    string newdir = map.background2.file.Substring(0, map.background2.file.LastIndexOf("/") + 1);
                    string filename = map.background2.file.Substring(map.background2.file.LastIndexOf("/") + 1);
                    writeFile(data.fileList, basePath[0] + newdir, filename, rd, Root.RV.WorkPath + basefile + newdir + filename);
                    map.background2.file = newdir + filename;
                    if (isNewDir)
                    {
                        map.background2.file = data.name + "/" + map.background2.file;
                    }
                }
                for (int l = 0; l < map.tiles.Count; l++)
                {
                    // Tiles go under the tile root, so basefile is rebuilt for each tile rather
                    // than reusing the image-root value from above.
                    basefile = basePath[8];
                    if (isNewDir)
                    {
                        basefile = basefile + data.name + "/";
                    }
                    string olddir = basePath[0] + map.tiles[l].file;
                    string newdir = map.tiles[l].file.Substring(0, map.tiles[l].file.LastIndexOf("/") + 1);
                    string filename = map.tiles[l].file.Substring(map.tiles[l].file.LastIndexOf("/") + 1);
                    writeFile(data.fileList, basePath[8] + newdir, filename, rd, Root.RV.WorkPath + basefile + newdir + filename);
                    map.tiles[l].file = newdir + filename;
                    if (isNewDir)
                    {
                        map.tiles[l].file = data.name + "/" + map.tiles[l].file;
                    }
                }
                main.resSceneARPG.Add(map);
            }
        }
     

        /// <summary>
        /// Reports whether a path resolves to a location inside the work folder. An empty WorkPath
        /// means the current directory.
        /// </summary>
        private static bool isInWorkPath(string file)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(Root.RV.WorkPath) ? "." : Root.RV.WorkPath);
            // The trailing separator stops a sibling such as "C:\work2" from matching the root
            // "C:\work".
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(file);
            // Compares full paths case-insensitively, so ".." segments that climb out of the root
            // are caught after resolving.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Copies every file-list entry matching path and name to newfile and removes it from the
        /// list, so a later lookup cannot copy it again.
        /// </summary>
        private static void writeFile(DFileList fileList, string path, string name, ReadData rd, string newfile)
        {
            // A target outside the work folder is skipped silently, and its entry stays in the
            // list.
            if (!isInWorkPath(newfile))
            {
                return;
            }
            string dir = Path.GetDirectoryName(newfile);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // Iterates backwards so that removing the current entry does not shift the entries
            // still to be checked.
            for (int i = fileList.list.Count - 1; i >=0; i--)
            {
                DFileList.DFile df = fileList.list[i];
                if (df.path == path && df.name == name)
                {
                    // If several entries match, each one is written to the same newfile and the
                    // last write is what remains.
                    WriteData.writeFile(df.readFile(rd), newfile);
                    fileList.list.Remove(df);
                }
            }
        }

        /// <summary>
        /// Recreates one bundle folder tree under WorkPath and, when copyFile is set, writes the
        /// files that belong to each folder. index picks the basePath root for the optional
        /// bundle-name folder.
        /// </summary>
        private static void eachTreeBase(DOutRes data, DTreeBase tb, int index, bool copyFile,ReadData rd)
        {
            string path = tb.path;
            if (isNewDir)
            {
                // Example: tb.path "audio/bgm/" with bundle name "pack" becomes "audio/pack/bgm/".
                path = path.Replace(basePath[index], basePath[index]+data.name+"/");
            }
            path = Root.RV.WorkPath + path;
            if (!isInWorkPath(path))
            {
                // A folder resolving outside the work folder is skipped along with its whole
                // subtree.
                return;
            }
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            //静态资源获取文件，替换目录
            if (copyFile)
            {
                for (int i = data.fileList.list.Count - 1; i >= 0; i--)
                {
                    DFileList.DFile df = data.fileList.list[i];
                    // Matching uses the folder's original bundle path, not the rewritten target
                    // path.
                    if (df.path == tb.path)
                    {
                        if (isInWorkPath(path + df.name))
                        {
                            WriteData.writeFile(df.readFile(rd), path+df.name);
                        }
                        // Entries are removed even when their target was rejected, so each entry
                        // is handled once.
                        data.fileList.list.Remove(df);
                    }
                }
            }
            // Depth-first recursion, so parent folders exist before their children are created.
            for (int i = 0; i < tb.children.Count; i++)
            {
                DTreeBase tb2 = tb.children[i];
                eachTreeBase(data, tb2, index, copyFile,rd);
            }
        }

        /// <summary>
        /// Builds a bundle from the checked nodes of r1, r2, r4, r5, r6 and r7. Their files are
        /// appended to one byte list, and each gets a DFile entry holding its offset and length.
        /// </summary>
        private DOutRes makeOutRes()
        {
            DOutRes res = new DOutRes();
            Int64 pos = 0;
            List<byte> list = new List<byte>();
            ObservableCollection<TTreeData> rs1 = r1.getTreeData();
            // Scene folders are not recorded (dir is null); only the background files are packed.
            foreach (TTreeData td in eachTree(rs1[0], null))
            {
                // Folder nodes have no tag and unchecked items are left out; both still appear in
                // the enumeration.
                if (td.tag == null || !td.IsCheckSelect)
                {
                    continue;
                }
                DResScene rs5 = td.tag as DResScene;
                res.res.resScene.Add(rs5);
                if (rs5.background1.file != "")
                {
                    // Paths are built from the work folder plus the kind's root, so the stored
                    // DFile path matches the "image/..." form InResPack looks up.
                    writeFile(Root.RV.WorkPath + "image/" + rs5.background1.file, ref pos, list, res.fileList);
                }
                if (rs5.background2.file != "")
                {
                    writeFile(Root.RV.WorkPath + "image/" + rs5.background2.file, ref pos, list, res.fileList);
                }
            }
            ObservableCollection<TTreeData> rs = r2.getTreeData();
            res.blockDir = new DTreeBase(Root.RF.T("积木"));
            foreach (TTreeData td in eachTree(rs[0], res.blockDir))
            {
                if (td.tag == null || !td.IsCheckSelect)
                {
                    continue;
                }
                DResBaseBlock rs5 = td.tag as DResBaseBlock;
                res.res.resBBlock.Add(rs5);
                if (rs5.file != "")
                {
                    writeFile(Root.RV.WorkPath + "block/" + rs5.file, ref pos, list, res.fileList);
                }
            }
            // Same order as in InResPack, so the packed action files can be found again by suffix.
            string[] actorsubname = { "idle_left", "idle_right", "move_left", "move_right", "hurt_left", "hurt_right", "death_left", "death_right", "attack01_left", "attack01_right", "attack02_left", "attack02_right", "attack03_left", "attack03_right", "skill01_left", "skill01_right" };
            ObservableCollection<TTreeData> rs2 = r4.getTreeData();
            res.actorDir = new DTreeBase(Root.RF.T("角色"));
            foreach (TTreeData td in eachTree(rs2[0], res.actorDir))
            {
                if (td.tag == null || !td.IsCheckSelect)
                {
                    continue;
                }
                DResActorARPG rs5 = td.tag as DResActorARPG;
                res.res.resActorARPG.Add(rs5);
                List<DAnimRect>[][] rects = rs5.getListAry();
                for (int k = 0; k < rects.Length; k++)
                {
                    // An action is packed only when its first rect list is non-empty, the same
                    // test InResPack uses when unpacking.
                    if (rects[k][0].Count > 0)
                    {
                        writeFile(Root.RV.WorkPath + "actor/" + rs5.file + actorsubname[k] + ".bin", ref pos, list, res.fileList);
                    }
                }
            }
            ObservableCollection<TTreeData> rs3 = r5.getTreeData();
            res.animationDir = new DTreeBase(Root.RF.T("动画"));
            foreach (TTreeData td in eachTree(rs3[0], res.animationDir))
            {
                if (td.tag == null || !td.IsCheckSelect)
                {
                    continue;
                }
                DResAnimBase rs5 = td.tag as DResAnimBase;
                res.res.resAnim.Add(rs5);
                if (rs5 is DResAnimFrame afr)
                {
                    if (afr.anims.Count > 0 && afr.file.Length>0)
                    {
                        writeFile(Root.RV.WorkPath + "animation/" + afr.file, ref pos, list, res.fileList);
                    }
                }
                else if (rs5 is DResAnimParticle par)
                {
                    for (int k=0;k<par.files.Count;k++)
                    {
                        if(par.files[k].Length > 0)
                        {
                            writeFile(Root.RV.WorkPath + "animation/" + par.files[k], ref pos, list, res.fileList);
                        }
                    }
                }
            }
            ObservableCollection<TTreeData> rs4 = r6.getTreeData();
            res.audioDir = new DTreeBase(Root.RF.T("音频"));
            foreach (TTreeData td in eachTree(rs4[0], res.audioDir))
            {
                if (td.tag == null || !td.IsCheckSelect)
                {
                    continue;
                }
                // Audio and icon nodes carry a file path string as their tag, passed to writeFile
                // as is.
                writeFile(td.tag as string, ref pos, list, res.fileList);
            }
            ObservableCollection<TTreeData> rs6 = r7.getTreeData();
            res.iconDir = new DTreeBase(Root.RF.T("图标"));
            foreach (TTreeData td in eachTree(rs6[0], res.iconDir))
            {
                if (td.tag == null || !td.IsCheckSelect)
                {
                    continue;
                }
                writeFile(td.tag as string, ref pos, list, res.fileList);
            }
            // All packed files end up in one array; each DFile's point and length locate its
            // slice.
            res.pack = list.ToArray();
            return res;
        }

        /// <summary>
        /// Appends one existing file to the pack; missing files are skipped and get no entry.
        /// </summary>
        private void writeFile(string file,ref Int64 pos, List<byte> list, DFileList files)
        {
            if (File.Exists(file))
            {
                ReadData rd = new ReadData(file);
                DFileList.DFile dfile = new DFileList.DFile();
                // Offset is the pack length before this file. Two files of 100 and 50 bytes get
                // points 0 and 100, and pos ends at 150.
                dfile.point = (int)pos;
                // Stored path is the folder with the work folder prefix removed plus a trailing
                // "/", in the form InResPack compares with df.path.
                dfile.path = Path.GetDirectoryName(file).Replace(Root.RV.WorkPath, "") + "/";
                dfile.name = Path.GetFileName(file);
                dfile.length = (int)rd.getLength();
                list.AddRange(rd.getData());
                // Offsets are stored as int, so a pack is limited to int range even though pos is
                // Int64.
                pos += dfile.length;
                files.list.Add(dfile);
            }
        }

        /// <summary>
        /// Lazy pre-order walk that yields every node, folders included. It builds a DTreeBase
        /// folder tree under dir as it goes, so callers must enumerate it fully for the tree to be
        /// complete.
        /// </summary>
        IEnumerable eachTree(TTreeData data, DTreeBase dir)
        {
            DTreeBase thisDir = dir;
            // Only checked folders get a DTreeBase. Children of an unchecked folder attach to the
            // nearest checked ancestor's folder instead.
            if (data.tag == null && data.IsCheckSelect)
            {
                // For the root node this creates the folder that InResPack later reaches as
                // children[0].
                thisDir = new DTreeBase(data.Name.Replace(Root.RV.WorkPath, ""));
                if (dir != null)
                {
                    dir.children.Add(thisDir);
                }
            }
            // The node is yielded before its children, so a folder's DTreeBase exists before any
            // of its items are processed.
            yield return data;
            for (int i = 0; i < data.Children.Count; i++)
            {
                foreach (TTreeData td in eachTree(data.Children[i], thisDir))
                {
                    yield return td;
                }
            }
        }
    }
}
