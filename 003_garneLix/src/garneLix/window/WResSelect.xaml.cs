/*
 * A modal picker that lets the user choose one resource of a given kind from a tree, preview it
 * and either confirm or request deletion. The constructor stores the resource kind and the
 * optional initial id or file, then Window_Loaded fills the tree through init. Each selection
 * change redraws the name label and the pic preview according to type. The confirm button or a
 * double-click stores the node's tag in SelectItem and closes with DialogResult true. The delete
 * button instead sets isDel and closes with false, so the caller reads both fields after the
 * dialog returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneLix.Trigger;
using System.Diagnostics;
using GarneLix.Data;
using GarneLix.Root;
using ICSharpCode.AvalonEdit.Document;
namespace GarneLix.window
{
    /// <summary>
    /// WResSelect.xaml 的交互逻辑
    /// </summary>
    public partial class WResSelect : WToolsBase
    {
        /// <summary>
        /// Stays at its default unless a confirm path finds a selected node with a non-null tag.
        /// </summary>
        public object SelectItem;


        /// <summary>
        /// Chooses what the tree loads, which preview branch runs and which folder Button_Click_2
        /// opens.
        /// </summary>
        private int type;
        /// <summary>
        /// Cancel and delete both close with DialogResult false, so this flag is the only way the
        /// caller can tell them apart.
        /// </summary>
        public bool isDel;
        private short iid;
        private String ifile;
        /// <summary>
        /// The defaults initId -1 and initFile "" mean no preselection; init tests for exactly
        /// these values.
        /// </summary>
        public WResSelect(int type,bool needDel,   short initId=-1, String initFile="")
        {
            InitializeComponent();
            this.type = type;
            this.tree.NeedMenu = false;
            this.isDel = false;
            this.delCof.Visibility = needDel ? Visibility.Visible : Visibility.Hidden;
            this.iid = initId;
            this.ifile = initFile;
            if (type == 1)
            {
                this.c1.Visibility = Visibility.Hidden;
                this.t1.Visibility = Visibility.Hidden;
              
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }
        public void init()
        {
            // The initial id and file are passed on to the tree together with the type.
            this.tree.init(type, null, iid, ifile);
            this.tree.AllowDrop = false;
            // The tree is expanded only when nothing is preselected: initId -1 with "" expands it,
            // while initId 5 skips the expansion.
            if (iid <= 0 && ifile=="")
            {
                this.tree.ExpandeOne(); 
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on this modal window closes it.
            this.DialogResult = false;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
          
               // A node whose tag is null is treated like no selection, and the dialog closes with
               // false just as cancel does.
               TTreeData item = this.tree.SelectedItem as TTreeData;
                if (item != null && item.tag != null)
                {
                    SelectItem = item.tag;
                    this.DialogResult = true;
                }
                else this.DialogResult = false;
        }

        private void tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TTreeData item = this.tree.SelectedItem as TTreeData;
            if (item != null && item.tag != null)
            {
                if (type == 0)
                {
                    DResBaseBlock obj = item.tag as DResBaseBlock;
                   
                    this.name.Content  = obj.name;
                    this.name.Visibility = Visibility.Visible;
                    this.pic.init(obj.drawType, obj.getBitmapImage(), obj.anim);
                }
                else if (type == 1)
                {
                    DResActor obj = item.tag as DResActor;
           
                    this.name.Content = obj.name;
                    this.name.Visibility = Visibility.Visible;
                    // The actor image path is built from the work folder, so a file value of
                    // "hero" loads WorkPath + "res\hero.png". standA is passed as the animation
                    // argument.
                    this.pic.init(0, RF.CacheGet(RV.WorkPath + "res\\" + obj.file + ".png", true),
                        obj.standA, true);
                }
                else if (type == 2)
                {
                    DResDecorate obj = item.tag as DResDecorate;
               
                    this.name.Content = obj.name;
                    this.name.Visibility = Visibility.Visible;
                    this.pic.initBackground(obj.getBitmapImage());
                }
                else if (type == 3)
                {
                }
                else if (type == 4)
                {
                    // For types 4 and 6 to 10, the tag is a path string. The label shows the text
                    // after the last backslash, so "a\b\c.png" shows "c.png". With no backslash,
                    // LastIndexOf returns -1 and the whole string is shown.
                    String s = item.tag as String;
                    this.name.Content = s.Substring(s.LastIndexOf("\\")+1);
                    this.name.Visibility = Visibility.Visible;
                    this.pic.initBackground(RF.CacheGet(s,true));
                }
                else if (type == 6)
                {
                    String s = item.tag as String;
                    this.name.Content = s.Substring(s.LastIndexOf("\\")+1);
                    this.name.Visibility = Visibility.Visible;
                    this.pic.initBackground(RF.CacheGet(s,true));
                }
                else if (type == 7)
                {
                    String s = item.tag as String;
                    this.name.Content = s.Substring(s.LastIndexOf("\\")+1);
                    this.name.Visibility = Visibility.Visible;
                    this.pic.initBackground(RF.CacheGet(s,true));
                }
                else if (type == 8)
                {
                    String s = item.tag as String;
                    this.name.Content = s.Substring(s.LastIndexOf("\\")+1);
                    this.name.Visibility = Visibility.Visible;
                    this.pic.initBackground(RF.CacheGet(s,true));
                }
                else if (type == 9)
                {
                    String s = item.tag as String;
                    this.name.Content = s.Substring(s.LastIndexOf("\\")+1);
                    this.name.Visibility = Visibility.Visible;
                    this.pic.initBackground(RF.CacheGet(s,true));
                }
                else if (type == 10)
                {
                    String s = item.tag as String;
                    this.name.Content = s.Substring(s.LastIndexOf("\\") + 1);
                    this.name.Visibility = Visibility.Visible;
                    this.pic.initBackground(RF.CacheGet(s, true));
                }
                else if (type == 11)
                {
                    DResActorARPG obj = item.tag as DResActorARPG;
                    this.name.Content = obj.name;
                    this.name.Visibility = Visibility.Visible;
                    // For this actor kind, only the first element of standA is used for the
                    // preview.
                    this.pic.init(0, RF.CacheGet(RV.WorkPath + "res\\" + obj.file + ".png", true),
                        obj.standA[0], true);
                }

              
            }
            else
            {
                // A selection without a tag clears the label and the preview.
                this.name.Visibility = Visibility.Hidden;
                this.pic.none();
            }
        }

        private void tree_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click with nothing selected, or on a node whose tag is null, leaves the
            // dialog open.
            if (tree.SelectedItem == null) return;
            TTreeData item = this.tree.SelectedItem as TTreeData;
            if (item != null && item.tag != null)
            {
                SelectItem = item.tag;
                this.DialogResult = true;
            }
        }






        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // The array is indexed by type, so its 12 entries cover types 0 to 11. For example,
            // type 4 maps to "text\" and types 5 and 6 both map to "image\". Process.Start on the
            // folder path asks the shell to open that folder.
            String[] d ={"color\\","res\\","music\\","se\\","text\\", "image\\", "image\\", "movie\\", "eff\\",
                             "eff\\","text\\","res\\"
                         };
            System.Diagnostics.Process.Start(RV.WorkPath + d[type]);
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            // Closes like cancel, but with isDel set so the caller can act on the deletion
            // request.
            this.isDel = true;
            this.DialogResult = false;
        }

        private void WToolsBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing fires for every way the window closes, including when DialogResult is set,
            // so the preview is closed in every case.
            this.pic.Close();
        }


        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The scale is chosen by the selected index: index 2 gives 0.25, so the preview is
            // drawn at a quarter of its size.
            double[] d = { 1, 0.5, 0.25, 0.125 };
        this.pic.setSize(d[this.c1.SelectedIndex]);
        }
    }
}
