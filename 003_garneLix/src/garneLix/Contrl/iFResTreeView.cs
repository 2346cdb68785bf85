/*
 * Shows one category of game resources as a WPF tree and turns the tree's context-menu, selection
 * and checkbox actions into folder operations, resource-list edits and events for the host. A
 * caller picks a category with init or initAnim. initTree then makes a single root node and fills
 * it through one of two recursive eachDir overloads. One overload walks an in-memory DTreeBase
 * directory tree; the other walks the real folders on disk. Leaf nodes carry the resource object,
 * or a full file path string, in tag, and folder nodes have a null tag, which every menu handler
 * uses to tell folders from items. The type field chooses the branch taken in building, renaming,
 * deleting and icon lookup.
 */
using GarneLix.Root;
using GarneLix.Trigger;
using GarneLix.window;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFResTreeView.xaml 的交互逻辑
    /// </summary>
    public partial class iFResTreeView : TreeView
    {
        /// <summary>
        /// Folder the root node stands for. It is nextPath[type] alone when the tree is built from
        /// selfDir, otherwise prefixed with RV.WorkPath. eachDir prepends it to each resource's
        /// relative file to get a key that can be compared with a folder path.
        /// </summary>
        private string basePath;
        /// <summary>
        /// Resource list behind the tree, and the list delItems removes entries from. Its element
        /// type depends on type (List&lt;DResBaseBlock&gt; for 0, List&lt;DResActor&gt; for 1,
        /// List&lt;DResAnimBase&gt; for 5, and so on). It stays null for the file-backed types 3,
        /// 4, 6, 7, 8, 9 and 11.
        /// </summary>
        private object data;
        /// <summary>
        /// Index from 0 to 13 into root, nextPath and icon. It also selects the branch taken in
        /// eachDir, changePageSub and delItems, so a value outside that range throws in initTree.
        /// </summary>
        private int type;
        /// <summary>
        /// Top-level nodes bound as ItemsSource; after initTree it holds exactly one root node.
        /// </summary>
        private ObservableCollection<TTreeData> itemList;
        /// <summary>
        /// When non-null, init builds the tree from this in-memory directory tree instead of
        /// reading the disk.
        /// </summary>
        public GarneLix.Data.DTreeBase selfDir;
        /// <summary>
        /// Id of the resource to mark selected while building; the constructor sets it to -1.
        /// </summary>
        private short initId;
        /// <summary>
        /// A leaf file is marked selected while building when its name occurs anywhere in this
        /// string; the constructor sets it to an empty string.
        /// </summary>
        private string initFile;
        /// <summary>
        /// Root display names indexed by type. It has 14 entries, parallel to nextPath and icon.
        /// </summary>
        private string[] root;
        /// <summary>
        /// Sub-paths below the work path, indexed by type. Every entry ends with '/', which
        /// initTree relies on when it cuts basePath at its last '/'.
        /// </summary>
        private string[] nextPath;
        /// <summary>
        /// Leaf icon for each type, read by makerFile; folder nodes always use open.png instead.
        /// </summary>
        private string[] icon;
        /// <summary>
        /// 树类型（ARPG资源，与init的type相同）
        /// </summary>
        public static class TreeType
        {
            /// <summary>
            /// Each constant equals an index into root, nextPath and icon. For example, SCENE (12)
            /// selects root[12], the path "scARPG/" and res.resSceneARPG in init.
            /// </summary>
            public const int BLOCK = 0, AUDIO = 3, ANIMATION = 5, ICON = 8, PIC = 9, SCENE = 12, ACTOR = 13;
        }

        /// <summary>
        /// Carries a folder path, which is relative, full or null depending on where it is raised,
        /// together with the node concerned.
        /// </summary>
        public delegate void iFDelegate(string path, TTreeData ttd);

        /// <summary>
        /// Carries the node whose checkbox was clicked and the checkbox's new state.
        /// </summary>
        public delegate void iFDelegate2(TTreeData ttd, bool isSelect);

        /// <summary>
        /// Each event below stores its handlers in one of these private delegate fields through
        /// explicit add/remove accessors. Raise sites call them with ?.Invoke, so having no
        /// subscriber is fine.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private iFDelegate creatElementHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private iFDelegate creatMakerHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private iFDelegate selectItemHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private iFDelegate doubleItemHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private iFDelegate2 selectCheckHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private iFDelegate menusHandler;
        /// <summary>
        /// Files listed by the DTreeBase walk for types 3, 4, 6, 7, 8, 9 and 11. init does not set
        /// it, so it has to be assigned before init is called with a dir for those types.
        /// </summary>
        public GarneLix.Data.DFileList files;

        /// <summary>
        /// False until init or initAnim has finished building a tree.
        /// </summary>
        public bool isInit;

        /// <summary>
        /// Raised by treeCreatEle_Click with the folder path stripped of WorkPath and
        /// nextPath[type], plus the folder node.
        /// </summary>
        public event iFDelegate onCreatElement { add { creatElementHandler += value; } remove { creatElementHandler -= value; } }

        /// <summary>
        /// Raised by treeCreatMaker_Click with the folder node's full Name, not a relative path.
        /// </summary>
        public event iFDelegate onCreatMaker { add { creatMakerHandler += value; } remove { creatMakerHandler -= value; } }

        /// <summary>
        /// Raised with a null path and either the selected node or null when nothing is selected.
        /// </summary>
        public event iFDelegate onSelectItem { add { selectItemHandler += value; } remove { selectItemHandler -= value; } }

        /// <summary>
        /// Raised on a double click with a null path and the selected node, or two nulls when
        /// nothing is selected.
        /// </summary>
        public event iFDelegate onDoubleItem { add { doubleItemHandler += value; } remove { doubleItemHandler -= value; } }

        /// <summary>
        /// Raised by CheckBox_Click with the node bound to the clicked checkbox.
        /// </summary>
        public event iFDelegate2 onSelectCheck { add { selectCheckHandler += value; } remove { selectCheckHandler -= value; } }

        /// <summary>
        /// Raised with two nulls after copy, paste and cut, and after every delete attempt. No
        /// argument says which action happened.
        /// </summary>
        public event iFDelegate onMenus { add { menusHandler += value; } remove { menusHandler -= value; } }

        /// <summary>
        /// Setting true attaches the "treeContext" resource as this control's context menu; setting
        /// false removes the menu.
        /// </summary>
        public bool NeedMenu
        {
            get
            {
                return false;
            }
            set
            {
                if (value)
                {
                    // FindResource throws when the key cannot be found, so the "treeContext"
                    // resource must be reachable from this control.
                    this.ContextMenu = FindResource("treeContext") as System.Windows.Controls.ContextMenu;
                }
                else
                {
                    this.ContextMenu = null;
                }
            }
        }

        public iFResTreeView()
        {
            // Entries are indexed by type, so the arrays must be filled before init runs. Index 1
            // and index 13 share both a display name and the path "i/a/".
            root = new string[] { RF.T("基础积木"), RF.T("角色模型库"), RF.T("场景装饰物"), RF.T("音效库"), RF.T("音乐库"), RF.T("动作库"), RF.T("动作库"), RF.T("图片库"), RF.T("视频库"), RF.T("特效库"), RF.T("场景库"), "3D特效库", RF.T("场景库"), RF.T("角色模型库") };
            nextPath = new string[] { "i/b/", "i/a/", "i/d/", "s/", "m/", "mo/", "mo/", "u/", "v/", "ef/", "sc/", "u/", "scARPG/", "i/a/" };
            icon = new string[] { "/garneLix;component/img/Picture4.png", "/garneLix;component/img/Picture5.png", "/garneLix;component/img/html.png", "/garneLix;component/img/Picture6.png", "/garneLix;component/img/Picture6.png", "/garneLix;component/img/html.png", "/garneLix;component/img/Picture6.png", "/garneLix;component/img/Picture6.png", "/garneLix;component/img/Picture6.png", "/garneLix;component/img/Picture6.png", "/garneLix;component/img/Picture6.png", "/garneLix;component/img/Picture6.png", "/garneLix;component/img/Picture6.png", "/garneLix;component/img/Picture5.png" };
            itemList = new ObservableCollection<TTreeData>();
            initId = -1;
            initFile = "";
            isInit = false;
            InitializeComponent();
            isInit = false;
        }

        /// <summary>
        /// Selects the resource list for type from res, stores dir and rebuilds the whole tree.
        /// Indexes without a list in res leave data null and rely on files or the disk instead.
        /// </summary>
        public void init(int type, GarneLix.Data.DRes res, GarneLix.Data.DTreeBase dir = null)
        {
            this.type = type;
            data = null;
            if (data == null)
            {
                if (type == 0)
                {
                    data = res.resBBlock;
                }
                else if (type == 1)
                {
                    data = res.resActor;
                }
                else if (type == 2)
                {
                    data = res.resDecorate;
                }
                else if (type == 3)
                {
                    data = null;
                }
                else if (type == 4)
                {
                    data = null;
                }
                else if (type == 5)
                {
                    data = res.resAnim;
                }
                else if (type == 6)
                {
                    data = null;
                }
                else if (type == 7)
                {
                    data = null;
                }
                else if (type == 8)
                {
                    data = null;
                }
                else if (type == 9)
                {
                    data = null;
                }
                else if (type == 10)
                {
                    data = res.resScene;
                }
                else if (type == 11)
                {
                    data = null;
                }
                else if (type == 12)
                {
                    data = res.resSceneARPG;
                }
                else if (type == 13)
                {
                    data = res.resActorARPG;
                }
            }
            // Must be set before initTree, which chooses between the DTreeBase walk and the disk
            // walk from it.
            selfDir = dir;
            initTree();
            isInit = true;
        }

        /// <summary>
        /// Builds an animation tree (type 5) from the given list rather than from a DRes. With
        /// selfDir cleared, folders are read from disk under WorkPath + "mo/".
        /// </summary>
        public void initAnim(List<GarneLix.Data.DResAnimBase> anims)
        {
            type = 5;
            data = anims;
            selfDir = null;
            initTree();
            isInit = true;
        }

        /// <summary>
        /// initTree replaces itemList with a new collection, so a reference obtained before a later
        /// init still points at the old tree.
        /// </summary>
        public ObservableCollection<TTreeData> getTreeData()
        {
            return itemList;
        }

        /// <summary>
        /// Depth-first pre-order search over all roots, returning the first node whose tag matches
        /// obj.
        /// </summary>
        public TTreeData findTree(object obj)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                // Top-level tags are compared by reference here, while findTreeMin compares
                // descendants with Equals. A string tag therefore matches by content only below
                // the root.
                if (itemList[i].tag == obj)
                {
                    return itemList[i];
                }
                TTreeData ttd = findTreeMin(itemList[i], obj);
                if (ttd != null)
                {
                    return ttd;
                }
            }
            return null;
        }

        /// <summary>
        /// Same traversal as the object overload, but it matches on tag.id. Because tag is dynamic,
        /// every non-null tag visited before a match must have an id member, or the runtime binder
        /// throws.
        /// </summary>
        public TTreeData findTree(short id)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                dynamic tag = itemList[i].tag;
                if (tag != null && tag.id == id)
                {
                    return itemList[i];
                }
                TTreeData ttd = findTreeMin(itemList[i], id);
                if (ttd != null)
                {
                    return ttd;
                }
            }
            return null;
        }

        /// <summary>
        /// Recursive helper for the id search. It tests each child, then that child's subtree,
        /// before moving to the next sibling.
        /// </summary>
        private TTreeData findTreeMin(TTreeData td, short id)
        {
            for (int i = 0; i < td.Children.Count; i++)
            {
                dynamic tag = td.Children[i].tag;
                if (tag != null && tag.id == id)
                {
                    return td.Children[i];
                }
                TTreeData ttd2 = findTreeMin(td.Children[i], id);
                if (ttd2 != null)
                {
                    return ttd2;
                }
            }
            return null;
        }

        /// <summary>
        /// Recursive helper for the object search, using Equals so that value-equal tags also
        /// match.
        /// </summary>
        private TTreeData findTreeMin(TTreeData td, object obj)
        {
            for (int i = 0; i < td.Children.Count; i++)
            {
                if (td.Children[i].tag != null && td.Children[i].tag.Equals(obj))
                {
                    return td.Children[i];
                }
                TTreeData ttd = findTreeMin(td.Children[i], obj);
                if (ttd != null)
                {
                    return ttd;
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the tree from scratch: a new itemList, one root node named basePath, then
        /// eachDir to fill it.
        /// </summary>
        private void initTree()
        {
            itemList = new ObservableCollection<TTreeData>();
            if (selfDir != null)
            {
                // With a DTreeBase tree, node paths are kept relative. For type 0 the base is just
                // "i/b/".
                basePath = nextPath[type];
            }
            else
            {
                // From disk, the path is absolute. With WorkPath "C:/w/" and type 0 it gives
                // "C:/w/i/b/".
                basePath = GarneLix.Root.RV.WorkPath + nextPath[type];
            }
            TTreeData ttd = new TTreeData
            {
                Icon = "/garneLix;component/img/open.png",
                DisplayName = root[type],
                Name = basePath
            };
            itemList.Add(ttd);
            // Cuts off the trailing slash, so "C:/w/i/b/" becomes the directory "C:/w/i/b". Only
            // the disk branch uses it.
            DirectoryInfo parent = new DirectoryInfo(basePath.Substring(0, basePath.LastIndexOf("/")));
            if (selfDir != null)
            {
                // When selfDir has children, the walk starts at its first child, not at selfDir
                // itself.
                eachDir(selfDir.children.Count > 0 ? selfDir.children[0] : selfDir, ttd);
            }
            else
            {
                eachDir(parent, ttd);
            }
            // Reassigning ItemsSource makes the control show the new collection instead of the
            // previous one.
            ItemsSource = itemList;
        }

        /// <summary>
        /// Fills ttd from an in-memory directory node: it adds sub-folder nodes recursively, then
        /// the leaves whose folder equals tbs.path. Every node it touches is collapsed.
        /// </summary>
        private void eachDir(GarneLix.Data.DTreeBase tbs, TTreeData ttd)
        {
            ttd.Visible = System.Windows.Visibility.Collapsed;
            // Scene types 10 and 12 get no sub-folders; their scenes are listed directly under the
            // node.
            if (type == 10 || type == 12)
            {
            }
            else
            {
                foreach (GarneLix.Data.DTreeBase DTree in tbs.children)
                {
                    // Sub-folder node Names are WorkPath + DTree.path, and makeTreeDataRoot
                    // derives the display name from them.
                    TTreeData ttd2 = makeTreeDataRoot(GarneLix.Root.RV.WorkPath + DTree.path);
                    ttd.add(ttd2);
                    // Records on tbs the node that represents it. This happens inside the loop, so
                    // it is only set on directory nodes that have children.
                    tbs.tdata = ttd;
                    eachDir(DTree, ttd2);
                }
            }
            if (type == 0)
            {
                List<GarneLix.Data.DResBaseBlock> listData = data as List<GarneLix.Data.DResBaseBlock>;
                for (int j = 0; j < listData.Count; j++)
                {
                    GarneLix.Data.DResBaseBlock sub = listData[j];
                    string key = basePath + sub.file;
                    // The slash is kept here: with basePath "i/b/" and file "x/y.png" the folder
                    // is "i/b/x/", which is compared with tbs.path.
                    string folder = key.Substring(0, key.LastIndexOf("/") + 1);
                    if (folder == tbs.path)
                    {
                        TTreeData t = makerFile(sub.msg, sub.name, sub);
                        t.Visible = System.Windows.Visibility.Collapsed;
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 1)
            {
                List<GarneLix.Data.DResActor> listData = data as List<GarneLix.Data.DResActor>;
                for (int j = 0; j < listData.Count; j++)
                {
                    GarneLix.Data.DResActor sub = listData[j];
                    string key = basePath + sub.file;
                    string folder = key.Substring(0, key.LastIndexOf("/") + 1);
                    if (folder == tbs.path)
                    {
                        TTreeData t = makerFile(sub.msg, sub.name, sub);
                        t.Visible = System.Windows.Visibility.Collapsed;
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 2)
            {
                List<GarneLix.Data.DResDecorate> listData = data as List<GarneLix.Data.DResDecorate>;
                for (int j = 0; j < listData.Count; j++)
                {
                    GarneLix.Data.DResDecorate sub = listData[j];
                    string key = basePath + sub.file;
                    string folder = key.Substring(0, key.LastIndexOf("/") + 1);
                    if (folder == tbs.path)
                    {
                        TTreeData t = makerFile(sub.name, sub.name, sub);
                        t.Visible = System.Windows.Visibility.Collapsed;
                        ttd.add(t);
                    }
                }
                return;
            }
            // Audio leaves must sit in exactly this folder and end in mp3, ogg, wav or aac.
            if (type == 3)
            {
                foreach (GarneLix.Data.DFileList.DFile dfile in files.list)
                {
                    if (dfile.path == tbs.path)
                    {
                        string temp = GarneLix.Root.RP.FileExtensionName(dfile.name);
                        if (temp == "mp3" || temp == "ogg" || temp == "wav" || temp == "aac")
                        {
                            // File leaves show the extension as Name and keep the full path string
                            // as tag, which delItems later passes to RP.FileDel.
                            TTreeData t = makerFile(temp, dfile.name, dfile.path + dfile.name);
                            t.Visible = System.Windows.Visibility.Collapsed;
                            ttd.add(t);
                        }
                    }
                }
                return;
            }
            // This branch has no folder test, so every matching file in files.list is added under
            // each folder visited.
            if (type == 4)
            {
                foreach (GarneLix.Data.DFileList.DFile dfile in files.list)
                {
                    string temp = GarneLix.Root.RP.FileExtensionName(dfile.name);
                    if (temp == "txt" || temp == "js" || temp == "json" || temp == "html")
                    {
                        TTreeData t = makerFile(temp, dfile.name, dfile.path + dfile.name);
                        t.Visible = System.Windows.Visibility.Collapsed;
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 5)
            {
                List<GarneLix.Data.DResAnimBase> listData = data as List<GarneLix.Data.DResAnimBase>;
                for (int j = 0; j < listData.Count; j++)
                {
                    GarneLix.Data.DResAnimBase sub = listData[j];
                    string key = basePath + sub.file;
                    string folder = key.Substring(0, key.LastIndexOf("/") + 1);
                    if (folder == tbs.path)
                    {
                        // The label is prefixed by frame type or bone type, depending on whether
                        // sub is a DResAnimFrame.
                        string prefix = ((sub is GarneLix.Data.DResAnimFrame) ? ("[" + RF.T("帧动作") + "]") : ("[" + RF.T("骨骼动作") + "]"));
                        TTreeData t = makerFile(sub.msg, prefix + sub.name, sub);
                        t.Visible = System.Windows.Visibility.Collapsed;
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 6)
            {
                foreach (GarneLix.Data.DFileList.DFile dfile in files.list)
                {
                    string temp = GarneLix.Root.RP.FileExtensionName(dfile.name);
                    if (temp == "txt" || temp == "js" || temp == "json" || temp == "html")
                    {
                        TTreeData t = makerFile(temp, dfile.name, dfile.path + dfile.name);
                        t.Visible = System.Windows.Visibility.Collapsed;
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 7)
            {
                foreach (GarneLix.Data.DFileList.DFile dfile in files.list)
                {
                    string temp = GarneLix.Root.RP.FileExtensionName(dfile.name);
                    if (temp == "txt" || temp == "js" || temp == "json" || temp == "html")
                    {
                        TTreeData t = makerFile(temp, dfile.name, dfile.path + dfile.name);
                        t.Visible = System.Windows.Visibility.Collapsed;
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 8)
            {
                foreach (GarneLix.Data.DFileList.DFile dfile in files.list)
                {
                    if (dfile.path == tbs.path)
                    {
                        string temp = GarneLix.Root.RP.FileExtensionName(dfile.name);
                        if (temp == "txt" || temp == "js" || temp == "json" || temp == "html")
                        {
                            TTreeData t = makerFile(temp, dfile.name, dfile.path + dfile.name);
                            t.Visible = System.Windows.Visibility.Collapsed;
                            ttd.add(t);
                        }
                    }
                }
                return;
            }
            if (type == 9)
            {
                foreach (GarneLix.Data.DFileList.DFile dfile in files.list)
                {
                    if (dfile.path == tbs.path)
                    {
                        string temp = GarneLix.Root.RP.FileExtensionName(dfile.name);
                        if (temp == "txt" || temp == "js" || temp == "json" || temp == "html")
                        {
                            TTreeData t = makerFile(temp, dfile.name, dfile.path + dfile.name);
                            t.Visible = System.Windows.Visibility.Collapsed;
                            // Only this file branch of the DTreeBase walk applies initFile
                            // preselection.
                            if (initFile.IndexOf(dfile.name) >= 0)
                            {
                                t.IsSelected = true;
                            }
                            ttd.add(t);
                        }
                    }
                }
                return;
            }
            // Every scene is added with no folder test, and the entry whose id equals initId is
            // marked selected.
            if (type == 10)
            {
                List<GarneLix.Data.DResScene> listData = data as List<GarneLix.Data.DResScene>;
                for (int j = 0; j < listData.Count; j++)
                {
                    GarneLix.Data.DResScene sub = listData[j];
                    TTreeData t = makerFile(sub.msg, sub.name, sub);
                    t.Visible = System.Windows.Visibility.Collapsed;
                    if (sub.id == initId)
                    {
                        t.IsSelected = true;
                    }
                    ttd.add(t);
                }
                return;
            }
            if (type == 11)
            {
                foreach (GarneLix.Data.DFileList.DFile dfile in files.list)
                {
                    string temp = GarneLix.Root.RP.FileExtensionName(dfile.name);
                    if (temp == "txt" || temp == "js" || temp == "json" || temp == "html")
                    {
                        TTreeData t = makerFile(temp, dfile.name, dfile.path + dfile.name);
                        t.Visible = System.Windows.Visibility.Collapsed;
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 12)
            {
                List<GarneLix.Data.DResSceneARPG> listData = data as List<GarneLix.Data.DResSceneARPG>;
                for (int j = 0; j < listData.Count; j++)
                {
                    GarneLix.Data.DResSceneARPG sub = listData[j];
                    TTreeData t = makerFile(sub.msg, sub.name, sub);
                    t.Visible = System.Windows.Visibility.Collapsed;
                    if (sub.id == initId)
                    {
                        t.IsSelected = true;
                    }
                    ttd.add(t);
                }
                return;
            }
            if (type == 13)
            {
                List<GarneLix.Data.DResActorARPG> listData = data as List<GarneLix.Data.DResActorARPG>;
                for (int j = 0; j < listData.Count; j++)
                {
                    GarneLix.Data.DResActorARPG sub = listData[j];
                    string key = basePath + sub.file;
                    string folder = key.Substring(0, key.LastIndexOf("/") + 1);
                    if (folder == tbs.path)
                    {
                        TTreeData t = makerFile(sub.msg, sub.name, sub);
                        t.Visible = System.Windows.Visibility.Collapsed;
                        ttd.add(t);
                    }
                }
            }
        }

        /// <summary>
        /// Disk-based twin of the DTreeBase walk. It reads real sub-folders and files and marks the
        /// entry matching initId or initFile as selected instead of collapsing nodes.
        /// </summary>
        private void eachDir(DirectoryInfo dir, TTreeData ttd)
        {
            if (type == 10 || type == 12)
            {
            }
            else
            {
                // The "/" appended below is needed because makeTreeDataRoot drops the last
                // character before it takes the folder name.
                DirectoryInfo[] directories = dir.GetDirectories();
                foreach (DirectoryInfo directoryInfo in directories)
                {
                    TTreeData ttd2 = makeTreeDataRoot(directoryInfo.FullName + "/");
                    ttd.add(ttd2);
                    eachDir(directoryInfo, ttd2);
                }
            }
            if (type == 0)
            {
                List<GarneLix.Data.DResBaseBlock> listData = data as List<GarneLix.Data.DResBaseBlock>;
                for (int j = 0; j < listData.Count; j++)
                {
                    GarneLix.Data.DResBaseBlock sub = listData[j];
                    string key = basePath + sub.file;
                    // Unlike the DTreeBase walk, the trailing slash is dropped: "C:/w/i/b/x/y.png"
                    // gives "C:/w/i/b/x", which is compared with dir.FullName.
                    string folder = key.Substring(0, key.LastIndexOf("/"));
                    if (folder == dir.FullName)
                    {
                        TTreeData t = makerFile(sub.msg, sub.name, sub);
                        if (sub.id == initId)
                        {
                            t.IsSelected = true;
                        }
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 1)
            {
                List<GarneLix.Data.DResActor> listData = data as List<GarneLix.Data.DResActor>;
                for (int j = 0; j < listData.Count; j++)
                {
                    GarneLix.Data.DResActor sub = listData[j];
                    string key = basePath + sub.file;
                    string folder = key.Substring(0, key.LastIndexOf("/"));
                    if (folder == dir.FullName)
                    {
                        TTreeData t = makerFile(sub.msg, sub.name, sub);
                        if (sub.id == initId)
                        {
                            t.IsSelected = true;
                        }
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 2)
            {
                List<GarneLix.Data.DResDecorate> listData = data as List<GarneLix.Data.DResDecorate>;
                for (int j = 0; j < listData.Count; j++)
                {
                    GarneLix.Data.DResDecorate sub = listData[j];
                    string key = basePath + sub.file;
                    string folder = key.Substring(0, key.LastIndexOf("/"));
                    if (folder == dir.FullName)
                    {
                        TTreeData t = makerFile(sub.name, sub.name, sub);
                        if (sub.id == initId)
                        {
                            t.IsSelected = true;
                        }
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 3)
            {
                // Files are listed from the directory itself, and the extension is taken from the
                // full name.
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo fileInfo in files)
                {
                    string temp = GarneLix.Root.RP.FileExtensionName(fileInfo.FullName);
                    if (temp == "mp3" || temp == "ogg" || temp == "wav" || temp == "aac")
                    {
                        TTreeData t = makerFile(temp, fileInfo.Name, fileInfo.FullName);
                        // Marks a file as selected when its name occurs anywhere in initFile, so a
                        // partial match also counts.
                        if (initFile.IndexOf(fileInfo.Name) >= 0)
                        {
                            t.IsSelected = true;
                        }
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 4)
            {
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo fileInfo in files)
                {
                    string temp = GarneLix.Root.RP.FileExtensionName(fileInfo.FullName);
                    if (temp == "txt" || temp == "js" || temp == "json" || temp == "html")
                    {
                        TTreeData t = makerFile(temp, fileInfo.Name, fileInfo.FullName);
                        if (initFile.IndexOf(fileInfo.Name) >= 0)
                        {
                            t.IsSelected = true;
                        }
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 5)
            {
                List<GarneLix.Data.DResAnimBase> listData = data as List<GarneLix.Data.DResAnimBase>;
                for (int j = 0; j < listData.Count; j++)
                {
                    GarneLix.Data.DResAnimBase sub = listData[j];
                    string key = basePath + sub.file;
                    string folder = key.Substring(0, key.LastIndexOf("/"));
                    if (folder == dir.FullName)
                    {
                        string prefix = ((sub is GarneLix.Data.DResAnimFrame) ? ("[" + RF.T("帧动作") + "]") : ("[" + RF.T("骨骼动作") + "]"));
                        TTreeData t = makerFile(sub.msg, prefix + sub.name, sub);
                        if (sub.id == initId)
                        {
                            t.IsSelected = true;
                        }
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 6)
            {
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo fileInfo in files)
                {
                    string temp = GarneLix.Root.RP.FileExtensionName(fileInfo.FullName);
                    if (temp == "txt" || temp == "js" || temp == "json" || temp == "html")
                    {
                        TTreeData t = makerFile(temp, fileInfo.Name, fileInfo.FullName);
                        if (initFile.IndexOf(fileInfo.Name) >= 0)
                        {
                            t.IsSelected = true;
                        }
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 7)
            {
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo fileInfo in files)
                {
                    string temp = GarneLix.Root.RP.FileExtensionName(fileInfo.FullName);
                    if (temp == "txt" || temp == "js" || temp == "json" || temp == "html")
                    {
                        TTreeData t = makerFile(temp, fileInfo.Name, fileInfo.FullName);
                        if (initFile.IndexOf(fileInfo.Name) >= 0)
                        {
                            t.IsSelected = true;
                        }
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 8)
            {
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo fileInfo in files)
                {
                    string temp = GarneLix.Root.RP.FileExtensionName(fileInfo.FullName);
                    if (temp == "txt" || temp == "js" || temp == "json" || temp == "html")
                    {
                        TTreeData t = makerFile(temp, fileInfo.Name, fileInfo.FullName);
                        if (initFile.IndexOf(fileInfo.Name) >= 0)
                        {
                            t.IsSelected = true;
                        }
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 9)
            {
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo fileInfo in files)
                {
                    string temp = GarneLix.Root.RP.FileExtensionName(fileInfo.FullName);
                    if (temp == "txt" || temp == "js" || temp == "json" || temp == "html")
                    {
                        TTreeData t = makerFile(temp, fileInfo.Name, fileInfo.FullName);
                        if (initFile.IndexOf(fileInfo.Name) >= 0)
                        {
                            t.IsSelected = true;
                        }
                        ttd.add(t);
                    }
                }
                return;
            }
            // Scene lists ignore the folder walk and add every entry under the root node.
            if (type == 10)
            {
                List<GarneLix.Data.DResScene> listData = data as List<GarneLix.Data.DResScene>;
                for (int j = 0; j < listData.Count; j++)
                {
                    GarneLix.Data.DResScene sub = listData[j];
                    TTreeData t = makerFile(sub.msg, sub.name, sub);
                    if (sub.id == initId)
                    {
                        t.IsSelected = true;
                    }
                    ttd.add(t);
                }
                return;
            }
            if (type == 11)
            {
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo fileInfo in files)
                {
                    string temp = GarneLix.Root.RP.FileExtensionName(fileInfo.FullName);
                    if (temp == "txt" || temp == "js" || temp == "json" || temp == "html")
                    {
                        TTreeData t = makerFile(temp, fileInfo.Name, fileInfo.FullName);
                        if (initFile.IndexOf(fileInfo.Name) >= 0)
                        {
                            t.IsSelected = true;
                        }
                        ttd.add(t);
                    }
                }
                return;
            }
            if (type == 12)
            {
                List<GarneLix.Data.DResSceneARPG> listData = data as List<GarneLix.Data.DResSceneARPG>;
                for (int j = 0; j < listData.Count; j++)
                {
                    GarneLix.Data.DResSceneARPG sub = listData[j];
                    TTreeData t = makerFile(sub.msg, sub.name, sub);
                    if (sub.id == initId)
                    {
                        t.IsSelected = true;
                    }
                    ttd.add(t);
                }
                return;
            }
            if (type == 13)
            {
                List<GarneLix.Data.DResActorARPG> listData = data as List<GarneLix.Data.DResActorARPG>;
                for (int j = 0; j < listData.Count; j++)
                {
                    GarneLix.Data.DResActorARPG sub = listData[j];
                    string key = basePath + sub.file;
                    string folder = key.Substring(0, key.LastIndexOf("/"));
                    if (folder == dir.FullName)
                    {
                        TTreeData t = makerFile(sub.msg, sub.name, sub);
                        if (sub.id == initId)
                        {
                            t.IsSelected = true;
                        }
                        ttd.add(t);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a leaf node: the icon comes from icon[type], the display text is name, and Name
        /// holds msg (the extension for file types). tag receives the resource or path, which marks
        /// the node as a leaf everywhere else.
        /// </summary>
        public TTreeData makerFile(string msg, string name, object tag)
        {
            TTreeData result = new TTreeData
            {
                Icon = icon[type],
                DisplayName = name,
                Name = msg
            };
            result.tag = tag;
            return result;
        }

        /// <summary>
        /// Creates a folder node from a path ending in a separator. For "C:\w\i\b\x/" the last
        /// character is dropped, no '/' remains, so the name after the last '\' gives "x".
        /// </summary>
        private TTreeData makeTreeDataRoot(string dircert)
        {
            // The input needs at least one character, because Substring with length -1 throws on
            // an empty string.
            string text = (dircert.Substring(0, dircert.Length - 1));
            int num = text.LastIndexOf('/');
            string displayName = "";
            if (num >= 0)
            {
                displayName = text.Substring(num + 1);
            }
            else
            {
                num = text.LastIndexOf('\\');
                if (num >= 0)
                {
                    displayName = text.Substring(num + 1);
                }
                else
                {
                    displayName = text;
                }
            }
            TTreeData result = new TTreeData
            {
                Icon = "/garneLix;component/img/open.png",
                DisplayName = displayName,
                Name = dircert
            };
            return result;
        }

        /// <summary>
        /// Asks for a folder name, then creates the folder on disk and adds its node under the
        /// selected folder, or under the selected leaf's containing node.
        /// </summary>
        private void treeCreatDir_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedItem == null)
            {
                return;
            }
            Window owner = Window.GetWindow(this);
            TTreeData ttd = SelectedItem as TTreeData;
            // The dialog receives the characters that may not appear in the folder name.
            WTextBox window = new WTextBox(RF.T("新建文件夹"), RF.T("文件夹名称"), new string[] { "/", "\\", "?", ":", "*", "\"", "<", ">", "|" }, "");
            window.Owner = owner;
            bool? dialogResult = window.ShowDialog();
            bool flag = dialogResult == true;
            if (flag)
            {
                string text = window.RText;
                string text2 = "";
                TTreeData ttd2 = null;
                // tag 用来承载真实数据
                if (ttd.tag == null)
                {
                    // With a folder Name of "C:/w/i/b/" and the text "new", this gives
                    // "C:/w/i/b/new/".
                    text2 = ttd.Name + text + "/";
                    ttd2 = ttd;
                }
                else
                {
                    // A leaf has no path of its own that can take a folder, so its containing node
                    // fTD is used instead.
                    TTreeData fTD = ttd.fTD;
                    ttd2 = fTD;
                    text2 = fTD.Name + text + "/";
                }
                // The node is added only when RP.DirCreat reports success; a false result shows
                // the already-exists message.
                bool flag2 = GarneLix.Root.RP.DirCreat(text2);
                if (flag2)
                {
                    TTreeData value = makeTreeDataRoot(text2);
                    ttd2.add(value);
                }
                else
                {
                    MessageBox.Show(Window.GetWindow(this), RF.T("文件已存在"));
                }
            }
        }

        /// <summary>
        /// After a folder rename, rewrites the paths stored below data by plain substring
        /// replacement of every occurrence of oldPath. Folder Names and the tag file of list-backed
        /// leaves are updated.
        /// </summary>
        private void changePageSub(TTreeData data, string oldPath, string newPath)
        {
            for (int i = 0; i < data.Children.Count; i++)
            {
                TTreeData ttd = data.Children[i];
                if (ttd.tag == null)
                {
                    // Folder nodes keep full paths, so they are rewritten directly before the walk
                    // goes into their children.
                    ttd.Name = ttd.Name.Replace(oldPath, newPath);
                    changePageSub(ttd, oldPath, newPath);
                }
                else
                {
                    if (type == 0)
                    {
                        GarneLix.Data.DResBaseBlock blo = ttd.tag as GarneLix.Data.DResBaseBlock;
                        // Both paths are made relative to the type's root first. With the root
                        // "C:/w/i/b/", "C:/w/i/b/old/" becomes "old/", so the file "old/a.png"
                        // becomes "new/a.png".
                        string str_1 = oldPath.Replace(GarneLix.Root.RV.WorkPath + nextPath[type], "");
                        string str_2 = newPath.Replace(GarneLix.Root.RV.WorkPath + nextPath[type], "");
                        blo.file = blo.file.Replace(str_1, str_2);
                        continue;
                    }
                    if (type == 1)
                    {
                        GarneLix.Data.DResActor act = ttd.tag as GarneLix.Data.DResActor;
                        string str_1 = oldPath.Replace(GarneLix.Root.RV.WorkPath + nextPath[type], "");
                        string str_2 = newPath.Replace(GarneLix.Root.RV.WorkPath + nextPath[type], "");
                        act.file = act.file.Replace(str_1, str_2);
                        continue;
                    }
                    if (type == 2)
                    {
                        GarneLix.Data.DResDecorate dec = ttd.tag as GarneLix.Data.DResDecorate;
                        string str_1 = oldPath.Replace(GarneLix.Root.RV.WorkPath + nextPath[type], "");
                        string str_2 = newPath.Replace(GarneLix.Root.RV.WorkPath + nextPath[type], "");
                        dec.file = dec.file.Replace(str_1, str_2);
                        continue;
                    }
                    // Audio leaves keep their tag unchanged. Types other than 0, 1, 2, 5 and 13
                    // also pass through without an update.
                    if (type == 3)
                    {
                        continue;
                    }
                    if (type == 5)
                    {
                        GarneLix.Data.DResAnimBase ani = ttd.tag as GarneLix.Data.DResAnimBase;
                        string str_1 = oldPath.Replace(GarneLix.Root.RV.WorkPath + nextPath[type], "");
                        string str_2 = newPath.Replace(GarneLix.Root.RV.WorkPath + nextPath[type], "");
                        ani.file = ani.file.Replace(str_1, str_2);
                        continue;
                    }
                    if (type == 13)
                    {
                        GarneLix.Data.DResActorARPG actA = ttd.tag as GarneLix.Data.DResActorARPG;
                        string str_1 = oldPath.Replace(GarneLix.Root.RV.WorkPath + nextPath[type], "");
                        string str_2 = newPath.Replace(GarneLix.Root.RV.WorkPath + nextPath[type], "");
                        actA.file = actA.file.Replace(str_1, str_2);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Renames the selected folder, both on disk and in the tree; a selected leaf is ignored.
        /// </summary>
        private void changePage()
        {
            if (SelectedItem == null)
            {
                return;
            }
            TTreeData ttd = SelectedItem as TTreeData;
            if (ttd.tag == null)
            {
                Window owner = Window.GetWindow(this);
                WTextBox window = new WTextBox(RF.T("重命名文件夹"), RF.T("文件夹名称"), new string[] { "/", "\\", "?", ":", "*", "\"", "<", ">", "|" }, ttd.DisplayName);
                window.Owner = owner;
                bool? dialogResult = window.ShowDialog();
                bool flag = dialogResult == true;
                if (flag)
                {
                    string oldPath = ttd.Name;
                    // Two cuts remove the trailing slash and then the old name. "C:/w/i/b/old/"
                    // becomes "C:/w/i/b", which then takes "/" + the new name + "/".
                    string parentNewPath = oldPath.Substring(0, oldPath.LastIndexOf("/"));
                    parentNewPath = parentNewPath.Substring(0, parentNewPath.LastIndexOfAny(new char[] { '/', '\\' }));
                    parentNewPath = parentNewPath + "/" + window.RText + "/";
                    // The node and its subtree change only after RP.DirChangeName succeeds, so the
                    // tree and the data follow the disk.
                    bool flag2 = GarneLix.Root.RP.DirChangeName(oldPath, parentNewPath);
                    if (flag2)
                    {
                        ttd.Name = parentNewPath;
                        ttd.DisplayName = window.RText;
                        changePageSub(ttd, oldPath, parentNewPath);
                    }
                    else
                    {
                        MessageBox.Show(Window.GetWindow(this), RF.T("文件已存在"));
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the target folder in the same way as treeCreatDir_Click, then raises
        /// onCreatElement with a path relative to the type's root.
        /// </summary>
        private void treeCreatEle_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedItem == null)
            {
                return;
            }
            TTreeData ttd = SelectedItem as TTreeData;
            TTreeData ttd2 = null;
            string path = "";
            if (ttd.tag == null)
            {
                ttd2 = ttd;
                path = ttd.Name;
            }
            else
            {
                ttd2 = ttd.fTD;
                path = ttd.fTD.Name;
            }
            // For type 1 with WorkPath "C:/w/", "C:/w/i/a/heroes/" becomes "heroes/".
            path = path.Replace(GarneLix.Root.RV.WorkPath + nextPath[type], "");
            this.creatElementHandler?.Invoke(path, ttd2);

        }

        /// <summary>
        /// Copy, paste and cut only raise onMenus; the host has to read the selection itself.
        /// </summary>
        private void copyPage()
        {
            this.menusHandler?.Invoke(null, null);
        }

        private void pasthis()
        {
            this.menusHandler?.Invoke(null, null);
        }

        private void cuthis()
        {
            this.menusHandler?.Invoke(null, null);
        }

        /// <summary>
        /// Deleting a folder asks for confirmation first and removes its nodes, resources and the
        /// directory itself. Deleting a leaf removes it right away.
        /// </summary>
        private void delPage()
        {
            if (SelectedItem == null)
            {
                return;
            }
            TTreeData ttd = SelectedItem as TTreeData;
            if (ttd.tag == null)
            {
                if (MessageBox.Show(Window.GetWindow(this), RF.T("确定要删除文件夹及下面的所有文件吗？"), RF.T("警告"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    // The tree nodes and the entries in data are removed before RP.DirDel deletes
                    // the folder on disk.
                    delDir(ttd);
                    GarneLix.Root.RP.DirDel(ttd.Name);
                }
            }
            else
            {
                delItems(ttd);
            }
            // Raised on both paths, including when the user declines the confirmation.
            this.menusHandler?.Invoke(null, null);
        }

        /// <summary>
        /// Runs from the last child to the first, because delDir and delItems each remove the child
        /// from the Children list being iterated. Running forward would skip entries.
        /// </summary>
        private void delDir(TTreeData ttd)
        {
            for (int i = ttd.Children.Count - 1; i >= 0; i--)
            {
                if (ttd.Children[i].tag == null)
                {
                    delDir(ttd.Children[i]);
                }
                else
                {
                    delItems(ttd.Children[i]);
                }
            }
            // Finally removes the folder node from its fTD node.
            ttd.fTD.Children.Remove(ttd);
        }

        /// <summary>
        /// Removes a leaf's resource from data, or deletes its file on disk for the file types that
        /// take a string tag. It then removes the node from its fTD node. For types 10 to 13 only
        /// the node is removed.
        /// </summary>
        private void delItems(TTreeData ttd)
        {
            if (type == 0)
            {
                List<GarneLix.Data.DResBaseBlock> list = data as List<GarneLix.Data.DResBaseBlock>;
                list.Remove(ttd.tag as GarneLix.Data.DResBaseBlock);
            }
            else if (type == 1)
            {
                List<GarneLix.Data.DResActor> list2 = data as List<GarneLix.Data.DResActor>;
                list2.Remove(ttd.tag as GarneLix.Data.DResActor);
            }
            else if (type == 2)
            {
                List<GarneLix.Data.DResDecorate> list3 = data as List<GarneLix.Data.DResDecorate>;
                list3.Remove(ttd.tag as GarneLix.Data.DResDecorate);
            }
            else if (type == 3)
            {
                GarneLix.Root.RP.FileDel(ttd.tag as string);
            }
            else if (type == 4)
            {
                GarneLix.Root.RP.FileDel(ttd.tag as string);
            }
            else if (type == 5)
            {
                List<GarneLix.Data.DResAnimBase> list2 = data as List<GarneLix.Data.DResAnimBase>;
                list2.Remove(ttd.tag as GarneLix.Data.DResAnimBase);
            }
            else if (type == 6)
            {
                GarneLix.Root.RP.FileDel(ttd.tag as string);
            }
            else if (type == 7)
            {
                GarneLix.Root.RP.FileDel(ttd.tag as string);
            }
            else if (type == 8)
            {
                GarneLix.Root.RP.FileDel(ttd.tag as string);
            }
            else if (type == 9)
            {
                GarneLix.Root.RP.FileDel(ttd.tag as string);
            }
            ttd.fTD.Children.Remove(ttd);
        }

        /// <summary>
        /// Each command binding forwards to the same helper as the matching menu click.
        /// </summary>
        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            copyPage();
        }

        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e)
        {
            pasthis();
        }

        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e)
        {
            cuthis();
        }

        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e)
        {
            delPage();
        }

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
        /// Forwards every selection change to onSelectItem, including a change to no selection.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (SelectedItem == null)
            {
                this.selectItemHandler?.Invoke(null, null);
                return;
            }
            this.selectItemHandler?.Invoke(null, SelectedItem as TTreeData);
        }

        private void treeEditor_Click(object sender, RoutedEventArgs e)
        {
            changePage();
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            changePage();
        }

        /// <summary>
        /// Like treeCreatEle_Click, but it first returns when RF.NoActivity returns true, and it
        /// passes the folder's full Name.
        /// </summary>
        private void treeCreatMaker_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedItem == null)
            {
                return;
            }
            if (RF.NoActivity(Window.GetWindow(this), RF.T("请选择操作区航道")))
            {
                return;
            }
            TTreeData ttd = SelectedItem as TTreeData;
            TTreeData ttd2 = new TTreeData();
            string path = "";
            if (ttd.tag == null)
            {
                ttd2 = ttd;
                path = ttd.Name;
            }
            else
            {
                ttd2 = ttd.fTD;
                path = ttd.fTD.Name;
            }
            this.creatMakerHandler?.Invoke(path, ttd2);
        }

        /// <summary>
        /// On each opening, every menu item is enabled only while something is selected, and the
        /// treeCreatEle item is shown only for type 1.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            for (int i = 0; i < cm.Items.Count; ++i)
            {
                if (cm.Items[i] is MenuItem)
                {
                    MenuItem mi = cm.Items[i] as MenuItem;
                    mi.IsEnabled = SelectedItem != null;
                    if (mi.Name == "treeCreatEle")
                    {
                        mi.Visibility = type == 1 ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Reads SelectedItem, not the item under the pointer, so the node reported is whatever is
        /// selected when the double click arrives.
        /// </summary>
        private void TreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SelectedItem == null)
            {
                this.doubleItemHandler?.Invoke(null, null);
            }
            else
            {
                this.doubleItemHandler?.Invoke(null, SelectedItem as TTreeData);
            }
        }

        /// <summary>
        /// Finds the TreeViewItem under the right-click and focuses it. In WPF focusing a
        /// TreeViewItem selects it, so the context menu handlers act on the item that was clicked.
        /// </summary>
        private void TreeView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Climbs visual parents until an object whose exact runtime type is T, or returns null at
        /// the top. Subclasses of T do not match.
        /// </summary>
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            while (source != null && source.GetType() != typeof(T))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            return source;
        }

        /// <summary>
        /// Reaches the bound node through the checkbox's grandparent in the visual tree, which must
        /// be a ContentPresenter whose Content is the TTreeData.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox box = sender as CheckBox;
            ContentPresenter presenter = VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(box)) as ContentPresenter;
            TTreeData data = presenter.Content as TTreeData;
            if (data != null)
            {
                this.selectCheckHandler?.Invoke(data, box.IsChecked.Value);
            }
        }
    }
}
