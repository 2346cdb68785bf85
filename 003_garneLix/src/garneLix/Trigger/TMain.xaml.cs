/*
 * A WPF dialog for editing one trigger, which is either attached to a map block (DBlock or
 * DBlockARPG) or stands alone at a map cell. Each constructor puts the trigger to edit into data
 * and sets evetType. On load, init fills the start-mode combo for that kind, ensures there is at
 * least one page and builds the page list; selecting a page drives initPage and setTImage for
 * nowPage. Control handlers write straight into nowPage or data and call edit to enable the apply
 * button. application stores data back into the block or the map's trigger list, and OK applies
 * before closing while Cancel closes without applying.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO;

using GarneLix.Root;
using GarneLix.Data;

namespace GarneLix
{
    namespace Trigger
    {
        /// <summary>
        /// TMain.xaml 的交互逻辑
        /// </summary>
        public partial class TMain : Window
        {
            /// <summary>
            /// Map the trigger belongs to; setTImage casts it to DMap or DMapARPG depending on
            /// which parent block is set.
            /// </summary>
            private DMapBase map;
            /// <summary>
            /// The trigger being edited; every handler modifies this object, and application hands
            /// it to the block or the map.
            /// </summary>
            public DTrigger data;
            /// <summary>
            /// Each block constructor sets only one of block and blockA, and the coordinate
            /// constructor sets neither; application checks them in that order to decide where data
            /// goes.
            /// </summary>
            private DBlock block;
            private DBlockARPG blockA;
            /// <summary>
            /// Position of data in map.trigger, or -1 while a standalone trigger is not yet stored
            /// there.
            /// </summary>
            private int mapIndex;//地图事件列表索引
            /// <summary>
            /// 0 for a standalone map trigger, 1 for a non-item block, 2 for an item block; selects
            /// which start modes are offered and whether gravity and penetration can be edited.
            /// </summary>
            private int evetType;
            /// <summary>
            /// Default start mode for new and pasted pages, set by initStartMode; it stays 0 until
            /// that runs.
            /// </summary>
            private int evetDType;
            public bool newEvent;//是否是新的事件
            /// <summary>
            /// Static, so the last size a user gave the window is reused by the next TMain opened
            /// in the same process.
            /// </summary>
            private static int winHeight = 680;
            private static int winWidth = 800;

            /// <summary>
            /// False until Window_Loaded finishes, so Window_SizeChanged ignores layout resizes and
            /// Window_Loaded's own size assignment.
            /// </summary>
            private bool isInit = false;

            /// <summary>
            /// Start mode names indexed by mode number; a page's type and each combo item's Tag are
            /// indices into this array and into help.
            /// </summary>
            private string[] startModeS = new string[]{
                RF.T("事件触碰"),
                RF.T("自动执行"),
                RF.T("按键触发"),
                RF.T("事件接触"),
                RF.T("倾听时触发"),
                RF.T("看见时触发"),
                RF.T("角落执行")};

            /// <summary>
            /// Tooltips parallel to startModeS with the same indexing, so both arrays must keep
            /// their seven entries in matching order.
            /// </summary>
            private string[] help = new string[]{
                RF.T("当主角走到在他上面的时候触发"),
                RF.T("当切换到这个画面的时候就造成了触发"),
                RF.T("点击任意按键触发"),
                RF.T("是指在主角正对面，按下确认键"),
                RF.T("是总是通过但你又看不见的NPC，主角倾听时将对方启动起来"),
                RF.T("是总是通过但又看不见的NPC，当主角靠近时将对方启动起来"),
                RF.T("是指在画面的四个角落随机存放的神秘NPC..角落执行和并行执行实际是一样的，只是它会受随机数制约没有那么活泼罢了"),
            };

            /// <summary>
            /// Page selected in listPage; null until the first real page is selected, which is why
            /// most handlers check it.
            /// </summary>
            private DTrigger.DTriggerPage nowPage;

            /// <summary>
            /// Replaced by setTImage with the action file names of the ARPG actor it finds.
            /// </summary>
            private string[] filesARPG = new string[16];

            /// <summary>
            /// Edits the trigger of a standard block. If the block has none, a new trigger with id
            /// -1 is named after the block and linked back through father; otherwise data comes
            /// from RP.Copy of the existing trigger, and the block's trigger is only replaced when
            /// application runs. Item blocks get evetType 2, others 1.
            /// </summary>
            public TMain(DMapBase map, DBlock block)
            {
                InitializeComponent();
                tLogic.onSelect += TLogic_onSelect;
                this.map = map;
                this.block = block;
                mapIndex = -1;

                //同步数据
                if (block.trigger == null)
                {
                    data = new DTrigger(-1);
                    data.name = block.GetSet().name + RF.T(".事件");

                    newEvent = true;
                    data.father = block;
                }
                else
                {
                    data = RP.Copy(block.trigger);
                }

                DSetInteractionBlock set = block.GetSet();
                //判断input
                if (block.GetSet().isItem)
                {
                    evetType = 2;
                }
                else
                {
                    evetType = 1;
                }
            }

            /// <summary>
            /// Same as the DBlock constructor but for ARPG blocks; a new trigger links back through
            /// fatherA instead of father.
            /// </summary>
            public TMain(DMapBase map, DBlockARPG block)
            {
                InitializeComponent();
                tLogic.onSelect += TLogic_onSelect;
                this.map = map;
                this.blockA = block;
                mapIndex = -1;

                //同步数据
                if (block.trigger == null)
                {
                    data = new DTrigger(-1);
                    data.name = block.GetSet().name + RF.T(".事件");

                    newEvent = true;
                    data.fatherA = block;
                }
                else
                {
                    data = RP.Copy(block.trigger);
                }

                DSetInteractionBlock set = block.GetSet();
                //判断input
                if (block.GetSet().isItem)
                {
                    evetType = 2;
                }
                else
                {
                    evetType = 1;
                }
            }

            /// <summary>
            /// Edits the standalone trigger at cell (x, y). The first trigger in map.trigger with
            /// matching coordinates is loaded and its index kept in mapIndex; if none matches, a
            /// new trigger with an id from makeMaxTriggerId is placed at the cell and newEvent is
            /// set.
            /// </summary>
            public TMain(DMapBase map, int x, int y)
            {
                InitializeComponent();
                tLogic.onSelect += TLogic_onSelect;
                this.map = map;
                data = null;
                mapIndex = -1;

                for (int a = 0; a < map.trigger.Count; a++)
                {
                    if (map.trigger[a].x == x && map.trigger[a].y == y)
                    {
                        data = RP.Copy(map.trigger[a]);
                        mapIndex = a;
                        break;
                    }
                }

                if (data == null)
                {
                    data = new DTrigger(map.makeMaxTriggerId());
                    data.x = x;
                    data.y = y;
                    newEvent = true;
                }

                // Standalone triggers offer start modes 0 to 2 and keep gravity and penetration
                // editable.
                evetType = 0;
            }

            private void Window_Loaded(object sender, RoutedEventArgs e)
            {
                // Restores the shared window size, then runs init; in an ARPG project (gameType 1)
                // l1 and the gravity control are hidden.
                top.title.Text = RF.T("事件设置");
                this.Height = TMain.winHeight;
                this.Width = TMain.winWidth;

                init();
                if (RV.NowProject.gameType == 1)
                {
                    l1.Visibility = Visibility.Hidden;
                    tGravity.Visibility = Visibility.Hidden;
                }

                isInit = true;
            }

            //初始化数据
            private void init()
            {
                // The form stays disabled until the page list selects a real page.
                pageMain.IsEnabled = false;

                tName.Text = data.name;

                // Triggers linked through father show the parent block's name; others show their
                // id.
                if (data.father == null)
                {
                    textID.Text = RF.T("独立事件") + ".." + data.id.ToString();
                }
                else
                {
                    textID.Text = data.father.GetSet().name + RF.T("的事件");
                }

                // Must run before the empty-page check below, because it sets evetDType, which
                // becomes the new page's start mode.
                initStartMode();

                // Guarantees at least one page; listPage_onDel keeps that true afterwards, so
                // initList always has a real page to select.
                if (data.pages.Count == 0)
                {
                    DTrigger.DTriggerPage a = new DTrigger.DTriggerPage();
                    a.type = evetDType;
                    data.pages.Add(a);
                }

                // Any change in the command list marks the dialog as edited.
                eventList.onChange += EventList_onChange;
                initList();
            }

            private void EventList_onChange()
            {
                edit();
            }

            private void tName_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (data != null)
                {
                    edit();
                    data.name = tName.Text;
                }
            }

            private void initStartMode()
            {
                // Offers the start modes allowed for evetType and sets the default. Example: a
                // non-item block in a gameType 0 project gets modes 1, 3, 4 and 5 with default 3;
                // in gameType 1 mode 3 is left out and the default becomes 1. Item blocks only get
                // mode 6. For evetType 1 with any other gameType the combo stays empty and
                // evetDType keeps 0.
                if (evetType == 0)
                {
                    AddCombox(0);
                    AddCombox(1);
                    AddCombox(2);
                    evetDType = 2;
                }
                else if (evetType == 1)
                {
                    if (RV.NowProject.gameType == 0)
                    {
                        AddCombox(1);
                        AddCombox(3);
                        AddCombox(4);
                        AddCombox(5);
                        evetDType = 3;
                    }
                    else if (RV.NowProject.gameType == 1)
                    {
                        AddCombox(1);
                        AddCombox(4);
                        AddCombox(5);
                        evetDType = 1;
                    }

                }
                else if (evetType == 2)
                {
                    AddCombox(6);
                    evetDType = 6;
                }
            }

            private void AddCombox(int index)
            {
                ComboBoxItem comboBoxItem = new ComboBoxItem();
                comboBoxItem.Content = startModeS[index];
                // Tag carries the mode number, so a selection maps back to page.type whatever its
                // position in the combo.
                comboBoxItem.Tag = index;
                comboBoxItem.ToolTip = help[index];
                startMode.Items.Add(comboBoxItem);
            }

            private void initPage()
            {
                // Loads nowPage into every control of the page form.
                pageMain.IsEnabled = true;

                tLoop.IsChecked = nowPage.loop;
                tParallel.IsChecked = nowPage.isParallel;

                tLogic.init(nowPage.logic);

                eventList.init(map, nowPage.events);

                // Only standalone triggers can edit gravity and penetration; evetType never
                // changes for a window, so these controls are not re-enabled.
                if (evetType != 0)
                {
                    tGravity.IsEnabled = false;
                    tPenetration.IsEnabled = false;
                }

                tGravity.SelectedIndex = nowPage.gravity;
                tPenetration.SelectedIndex = nowPage.penetration;


                //设置图像
                tImage.NoAnim = true;


                //启动方式选择
                int index = -1;
                // Finds the combo position whose Tag equals the page's type. If the type is not
                // offered, index stays -1, the combo shows nothing and startMode_SelectionChanged
                // ignores it.
                for (int a = 0; a < startMode.Items.Count; a++)
                {
                    ComboBoxItem item = startMode.Items[a] as ComboBoxItem;
                    if ((int)item.Tag == nowPage.type)
                    {
                        index = a;
                    }
                }
                startMode.SelectedIndex = index;

                setTImage();
            }

            private void setTImage()
            {

                // Picks the preview source in order: standard parent block, ARPG parent block,
                // then the page's own actor image. If the block has no resource, tImage keeps its
                // previous content while imageHelp is still hidden. When the page image id is
                // below -1, nothing changes.
                if (data.father != null)
                {
                    DResBaseBlock a = data.father.GetResBlock(map as DMap);
                    if (a != null)
                    {
                        tImage.init(a.drawType, a.getBitmapImage(), a.anim, false);
                    }
                    imageHelp.Visibility = Visibility.Hidden;
                }
                else if (data.fatherA != null)
                {
                    DResBaseBlock a = data.fatherA.GetResBlock(map as DMapARPG);
                    if (a != null)
                    {
                        tImage.init(a.drawType, a.getBitmapImage(), a.anim, false);
                    }
                    imageHelp.Visibility = Visibility.Hidden;
                }
                else if (nowPage.image.id >= -1)
                {
                    if (RV.NowProject.gameType == 0)
                    {
                        // gameType 0 actors keep one animation list per action.
                        DResActor actor = RV.NowRes.FindResActor(nowPage.image.id);

                        if (actor != null)
                        {

                            List<DAnimRect>[] aList = actor.getListAry();

                            // The action index is checked against the list array before indexing;
                            // then at least one frame and an existing png under @actors are
                            // required, and any failure shows imageHelp and clears tImage.
                            if (nowPage.image.actionIndex < aList.Length)
                            {
                                if (aList[nowPage.image.actionIndex].Count > 0)
                                {

                                    string url = RV.WorkPath + "@actors\\" + actor.file + actor.getActorFiles()[nowPage.image.actionIndex] + ".png";
                                    if (File.Exists(url))
                                    {
                                        tImage.init(0, RF.CacheGet(RV.WorkPath + "@actors\\" + actor.file + actor.getActorFiles()[nowPage.image.actionIndex] + ".png", false), aList[nowPage.image.actionIndex], false);
                                        // Direction 0 is drawn mirrored.
                                        tImage.Mirror = nowPage.image.dir == 0;
                                        tImage.opacity = nowPage.image.opacity;
                                        imageHelp.Visibility = Visibility.Hidden;
                                    }
                                    else
                                    {
                                        imageHelp.Visibility = Visibility.Visible;
                                        tImage.none();
                                    }
                                }
                                else
                                {
                                    imageHelp.Visibility = Visibility.Visible;
                                    tImage.none();
                                }
                            }
                            else
                            {
                                imageHelp.Visibility = Visibility.Visible;
                                tImage.none();
                            }

                        }
                        else
                        {
                            imageHelp.Visibility = Visibility.Visible;
                            tImage.none();
                        }
                    }
                    else if (RV.NowProject.gameType == 1)
                    {
                        DResActorARPG actor = RV.NowRes.FindResActorARPG(nowPage.image.id);

                        if (actor != null)
                        {
                            filesARPG = actor.getActorFiles();

                            // ARPG actors keep a list per action and per direction, so both
                            // indices are range-checked first; e.g. actionIndex 2 with dir 3 needs
                            // at least three actions and four directions in action 2.
                            if (nowPage.image.actionIndex >= actor.getListAry().Length || nowPage.image.dir > actor.getListAry()[nowPage.image.actionIndex].Length - 1)
                            {
                                imageHelp.Visibility = Visibility.Visible;
                                tImage.none();
                                return;
                            }

                            if (actor.getListAry()[nowPage.image.actionIndex][nowPage.image.dir].Count > 0)
                            {
                                string url = RV.WorkPath + "@actors\\" + actor.file + filesARPG[nowPage.image.actionIndex] + ".png";
                                if (File.Exists(url))
                                {
                                    tImage.init(0, RF.CacheGet(RV.WorkPath + "@actors\\" + actor.file + filesARPG[nowPage.image.actionIndex] + ".png", false), actor.getListAry()[nowPage.image.actionIndex][nowPage.image.dir], false);
                                    tImage.opacity = nowPage.image.opacity;
                                    imageHelp.Visibility = Visibility.Hidden;
                                }
                                else
                                {
                                    imageHelp.Visibility = Visibility.Visible;
                                    tImage.none();
                                }
                            }
                            else
                            {
                                imageHelp.Visibility = Visibility.Visible;
                                tImage.none();
                            }
                        }
                        else
                        {
                            imageHelp.Visibility = Visibility.Visible;
                            tImage.none();
                        }

                    }
                }
            }


            private void tLoop_Click(object sender, RoutedEventArgs e)
            {
                // Clicks before a page is selected are ignored; edit runs first to enable apply.
                if (nowPage != null)
                {
                    edit();
                    nowPage.loop = tLoop.IsChecked.Value;
                }
            }

            private void tParallel_Click(object sender, RoutedEventArgs e)
            {
                if (nowPage != null)
                {
                    edit();
                    nowPage.isParallel = tParallel.IsChecked.Value;
                }
            }

            private void TLogic_onSelect(object obj)
            {
                // No null check here: this relies on the logic control reporting a selection only
                // after initPage has set nowPage.
                nowPage.logic = obj as DIf;
            }

            private void tGravity_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                // This and tPenetration's handler also fire when initPage sets SelectedIndex,
                // writing the same value back; neither calls edit, so they never enable apply.
                if (nowPage == null)
                    return;
                nowPage.gravity = tGravity.SelectedIndex;
            }

            private void tPenetration_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                if (nowPage == null)
                    return;
                nowPage.penetration = tPenetration.SelectedIndex;
            }

            private void startMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                // Rebuilds the selected list entry's label in the same format initList uses, e.g.
                // mode 3 on the second page gives the mode-3 name followed by 页2.
                if (nowPage == null || startMode.SelectedIndex < 0)
                    return;
                ComboBoxItem at = startMode.SelectedItem as ComboBoxItem;
                nowPage.type = (int)at.Tag;

                ListBoxItem item = listPage.SelectedItem as ListBoxItem;
                item.Content = startModeS[nowPage.type] + "页" + (data.pages.IndexOf(nowPage) + 1).ToString();
            }

            private void tImage_MouseDown(object sender, MouseButtonEventArgs e)
            {
                //剧情的不能修改图形
                if (data.father != null) return;

                // A double left click opens TSelectPic on the current image; OK stores its
                // selection, and cancelling with isDel set resets the page to a fresh
                // DTriggerImage.
                if (e.ClickCount == 2 && e.LeftButton == MouseButtonState.Pressed)
                {

                    TSelectPic frm = new TSelectPic(nowPage.image);
                    frm.Owner = this;
                    if (frm.ShowDialog() == true)
                    {
                        nowPage.image = frm.SelectItem;
                        setTImage();
                    }
                    else
                    {
                        if (frm.isDel)
                        {
                            nowPage.image = new DTrigger.DTriggerImage();
                            setTImage();
                        }
                    }


                }
            }

            private void initList()
            {
                // Rebuilds listPage with one entry per page (Tag is the page) followed by an add
                // entry whose Tag is null.
                listPage.Items.Clear();
                for (int a = 0; a < data.pages.Count; a++)
                {
                    ListBoxItem item = new ListBoxItem();
                    item.Content = startModeS[data.pages[a].type] + "页" + (a + 1).ToString();
                    item.Tag = data.pages[a];
                    listPage.Items.Add(item);
                }

                ListBoxItem b = new ListBoxItem();
                b.Content = "+ " + RF.T("双击添加");
                b.Tag = null;
                b.PreviewMouseDoubleClick += Add_PreviewMouseDoubleClick;
                listPage.Items.Add(b);

                // Count - 2 is the last real page: with 3 pages there are 4 items and index 2 is
                // selected.
                listPage.SelectedIndex = listPage.Items.Count - 2;
            }

            private void Add_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
            {
                // Appends a page with the default start mode; initList then selects it because it
                // is last.
                DTrigger.DTriggerPage a = new DTrigger.DTriggerPage();
                a.type = evetDType;
                data.pages.Add(a);
                initList();
            }

            private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                if (listPage.SelectedIndex < 0)
                    return;
                ListBoxItem item = listPage.SelectedItem as ListBoxItem;

                // The add entry has no page, so selecting it only disables the form while nowPage
                // keeps the previous page.
                if (item.Tag != null)
                {
                    pageMain.IsEnabled = true;
                    nowPage = item.Tag as DTrigger.DTriggerPage;
                    initPage();
                }
                else
                {
                    pageMain.IsEnabled = false;
                }
            }

            private void listPage_onCopy(int index)
            {
                // Copies the selected page to the clipboard; the add entry is skipped.
                if (listPage.SelectedItem == null)
                    return;
                ListBoxItem item = listPage.SelectedItem as ListBoxItem;
                if (item.Tag != null)
                {

                    DTrigger.DTriggerPage a = item.Tag as DTrigger.DTriggerPage;
                    RF.SaveToClipboard(a);
                }
            }

            private void listPage_onDel(int index)
            {
                // Refuses to delete the only page left. After a removal, initList selects the new
                // last page.
                if (data.pages.Count <= 1)
                {
                    MessageBox.Show(this, RF.T("至少保留一页"));
                    return;
                }

                if (listPage.SelectedItem == null)
                    return;
                ListBoxItem item = listPage.SelectedItem as ListBoxItem;
                if (item.Tag != null)
                {
                    DTrigger.DTriggerPage a = item.Tag as DTrigger.DTriggerPage;
                    data.pages.Remove(a);
                }
                initList();
            }

            private void listPage_onPast(int index)
            {
                // Pasted pages go to the end. A page whose start mode is not offered for this
                // trigger kind is reset to evetDType, so its label and combo stay consistent.
                DTrigger.DTriggerPage a = RF.LoadForClipboard<DTrigger.DTriggerPage>("粘贴事件页");
                if (a != null)
                {
                    bool isFind = false;
                    for (int b = 0; b < startMode.Items.Count; b++)
                    {
                        ComboBoxItem at = startMode.Items[b] as ComboBoxItem;
                        if (a.type == (int)at.Tag)
                        {
                            isFind = true;
                        }
                    }

                    if (!isFind)
                    {
                        a.type = evetDType;
                    }
                    data.pages.Add(a);
                    initList();
                }
            }

            private void Button_Click(object sender, RoutedEventArgs e)
            {
                // Cancel closes with false and leaves the block or map untouched.
                this.DialogResult = false;
            }

            private void Button_Click_1(object sender, RoutedEventArgs e)
            {
                // OK stores data first, then closes with true.
                application();
                this.DialogResult = true;
            }

            private void aln_Click(object sender, RoutedEventArgs e)
            {
                // Apply without closing the window.
                application();
            }

            public void application()
            {
                // Block triggers are replaced outright on the parent block.
                if (block != null)
                {
                    block.trigger = data;
                }
                else if (blockA != null)
                {
                    blockA.trigger = data;
                }
                else
                {
                    // Standalone trigger: the first apply appends it and records its index, and
                    // later applies overwrite that slot so the trigger is not added twice.
                    if (mapIndex == -1)
                    {
                        this.map.trigger.Add(data);
                        mapIndex = this.map.trigger.Count - 1;
                    }
                    else
                    {
                        this.map.trigger[mapIndex] = data;
                    }
                }

                // Stays disabled until the next edit call.
                aln.IsEnabled = false;
            }

            public void edit()
            {
                // Called by every handler that changes data through a user action, so apply is
                // enabled only when there is something to store.
                aln.IsEnabled = true;
            }

            private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
            {
                // Saves user resizes into the shared static size.
                if (!isInit)
                    return;
                winHeight = (int)this.Height;
                winWidth = (int)this.Width;
            }

            private void iFWindowTop_helpEvent()
            {
                // Opens the online help page for event properties.
                RF.openUrl("https://www.obrolia.example/garnelix-help/event/properties/");
            }
        }
    }
}
