/*
 * Shows one category of project resources as a folder tree that mirrors a directory on disk, and
 * lets the user create, rename, delete, drag-move, copy and paste entries. init picks the category
 * index and, when no list is given, its record list; initTree then scans the directories
 * recursively through eachDir, placing each record or matching file under the folder node whose
 * path equals its directory. The same index selects the root label, sub-path and icon suffix from
 * three parallel arrays. Folder nodes have a null tag and a path ending in '/' in Name, while leaf
 * nodes hold a record or a full file path in tag. Edits update the disk, the record list and the
 * tree together, and most creation and menu actions are passed outward through the iFDelegate
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using GarneLix.Trigger;
using GarneLix.Root;
using GarneLix.Data;
using GarneLix.window;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Threading;
namespace GarneLix.Contrl
{
    /// <summary>
    /// iFTreeView.xaml 的交互逻辑
    /// </summary>
    public partial class iFTreeView : TreeView
    {
        /// <summary>
        /// Set by initTree as the work path plus nextPath[type], so it always ends in '/'. Record
        /// locations are formed as basePath + file, and changes to a record's file are made
        /// relative by removing this same prefix.
        /// </summary>
        private string basePath;
        public string imgPath = "<Image Source=\"pack://*,*,/Img/";
        public string DocumentString = "\" Width=\"16\" Height=\"16\"> ";
        /// <summary>
        /// The record list for the active category, or null for the file-only categories (3, 4 and
        /// 6–10). eachDir, changePageSub and delItems cast it with `as` to the list type that
        /// matches type, so the list must match the index passed to init.
        /// </summary>
        private object data;
        /// <summary>
        /// The record id to preselect while the tree is built. eachDir compares it with each
        /// record's id, and -1 is the default when no preselection is wanted.
        /// </summary>
        private short initId = -1;
        /// <summary>
        /// For the file-only categories, any file whose name occurs as a substring of this string
        /// is selected while building. For example, "…/town.png" selects a file named "town.png" in
        /// every scanned folder, and also one named "n.png".
        /// </summary>
        private string initFile = "";
        /// <summary>
        /// Category index from 0 to 11. It indexes root, nextPath and icon, and it chooses the
        /// branch in every type-specific method. It is assigned only in init.
        /// </summary>
        private int type;
        /// <summary>
        /// The collection bound as ItemsSource. initTree replaces it with a new collection that
        /// holds exactly one root folder node, so itemList[0] is always that root after init.
        /// </summary>
        private ObservableCollection<TTreeData> itemList = new ObservableCollection<TTreeData>();
        /// <summary>
        /// 当触发创造精灵时响应该事件
        /// </summary>
        public event iFDelegate onCreatElement;
        /// <summary>
        /// 当触发创造地图时响应该事件
        /// </summary>
        public event iFDelegate onCreatMaker;
        /// <summary>
        /// 当选中某一项时响应该事件
        /// </summary>
        public event iFDelegate onSelectItem;
        /// <summary>
        /// 当双击某项时响应该事件
        /// </summary>
        public event iFDelegate onDoubleItem;
        /// <summary>
        /// 当粘贴时响应该事件
        /// </summary>
        public event iFDelegateCopy onPastItem;
        /// <summary>
        /// 当执行菜单操作时响应该事件
        /// </summary>
        public event iFDelegate onMenus;
        /// <summary>
        /// 设置是否需要菜单项
        /// </summary>
        public bool NeedMenu
        {
            get { return false; }
            // Setting this to true looks up the "ifm_tree" resource and attaches it as the context
            // menu, whose Opened handler below adjusts the items. Setting it to false removes the
            // menu.
            set { if (value) ContextMenu = this.FindResource("ifm_tree") as ContextMenu; else ContextMenu = null; }
        }
        public iFTreeView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Must run before any other member is used, because only this call builds the tree, and
        /// calling it again rebuilds the tree from scratch. A non-null list overrides the
        /// category's default list. The defaults come from RV and are null for the file-only
        /// categories, which scan the disk instead.
        /// </summary>
        public void init(int type, object list = null, short initId = -1,string initFile="")
        {
            this.type = type;
            data = list;
            if (data == null)
            {
                if (type == 0) data = RV.NowRes.resBBlock;
                else if (type == 1) data = RV.NowRes.resActor;
                else if (type == 2) data = RV.NowRes.resDecorate;
                else if (type == 3) data = null;
                else if (type == 4) data = null;
                else if (type == 5)
                {
                    // Animations read from RV.NowSettingAVG.setAnim when the project's gameType is
                    // 2 and from RV.NowRes.resAnim otherwise. eachDir casts either one to
                    // List<DResAnimBase>.
                    if (GarneLix.Root.RV.NowProject.gameType == 2)
                    {
                        data = RV.NowSettingAVG.setAnim;
                    }
                    else
                    {
                        data = RV.NowRes.resAnim;
                    }
                }
                else if (type == 6) data = null;
                else if (type == 7) data = null;
                else if (type == 8) data = null;
                else if (type == 9) data = null;
                else if (type == 10) data = null;
                else if (type == 11) data = RV.NowRes.resActorARPG;
            }
            // These are stored before initTree because eachDir reads them during the build to
            // select and expand the initial node.
            this.initId = initId;
            this.initFile = initFile;
            initTree();
        }
        /// <summary>
        /// 延展指定的节点
        /// </summary>
        /// <param name="td"></param>
        public void ExpandeTreeItem(TTreeData td)
        {
            // A null node is ignored. Otherwise doExpanded is called with the node itself as its
            // argument.
            if (td != null)
                td.doExpanded(td);
        }
        /// <summary>
        /// 延展第一项下所有项，主要给地图制作时用
        /// </summary>
        public void ExpandeOne()
        {
            // Relies on init having run, since itemList[0] is the single root folder that initTree
            // creates.
            ExpandedItem(itemList[0]);
        }
        /// <summary>
        /// 延展目标项，主要给制作地图时使用
        /// </summary>
        /// <param name="td"></param>
        /// <returns></returns>
        public bool ExpandedItem(TTreeData td)
        {
            // Searches depth-first for the first leaf (a node with a non-null tag) under td, then
            // selects it, expands it and returns true. It returns false if the subtree holds only
            // folders. For example, with root → empty folder A → folder B → leaf x, the search of
            // A returns false and the recursion into B finds x.
            if (td.tag != null)
            {
                td.IsSelected = true;
                td.doExpanded(td);
                return true;
            }
            else
            {
                if (td.Children.Count > 0)
                {
                    for (int c = 0; c < td.Children.Count; c++)
                    {
                        if (td.Children[c].tag == null)
                        {
                            if (ExpandedItem(td.Children[c])) return true;
                        }
                        else
                        {
                            // When a direct child is a leaf, that child is selected and doExpanded
                            // is called on td, the folder that contains it.
                            td.Children[c].IsSelected = true;
                            td.doExpanded(td);
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// 寻找目标树形菜单项
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public TTreeData findTree(object obj)
        {
            // Top-level tags are compared by reference with ==, and deeper levels are compared
            // with Equals in findTreeMin. The first match in depth-first order is returned, or
            // null if there is none.
            for (int a = 0; a < itemList.Count; a++)
            {
                if (itemList[a].tag == obj) return itemList[a];
                else
                {
                    TTreeData td = findTreeMin(itemList[a], obj);
                    if (td != null) return td;
                }
            }
            return null;
        }
        private TTreeData findTreeMin(TTreeData td, object obj)
        {
            for (int a = 0; a < td.Children.Count; a++)
            {
                // The null check comes first because every folder node has a null tag. Equals
                // compares the text of string tags, so a full file path finds its node in the file
                // categories.
                if (td.Children[a].tag != null&& td.Children[a].tag.Equals(obj)) return td.Children[a];
                else
                {
                    TTreeData td1 = findTreeMin(td.Children[a], obj);
                    if (td1 != null) return td1;
                }
            }
            return null;
        }
        private void initTree()
        {
            // A fresh collection is created on every build, so binding it at the end replaces the
            // whole previous tree.
            itemList = new ObservableCollection<TTreeData>();
            basePath = RV.WorkPath +  nextPath[type];
            // The root node's Name is basePath with its trailing '/', which matches the form that
            // makeTreeDataRoot gives to subfolder nodes.
            TTreeData td = new TTreeData()
            {
                Icon = "pack://application:,,,/Img/16c_folder.png",
                DisplayName = root[type],
                Name = basePath
            };
            itemList.Add(td);
            // Cuts basePath at its last '/' to get the directory to scan. For example,
            // "<work>MapSystem/BlocksFile/" becomes "<work>MapSystem/BlocksFile".
            DirectoryInfo di = new DirectoryInfo(basePath.Substring(0, basePath.LastIndexOf('/')));
            eachDir(di, td);
            // The collection is bound only after the whole tree is filled.
            ItemsSource = itemList;
        }

        /// <summary>
        /// Adds the subfolders of dir first, each filled recursively, and then the items that
        /// belong directly to dir, so folder nodes come before leaves at every level. For the
        /// record categories, the whole list is tested again for each directory.
        /// </summary>
        private void eachDir(DirectoryInfo dir, TTreeData ttd)
        {
            foreach (DirectoryInfo x in dir.GetDirectories())
            {
                // The '/' appended here gives every folder node a Name ending in '/'. Folder
                // creation, renaming and relative-path building depend on that ending.
                TTreeData dtd = makeTreeDataRoot(x.FullName + '/');
                ttd.add(dtd);
                eachDir(x, dtd);
            }
            if (type == 0)
            {
                List<DResBaseBlock> list = data as List<DResBaseBlock>;
                for (int a = 0; a < list.Count; a++)
                {
                    DResBaseBlock db = list[a];
                    // The record's folder is compared as an exact string with the directory's
                    // FullName. For example, with basePath "W/MapSystem/BlocksFile/" and file
                    // "town/a", path1 is "W/MapSystem/BlocksFile/town". A file with no '/' gives
                    // path1 equal to the root directory, because basePath itself ends in '/'.
                    string path = (basePath + db.file);
                    string path1 = path.Substring(0, path.LastIndexOf('/'));
                    if (path1 == dir.FullName)
                    {
                        // The record's name is shown, msg goes into Name, and the record becomes
                        // the tag that marks the node as a leaf.
                        TTreeData tdd = makerFile(db.msg, db.name, db);
                        ttd.add(tdd);
                        // The record whose id equals initId is selected and expanded as the tree
                        // is built.
                        if (db.id == initId)
                        {
                            tdd.IsSelected = true;
                            tdd.doExpanded(tdd);
                        }
                    }
                }
            }
            else if (type == 1)
            {
                List<DResActor> list = data as List<DResActor>;
                for (int a = 0; a < list.Count; a++)
                {
                    DResActor db = list[a];
                    string path = (basePath + db.file);
                    string path1 = path.Substring(0, path.LastIndexOf('/'));
                    if (path1 == dir.FullName)
                    {
                        TTreeData tdd = makerFile(db.msg, db.name, db);
                        ttd.add(tdd);
                        if (db.id == initId)
                        {
                            tdd.IsSelected = true;
                            tdd.doExpanded(tdd);
                        }
                    }
                }
            }
            else if (type == 2)
            {
                List<DResDecorate> list = data as List<DResDecorate>;
                for (int a = 0; a < list.Count; a++)
                {
                    DResDecorate db = list[a];
                    string path = (basePath + db.file);
                    string path1 = path.Substring(0, path.LastIndexOf('/'));
                    if (path1 == dir.FullName)
                    {
                        // Decorations use their name both as the node's Name and as its displayed
                        // text.
                        TTreeData tdd = makerFile(db.name, db.name, db);
                        ttd.add(tdd);
                        if (db.id == initId)
                        {
                            tdd.IsSelected = true;
                            tdd.doExpanded(tdd);
                        }
                    }
                }
            }
            else if (type == 3)
            {
                // The image category builds nodes straight from the files in dir and keeps only
                // the four listed extensions. The tag is the file's full path, which delItems and
                // changePageSub treat as a string.
                foreach (FileInfo fi in dir.GetFiles())
                {
                    string exName = GarneLix.Root.RP.FileExtensionName(fi.FullName);
                    if (exName == ".bmp" || exName == ".jpg" || exName == ".png" || exName == ".gif")
                    {
                        TTreeData tdd = makerFile(exName, fi.Name, fi.FullName);
                        ttd.add(tdd);
                        // Uses the same substring rule as initFile, so the initial selection can
                        // match more than one file.
                        if (initFile.IndexOf(fi.Name) >= 0)
                        {
                            tdd.IsSelected = true;
                            tdd.doExpanded(tdd);
                        }
                    }
                }
            }
            else if (type == 4)
            {
                // Types 4 and 6–10 share this audio filter and per-file logic. They differ only in
                // root label, sub-path and icon.
                foreach (FileInfo fi in dir.GetFiles())
                {
                    string exName = GarneLix.Root.RP.FileExtensionName(fi.FullName);
                    if (exName == ".mp3" || exName == ".wav" || exName == ".ogg" || exName == ".wma")
                    {
                        TTreeData tdd = makerFile(exName, fi.Name, fi.FullName);
                        ttd.add(tdd);
                        if (initFile.IndexOf(fi.Name) >= 0)
                        {
                            tdd.IsSelected = true;
                            tdd.doExpanded(tdd);
                        }
                    }
                }
            }
            else if (type == 5)
            {
                List<DResAnimBase> list = data as List<DResAnimBase>;
                for (int a = 0; a < list.Count; a++)
                {
                    DResAnimBase db = list[a];
                    string path = (basePath + db.file);
                    string path1 = path.Substring(0, path.LastIndexOf('/'));
                    if (path1 == dir.FullName)
                    {
                        // The display text is prefixed with one of two fixed strings, chosen by
                        // whether the record is a DResAnimFrame.
                        string msg = db is DResAnimFrame ? "<Image Source=\"pack://*,*,/Img/16c_gallery.png\" Width=\"16\" Height=\"16\"> " : "<Image Source=\"pack://*,*,/Img/16c_gallery1.png\" Width=\"16\" Height=\"16\"> ";
                        TTreeData tdd = makerFile(db.msg, msg + db.name, db);
                        ttd.add(tdd);
                        if (db.id == initId)
                        {
                            tdd.IsSelected = true;
                            tdd.doExpanded(tdd);
                        }
                    }
                }
            }
            else if (type == 6)
            {
                foreach (FileInfo fi in dir.GetFiles())
                {
                    string exName = GarneLix.Root.RP.FileExtensionName(fi.FullName);
                    if (exName == ".mp3" || exName == ".wav" || exName == ".ogg" || exName == ".wma")
                    {
                        TTreeData tdd = makerFile(exName, fi.Name, fi.FullName);
                        ttd.add(tdd);
                        if (initFile.IndexOf(fi.Name) >= 0)
                        {
                            tdd.IsSelected = true;
                            tdd.doExpanded(tdd);
                        }
                    }
                }
            }
            else if (type == 7)
            {
                foreach (FileInfo fi in dir.GetFiles())
                {
                    string exName = GarneLix.Root.RP.FileExtensionName(fi.FullName);
                    if (exName == ".mp3" || exName == ".wav" || exName == ".ogg" || exName == ".wma")
                    {
                        TTreeData tdd = makerFile(exName, fi.Name, fi.FullName);
                        ttd.add(tdd);
                        if (initFile.IndexOf(fi.Name) >= 0)
                        {
                            tdd.IsSelected = true;
                            tdd.doExpanded(tdd);
                        }
                    }
                }
            }
            else if (type == 8)
            {
                foreach (FileInfo fi in dir.GetFiles())
                {
                    string exName = GarneLix.Root.RP.FileExtensionName(fi.FullName);
                    if (exName == ".mp3" || exName == ".wav" || exName == ".ogg" || exName == ".wma")
                    {
                        TTreeData tdd = makerFile(exName, fi.Name, fi.FullName);
                        ttd.add(tdd);
                        if (initFile.IndexOf(fi.Name) >= 0)
                        {
                            tdd.IsSelected = true;
                            tdd.doExpanded(tdd);
                        }
                    }
                }
            }
            else if (type == 9)
            {
                foreach (FileInfo fi in dir.GetFiles())
                {
                    string exName = GarneLix.Root.RP.FileExtensionName(fi.FullName);
                    if (exName == ".mp3" || exName == ".wav" || exName == ".ogg" || exName == ".wma")
                    {
                        TTreeData tdd = makerFile(exName, fi.Name, fi.FullName);
                        ttd.add(tdd);
                        if (initFile.IndexOf(fi.Name) >= 0)
                        {
                            tdd.IsSelected = true;
                            tdd.doExpanded(tdd);
                        }
                    }
                }
            }
            else if (type == 10)
            {
                foreach (FileInfo fi in dir.GetFiles())
                {
                    string exName = GarneLix.Root.RP.FileExtensionName(fi.FullName);
                    if (exName == ".mp3" || exName == ".wav" || exName == ".ogg" || exName == ".wma")
                    {
                        TTreeData tdd = makerFile(exName, fi.Name, fi.FullName);
                        ttd.add(tdd);
                        if (initFile.IndexOf(fi.Name) >= 0)
                        {
                            tdd.IsSelected = true;
                            tdd.doExpanded(tdd);
                        }
                    }
                }
            }
            else if (type == 11)
            {
                List<DResActorARPG> list = data as List<DResActorARPG>;
                for (int a = 0; a < list.Count; a++)
                {
                    DResActorARPG db = list[a];
                    string path = (basePath + db.file);
                    string path1 = path.Substring(0, path.LastIndexOf('/'));
                    if (path1 == dir.FullName)
                    {
                        TTreeData tdd = makerFile(db.msg, db.name, db);
                        ttd.add(tdd);
                        if (db.id == initId)
                        {
                            tdd.IsSelected = true;
                            tdd.doExpanded(tdd);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 创建一个文件
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="name"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public TTreeData makerFile(string msg, string name, object tag)
        {
            // The icon file name is built from icon[type]. For example, type 0 gives
            // ".../Img/16c1_50.png". Every leaf of the tree gets the same icon.
            TTreeData tdd = new TTreeData()
            {
                Icon = "pack://application:,,,/Img/16c1_" + icon[type]+ ".png",
                DisplayName = name,
                Name = msg
            };
            // A non-null tag is what makes a node a leaf for every other method in this class.
            tdd.tag = tag;
            return tdd;
        }
        /// <summary>
        /// 创建一个文件夹
        /// </summary>
        /// <param name="dircert"></param>
        /// <returns></returns>
        private TTreeData makeTreeDataRoot(string dircert)
        {
            // Expects dircert to end in a separator. It drops the last character and takes the
            // text after the last '/', or after the last '\\' if there is no '/'. For example,
            // "C:\\res\\town/" becomes "town", and "W/New/" becomes "New".
            string path = dircert.Substring(0, dircert.Length - 1);
            int pos = path.LastIndexOf('/');
            string pathName = "";
            if (pos >= 0)
            {
                pathName = path.Substring(pos + 1);
            }
            else
            {
                pos = path.LastIndexOf('\\');
                if (pos >= 0) pathName = path.Substring(pos + 1);
                else pathName = path;
            }
            TTreeData td = new TTreeData()
            {
                Icon = "pack://application:,,,/Img/16c_folder.png",
                DisplayName = pathName,
                Name = dircert
            };
            return td;
        }
        /// <summary>
        /// The new folder goes inside the selected folder, or inside the parent of the selected
        /// leaf. The dialog is given a list of characters that the name may not contain.
        /// </summary>
        private void treeCreatDir_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedItem == null) return;
            Window o = Window.GetWindow(this);
            TTreeData td = SelectedItem as TTreeData;
            WTextBox wtb = new WTextBox(RF.T("新文件夹名"), RF.T("创建文件夹"), new string[] { "/", "*", "?", " ", "<", ">", "|", "\"", "'" }, "");
            wtb.Owner = o;
            if (wtb.ShowDialog() == true)
            {
                string tags = wtb.RText;
                string nPath = "";
                TTreeData tdd = null;
                if (td.tag == null)
                {
                    // The folder's Name already ends in '/', so concatenation gives, for example,
                    // "W/MapSystem/BlocksFile/town/" + "new" + "/".
                    nPath = td.Name + tags + "/";
                    tdd = td;
                }
                else
                {
                    TTreeData fTD = td.fTD;
                    tdd = fTD;
                    nPath = fTD.Name + tags + "/";
                }
                // The tree node is added only when RP.DirCreat returns true. A false result is
                // reported to the user as a folder of the same name already existing.
                if (RP.DirCreat(nPath))
                {
                    TTreeData ttd = makeTreeDataRoot(nPath);
                    tdd.add(ttd);
                }
                else
                {
                    MessageBox.Show(Window.GetWindow(this), RF.T("存在同名文件夹，请先修改文件夹名"));
                }
            }
        }
        /// <summary>
        /// 改变文件夹名同时改变所有子节点的目录信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="oldPath"></param>
        /// <param name="newPath"></param>
        private void changePageSub(TTreeData data, string oldPath, string newPath)
        {
            // Runs after a folder rename and walks the subtree. Folder Names are rewritten with
            // the old and new absolute paths, and record files are rewritten with those paths made
            // relative to basePath. For example, renaming ".../BlocksFile/town/" to
            // ".../BlocksFile/city/" turns the record file "town/a" into "city/a". Replace changes
            // every occurrence within each string.
            for (int a = 0; a < data.Children.Count; a++)
            {
                TTreeData td = data.Children[a];
                if (td.tag == null)
                {
                    td.Name = td.Name.Replace(oldPath, newPath);
                    changePageSub(td, oldPath, newPath);
                }
                else
                {
                    if (type == 0)
                    {
                        DResBaseBlock db = td.tag as DResBaseBlock;
                        string oldPath1 = oldPath.Replace(RV.WorkPath + nextPath[type], "");
                        string newPath1 = newPath.Replace(RV.WorkPath + nextPath[type], "");
                        db.file = db.file.Replace(oldPath1, newPath1);
                    }
                    else if (type == 1)
                    {
                        DResActor db = td.tag as DResActor;
                        string oldPath1 = oldPath.Replace(RV.WorkPath + nextPath[type], "");
                        string newPath1 = newPath.Replace(RV.WorkPath + nextPath[type], "");
                        db.file = db.file.Replace(oldPath1, newPath1);
                    }
                    else if (type == 2)
                    {
                        DResDecorate db = td.tag as DResDecorate;
                        string oldPath1 = oldPath.Replace(RV.WorkPath + nextPath[type], "");
                        string newPath1 = newPath.Replace(RV.WorkPath + nextPath[type], "");
                        db.file = db.file.Replace(oldPath1, newPath1);
                    }
                    else if (type == 5)
                    {
                        DResAnimBase db = td.tag as DResAnimBase;
                        string oldPath1 = oldPath.Replace(RV.WorkPath + nextPath[type], "");
                        string newPath1 = newPath.Replace(RV.WorkPath + nextPath[type], "");
                        db.file = db.file.Replace(oldPath1, newPath1);
                        // Particle animations also keep a list of extra files, and each entry gets
                        // the same relative replacement.
                        if (db is DResAnimParticle)
                        {
                            DResAnimParticle dparticle = db as DResAnimParticle;
                            for (int b = 0; b < dparticle.files.Count; b++)
                            {
                                dparticle.files[b] = dparticle.files[b].Replace(oldPath1, newPath1);
                            }
                        }
                    }
                    else if (type == 11)
                    {
                        DResActorARPG db = td.tag as DResActorARPG;
                        string oldPath1 = oldPath.Replace(RV.WorkPath + nextPath[type], "");
                        string newPath1 = newPath.Replace(RV.WorkPath + nextPath[type], "");
                        db.file = db.file.Replace(oldPath1, newPath1);
                    }
                    else if (td.tag is string)
                    {
                        string oldDir = oldPath.TrimEnd('/');
                        string tagPath = td.tag as string;
                        if (tagPath.StartsWith(oldDir))
                            td.tag = newPath.TrimEnd('/') + tagPath.Substring(oldDir.Length);
                    }
                }
            }
        }
        /// <summary>
        /// Renames only folder nodes, and a selected leaf does nothing. It builds the new path from
        /// the old one: "W/x/town/" loses its final '/' to give "W/x/town", is cut at the last '/'
        /// or '\\' to give "W/x", and then becomes "W/x/" + name + "/".
        /// </summary>
        private void changePage()
        {
            if (SelectedItem == null) return;
            TTreeData td = SelectedItem as TTreeData;
            if (td.tag == null)
            {
                Window o = Window.GetWindow(this);
                WTextBox wtb = new WTextBox(RF.T("新文件夹名"), RF.T("创建文件夹"), new string[] { "/", "*", "?", " ", "<", ">", "|", "\"", "'" }, td.DisplayName);
                wtb.Owner = o;
                if (wtb.ShowDialog() == true)
                {
                    string oldPath = td.Name;
                    string newPath = oldPath.Substring(0, oldPath.LastIndexOf('/'));
                    newPath = newPath.Substring(0, newPath.LastIndexOfAny(new char[] { '/', '\\' }));
                    newPath = newPath + '/' + wtb.RText + '/';
                    // The node, its displayed text and its descendants are updated only after
                    // RP.DirChangeName returns true, so a failure leaves the tree unchanged.
                    if (RP.DirChangeName(oldPath, newPath))
                    {
                        td.Name = newPath;
                        td.DisplayName = wtb.RText;
                        changePageSub(td, oldPath, newPath);
                    }
                    else
                    {
                        MessageBox.Show(Window.GetWindow(this), RF.T("存在同名文件夹，请先修改文件夹名"));
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the target folder the same way as folder creation, turns its path into one
        /// relative to basePath, and passes both the path and the folder node to onCreatElement, so
        /// the handler can add the new leaf itself.
        /// </summary>
        private void treeCreatEle_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedItem == null) return;
            TTreeData td = SelectedItem as TTreeData;
            TTreeData td1 = null;
            string path = "";
            if (td.tag == null)
            {
                td1 = td;
                path = td.Name;
            }
            else
            {
                td1 = td.fTD;
                path = td.fTD.Name;
            }
            path = path.Replace(RV.WorkPath + nextPath[type], "");
            if (onCreatElement != null) onCreatElement(path, td1);
        }
        /// <summary>
        /// The copy, paste and cut menu actions only raise onMenus with null arguments. The record
        /// copy itself is made by copy_Click and past_Click through the command bindings.
        /// </summary>
        private void copyPage()
        {
            if (onMenus != null) onMenus(null, null);
        }
        private void pasthis()
        {
            if (onMenus != null) onMenus(null, null);
        }
        private void cuthis()
        {
            if (onMenus != null) onMenus(null, null);
        }
        /// <summary>
        /// A folder is deleted after confirmation: delDir first removes the records and nodes
        /// beneath it, then RP.DirDel is called with its path. A leaf is deleted through delItems
        /// with reselection on. Both paths then raise onMenus with a fixed action string.
        /// </summary>
        private void delPage()
        {
            if (SelectedItem == null) return; 
            TTreeData td = SelectedItem as TTreeData;
            if (td.tag == null)
            {
                if (MessageBox.Show(Window.GetWindow(this), RF.T("本操作将永久性删除整个文件夹及其下所有内容，操作必须确认！"),
                RF.T("警告"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    delDir(td);
                    RP.DirDel(td.Name);
                    if (onMenus != null) onMenus("删除", null);
                }
            }
            else
            {
                if (MessageBox.Show(Window.GetWindow(this), RF.T("本操作将永久性删除资源文件，包括实体文件，操作必须确认！"),
                RF.T("警告"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    delItems(td, true);
                    if (onMenus != null) onMenus("删除", null);
                }
            }
        }
        /// <summary>
        /// 删除指定节点下的所有节点
        /// </summary>
        /// <param name="ttd"></param>
        private void delDir(TTreeData ttd)
        {
            // Iterates backward because delItems and the recursive delDir remove children from
            // this same collection, and a forward loop would skip the element after each removal.
            // Reselection is turned off for this bulk delete.
            for (int a = ttd.Children.Count - 1; a >= 0; a--)
            {
                if (ttd.Children[a].tag == null)
                {
                    delDir(ttd.Children[a]);
                }
                else
                {
                    delItems(ttd.Children[a], false);
                }
            }
            // The root node has no parent, so only the nodes beneath it are removed.
            if (ttd.fTD != null) ttd.fTD.Children.Remove(ttd);
        }
        /// <summary>
        /// 删除指定文件树形菜单项
        /// </summary>
        /// <param name="ttd"></param>
        /// <param name="reSelect">是否需要重新选择节点，如果是清空并重新创建文件列表此参数为FALSE</param>
        private void delItems(TTreeData ttd, bool reSelect)
        {
            // Removes the leaf's files and its record for the active category, then takes the node
            // out of its parent. The file categories delete only the file whose path is in the
            // tag.
            if (type == 0)
            {
                List<DResBaseBlock> lis = data as List<DResBaseBlock>;
                DResBaseBlock db = ttd.tag as DResBaseBlock;
                if (db != null)
                {
                    RP.FileDel(RV.WorkPath + nextPath[type] + db.file);
                    lis.Remove(db);
                }
            }
            else if (type == 1)
            {
                List<DResActor> lis = data as List<DResActor>;
                DResActor da = ttd.tag as DResActor;
                if (da != null)
                {
                    // Actors delete every file in the record's folder whose name is the record's
                    // base name followed by a dot and any extension. For example, file
                    // "hero/knight" deletes ".../ActorFile/hero/knight.*".
                    string rootPath = RV.WorkPath + nextPath[type] + da.file.Substring(0, da.file.LastIndexOf('/') + 1);
                    string fileName = da.file.Substring(da.file.LastIndexOf('/') + 1)+".*";
                    string[] ds = System.IO.Directory.GetFiles(rootPath, fileName, SearchOption.TopDirectoryOnly);
                    for (int a = 0; a < ds.Length; a++) RP.FileDel(ds[a]);
                    lis.Remove(da);
                }
            }
            else if (type == 2)
            {
                List<DResDecorate> lis = data as List<DResDecorate>;
                DResDecorate db = ttd.tag as DResDecorate;
                if (db != null)
                {
                    RP.FileDel(RV.WorkPath + nextPath[type] + db.file);
                    lis.Remove(db);
                }
            }
            else if (type == 3)
            {
                RP.FileDel(ttd.tag as String);
            }
            else if (type == 4)
            {
                RP.FileDel(ttd.tag as String);
            }
            else if (type == 5)
            {
                List<DResAnimBase> lis = data as List<DResAnimBase>;
                DResAnimBase da = ttd.tag as DResAnimBase;
                // Only frame animations have a file deleted. Any other animation record is just
                // removed from the list.
                if (da is DResAnimFrame)
                {
                    RP.FileDel(RV.WorkPath + nextPath[type] + da.file);
                }
                lis.Remove(ttd.tag as DResAnimBase);
            }
            else if (type == 6)
            {
                RP.FileDel(ttd.tag as String);
            }
            else if (type == 7)
            {
                RP.FileDel(ttd.tag as String);
            }
            else if (type == 8)
            {
                RP.FileDel(ttd.tag as String);
            }
            else if (type == 9)
            {
                RP.FileDel(ttd.tag as String);
            }
            else if (type == 11)
            {
                List<DResActorARPG> lis = data as List<DResActorARPG>;
                DResActorARPG da = ttd.tag as DResActorARPG;
                if (da!= null)
                {
                    string rootPath = RV.WorkPath + nextPath[type] + da.file.Substring(0, da.file.LastIndexOf('/') + 1);
                    string fileName = da.file.Substring(da.file.LastIndexOf('/') + 1) + ".*";
                    string[] ds = System.IO.Directory.GetFiles(rootPath, fileName, SearchOption.TopDirectoryOnly);
                    for (int a = 0; a < ds.Length; a++) RP.FileDel(ds[a]);
                    // The ARPG list drops every entry with the same id as the deleted record. It
                    // iterates backward so that RemoveAt does not skip the entry after a removal.
                    for (int a = lis.Count - 1; a >= 0; a--)
                    {
                        if (da.id == lis[a].id)
                        {
                            lis.RemoveAt(a);
                        }
                    }
                }
            }
            // Selection is changed while ttd is still in its parent's Children, and the node
            // itself is removed last.
            if (reSelect)
            {
                int pos = ttd.FindIndex();
                if (pos >= 0 && ttd.fTD != null)
                {
                    ttd.fTD.Children[pos].IsSelected = true;
                    ttd.fTD.Children[pos].doExpanded(ttd.fTD.Children[pos]);
                }
                else if (ttd.fTD != null)
                {
                    ttd.fTD.IsSelected = true;
                    ttd.fTD.doExpanded(ttd.fTD);
                }
            }
            ttd.fTD.Children.Remove(ttd);
        }
        #region replace ref
        /// <summary>
        /// Display labels for the root node, indexed by type. This array, nextPath and icon each
        /// have 12 entries, one per category, and must stay aligned.
        /// </summary>
        private string[] root = new string[] { RF.T("block_tree_1"),
            RF.T("actor_tree_1"),
            RF.T("common_tree_20"),
            RF.T("common_tree_21"),
            RF.T("common_tree_22"),
            RF.T("eff_tree_18"),
            RF.T("eff_tree_18"),
            RF.T("editor_anim_1"),
            RF.T("wteditor_bsrc"),
            RF.T("wteditor_esrc"),
            RF.T("sys_comm_13"),
            RF.T("actor_tree_1"),
            };
        /// <summary>
        /// Sub-paths under the work path, indexed by type, and each one ends in '/'. Several
        /// categories share a folder: types 5, 6, 8 and 9 all use "MusicSystem/flash/".
        /// </summary>
        private string[] nextPath = new string[] { "MapSystem/BlocksFile/",
            "MapSystem/ActorFile/",
            "MapSystem/DecorateFile/",
            "MusicSystem/picture/",
            "MusicSystem/music/",
            "MusicSystem/flash/",
            "MusicSystem/flash/",
            "MusicSystem/animation/",
            "MusicSystem/flash/",
            "MusicSystem/flash/",
            "MusicSystem/animation/",
            "MapSystem/ActorFile/",
            };
        /// <summary>
        /// Icon name suffixes, indexed by type, that makerFile inserts into the leaf icon path.
        /// </summary>
        private string[] icon = new string[] { "50", "49", "54", "79", "77", "96", "77", "77", "77", "77", "54", "49", };
        #endregion

        #region 拷贝 粘贴 剪切
        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            
        }
        /// <summary>
        /// This command copies the selected record, the same as the copy menu item.
        /// </summary>
        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e)
        {
            copy_Click(null, null);
        }
        /// <summary>
        /// This command pastes the held copy into the folder resolved from the selection.
        /// </summary>
        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e)
        {
            past_Click(null, null);
        }
        /// <summary>
        /// This command runs the same confirmed delete as the delete menu item.
        /// </summary>
        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e)
        {
            delPage();
        }
        #endregion
        #region 命令

        private void treeCopy_Click(object sender, RoutedEventArgs e)
        {
            copyPage();
        }

        private void treePast_Click(object sender, RoutedEventArgs e)
        {
            pasthis();
        }

        private void treeCut_Click(object sender, RoutedEventArgs e)
        {
            cuthis();
        }

        private void treeDel_Click(object sender, RoutedEventArgs e)
        {
            delPage();
        }

        /// <summary>
        /// Forwards each selection change. The node argument is null when nothing is selected.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (SelectedItem == null)
            {
                if (onSelectItem != null)
                    onSelectItem(null, null);
            }
            else
            {
                if (onSelectItem != null)
                    onSelectItem(null, SelectedItem as TTreeData);
            }
        }

        private void treeEditor_Click(object sender, RoutedEventArgs e)
        {
            changePage();
        }

        /// <summary>
        /// This command runs the same rename as the edit menu item.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            changePage();
        }

        /// <summary>
        /// Stops if RF.NoActivity returns true. Unlike element creation and paste, it passes the
        /// folder's absolute Name to onCreatMaker rather than a path relative to basePath.
        /// </summary>
        private void treeCreatMaker_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedItem == null) return;
            if (RF.NoActivity(Window.GetWindow(this), RF.T("创建地图，将使地图工程与当前工程绑定！\r\n并将立刻保存工程。"))) return;
            TTreeData td = SelectedItem as TTreeData;
            TTreeData td1 = new TTreeData();
            string path = "";
            if (td.tag == null)
            {
                td1 = td;
                path = td.Name;
            }
            else
            {
                td1 = td.fTD;
                path = td.fTD.Name;
            }
            if (onCreatMaker != null) onCreatMaker(path, td1);
        }

        /// <summary>
        /// First enables every item only when something is selected. The rules for specific names
        /// then override that: the map item is shown only for type 1, ID editing needs a leaf, and
        /// paste needs both a selection and a held copy.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            TTreeData td = null;
            if (SelectedItem != null)
            {
                td = SelectedItem as TTreeData;
            }
            ContextMenu cm = sender as ContextMenu;
            for (int i = 0; i < cm.Items.Count; i++)
            {
                if (cm.Items[i] is MenuItem)
                {
                    MenuItem m = cm.Items[i] as MenuItem;
                    m.IsEnabled = SelectedItem == null ? false : true;
                    if (m.Name == "treeCreatMaker")
                    {
                        m.Visibility = type == 1 ? Visibility.Visible : Visibility.Collapsed;
                    }
                    if (m.Name == "editID")
                    {
                        m.IsEnabled = td != null && td.tag != null;
                    }
                    if (m.Name == "past")
                    {
                        m.IsEnabled = td != null && copyObject != null;
                    }
                }
            }
        }
        #endregion
        #region 选择
        /// <summary>
        /// Forwards double clicks, with a null node when nothing is selected.
        /// </summary>
        private void TreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SelectedItem == null)
            {
                if (onDoubleItem != null) onDoubleItem(null, null);
            }
            else
            {
                TTreeData td = SelectedItem as TTreeData;
                if (onDoubleItem != null) onDoubleItem(null, td);
            }
        }
        /// <summary>
        /// Focusing the TreeViewItem under the pointer selects it, so the menu actions, which all
        /// read SelectedItem, act on the right-clicked node.
        /// </summary>
        private void TreeView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (item != null)
            {
                item.Focus();
                e.Handled = true;
            }
        }
        /// <summary>
        /// Walks the visual parents until it reaches an element whose type is exactly T, not a
        /// subclass of it, or until it runs out of parents and returns null.
        /// </summary>
        static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            while (source != null && source.GetType() != typeof(T))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            return source;
        }
        /// <summary>
        /// Replaces arrow-key movement. Down goes to the first child of an expanded node, to the
        /// parent's next sibling from a last child, and otherwise to the next sibling. Up goes to
        /// the parent from a first child and otherwise to the previous sibling.
        /// </summary>
        private void TreeView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TreeView tv = sender as TreeView;
            TTreeData td = tv.SelectedItem as TTreeData;
            e.Handled = false;
            if (e.Key == Key.Down)
            {
                // An exception here, for example when there is no parent, no grandparent or no
                // next entry, is swallowed, and Handled stays false so the TreeView's own key
                // handling runs.
                try
                {
                    if (td.IsExpanded)
                    {
                        td.Children.First().IsSelected = true;
                    }
                    else if(td.FindIndex() == td.fTD.Children.Count-1)
                    {
                        td.fTD.fTD.Children[td.fTD.FindIndex()+1].IsSelected = true;
                    }
                    else
                    {
                        td.fTD.Children[td.FindIndex() + 1].IsSelected = true;
                    }
                    e.Handled = true;
                }
                catch
                { }
            }
            if (e.Key == Key.Up)
            {
                try
                {
                    if (td.FindIndex() == 0)
                    {
                        td.fTD.IsSelected = true;
                    }
                    else
                    {
                        td.fTD.Children[td.FindIndex() - 1].IsSelected = true;
                    }
                    e.Handled = true;
                }
                catch
                { }
            }
        }
        #endregion
        #region 拖拽控制
        /// <summary>
        /// Where the left button went down, used to measure the drag threshold.
        /// </summary>
        Point lastMouseDown;
        /// <summary>
        /// The folder node set by TreeView_Drop while DoDragDrop runs. MouseMove reads it after
        /// DoDragDrop returns to know where to move the item.
        /// </summary>
        TTreeData targetTd;
        /// <summary>
        /// True while a left press that started on an item may still turn into a drag. It is
        /// cleared on mouse up or on a press outside any item.
        /// </summary>
        bool fristDown = false;
        /// <summary>
        /// 设置是否启用拖拽
        /// </summary>
        public bool needDraw = false;
        private void TreeView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!needDraw) return;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                lastMouseDown = e.GetPosition(this);
                fristDown = true;
            }
        }
        /// <summary>
        /// Starts a drag once the pointer has moved more than 2 pixels on either axis from the
        /// press, and only for leaves, since folders cannot be dragged. DoDragDrop returns after
        /// the drop, and the move is applied only if the Drop handler reported Move.
        /// </summary>
        private void TreeView_MouseMove(object sender, MouseEventArgs e)
        {
            if (SelectedItem == null) return;
            if (!needDraw) return;
            if (fristDown && e.LeftButton == MouseButtonState.Pressed)
            {
                Point currentPosition = e.GetPosition(this);
                if ((Math.Abs(currentPosition.X - lastMouseDown.X) > 2.0) ||
                     (Math.Abs(currentPosition.Y - lastMouseDown.Y) > 2.0))
                {
                    TTreeData td = SelectedItem as TTreeData;
                    if (td.tag != null)
                    {
                        TreeViewItem treeItem = GetContainerFromStuff(td);
                        if (treeItem != null)
                        {
                            DragDropEffects finalDropEffect = DragDrop.DoDragDrop(treeItem, td, DragDropEffects.Move);
                            // The move also needs a target, and that target must not be the
                            // dragged node itself.
                            if ((finalDropEffect == DragDropEffects.Move) && (targetTd != null) && !(targetTd == td))
                            {
                                // A check that it's not dropped on itself.
                                if (type == 0)
                                {

                                    DResBaseBlock db = td.tag as DResBaseBlock;
                                    string oldPath = RV.WorkPath + nextPath[0] + db.file;
                                    // The new path is the target folder's Name plus the file name
                                    // part. For example, file "town/a" dropped on
                                    // ".../BlocksFile/city/" becomes ".../BlocksFile/city/a", and
                                    // the record's file becomes "city/a".
                                    string newPath = targetTd.Name + db.file.Substring(db.file.LastIndexOf('/') + 1);
                                    try
                                    {
                                        // The record and node change only if File.Move succeeds. A
                                        // failure is swallowed and leaves everything in place.
                                        System.IO.File.Move(oldPath, newPath);
                                        db.file = newPath.Replace(RV.WorkPath + nextPath[0], "");
                                        td.fTD.Children.Remove(td);
                                        targetTd.add(td);
                                    }
                                    catch
                                    {
                                    }
                                }
                                else if (type == 1)
                                {
                                    DResActor db = td.tag as DResActor;
                                    string oldPath = RV.WorkPath + nextPath[1] + db.file;
                                    string newPath = targetTd.Name + db.file.Substring(db.file.LastIndexOf('/') + 1);
                                    // Actors own one ".ifa" file for each name returned by
                                    // getActorFiles. Each existing file is moved and its name
                                    // recorded, so that if an exception occurs the files already
                                    // moved are moved back before the error is shown.
                                    List<string> moved = new List<string>();
                                    try
                                    {
                                        string[] ss = db.getActorFiles();
                                        for (int a = 0; a < ss.Length; a++)
                                        {
                                            if (System.IO.File.Exists(oldPath + ss[a] + ".ifa"))
                                            {
                                                System.IO.File.Move(oldPath + ss[a] + ".ifa", newPath + ss[a] + ".ifa");
                                                moved.Add(ss[a]);
                                            }
                                        }
                                        db.file = newPath.Replace(RV.WorkPath + nextPath[1], "");
                                        td.fTD.Children.Remove(td);
                                        targetTd.add(td);
                                    }
                                    catch (Exception ex)
                                    {
                                        for (int a = 0; a < moved.Count; a++)
                                        {
                                            try
                                            {
                                                System.IO.File.Move(newPath + moved[a] + ".ifa", oldPath + moved[a] + ".ifa");
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        MessageBox.Show(Window.GetWindow(this), ex.Message);
                                    }
                                }
                                else if (type == 2)
                                {
                                    DResDecorate db = td.tag as DResDecorate;
                                    string oldPath = RV.WorkPath + nextPath[2] + db.file;
                                    string newPath = targetTd.Name + db.file.Substring(db.file.LastIndexOf('/') + 1);
                                    try
                                    {
                                        System.IO.File.Move(oldPath, newPath);
                                        db.file = newPath.Replace(RV.WorkPath + nextPath[2], "");
                                        td.fTD.Children.Remove(td);
                                        targetTd.add(td);
                                    }
                                    catch
                                    {
                                    }
                                }
                                else if (type == 5)
                                {
                                    DResAnimBase db = td.tag as DResAnimBase;
                                    string oldPath = RV.WorkPath + nextPath[5] + db.file;
                                    string newPath = targetTd.Name + db.file.Substring(db.file.LastIndexOf('/') + 1);
                                    // Particle animations have no single file to move, so only the
                                    // record's path and the node change.
                                    if (db is DResAnimParticle)
                                    {
                                        db.file = newPath.Replace(RV.WorkPath + nextPath[5], "");
                                        td.fTD.Children.Remove(td);
                                        targetTd.add(td);
                                    }
                                    else
                                    {
                                        // A non-particle animation whose file does not exist is
                                        // left unmoved, and no message is shown.
                                        if (System.IO.File.Exists(oldPath))
                                        {
                                            try
                                            {
                                                System.IO.File.Move(oldPath, newPath);
                                                db.file = newPath.Replace(RV.WorkPath + nextPath[5], "");
                                                td.fTD.Children.Remove(td);
                                                targetTd.add(td);
                                            }
                                            catch (Exception ex)
                                            {
                                                MessageBox.Show(Window.GetWindow(this), ex.Message);
                                            }
                                        }
                                    }
                                }
                                else if (type == 11)
                                {
                                    DResActorARPG db = td.tag as DResActorARPG;
                                    string oldPath = RV.WorkPath + nextPath[11] + db.file;
                                    string newPath = targetTd.Name + db.file.Substring(db.file.LastIndexOf('/') + 1);
                                    List<string> moved = new List<string>();
                                    try
                                    {
                                        string[] ss = db.getActorFiles();
                                        for (int a = 0; a < ss.Length; a++)
                                        {
                                            if (System.IO.File.Exists(oldPath + ss[a] + ".ifa"))
                                            {
                                                System.IO.File.Move(oldPath + ss[a] + ".ifa", newPath + ss[a] + ".ifa");
                                                moved.Add(ss[a]);
                                            }
                                        }
                                        db.file = newPath.Replace(RV.WorkPath + nextPath[11], "");
                                        td.fTD.Children.Remove(td);
                                        targetTd.add(td);
                                    }
                                    catch (Exception ex)
                                    {
                                        for (int a = 0; a < moved.Count; a++)
                                        {
                                            try
                                            {
                                                System.IO.File.Move(newPath + moved[a] + ".ifa", oldPath + moved[a] + ".ifa");
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        MessageBox.Show(Window.GetWindow(this), ex.Message);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        private void TreeView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!needDraw) return;
            // Releasing the button ends any possible drag that has not yet started.
            fristDown = false;
        }
        private void TreeView_DragEnter(object sender, DragEventArgs e)
        {
            if (!needDraw) return;
            // When the pointer is over a top-level item, the event is marked handled and the
            // effect is set to none.
            if (IsValidDropTarget(e.OriginalSource as UIElement))
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
            }
        }
        private void TreeView_DragLeave(object sender, DragEventArgs e)
        {
            if (!needDraw) return;
            if (IsValidDropTarget(e.OriginalSource as UIElement))
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
            }
        }
        private void TreeView_Drop(object sender, DragEventArgs e)
        {
            if (!needDraw) return;
            // The effect stays none unless the drop lands on a folder item. In that case targetTd
            // is set and the effect becomes Move, which is what MouseMove checks after DoDragDrop
            // returns.
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            TreeViewItem item = GetNearestContainer(e.OriginalSource as UIElement);
            if (item != null)
            {
                // GetData with the TTreeData type gives null for foreign drag data, and the null
                // check below then ignores the drop.
                TTreeData source = (TTreeData)e.Data.GetData(typeof(TTreeData));
                TTreeData target = (TTreeData)item.Header;
                if ((source != null) && (target != null) && target.tag == null)
                {
                    targetTd = target;
                    e.Effects = DragDropEffects.Move;
                }
            }
        }
        private bool IsValidDropTarget(UIElement target)
        {
            if (target == null)
                return false;

            TreeViewItem item = GetNearestContainer(target);
            // True only for an item whose node has no parent, which means a top-level node.
            return item != null && ((TTreeData)item.Header).fTD == null;
        }
        private TreeViewItem GetNearestContainer(UIElement element)
        {
            // Starts from the element itself and climbs the visual tree to the nearest
            // TreeViewItem. It returns null if there is none.
            TreeViewItem container = element as TreeViewItem;
            while ((container == null) && (element != null))
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                container = element as TreeViewItem;
            }
            return container;
        }
        private TreeViewItem GetContainerFromStuff(TTreeData td)
        {
            // Pushes the node and all its ancestors, then pops them from the root downward. Each
            // level asks its container generator for the child's TreeViewItem, so the result is
            // null if any level has not generated its containers.
            Stack<TTreeData> s = new Stack<TTreeData>();
            s.Push(td);
            TTreeData temp = td.fTD;
            while (temp != null)
            {
                s.Push(temp);
                temp = temp.fTD;
            }
            ItemsControl ic = this;
            while (s.Count > 0 && ic != null)
            {
                TTreeData t1d = s.Pop();
                ic = ic.ItemContainerGenerator.ContainerFromItem(t1d) as ItemsControl;
            }
            return ic as TreeViewItem;
        }
        private void TreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The item under the pointer is selected at once, and the press position is recorded
            // for the drag threshold. A press outside any item cancels the drag state.
            TreeViewItem item = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (item != null)
            {
                item.IsSelected = true;
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    lastMouseDown = e.GetPosition(this);
                    fristDown = true;
                }
            }
            else
            {
                fristDown = false;
            }
        }

        #endregion
        #region copy

        /// <summary>
        /// Event signature: a folder path and the node it refers to. The copy variant adds the
        /// copied object as a third argument.
        /// </summary>
        public delegate void iFDelegate(string path, TTreeData ttd);
        public delegate void iFDelegateCopy(string path, TTreeData ttd, object obj);
        #endregion

        #region 拷贝 粘贴

        /// <summary>
        /// Holds the object made by copy_Click. It is kept after a paste, so repeated pastes all
        /// receive the same object, and it enables the "past" menu item.
        /// </summary>
        object copyObject = null;
        private void copy_Click(object sender, RoutedEventArgs e)
        {
            // Copies only leaves of the record categories. For folders and for the file
            // categories, copyObject keeps its previous value.
            if (SelectedItem == null) return;
            TTreeData td = SelectedItem as TTreeData;
            if (td.tag == null) return;
            if (type == 0)
            {
                copyObject = RP.Copy<DResBaseBlock>(td.tag as DResBaseBlock);
            }
            else if (type == 1)
            {
                copyObject = RP.Copy<DResActor>(td.tag as DResActor);
            }
            else if (type == 2)
            {
                copyObject = RP.Copy<DResDecorate>(td.tag as DResDecorate);
            }
            else if (type == 5)
            {
                copyObject = RP.Copy<DResAnimBase>(td.tag as DResAnimBase);
            }
            else if (type == 11)
            {
                copyObject = RP.Copy<DResActorARPG>(td.tag as DResActorARPG);
            }
        }
        private void past_Click(object sender, RoutedEventArgs e)
        {
            // Resolves the target folder like element creation, makes its path relative to
            // basePath, and hands the path, the folder node and the held copy to onPastItem.
            if (copyObject == null || SelectedItem == null) return;
            TTreeData td = SelectedItem as TTreeData;
            TTreeData td1 = null;
            string path = "";
            if (td.tag == null)
            {
                td1 = td;
                path = td.Name;
            }
            else
            {
                td1 = td.fTD;
                path = td.fTD.Name;
            }
            path = path.Replace(RV.WorkPath + nextPath[type], "");
            if (onPastItem != null) onPastItem(path, td1, copyObject);
        }
        #endregion

        #region 编辑ID
        private void editID_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedItem == null) return;
            TTreeData td = SelectedItem as TTreeData;
            if (td == null || td.tag == null) return;
            // The tag is read through dynamic, so its ID and name members are resolved at run
            // time. A tag without them throws a RuntimeBinderException.
            dynamic a = td.tag;
            string lastValue = a.ID + "";
            WTextBox wtb = new WTextBox("ID", "编辑ID", new string[] { "/", "*", "?", " ", "<", ">", "|", "\"", "'" }, lastValue);
            wtb.Owner = Window.GetWindow(this);
            if (wtb.ShowDialog() == true)
            {
                string newValue = wtb.RText;
                short newId;
                // Input that does not parse as a 16-bit integer leaves the record unchanged.
                if (!Int16.TryParse(newValue, out newId)) return;
                a.ID = newId;
                string ndn = a.name;
                // Every occurrence of the old ID's text in the name is replaced by the new text.
                // For example, with ID 5 changed to 7, the name "box5" becomes "box7".
                a.name = ndn.Replace(lastValue, newValue);
            }
        }
        #endregion
    }
}
