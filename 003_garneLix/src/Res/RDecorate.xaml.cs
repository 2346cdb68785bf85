/*
 * Edits a list of DResDecorate entries shown in a tree. Selecting a tree item loads that entry's
 * fields into the editor controls, and each control's change handler writes its value back to the
 * selected entry. The isInit flag is raised while initItem fills the controls, so the handlers
 * skip the values being loaded instead of writing them back. Created and pasted entries get an id
 * from res.getMaxDecorateId(), are added to the tree node and to data, and call win.editor(). init
 * must run before any tree event, because the handlers use win, res and data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarneLix.window;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.Trigger;
using GarneLix.Contrl;

namespace GarneLix.Res
{
    /// <summary>
    /// RDecorate.xaml 的交互逻辑
    /// </summary>
    public partial class RDecorate : UserControl
    {
        /// <summary>
        /// The list handed to init; entries created or pasted in the tree are appended to it.
        /// </summary>
        public List<DResDecorate> data;

        private DRes res;

        private WRes win;

        private DResDecorate nowData;
        private TTreeData nowTree;

        private bool isInit;

        /// <summary>
        /// Scale factors indexed by zoomSelect.SelectedIndex: index 0 shows the image at 0.25 and
        /// index 3 at 2.
        /// </summary>
        private double[] zoom;

        /// <summary>
        /// Static, so the last selected tag outlives this control and init can select the same
        /// entry again in a new instance.
        /// </summary>
        public static object oldTag;

        public RDecorate()
        {
            InitializeComponent();
            tree.NeedMenu = true;
            zoom = new double[] { 0.25, 0.5, 1, 2 };

            tree.onPastItem += Tree_onPastItem;

            tree.onCreatElement += Tree_onCreatElement;
            tree.onSelectItem += Tree_onSelectItem;

            tree.onMenus += Tree_onMenus;

            anim.onChangeAnim += Anim_onChangeAnim;

            time.OnValueChanged += Time_OnValueChanged;

            isInit = false;
        }

        private void Tree_onPastItem(string path, TTreeData ttd, object obj)
        {
            // The pasted object goes through RP.Copy and then gets a fresh id, so the new entry
            // does not carry its source's id.
            DResDecorate decorate = RP.Copy<object>(obj) as DResDecorate;
            decorate.id = res.getMaxDecorateId();
            string from = RV.WorkPath + "\\" + decorate.file;
            string to = ttd.Name + "\\牌面_" + decorate.id.ToString() + ".png";
            // Any exception ends the paste silently; since data.Add comes last, a failed file copy
            // leaves neither a tree node nor a list entry.
            try
            {
                System.IO.File.Copy(from, to, true);
                decorate.file = to.Replace(RV.WorkPath + "\\", "");
                ttd.add(tree.makerFile(RP.FileExtensionName(decorate.file), decorate.name, decorate));
                win.editor();
                data.Add(decorate);
            }
            catch
            {
            }
        }

        private void Time_OnValueChanged(iFNumberBox sender)
        {
            if (nowData == null) return;
            if (isInit) return;
            // The number box value is truncated to an int before it is stored.
            nowData.time = (int)time.Value;
        }

        private void Anim_onChangeAnim(System.Drawing.Bitmap bmp)
        {
            if (nowData == null) return;

            win.editor();

            if (bmp != null)
            {
                // The edited bitmap overwrites the entry's image file, and the cached copy for
                // that path is dropped so later loads read the new file.
                string to = RV.WorkPath + "\\" + nowData.file;
                bmp.Save(to);
                RF.CacheDel(to);
                showImage.init(0, RF.BitmapToBitmapImage(bmp), nowData.anim);
            }
            else
            {
                showImage.none();
            }


            // The editor's size is locked to the first frame's width and height, or unlocked with
            // -1, -1 when the entry has no frames.
            if (nowData.anim.Count > 0)
            {
                anim.lockSize(nowData.anim[0].width, nowData.anim[0].height);
            }
            else
            {
                anim.lockSize(-1, -1);
            }
        }

        private void Tree_onMenus(string path, TTreeData ttd)
        {
            win.editor();
            if (path == "alns")
            {
                win.application();
            }
        }

        private void Tree_onSelectItem(string path, TTreeData ttd)
        {
            if (ttd == null)
            {
                closeItem();
                return;
            }
            // A node without a tag clears the editor, while a tagged node becomes current and is
            // remembered in oldTag.
            if (ttd.tag == null)
            {
                closeItem();
            }
            if (ttd.tag != null)
            {
                nowTree = ttd;

                oldTag = ttd.tag;

                g1.IsEnabled = true;

                initItem(ttd.tag as DResDecorate);
            }
        }

        private void closeItem()
        {
            nowData = null;

            g1.IsEnabled = false;

            anim.open(false);

            name.Text = "";
            showImage.none();
        }

        private void initItem(DResDecorate decorate)
        {
            nowData = decorate;

            // Set before the controls are filled and cleared at the end, so their handlers do not
            // write the loaded values back into the entry.
            isInit = true;
            name.Text = decorate.name;
            id.Content = "ID：" + decorate.id.ToString();

            r1.IsChecked = decorate.isBack;
            r2.IsChecked = !decorate.isBack;

            effType.SelectedIndex = decorate.type;

            time.Value = decorate.time;


            System.Drawing.Bitmap bmp = RF.LoadBitmap(RV.WorkPath + "\\" + decorate.file);

            // With no animation frames the loaded bitmap is discarded, so the animation editor
            // gets null and the preview is cleared.
            if (nowData.anim.Count <= 0)
            {
                bmp = null;
            }

            anim.init(decorate.anim, bmp, 0, "", true, false, false, false);
            if (nowData.anim.Count > 0)
            {
                anim.lockSize(nowData.anim[0].width, nowData.anim[0].height);
            }
            else
            {
                anim.lockSize(-1, -1);
            }

            if (bmp != null)
            {
                showImage.init(0, RF.BitmapToBitmapImage(bmp), nowData.anim);
            }
            else
            {
                showImage.none();
            }

            isInit = false;
        }

        private void Tree_onCreatElement(string path, TTreeData ttd)
        {
            DResDecorate decorate = new DResDecorate(res.getMaxDecorateId());
            // The file path is relative and built from the tree path and the id, and no file is
            // written here.
            decorate.file = path + "\\牌面_" + decorate.id.ToString() + ".png";
            decorate.name = RF.T("新牌面") + "_" + decorate.id.ToString();

            ttd.add(tree.makerFile(RP.FileExtensionName(decorate.file), decorate.name, decorate));
            win.editor();
            data.Add(decorate);
        }

        public void init(WRes win, List<DResDecorate> list, DRes res)
        {
            this.win = win;
            this.res = res;
            data = list;
            tree.init(2, list);
            tree.needDraw = true;

            // The entry selected last time is selected again and expanded; if it is no longer in
            // the tree, the tree falls back to ExpandeOne.
            if (oldTag != null)
            {
                nowTree = tree.findTree(oldTag);
                if (nowTree != null)
                {
                    nowTree.IsSelected = true;
                    tree.ExpandedItem(nowTree);
                }
                else
                {
                    tree.ExpandeOne();
                }
            }
            else
            {
                tree.ExpandeOne();
            }
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowData == null) return;
            if (isInit) return;
            nowData.name = name.Text;
            // The tree label is renamed as well, so it follows the text box.
            nowTree.DisplayName = nowData.name;
        }

        public void Close()
        {
            showImage.Close();
        }

        private void r1_Click(object sender, RoutedEventArgs e)
        {
            if (nowData == null) return;
            if (isInit) return;
            nowData.isBack = true;
        }

        private void r2_Click(object sender, RoutedEventArgs e)
        {
            if (nowData == null) return;
            if (isInit) return;
            nowData.isBack = false;
        }

        private void effType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (nowData == null) return;
            if (isInit) return;
            // The combo box index is stored directly as the entry's type, narrowed to short.
            nowData.type = (short)effType.SelectedIndex;
        }

        private void time_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void zoom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (nowData == null) return;
            if (isInit) return;
            showImage.setSize(zoom[zoomSelect.SelectedIndex]);
        }
    }
}
