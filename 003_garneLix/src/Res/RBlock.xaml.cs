/*
 * Edits block resources. A tree lists DResBaseBlock entries, and selecting one loads its fields,
 * image and animation frames into the form. The form's change handlers write edits back into the
 * selected block (nowData) and call win.editor(). Creating or pasting a tree item builds a block
 * with an id from res.getMaxBlockId() and adds it to both the tree and the shared data list. init
 * must run before use, because the handlers rely on win, res and data being set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Controls;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.Trigger;
using GarneLix.window;

namespace GarneLix.Res
{
    /// <summary>
    /// RBlock.xaml 的交互逻辑
    /// </summary>
    public partial class RBlock : UserControl
    {
        /// <summary>
        /// The caller's block list, held by reference; created and pasted blocks are appended to
        /// it.
        /// </summary>
        public List<DResBaseBlock> data = null;

        private DRes res;

        private WRes win;

        private DResBaseBlock nowData;

        private TTreeData nowTree;

        /// <summary>
        /// True while code fills the controls, so the drawList, msg, Z and zuli handlers return
        /// instead of writing back.
        /// </summary>
        private bool isInit = false;
        /// <summary>
        /// Static, so it survives across instances; init uses it to reselect the last chosen block.
        /// </summary>
        public static object oldTag;

        public RBlock() {
            InitializeComponent();
            tree.NeedMenu = true;
            tree.onCreatElement += Tree_onCreatElement;
            tree.onPastItem += Tree_onPastItem;
            tree.onSelectItem += Tree_onSelectItem;
            tree.onMenus += Tree_onMenus;
            anim.onChangeAnim += Anim_onChangeAnim;
            isInit = false;
        }

        /// <summary>
        /// Pasting copies obj through RP.Copy, gives it a fresh id and copies its picture into the
        /// target folder as "&lt;id&gt;.png". If File.Copy throws, the empty catch swallows it and
        /// nothing is added to the tree or to data.
        /// </summary>
        private void Tree_onPastItem(string path, TTreeData ttd, object obj) {
            DResBaseBlock rBlock = RP.Copy(obj) as DResBaseBlock;
            rBlock.id = res.getMaxBlockId();
            string oldPic = RV.WorkPath + "pic//" + rBlock.file;
            string newPic = ttd.Name + "//" + rBlock.id + ".png";
            try {
                File.Copy(oldPic, newPic, true);
                // Stores the path relative to the pic folder, e.g. WorkPath+"pic//walls//7.png"
                // becomes "walls//7.png"; this holds only when ttd.Name starts with that prefix.
                rBlock.file = newPic.Replace(RV.WorkPath + "pic//", "");
                ttd.add(tree.makerFile(rBlock.msg, rBlock.name, rBlock));
                data.Add(rBlock);
                win.editor();
            }
            catch {
            }
        }

        private void Anim_onChangeAnim(Bitmap bmp) {
            if (nowData == null)
                return;
            win.editor();
            if (bmp != null) {
                isInit = true;
                // Maps the locked frame width to a draw type. Width equal to blockSize gives 0,
                // eight times blockSize gives 1, and three times gives 2. For example, blockSize
                // 32 and width 96 give type 2. Any other width leaves drawType unchanged. isInit
                // is set around this so drawList_SelectionChanged does not prompt or reset the
                // frames.
                if (anim.lockWidth == RV.NowProject.blockSize) {
                    drawList.SelectedIndex = 0;
                    nowData.drawType = 0;
                }
                else if (anim.lockWidth == RV.NowProject.blockSize * 8) {
                    drawList.SelectedIndex = 1;
                    nowData.drawType = 1;
                }
                else if (anim.lockWidth == RV.NowProject.blockSize * 3) {
                    drawList.SelectedIndex = 2;
                    nowData.drawType = 2;
                }
                isInit = false;
                string path = RV.WorkPath + "pic//" + nowData.file;
                // Overwrites the block's picture file, then calls RF.CacheDel on the same path
                // before the preview is rebuilt from the bitmap.
                bmp.Save(path);
                RF.CacheDel(path);
                showImage.init(nowData.drawType, RF.BitmapToBitmapImage(bmp), nowData.anim, false);
            }
            else {
                // A null bitmap means no image; size lock 10 is the same value used for blocks
                // without frames.
                anim.lockSize(10);
                showImage.none();
            }
        }

        private void Tree_onMenus(string path, TTreeData ttd) {
            win.editor();
            // The "delAll" menu action additionally calls win.application().
            if (path == "delAll") {
                win.application();
            }
        }

        private void Tree_onSelectItem(string path, TTreeData ttd) {
            if (ttd == null) {
                closeItem();
                return;
            }
            // Nodes without a tag are not blocks, so the form is cleared.
            if (ttd.tag == null) {
                closeItem();
            }
            if (ttd.tag != null) {
                nowTree = ttd;
                oldTag = ttd.tag;
                g1.IsEnabled = true;
                initItem(ttd.tag as DResBaseBlock);
            }
        }

        private void closeItem() {
            // Cleared first so the text-changed events raised by blanking name and msg return
            // early.
            nowData = null;
            g1.IsEnabled = false;
            anim.open(false);
            drawList.SelectedIndex = -1;
            name.Text = "";
            msg.Text = "";
            showImage.none();
        }

        private void initItem(DResBaseBlock block) {
            nowData = block;
            isInit = true;
            name.Text = block.name;
            id.Content = "ID:" + block.id;
            drawList.SelectedIndex = block.drawType;
            msg.Text = block.msg;
            die.IsChecked = block.mDie;
            zuli.Value = block.mNum;
            Bitmap mapc = RF.LoadBitmap(RV.WorkPath + "pic//" + block.file);
            // Without animation frames the loaded bitmap is dropped, so the editor and preview
            // open empty and the size lock is 10 instead of the draw type.
            if (nowData.anim.Count <= 0) {
                mapc = null;
            }
            anim.init(block.anim, mapc, block.drawType, "", true, false, false, false);
            anim.lockSize(nowData.anim.Count <= 0 ? 10 : nowData.drawType);
            if (mapc != null) {
                showImage.init(nowData.drawType, RF.BitmapToBitmapImage(mapc), nowData.anim, false);
            }
            else {
                showImage.none();
            }
            isInit = false;
        }

        private void Tree_onCreatElement(string path, TTreeData ttd) {
            // New blocks get a picture path of "<folder>//<id>.png", a translated default name
            // with the id appended, and z 300.
            DResBaseBlock item = new DResBaseBlock(res.getMaxBlockId());
            item.file = path + "//" + item.id + ".png";
            item.name = RF.T("游戏块") + "_" + item.id;
            item.msg = "";
            item.z = 300;
            ttd.add(tree.makerFile(item.msg, item.name, item));
            win.editor();
            data.Add(item);
        }

        public void init(WRes win, List<DResBaseBlock> list, DRes res) {
            this.win = win;
            this.res = res;
            data = list;
            tree.init(0, list, -1, "");
            tree.needDraw = true;
            // Reselects the previously chosen block if it is still in this tree; otherwise only
            // the first level is expanded.
            if (oldTag != null) {
                nowTree = tree.findTree(oldTag);
                if (nowTree != null) {
                    nowTree.IsSelected = true;
                    tree.ExpandedItem(nowTree);
                }
                else {
                    tree.ExpandeOne();
                }
            }
            else {
                tree.ExpandeOne();
            }
            // gr1 stays visible only when the project's gameType is 0.
            if (RV.NowProject.gameType != 0)
                gr1.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e) {
            if (nowData == null)
                return;
            nowData.name = name.Text;
            nowTree.DisplayName = nowData.name;
        }

        private void drawList_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (drawList.SelectedIndex < 0 || nowData == null || isInit)
                return;
            // Changing the draw type while frames exist asks for confirmation. Yes discards all
            // frames and clears the editor and preview; No returns before drawType is stored.
            if (nowData.anim.Count > 0) {
                if (System.Windows.MessageBox
                    .Show(System.Windows.Window.GetWindow(this), RF.T("确定要关闭动画编辑吗？请确认已经保存过动画！"), RF.T("温馨提示"),
                        System.Windows.MessageBoxButton.YesNo,
                        System.Windows.MessageBoxImage.Exclamation) == System.Windows.MessageBoxResult.Yes) {
                    nowData.anim = new List<DAnimRect>();
                    anim.init(nowData.anim, null, nowData.drawType, "", true, false, false, false);
                    showImage.none();
                }
                else {
                    return;
                }
            }
            nowData.drawType = (short) drawList.SelectedIndex;
            // The size lock is 10 when there are no frames, otherwise the new draw type.
            anim.lockSize(nowData.anim.Count <= 0 ? 10 : nowData.drawType);
            win.editor();
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e) {
            if (nowData == null || isInit)
                return;
            nowData.msg = msg.Text;
            // msg is the tree node's Name, matching the first argument passed to makerFile when
            // nodes are built.
            nowTree.Name = msg.Text;
            win.editor();
        }

        /// <summary>
        /// Only marks the resource as edited; the value is not written to nowData.
        /// </summary>
        private void Z_OnValueChanged(iFNumberBox sender) {
            if (nowData == null || isInit)
                return;
            win.editor();
        }

        public void Close() {
            showImage.Close();
        }

        private void die_Click(object sender, System.Windows.RoutedEventArgs e) {
            nowData.mDie = die.IsChecked.Value;
            win.editor();
        }

        private void zuli_OnValueChanged(iFNumberBox sender) {
            if (nowData == null || isInit)
                return;
            // The box value is narrowed to short for mNum.
            nowData.mNum = (short) zuli.Value;
            win.editor();
        }
    }
}
