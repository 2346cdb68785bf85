/*
 * Imports a packed resource bundle into the project: a dialog shows the bundle's contents in eight
 * tree tabs, and on confirmation the static InResPack copies the packed files under RV.WorkPath
 * and appends the resources to the main resource set. When the dialog loads, it wires each tree to
 * the bundle's file list and directory trees. Trees are initialised lazily when their tab is
 * shown, and while a scene is checked its blocks and decorations are locked as checked. InResPack
 * first copies plain audio, icon and picture files, then gives animations, actors, decorations and
 * blocks fresh ids and renamed files, and finally remaps ids inside scenes using the block and
 * decoration maps built earlier, so that order must be kept. makeOutRes and its helpers work the
 * other way, gathering checked items and their files into one byte pack with recorded offsets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using GarneLix.Data;
using GarneLix.Data;
using GarneLix.Contrl;
using GarneLix.Trigger;
using GarneLix.Root;

namespace GarneLix.window
{
    public partial class WInRes : WToolsBase
    {
        /// <summary>
        /// The bundle being imported; its fileList, directory trees and resource lists feed both
        /// the trees and InResPack.
        /// </summary>
        private DOutRes res;
        /// <summary>
        /// Project resource set that receives the imported items and supplies their new ids.
        /// </summary>
        private DRes mainRes;
        /// <summary>
        /// Static because InResPack is static; it is set at the start of each import and read by
        /// every path-building step below.
        /// </summary>
        private static Boolean isNewDir;
        /// <summary>
        /// Top-level folders under RV.WorkPath, indexed by the numbers passed to eachTreeBase: 0
        /// map, 1 block, 2 decorate, 3 actor, 4 animation, 5 audio, 6 icon, 7 pic. The trailing
        /// slash matters because paths are built by plain concatenation.
        /// </summary>
        private static string[] basePath = { "map/", "block/", "decorate/", "actor/", "animation/", "audio/", "icon/", "pic/" };

        public WInRes(DOutRes res, DRes main)
            : base()
        {
            InitializeComponent();
            this.res = res;
            this.mainRes = main;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Any language code other than 2 gets a wider window and tab control.
            if (RV.TInfo.language != 2)
            {
                this.Width = 700;
                tabControlRes.Width = 310;
            }
            // All seven trees share the bundle's file list, so they see the same packed entries.
            r2.files = res.fileList;
            r3.files = res.fileList;
            r4.files = res.fileList;
            r5.files = res.fileList;
            r6.files = res.fileList;
            r7.files = res.fileList;
            r8.files = res.fileList;
            // Each tree gets a type code, the bundle's resources and the matching directory tree
            // from the bundle; r1 is not initialised in this handler.
            r2.init(0, res.res, res.blockDir);
            r3.init(2, res.res, res.decorateDir);
            r4.init(1, res.res, res.actorDir);
            r5.init(5, res.res, res.animationDir);
            r6.init(3, res.res, res.audioDir);
            r7.init(8, res.res, res.iconDir);
            r8.init(9, res.res, res.picDir);
            // Subscribed so that checking scenes in r1 locks their blocks and decorations in r2
            // and r3.
            r1.onSelectCheck += this.R1_onSelectCheck;

            // Each tree's root node is checked, so the dialog opens with every root selected.
            r1.getTreeData()[0].IsCheckSelect = true;
            r2.getTreeData()[0].IsCheckSelect = true;
            r3.getTreeData()[0].IsCheckSelect = true;
            r4.getTreeData()[0].IsCheckSelect = true;
            r5.getTreeData()[0].IsCheckSelect = true;
            r6.getTreeData()[0].IsCheckSelect = true;
            r7.getTreeData()[0].IsCheckSelect = true;
            r8.getTreeData()[0].IsCheckSelect = true;

            name.Text = res.name;
            msg.Text = res.msg;

            // Opens on the first tab whose root has children; if every root is empty the selection
            // is left unchanged.
            if (r1.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 0;
            }
            else if (r2.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 1;
            }
            else if (r3.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 2;
            }
            else if (r4.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 3;
            }
            else if (r5.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 4;
            }
            else if (r6.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 5;
            }
            else if (r7.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 6;
            }
            else if (r8.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 7;
            }
        }

        /// <summary>
        /// Runs when a node in the scene tree is checked or unchecked. A node tagged with a
        /// DResScene affects only that scene; any other node, such as the root, applies the change
        /// to every scene in the bundle.
        /// </summary>
        private void R1_onSelectCheck(TTreeData ttd, bool isSelect)
        {
            DResScene resScene = ttd.tag as DResScene;
            if (resScene != null)
            {
                this.selectResScene(resScene, isSelect);
            }
            else
            {
                for (int i = 0; i < res.res.resScene.Count; ++i)
                {
                    this.selectResScene(res.res.resScene[i], isSelect);
                }
            }
        }

        /// <summary>
        /// While a scene is checked, every block in r2 and decoration in r3 that it uses is forced
        /// checked and disabled, so the user cannot uncheck it. The node's prior check state is
        /// saved in tag2 and restored on uncheck; a node with nothing saved (tag2 null) is restored
        /// as checked. Blocks are looked up by their id field, decorations by the short stored
        /// directly in the list.
        /// </summary>
        private void selectResScene(DResScene rs, bool isSelect)
        {
            for (int i = 0; i < rs.blocks.Count; ++i)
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
                        ttd.IsCheckSelect = (ttd.tag2 == null) || ((bool)ttd.tag2);
                    }
                }
            }
            for (int i = 0; i < rs.decorates.Count; ++i)
            {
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
                        ttd.IsCheckSelect = (ttd.tag2 == null) || ((bool)ttd.tag2);
                    }
                }
            }
        }

        private void tabControlRes_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectionChanged also bubbles up from controls inside the tabs; checking the source
            // limits this handler to the tab control's own changes.
            if (e.Source is System.Windows.Controls.TabControl)
            {
                // A tree is initialised the first time its tab is shown, with null in place of a
                // directory tree; the isInit checks keep later tab switches from repeating the
                // work.
                int index = tabControlRes.SelectedIndex;
                if (index == 0)
                {
                    if (!r1.isInit)
                    {
                        // r1 uses type code 10; after init its top-level nodes and their direct
                        // children are collapsed, while deeper nodes are left as they are.
                        r1.init(10, res.res, null);
                        var tds = r1.getTreeData();
                        for (int i = 0; i < tds.Count; ++i)
                        {
                            tds[i].Visible = Visibility.Collapsed;
                            for (int j = 0; j < tds[i].Children.Count; ++j)
                            {
                                tds[i].Children[j].Visible = Visibility.Collapsed;
                            }
                        }
                    }
                }
                else if (index == 1)
                {
                    if (!r2.isInit)
                        r2.init(0, res.res, null);
                }
                else if (index == 2)
                {
                    if (!r3.isInit)
                        r3.init(2, res.res, null);
                }
                else if (index == 3)
                {
                    if (!r4.isInit)
                        r4.init(1, res.res, null);
                }
                else if (index == 4)
                {
                    if (!r5.isInit)
                        r5.init(5, res.res, null);
                }
                else if (index == 5)
                {
                    if (!r6.isInit)
                        r6.init(3, res.res, null);
                }
                else if (index == 6)
                {
                    if (!r7.isInit)
                        r7.init(8, res.res, null);
                }
                else if (index == 7)
                {
                    if (!r8.isInit)
                        r8.init(9, res.res, null);
                }
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // The newDir checkbox decides whether files go into a subfolder named after the
            // bundle; setting DialogResult then closes the modal dialog and reports success to its
            // caller.
            WInRes.InResPack(res, newDir.IsChecked.Value, mainRes);
            MessageBox.Show(this, RF.T("成功"), RF.T("提示"));
            this.DialogResult = true;
        }
        /// <summary>
        /// Copies a bundle into the project and registers its resources in main. Order matters:
        /// plain files first, then animations, actors, decorations and blocks with new ids and
        /// files renamed after those ids, and scenes last so their references can be rewritten with
        /// the new block and decoration ids.
        /// </summary>
        public static void InResPack(DOutRes data, Boolean newdir, DRes main)
        {
            // Stored statically so writeFile, eachTreeBase and the path code below all see the
            // same choice.
            WInRes.isNewDir = newdir;
            // Reader over the bundle's pack bytes; every DFile in data.fileList is read from it by
            // its offset.
            ReadData rd = new ReadData(data.pack);
            // Old-to-new id maps for blocks and decorations, filled in their sections and applied
            // to scenes at the end; Add throws if the bundle repeats an old id.
            Dictionary<short, short> blocks = new Dictionary<short, short>();
            Dictionary<short, short> decorates = new Dictionary<short, short>();
            // Audio, icons and pictures are plain files that eachTreeBase copies into mirrored
            // folders; only the first child of each directory root and its subtree are walked.
            if (data.audioDir.children.Count > 0)
            {
                eachTreeBase(data, data.audioDir.children[0], 5, true, rd);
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
                // copyFile is false here, so only directories are created; the files are written
                // one by one below under new names.
                eachTreeBase(data, data.animationDir.children[0], 4, false, rd);
                for (int i = 0; i < data.res.resAnim.Count; ++i)
                {
                    DResAnimBase res = data.res.resAnim[i];
                    // The new id comes from main, and the item is appended to main at the end of
                    // this iteration, before the next id is taken.
                    res.id = main.getMaxAnimId();
                    // Example with res.file "fx/boom.png", id 12, data.name "pk" and new dir on:
                    // sp is "animation/fx/" (the folder in the pack), p becomes
                    // "animation/pk/fx/boom.png", ss "animation/pk/fx/" and name "boom.png"; the
                    // image is written to WorkPath + "animation/pk/fx/_12.png" and res.file
                    // becomes "pk/fx/_12.png".
                    string p = WInRes.basePath[4];
                    string sp = basePath[4] + res.file;
                    sp = sp.Substring(0, sp.LastIndexOf("/") + 1);
                    if (WInRes.isNewDir)
                    {
                        // p still equals basePath[4] at this point, so the Replace just appends
                        // the bundle-name folder.
                        p = p.Replace(basePath[4], basePath[4] + data.name + "/");
                    }
                    p = p + res.file;
                    string ss = p.Substring(0, p.LastIndexOf("/") + 1);
                    string name = p.Substring(p.LastIndexOf("/") + 1);
                    if (res is DResAnimFrame)
                    {
                        writeFile(data.fileList, sp, name, rd, RV.WorkPath + ss + "_" + res.id.ToString() + ".png");
                        // The stored path is relative to the animation folder: it keeps the
                        // original subfolder but replaces the file name with one built from the
                        // id.
                        string ss1 = res.file.Substring(0, res.file.LastIndexOf("/") + 1) + "_" + res.id.ToString() + ".png";
                        if (WInRes.isNewDir)
                        {
                            ss1 = data.name + "/" + ss1;
                        }
                        res.file = ss1;
                    }
                    else if (res is DResAnimParticle)
                    {
                        DResAnimParticle res1 = res as DResAnimParticle;
                        // Each particle image is looked up by its own file name inside the folder
                        // of res.file and written as "_id_j.png", e.g. "_12_0.png", "_12_1.png".
                        for (int j = 0; j < res1.files.Count; ++j)
                        {
                            writeFile(data.fileList, sp, res1.files[j].Substring(res1.files[j].LastIndexOf("/") + 1), rd, RV.WorkPath + ss + "_" + res.id.ToString() + "_" + j.ToString() + ".png");
                            string ss1 = res.file.Substring(0, res.file.LastIndexOf("/") + 1) + "_" + res.id.ToString() + "_" + j.ToString() + ".png";
                            if (WInRes.isNewDir)
                            {
                                ss1 = data.name + "/" + ss1;
                            }
                            res1.files[j] = ss1;
                        }
                    }
                    main.resAnim.Add(res);
                }
            }
            if (data.actorDir.children.Count > 0)
            {
                eachTreeBase(data, data.actorDir.children[0], 3, false, rd);
                for (int i = 0; i < data.res.resActor.Count; ++i)
                {
                    DResActor res = data.res.resActor[i];
                    res.id = main.getMaxActorId();
                    // One list per actor image; only images whose list is non-empty are copied,
                    // matching the files makeOutRes packs.
                    List<DAnimRect>[] lista = res.getListAry();
                    string p = WInRes.basePath[3];
                    if (WInRes.isNewDir)
                    {
                        p = p + data.name + "/";
                    }
                    string re = res.file.Substring(0, res.file.LastIndexOf("/") + 1);
                    for (int j = 0; j < lista.Length; ++j)
                    {
                        if (lista[j].Count > 0)
                        {
                            // The source name is the last segment of res.file plus the image
                            // suffix and ".png". For example, res.file "hero/knight", suffix "x"
                            // and id 7 read "knightx.png" from "actor/hero/" and write
                            // "actor/[pk/]hero/_7x.png".
                            writeFile(data.fileList, basePath[3] + re, res.file.Substring(res.file.LastIndexOf("/") + 1) + res.getActorFiles()[j] + ".png", rd, RV.WorkPath + p + re + "_" + res.id.ToString() + res.getActorFiles()[j] + ".png");
                        }
                    }
                    // The actor file is stored without an extension, e.g. "hero/_7", because the
                    // image suffix and ".png" are appended wherever it is used.
                    res.file = re + "_" + res.id.ToString();
                    if (WInRes.isNewDir)
                    {
                        res.file = data.name + "/" + res.file;
                    }
                    main.resActor.Add(res);
                }
            }
            if (data.decorateDir.children.Count > 0)
            {
                eachTreeBase(data, data.decorateDir.children[0], 2, false, rd);
                for (int i = 0; i < data.res.resDecorate.Count; ++i)
                {
                    DResDecorate res = data.res.resDecorate[i];
                    short id = main.getMaxDecorateId();
                    // Records old id to new id, e.g. 3 to 41, so scene decoration lists can be
                    // rewritten later.
                    decorates.Add(res.id, id);
                    res.id = id;
                    string p = WInRes.basePath[2];
                    if (WInRes.isNewDir)
                    {
                        p = p + data.name + "/";
                    }
                    string re = res.file.Substring(0, res.file.LastIndexOf("/") + 1);
                    // Reads "decorate/" + subfolder + original name from the pack and writes
                    // "_id.png" in the same subfolder; "trees/oak.png" with id 41 becomes
                    // "trees/_41.png".
                    writeFile(data.fileList, WInRes.basePath[2] + re, res.file.Substring(res.file.LastIndexOf("/") + 1), rd, RV.WorkPath + p + re + "_" + (res.id).ToString() + ".png");
                    res.file = re + "_" + (res.id).ToString() + ".png";
                    if (WInRes.isNewDir)
                    {
                        res.file = data.name + "/" + res.file;
                    }
                    main.resDecorate.Add(res);
                }
            }
            if (data.blockDir.children.Count > 0)
            {
                eachTreeBase(data, data.blockDir.children[0], 1, false, rd);
                for (int i = 0; i < data.res.resBBlock.Count; ++i)
                {
                    DResBaseBlock res = data.res.resBBlock[i];
                    short id = main.getMaxBlockId();
                    // Same id mapping and renaming scheme as decorations, under block/.
                    blocks.Add(res.id, id);
                    res.id = id;
                    string p = WInRes.basePath[1];
                    if (WInRes.isNewDir)
                    {
                        p = p + data.name + "/";
                    }
                    string re = res.file.Substring(0, res.file.LastIndexOf("/") + 1);
                    writeFile(data.fileList, WInRes.basePath[1] + re, res.file.Substring(res.file.LastIndexOf("/") + 1), rd, RV.WorkPath + p + re + "_" + (res.id).ToString() + ".png");
                    res.file = re + "_" + (res.id).ToString() + ".png";
                    if (WInRes.isNewDir)
                    {
                        res.file = data.name + "/" + res.file;
                    }
                    main.resBBlock.Add(res);
                }
            }
            // Scenes come last because their block and decoration references need the maps filled
            // above.
            for (int i = 0; i < data.res.resScene.Count; ++i)
            {
                DResScene scene = data.res.resScene[i];
                scene.id = main.getMaxMapId();
                string p = WInRes.basePath[0];
                if (WInRes.isNewDir)
                {
                    p = p + data.name + "/";
                }

                for (int j = 0; j < scene.blocks.Count; ++j)
                {
                    // Ids that are not in the map are left unchanged.
                    if (blocks.ContainsKey(scene.blocks[j].id))
                    {
                        scene.blocks[j].id = blocks[scene.blocks[j].id];
                    }
                }
                for (int j = 0; j < scene.decorates.Count; ++j)
                {
                    if (decorates.ContainsKey(scene.decorates[j]))
                    {
                        scene.decorates[j] = decorates[scene.decorates[j]];
                    }
                }
                // Backgrounds keep their original file names, with only the optional bundle folder
                // added; an empty file string means there is no background.
                if (scene.background1.file != "")
                {
                    string re = scene.background1.file.Substring(0, scene.background1.file.LastIndexOf("/") + 1);
                    string name = scene.background1.file.Substring(scene.background1.file.LastIndexOf("/") + 1);
                    writeFile(data.fileList, WInRes.basePath[0] + re, name, rd, RV.WorkPath + p + re + name);
                    scene.background1.file = re + name;
                    if (WInRes.isNewDir)
                    {
                        scene.background1.file = data.name + "/" + scene.background1.file;
                    }
                }
                if (scene.background2.file != "")
                {
                    string re = scene.background2.file.Substring(0, scene.background2.file.LastIndexOf("/") + 1);
                    string name = scene.background2.file.Substring(scene.background2.file.LastIndexOf("/") + 1);
                    writeFile(data.fileList, WInRes.basePath[0] + re, name, rd, RV.WorkPath + p + re + name);
                    scene.background2.file = re + name;
                    if (WInRes.isNewDir)
                    {
                        scene.background2.file = data.name + "/" + scene.background2.file;
                    }
                }
                main.resScene.Add(scene);
            }
        }

        /// <summary>
        /// Writes one packed file, identified by its pack-relative folder and name, to newfile.
        /// Targets outside RV.WorkPath are skipped silently. The list is scanned backwards so that
        /// removing an entry does not skip the next one, and each matching entry is written and
        /// then removed from the list.
        /// </summary>
        private static void writeFile(DFileList fileList, string path, string name, ReadData rd, string newfile)
        {
            if (!isInWorkPath(newfile))
            {
                return;
            }
            string dir = Path.GetDirectoryName(newfile);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            for (int i = fileList.list.Count - 1; i >= 0; --i)
            {
                DFileList.DFile file = fileList.list[i];
                if (file.path == path && file.name == name)
                {
                    WriteData.writeFile(file.readFile(rd), newfile);
                    fileList.list.Remove(file);
                }
            }
        }

        /// <summary>
        /// Walks a bundle directory tree depth-first and creates the matching folder under
        /// RV.WorkPath, rebased into a bundle-named subfolder when isNewDir is set; index picks the
        /// basePath entry to rebase. With copyFile, every packed file whose path equals the node's
        /// original path is written into it and removed from the list. Children are visited even
        /// when isInWorkPath rejects the node's own folder.
        /// </summary>
        private static void eachTreeBase(DOutRes data, DTreeBase tb, int index, Boolean copyFile, ReadData rd)
        {
            string path = tb.path;
            if (WInRes.isNewDir)
            {
                // Example: "audio/bgm/" with name "pk" becomes "audio/pk/bgm/"; Replace changes
                // every occurrence of the base segment.
                path = path.Replace(basePath[index], basePath[index] + data.name + "/");
            }
            path=RV.WorkPath + path;
            if (isInWorkPath(path))
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                if (copyFile)
                {
                    for (int i = data.fileList.list.Count - 1; i >= 0; --i)
                    {
                        DFileList.DFile file = data.fileList.list[i];
                        // Matches on tb.path, the path as stored in the pack, not the rebased one.
                        if (file.path == tb.path && isInWorkPath(path + file.name))
                        {
                            WriteData.writeFile(file.readFile(rd), path + file.name);
                            data.fileList.list.Remove(file);
                        }
                    }
                }
            }

            for (int i = 0; i < tb.children.Count; ++i)
            {
                eachTreeBase(data, tb.children[i], index, copyFile, rd);
            }
        }

        /// <summary>
        /// True only if target resolves inside RV.WorkPath, or inside the current directory when
        /// WorkPath is empty. Both paths are made absolute first, so ".." segments are resolved
        /// before comparing. The trailing separator stops a sibling such as "C:\work2\" from
        /// matching root "C:\work\", and case is ignored.
        /// </summary>
        private static bool isInWorkPath(string target)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(RV.WorkPath) ? "." : RV.WorkPath);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(target);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds a bundle from the checked items of the trees: each checked resource node
        /// (non-null tag) adds its resource to res.res and its files to one byte pack, and eachTree
        /// turns checked folder nodes into DTreeBase folders. Scenes get no directory tree.
        /// </summary>
        private DOutRes makeOutRes()
        {
            DOutRes res = new DOutRes();
            // Running byte offset at which the next file starts in pack.
            long pos = 0;
            List<byte> pack = new List<byte>();

            var tds = r1.getTreeData();
            foreach (TTreeData data in this.eachTree(tds[0], null))
            {
                if (data.tag != null && data.IsCheckSelect)
                {
                    var rs = data.tag as DResScene;
                    res.res.resScene.Add(rs);
                    if (rs.background1.file != "")
                    {
                        // Scene backgrounds are read from map/ under the work path, because their
                        // stored paths are relative to that folder.
                        this.writeFile(RV.WorkPath + "map/" + rs.background1.file, ref pos, pack, res.fileList);
                    }
                    if (rs.background2.file != "")
                    {
                        this.writeFile(RV.WorkPath + "map/" + rs.background2.file, ref pos, pack, res.fileList);
                    }
                }
            }

            tds = r2.getTreeData();

            res.blockDir = new DTreeBase(RF.T("全局"));
            foreach (TTreeData data in this.eachTree(tds[0], res.blockDir))
            {
                if (data.tag != null && data.IsCheckSelect)
                {
                    var rb = data.tag as DResBaseBlock;
                    res.res.resBBlock.Add(rb);
                    if (rb.file != "")
                    {
                        this.writeFile(RV.WorkPath + "block/" + rb.file, ref pos, pack, res.fileList);
                    }
                }
            }


            tds = r3.getTreeData();

            res.decorateDir = new DTreeBase(RF.T("装饰"));
            foreach (TTreeData data in this.eachTree(tds[0], res.decorateDir))
            {
                if (data.tag != null && data.IsCheckSelect)
                {
                    var rd = data.tag as DResDecorate;
                    res.res.resDecorate.Add(rd);
                    if (rd.file != "")
                    {
                        this.writeFile(RV.WorkPath + "decorate/" + rd.file, ref pos, pack, res.fileList);
                    }
                }
            }

            tds = r4.getTreeData();
            res.actorDir = new DTreeBase(RF.T("Actor"));
            foreach (TTreeData data in this.eachTree(tds[0], res.actorDir))
            {
                if (data.tag != null && data.IsCheckSelect)
                {
                    var ra = data.tag as DResActor;
                    res.res.resActor.Add(ra);
                    List<DAnimRect>[] lists = ra.getListAry();
                    for (int i = 0; i < lists.Length; ++i)
                    {
                        if (lists[i].Count > 0)
                        {
                            // Actor images are named ra.file + suffix + ".png", the same naming
                            // InResPack reads back.
                            this.writeFile(RV.WorkPath + "actor/" + ra.file + ra.getActorFiles()[i] + ".png", ref pos, pack, res.fileList);
                        }
                    }
                }
            }

            tds = r5.getTreeData();
            res.animationDir = new DTreeBase(RF.T("动画"));
            foreach (TTreeData data in this.eachTree(tds[0], res.animationDir))
            {
                if (data.tag != null && data.IsCheckSelect)
                {
                    var ra = data.tag as DResAnimBase;
                    res.res.resAnim.Add(ra);
                    if (ra is DResAnimFrame)
                    {
                        DResAnimFrame ra2 = ra as DResAnimFrame;
                        // A frame animation with no frames or no file adds no bytes to the pack,
                        // though the resource itself is still added.
                        if (ra2.anims.Count > 0 && ra2.file.Length > 0)
                        {
                            this.writeFile(RV.WorkPath + "animation/" + ra2.file, ref pos, pack, res.fileList);
                        }
                    }
                    else if (ra is DResAnimParticle)
                    {
                        DResAnimParticle ra2 = ra as DResAnimParticle;
                        for (int i = 0; i < ra2.files.Count; ++i)
                        {
                            if (ra2.files[i].Length > 0)
                            {
                                this.writeFile(RV.WorkPath + "animation/" + ra2.files[i], ref pos, pack, res.fileList);
                            }
                        }
                    }
                }
            }
            tds = r6.getTreeData();
            res.audioDir = new DTreeBase(RF.T("声音"));
            foreach (TTreeData data in this.eachTree(tds[0], res.audioDir))
            {
                if (data.tag != null && data.IsCheckSelect)
                {
                    // Audio and icon nodes carry the file path itself as a string tag.
                    this.writeFile(data.tag as string, ref pos, pack, res.fileList);
                }
            }

            tds = r7.getTreeData();
            res.iconDir = new DTreeBase(RF.T("图标"));
            foreach (TTreeData data in this.eachTree(tds[0], res.iconDir))
            {
                if (data.tag != null && data.IsCheckSelect)
                {
                    this.writeFile(data.tag as string, ref pos, pack, res.fileList);
                }
            }
            res.pack = pack.ToArray();

            return res;
        }

        /// <summary>
        /// Appends a file's bytes to the pack and records its offset, length, folder (with
        /// RV.WorkPath stripped and "/" added) and name. For example, files of 100 and 40 bytes get
        /// points 0 and 100, and pos ends at 140. A missing file is skipped and gets no entry.
        /// </summary>
        private void writeFile(string file, ref long pos, List<byte> list, DFileList files)
        {
            if (File.Exists(file))
            {
                ReadData rd = new ReadData(file);
                DFileList.DFile df = new DFileList.DFile();
                df.point = (int)pos;
                df.path = Path.GetDirectoryName(file).Replace(RV.WorkPath, "") + "/";
                df.name = Path.GetFileName(file);
                df.length = (int)rd.getLength();
                list.AddRange(rd.getData());
                pos += df.length;
                files.list.Add(df);
            }
        }

        /// <summary>
        /// Lazy pre-order iterator over a tree node and its descendants. A checked folder node
        /// (null tag) gets a new DTreeBase named after its Name with RV.WorkPath removed, attached
        /// under dir when dir is not null, and its descendants then attach under that folder.
        /// Unchecked folders add nothing, and their children attach to the enclosing dir. Folders
        /// are created only as the caller enumerates.
        /// </summary>
        private IEnumerable eachTree(TTreeData data, DTreeBase dir)
        {
            DTreeBase dir2 = dir;
            if (data.tag == null && data.IsCheckSelect)
            {
                dir2 = new DTreeBase(data.Name.Replace(RV.WorkPath, ""));
                if (dir != null)
                {
                    dir.children.Add(dir2);
                }
            }
            yield return data;
            for (int i = 0; i < data.Children.Count; ++i)
            {
                foreach (TTreeData child in this.eachTree(data.Children[i], dir2))
                {
                    yield return child;
                }
            }
        }
    }
}
