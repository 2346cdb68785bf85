/*
 * Edits a list of scene records. init fills a ListBox with one item per scene, and selecting an
 * item loads that scene into the edit controls through initPlane. The text handlers then write
 * edits back into the selected scene. Add, paste and delete change both the data list and the
 * ListBox, and each of these changes calls win.editor(). The static oldSelect remembers the last
 * selected index so that a later init restores the selection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using GarneLix.Data;
using Newtonsoft.Json;
using GarneLix.window;
using GarneLix.Root;
using GarneLix.Contrl;

namespace GarneLix.Res
{
    /// <summary>
    /// RScene.xaml 的交互逻辑
    /// </summary>
    public partial class RScene : UserControl
    {
        /// <summary>
        /// The list passed to init is held by reference, so adds and deletes here change the
        /// caller's list in place.
        /// </summary>
        public List<DResScene> data;
        private DRes res;
        private WRes win;
        /// <summary>
        /// Scene currently shown in the edit controls. It stays null until the first selection, and
        /// the setter handlers return early while it is null.
        /// </summary>
        private DResScene nowMap;

        /// <summary>
        /// Static, so one value is shared by every RScene instance and outlives any single
        /// instance.
        /// </summary>
        public static int oldSelect = 0;

        public RScene()
        {
            InitializeComponent();
        }



        /// <summary>
        /// win and res must be stored before the list is filled, because selecting an item fires
        /// SelectionChanged, which loads the scene into the edit controls.
        /// </summary>
        public void init(WRes win, List<DResScene> list, DRes res)
        {
            this.win = win;
            this.res = res;
            data = list;
            initList();
            mapList.SelectedIndex = oldSelect;
            mapList.ScrollIntoView(mapList.SelectedItem);
        }

        public void Close()
        {

        }

        /// <summary>
        /// Each item shows the id as three uppercase hex digits, then the name; for example, id 26
        /// named Cave shows as "01A Cave". Tag keeps the record itself, which SelectionChanged
        /// reads back.
        /// </summary>
        public void initList()
        {
            mapList.Items.Clear();
            for(int a = 0; a < data.Count; a++)
            {
                ListBoxItem item = new ListBoxItem();
                item.Content = data[a].id.ToString("X3") + " " + data[a].name;
                item.Tag = data[a];
                item.ToolTip = data[a].msg;
                mapList.Items.Add(item);
            }
        }
        /// <summary>
        /// The new scene takes its id from res.getMaxMapId() and is appended to both lists without
        /// a rebuild, so ListBox positions keep matching data positions.
        /// </summary>
        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            DResScene data = new DResScene(res.getMaxMapId());
            this.data.Add(data);
            ListBoxItem item = new ListBoxItem();
            item.Content = data.id.ToString("X3") + " " + data.name;
            item.Tag = data;
            item.ToolTip = data.msg;
            mapList.Items.Add(item);
            win.editor();
        }



        private void mapList_onCopy(int index)
        {
            // index is a position in data; a negative index means nothing is selected.
            if (index < 0) return;
            RF.SaveToClipboard(data[index]);
        }

        private void mapList_onDel(int index)
        {
            if (index < 0) return;
            data.RemoveAt(index);
            // The ListBox is rebuilt after removal, and the selection moves to the previous item:
            // deleting index 3 selects 2, while deleting index 0 selects the new first item.
            initList();
            int id = index - 1;
            if(index == 0)
            {
                id = index;
            }
            mapList.SelectedIndex = id;
            win.editor();
        }

        private void mapList_onPast(int index)
        {
            if (index < 0) return;
            // Returns null when the clipboard holds no usable scene, and then nothing is added.
            DResScene data = RF.LoadForClipboard<DResScene>("DResMap");
            if (data == null) return;
            // The pasted scene is given a fresh id rather than keeping the id of the copied scene.
            data.id = res.getMaxMapId();
            this.data.Add(data);
            ListBoxItem item = new ListBoxItem();
            item.Content = data.id.ToString("X3") + " " + data.name;
            item.Tag = data;
            item.ToolTip = data.msg;
            mapList.Items.Add(item);
            win.editor();
        }

        private void mapList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the ListBox in initList also raises this event with no selected item, and
            // this early return handles that case.
            if (mapList.SelectedItem == null) return;
            oldSelect = mapList.SelectedIndex;
            ListBoxItem item = mapList.SelectedItem as ListBoxItem;
            initPlane(item.Tag as DResScene);
            // The edit group is enabled only once a scene has been selected.
            g1.IsEnabled = true;
        }
        /// <summary>
        /// 初始化界面
        /// </summary>
        /// <param name="data"></param>
        private void initPlane(DResScene data)
        {
            // nowMap is set before the controls are filled, so the TextChanged handlers raised by
            // the next two lines write into this scene.
            nowMap = data;

            name.Text = nowMap.name;
            msg.Text = nowMap.msg;

            back1.init(nowMap.background1);
            back2.init(nowMap.background2);
            listBlock.init(nowMap.blocks);
            listDec.init(nowMap.decorates);
        }
        /// <summary>
        /// 初始化图片
        /// </summary>
        /// <param name="pic"></param>
        /// <param name="id"></param>
        private void setPicbox(iFPicBox pic,short id)
        {
            // An id of 0 or below, or an id that res cannot resolve to a block, leaves the picture
            // box empty.
            if (id > 0)
            {
                DResBaseBlock block = res.FindResBlock(id);
                if (block == null) { pic.none(); return; }
                pic.init(block.drawType, block.getBitmapImage(), block.anim);
            }else
            pic.none();
        }
        #region set
        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowMap == null) return;
            nowMap.name = name.Text;
            ListBoxItem item = mapList.SelectedItem as ListBoxItem;
            // The ListBox label is updated in place with the same hex id and name format that
            // initList uses.
            if (item != null) item.Content = nowMap.id.ToString("X3") + " " + nowMap.name;
            win.editor();
        }

        private void showType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (nowMap == null) return;
            win.editor();
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowMap == null) return;
            nowMap.msg = msg.Text;
            win.editor();
        }
        private void picBackground_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button press opens the file dialog.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                System.Windows.Forms.OpenFileDialog op = new System.Windows.Forms.OpenFileDialog();
                op.Filter = RF.T("图片") + "| *.jpg; *.png; *.gif; *.bmp; *.jpeg";
                if (op.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    String file = op.FileName;//选择文件
                    setBackground(file);
                }
            }
        }
        private void setBackground(string file)
        {
            if (nowMap == null) return;
            // The target file sits in the Background folder under the work path. It is named by
            // the scene id in decimal, not hex, plus the source file's extension.
            string newfile = RV.WorkPath + "\\Background\\" + nowMap.id.ToString()+ "." + RP.FileExtensionName(file);
            if (RP.FileCopy(file, newfile))
            {
            }
            else
            {
                // On a failed copy, the message box is owned by the window that contains this
                // control.
                MessageBox.Show(System.Windows.Window.GetWindow(this), RF.T("无法将图片复制到指定目录."));
            }
        }
        private void picBackground_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))  //判断拖拽的数据是否是文件
            {
                Array array = (Array)e.Data.GetData(DataFormats.FileDrop);  //获取到拖拽文件的路径数组,
                // Only the first file of a multi-file drop is used.
                string file = array.GetValue(0).ToString(); //只取第一个文件
                setBackground(file);
            }
        }

        private DResBaseBlock setPic(iFPicBox picbox, MouseButtonEventArgs e)
        {
            return null;
        }
        private void back1_onSelect(object obj)
        {
        }

        private void back2_onSelect(object obj)
        {
        }
        #endregion

        private void Msg_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            // Writes the message text into the current scene and marks the editor as changed.
            if (nowMap == null) return;
            nowMap.msg = msg.Text;
            win.editor();
        }
    }
}
