/*
 * Two dialogs are defined here: an about window that shows the running assembly's version, and an
 * import dialog that unpacks a resource pack into the work directory and registers its animations
 * with the project. In the import dialog, Loaded fills three resource trees from the pack, and OK
 * calls InResPack. InResPack walks the pack's audio, icon, picture and animation directory trees
 * through eachTreeBase, then renames and extracts each animation's frame files with writeFile.
 * These static helpers share the static isNewDir flag, so InResPack must set it before they run.
 * Every write is first checked with isInWorkPath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Reflection;

namespace GarneLix.window
{
    /// <summary>
    /// WAbout.xaml 的交互逻辑
    /// </summary>
    public partial class WAbout : WToolsBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WAbout()
        {
            InitializeComponent();
        }

        #region 事件

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            code.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }

    public partial class WInResAVG : WToolsBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WInResAVG(GarneLix.Data.DOutRes res, GarneLix.DataAvg.DSetAVG main)
        {
            InitializeComponent();
            this.res = res;
            mainRes = main;
        }
        GarneLix.Data.DOutRes res;
        GarneLix.DataAvg.DSetAVG mainRes;

        /// <summary>
        /// Resource roots relative to the work path; InResPack and eachTreeBase pick an entry by
        /// index, and index 0 is the animation root.
        /// </summary>
        static string[] basePath = new string[] { "./res/animation/", "./res/avg/", "./res/code/", "./res/effect/", "./res/face/", "./res/icon/", "./res/picture/", "./res/audio/bGM/", "./res/audio/voice/" };

        /// <summary>
        /// Static rather than per-instance, so the latest InResPack call sets it for all imports.
        /// </summary>
        static bool isNewDir = false;

        #region 事件

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Any language setting other than 2 gets a narrower window and resource tab.
            if (Root.RV.TInfo.language != 2)
            {
                this.Width = 700;
                tabControlRes.Width = 310;
            }
            // All three trees share the pack's one file list.
            r5.files = res.fileList;
            r6.files = res.fileList;
            r8.files = res.fileList;

            r5.init(5, res.res, res.animationDir);
            r6.init(3, res.res, res.audioDir);
            r8.init(9, res.res, res.picDir);

            // The first node of each tree is the root, and it starts ticked.
            r5.getTreeData()[0].IsCheckSelect = true;
            r6.getTreeData()[0].IsCheckSelect = true;
            r8.getTreeData()[0].IsCheckSelect = true;

            name.Text = res.name;
            msg.Text = res.msg;

            // Opens the first tab, in this order of checks, whose root node has children; if all
            // three are empty, the selected tab stays as it was.
            if (r5.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 3;
            }
            else if (r6.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 4;
            }
            else if (r8.getTreeData()[0].Children.Count > 0)
            {
                tabControlRes.SelectedIndex = 6;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tabControlRes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source is TabControl)
            {
                int index = tabControlRes.SelectedIndex;
                if (index == 0)
                {
                    if (!r5.isInit) r5.init(5, res.res, null);
                }
                else if (index == 1)
                {
                    if (!r6.isInit) r6.init(3, res.res, null);
                }
                else if (index == 2)
                {
                    if (!r8.isInit) r8.init(9, res.res, null);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox's nullable value is read with .Value, so it needs a definite checked or
            // unchecked state.
            InResPack(res, newDir.IsChecked.Value, mainRes);
            MessageBox.Show(this, Root.RF.T("资源包导入成功"), Root.RF.T("资源库"));
            // Setting DialogResult closes a window opened with ShowDialog and returns true to the
            // caller.
            this.DialogResult = true;
            return;
        }

        #endregion

        /// <summary>
        /// Extraction reads every file from data.pack through one shared reader. Audio, icon and
        /// picture trees are copied with rCop set to true, so isNewDir never redirects them. The
        /// animation tree is passed with copyFile false, so only its folders are created. Its files
        /// are then written per animation under new names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InResPack(GarneLix.Data.DOutRes data, bool newdir, GarneLix.DataAvg.DSetAVG main)
        {
            isNewDir = newdir;
            Root.ReadData rd = new Root.ReadData(data.pack);
            Dictionary<short, short> aniAsset = new Dictionary<short, short>();
            Dictionary<short, short> aniRes = new Dictionary<short, short>();

            // Only the first child of each directory root is walked; eachTreeBase recurses from
            // there.
            if (data.audioDir.children.Count > 0)
            {
                eachTreeBase(data, data.audioDir.children[0], 5, true, rd, true);
            }
            if (data.iconDir.children.Count > 0)
            {
                eachTreeBase(data, data.iconDir.children[0], 6, true, rd, true);
            }
            if (data.picDir.children.Count > 0)
            {
                eachTreeBase(data, data.picDir.children[0], 7, true, rd, true);
            }
            if (data.animationDir.children.Count > 0)
            {
                eachTreeBase(data, data.animationDir.children[0], 0, false, rd, false);
                for (int i = 0; i < data.res.resAnim.Count; i++)
                {
                    var animBase = data.res.resAnim[i];

                    // Each imported animation gets a fresh id from the project, and that id names
                    // its output files.
                    animBase.id = main.MakerAnimId();

                    string path = basePath[0];
                    string oldpath = basePath[0] + animBase.file;
                    // Keeps the folder part including the trailing slash, e.g. file "hero/run.act"
                    // gives oldpath "./res/animation/hero/"; this is the path stored in the pack's
                    // file list.
                    oldpath = oldpath.Substring(0, oldpath.LastIndexOf('/') + 1);

                    // With data.name "pack1", path becomes "./res/animation/pack1/", so the file
                    // lands in "./res/animation/pack1/hero/run.act".
                    if (isNewDir)
                    {
                        path = path.Replace(basePath[0], basePath[0] + data.name + '/');
                    }
                    path = path + animBase.file;

                    // If the file has no '/', LastIndexOf gives -1 and newpath becomes empty while
                    // oldname becomes the whole path.
                    string newpath = path.Substring(0, path.LastIndexOf('/') + 1);
                    string oldname = path.Substring(path.LastIndexOf('/') + 1);

                    if (animBase is Data.DResAnimFrame)
                    {
                        // A frame animation is written as "anim<id>.act", e.g. id 7 gives
                        // ".../pack1/hero/anim7.act". The stored file path is rewritten to match,
                        // here "pack1/hero/anim7.act".
                        writeFile(data.fileList, oldpath, oldname, rd, Root.RV.WorkPath + newpath + "anim" + animBase.id.ToString() + ".act");
                        string file = animBase.file.Substring(0, animBase.file.LastIndexOf('/') + 1) + "anim" + animBase.id.ToString() + ".act";
                        if (isNewDir)
                        {
                            file = data.name + '/' + file;
                        }
                        animBase.file = file;
                    }
                    else if (animBase is Data.DResAnimParticle)
                    {
                        Data.DResAnimParticle animParticle = animBase as Data.DResAnimParticle;
                        // Each particle file keeps its order index in the new name, e.g. id 7 and
                        // the second file give "anim7_1.act". The list entry is overwritten with
                        // the new relative path.
                        for (int o = 0; o < animParticle.files.Count; o++)
                        {
                            writeFile(data.fileList, oldpath, animParticle.files[o].Substring(animParticle.files[o].LastIndexOf('/') + 1), rd, Root.RV.WorkPath + newpath + "anim" + animBase.id.ToString() + "_" + o.ToString() + ".act");
                            string file = animBase.file.Substring(0, animBase.file.LastIndexOf('/') + 1) + "anim" + animBase.id.ToString() + "_" + o.ToString() + ".act";
                            if (isNewDir)
                            {
                                file = data.name + '/' + file;
                            }
                            animParticle.files[o] = file;
                        }
                    }

                    // The animation is added to the project after its id and file paths have been
                    // changed.
                    main.setAnim.Add(animBase);
                }
            }
        }

        /// <summary>
        /// Extracts every list entry whose folder and name both match into newfile, and removes
        /// each from the list so that later walks never see it again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void writeFile(GarneLix.Data.DFileList fileList, string path, string name, Root.ReadData rd, string newfile)
        {
            // Targets outside the work path are skipped without creating folders.
            if (!isInWorkPath(newfile))
            {
                return;
            }
            var dir = Path.GetDirectoryName(newfile);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // The loop runs backwards so that removing an entry does not shift the ones still to
            // be visited. If several entries match, each writes the same target, so the lowest
            // index is written last.
            for (int i = fileList.list.Count - 1; i >= 0; i--)
            {
                GarneLix.Data.DFileList.DFile file = fileList.list[i];
                if (file.path == path && file.name == name)
                {
                    Root.WriteData.writeFile(file.readFile(rd), newfile);

                    fileList.list.Remove(file);
                }
            }
        }

        /// <summary>
        /// Returns true when the fully resolved path is the work directory itself or lies beneath
        /// it, ignoring case.
        /// </summary>
        private static bool isInWorkPath(string file)
        {
            // A null WorkPath becomes "", which resolves to the current directory. Adding the
            // separator stops "C:\w" from matching "C:\wx\a".
            string root = Path.GetFullPath(Path.Combine(Root.RV.WorkPath ?? "", "."));
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(file);
            // Covers the work directory given without its trailing separator, e.g. "C:\w" against
            // root "C:\w\".
            if (!full.EndsWith(Path.DirectorySeparatorChar.ToString()) && string.Equals(full + Path.DirectorySeparatorChar, root, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Recreates tb and all of its subfolders under the work path, depth first. When copyFile
        /// is set, it also extracts the files the list places in each folder. The file-list match
        /// uses the unmodified tb.path, not the redirected one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void eachTreeBase(GarneLix.Data.DOutRes data, GarneLix.Data.DTreeBase tb, int index, bool copyFile, Root.ReadData rd, bool rCop)
        {
            var path = tb.path;
            // Redirection into a pack-named subfolder applies only when rCop is false; InResPack
            // passes false only for the animation tree.
            if (isNewDir && !rCop)
            {
                path = path.Replace(basePath[index], basePath[index] + data.name + '/');
            }
            path = Root.RV.WorkPath + path;
            // A folder outside the work path is skipped together with its whole subtree, because
            // the recursion below is never reached.
            if (!isInWorkPath(path))
            {
                return;
            }
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            if (copyFile)
            {
                for (int i = data.fileList.list.Count - 1; i >= 0; i--)
                {
                    GarneLix.Data.DFileList.DFile file = data.fileList.list[i];
                    if (file.path == tb.path)
                    {
                        string fp = "";
                        // A "./" folder lacks the trailing slash that other stored paths have, so
                        // one is added.
                        if (file.path == "./")
                        {
                            fp = path + '/' + file.name;
                        }
                        else
                        {
                            fp = path + file.name;
                        }

                        // An existing file is not overwritten: "a.png" becomes "a_.png". That new
                        // name is not checked again, so an existing "a_.png" would be replaced.
                        if (File.Exists(fp))
                        {
                            var extN = Root.RP.FileExtensionName(fp);
                            var name = fp.Substring(0, fp.LastIndexOf('.'));

                            name = name + '_' + Path.GetExtension(fp);

                            fp = name;
                        }

                        if (isInWorkPath(fp))
                        {
                            Root.WriteData.writeFile(file.readFile(rd), fp);
                        }

                        // The entry is removed even when its target fails the work-path check, so
                        // it is never extracted.
                        data.fileList.list.Remove(file);
                    }
                }
            }

            for (int i = 0; i < tb.children.Count; i++)
            {
                eachTreeBase(data, tb.children[i], index, copyFile, rd, rCop);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void writeFile(string file, ref long pos, List<byte> list, GarneLix.Data.DFileList files)
        {
            if (File.Exists(file))
            {
                Root.ReadData rd = new Root.ReadData(file);
                GarneLix.Data.DFileList.DFile fi = new GarneLix.Data.DFileList.DFile();
                fi.point = (int)pos;
                fi.path = Path.GetDirectoryName(file).Replace(Root.RV.WorkPath, "") + '/';
                fi.name = Path.GetFileName(file);
                fi.length = (int)rd.getLength();
                list.AddRange(rd.getData());
                pos += fi.length;
                files.list.Add(fi);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEnumerable eachTree(Trigger.TTreeData data, GarneLix.Data.DTreeBase dir)
        {
            GarneLix.Data.DTreeBase subs = dir;
            if (data.tag == null && data.IsCheckSelect)
            {
                subs = new GarneLix.Data.DTreeBase(data.Name.Replace(Root.RV.WorkPath, ""));
                if (dir != null)
                {
                    dir.children.Add(subs);
                }
            }

            yield return data;

            for (int i = 0; i < data.Children.Count; i++)
            {
                foreach (Trigger.TTreeData di in eachTree(data.Children[i], subs))
                {
                    yield return di;
                }
            }
        }
    }
}
