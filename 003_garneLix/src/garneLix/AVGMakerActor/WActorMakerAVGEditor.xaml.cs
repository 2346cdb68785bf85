/*
 * Lays out a character sprite from one base body image plus selectable pieces grouped into nine
 * part tabs, and saves the result as a project or an exported pack. Each tab lists the project's
 * items for part number nowPart; selecting one creates a USprite on the canvas that follows the
 * base sprite by the item's x/y offset. Part 7 allows several active pieces, kept in ornaments,
 * while every other part keeps at most one sprite in patrs under its part number. nowSelect and
 * nowSp hold the tile and sprite that the property boxes edit, so the value-change handlers act
 * only after a selection has set them.
 */
using GarneLix.AVGMakerActor.data;
using static GarneLix.AVGMakerActor.data.DBody;
using GarneLix.Root;
using GarneLix.window;
using GarneLix.SelfUI.ctrl;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace GarneLix.AVGMakerActor
{
    /// <summary>
    /// WActorMakerAVGEditor.xaml 的交互逻辑
    /// </summary>
    public partial class WActorMakerAVGEditor : WToolsBase
    {
        private DBodyItem body;
        private DShowProject project;

        /// <summary>
        /// Base body sprite; every other sprite's position is derived from its X/Y.
        /// </summary>
        USprite main;
        /// <summary>
        /// One sprite per non-7 part number; ShowPatr replaces any existing entry.
        /// </summary>
        Dictionary<int, USprite> patrs;
        /// <summary>
        /// Sprites for part 7, where several pieces may be shown at once.
        /// </summary>
        List<USprite> ornaments;
        /// <summary>
        /// 为修改函数加入的临时变量
        /// </summary>
        WAMSelect nowSelect = null;
        USprite nowSp = null;

        /// <summary>
        /// Current tab's part number (1–9); -1 means no tab has been checked yet.
        /// </summary>
        int nowPart = -1;
        //用于移动
        double oldX = 0, oldY = 0;
        /// <summary>
        /// Set on mouse-down and cleared on mouse-up, so moves only drag after a press on the
        /// canvas.
        /// </summary>
        bool isDown = false;

        public WActorMakerAVGEditor(DBodyItem body, DShowProject project)
        {
            InitializeComponent();
            this.nowPart = -1;
            this.patrs = new Dictionary<int, USprite>();
            this.ornaments = new List<USprite>();
            this.body = body;
            this.project = project;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.Tools1.IsChecked = true;
            main = new USprite(this.canvas, RF.ByteToBitmapImage(body.image));
            main.X = 50;
            main.Y = 50;
            main.Z = 100;

            // With no saved key, a generated one is put in the key box, and key_TextChanged copies
            // it into project.key.
            if (project.key == null || project.key.Length <= 0)
            {
                Button_Click(null, null);
            }
            else {
                key.Text = project.key;
            }
        }

        #region 按钮点击

        private void Tools1_Checked(object sender, RoutedEventArgs e)
        {
            this.items.Children.Clear();
            gShow.Visibility = Visibility.Collapsed;
            // Finds which of Tools1..Tools9 raised the event; tab index i maps to part number i+1.
            for (int i = 0; i < 9; i++)
            {
                if (sender == this.FindName("Tools" + (i + 1).ToString()))
                {
                    nowPart = i + 1;
                    //点击了各种实体部件
                    var patrs = project.patrs[i + 1];
                    foreach (var one in patrs)
                    {
                        var sp = MakerSelect(one);

                        this.items.Children.Add(sp);
                    }
                    //最后一个
                    WAMSelect wn = new WAMSelect(RF.loadBitmapFormApp("/res/editor/add.png"));
                    wn.Width = 90;
                    wn.Height = 120;
                    wn.Margin = new Thickness(3);
                    wn.onClick += SelectAdd_onClick;
                    this.items.Children.Add(wn);
                }
            }
        }

        private WAMSelect MakerSelect(DShowItem temp)
        {
            WAMSelect sp = new WAMSelect(temp);
            sp.Width = 90;
            sp.Height = 120;
            sp.Margin = new Thickness(3);
            sp.onClick += Select_onClick;

            // For single-choice parts, a tile is pre-selected when it matches the sprite already
            // shown for that part, and the property panel is loaded for it.
            if (nowPart != 7 && patrs.ContainsKey(nowPart) && patrs[nowPart].tag == temp)
            {
                sp.IsSelect = true;
                gShow.Visibility = Visibility.Visible;
                nowSelect = sp;
                nowSp = patrs[nowPart];
                initShow(temp);
            }
            else
            {
                // Otherwise the tile is marked selected if any ornament sprite carries this item.
                for (int i = 0; i < this.ornaments.Count; i++)
                {
                    if (ornaments[i].tag == temp)
                    {
                        sp.IsSelect = true;
                    }
                }
            }
            return sp;
        }

        private void SelectAdd_onClick(DShowItem show, WAMSelect item)
        {
            System.Windows.Forms.OpenFileDialog fd = new System.Windows.Forms.OpenFileDialog();
            fd.Filter = "图片文件|*.png|PNG图片|*.png|TST动图|*.tst";
            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //打开图片
                string path = fd.FileName;
                // New items get an id from the project before being stored in the current part's
                // list.
                DShowItem temp = new DShowItem(project.makeId());
                temp.bitmap = System.IO.File.ReadAllBytes(path);
                //添加
                WAMSelect sp = MakerSelect(temp);

                this.project.patrs[this.nowPart].Add(temp);

                // Count-1 keeps the add tile at the end.
                this.items.Children.Insert(this.items.Children.Count - 1, sp);
            }
        }

        private void Select_onClick(DShowItem show, WAMSelect item)
        {

            // Clicking toggles selection; the new state decides whether to show or remove the
            // sprite.
            item.IsSelect = !item.IsSelect;
            if (item.IsSelect)
            {
                if (nowPart != 7)
                {
                    // Single-choice parts deselect every other tile, including the add tile,
                    // before the new sprite replaces the old one.
                    for (int i = 0; i < items.Children.Count; i++)
                    {
                        if (items.Children[i] != item)
                        {
                            ((WAMSelect)items.Children[i]).IsSelect = false;
                        }
                    }

                    nowSp = this.ShowPatr(show);
                }
                else
                {
                    nowSp = this.ShowOrg(show);
                }
                //设置get set
                nowSelect = item;
                initShow(show);
                gShow.Visibility = Visibility.Visible;
            }
            else
            {
                if (nowPart != 7)
                {
                    this.removePatr();
                }
                else
                {
                    // Removes every ornament sprite bound to this item, stepping i back after each
                    // RemoveAt so no entry is skipped.
                    for (int i = 0; i < this.ornaments.Count; i++)
                    {
                        if (ornaments[i].tag == show)
                        {
                            ornaments[i].dispose();
                            ornaments.RemoveAt(i);
                            i--;
                        }
                    }
                }
                gShow.Visibility = Visibility.Collapsed;
            }
        }

        public void initShow(DShowItem item)
        {
            lname.init(item.name);
            xvalue.Value = item.x;
            yvalue.Value = item.y;
            zvalue.Value = item.z;
            ccolor.IsChecked = item.canChangeColor;
        }
        #endregion



        //显示图片，且跟随
        public USprite ShowOrg(DShowItem item)
        {
            // Adds an ornament sprite without removing others, placed at the base position plus
            // the item's offset.
            var tp= new USprite(this.canvas, RF.ByteToBitmapImage(item.bitmap));

            updatePointItem(tp,item);

            tp.Z = item.z;
            tp.tag = item;
            ornaments.Add(tp);
            return tp;
        }

        public USprite ShowPatr(DShowItem item)
        {
            // Disposes the current part's previous sprite so patrs never holds two for one part.
            removePatr();

            var tp = new USprite(this.canvas, RF.ByteToBitmapImage(item.bitmap));
            updatePointItem(tp, item);
            tp.Z = item.z;
            tp.tag = item;
            patrs[nowPart] = tp;
            return tp;
        }

        public void removePatr()
        {
            if (patrs.ContainsKey(nowPart))
            {
                patrs[nowPart].dispose();
                patrs.Remove(nowPart);
            }
        }

        private void zoomA_Click(object sender, RoutedEventArgs e)
        {
            // Zoom moves in 0.25 steps and stops at 4; e.g. 3.75 becomes 4.0 and shows "400%".
            if (this.canvas.Scale < 4)
                this.canvas.Scale += 0.25;
            zoomText.Text = (canvas.Scale * 100).ToString() + "%";
        }

        private void zoomS_Click(object sender, RoutedEventArgs e)
        {
            // Zoom cannot go below 0.25; at 0.25 the scale stays and the label still refreshes.
            if (this.canvas.Scale > 0.25)
                this.canvas.Scale -= 0.25;
            zoomText.Text = (canvas.Scale * 100).ToString() + "%";
        }

        private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            oldX = e.GetPosition(this.canvas).X;
            oldY = e.GetPosition(this.canvas).Y;
            isDown = true;
        }

        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && isDown == true)
            {
                double x = e.GetPosition(this.canvas).X;
                double y = e.GetPosition(this.canvas).Y;
                // Moves the base sprite by the distance since the last event, e.g. old X 100 and
                // new X 110 adds 10.
                main.X += x - oldX;
                main.Y += y - oldY;

                // The reference point is reset after each move so the next delta is incremental.
                oldX = e.GetPosition(this.canvas).X;
                oldY = e.GetPosition(this.canvas).Y;
                updatePointAll();
            }
        }
        //跟随算法
        public void updatePointAll()
        {
            foreach (KeyValuePair<int, USprite> one in patrs)
            {
                updatePointItem(one.Value, one.Value.tag as DShowItem);
            }

            for (int i = 0; i < this.ornaments.Count; i++)
            {
                updatePointItem(ornaments[i], ornaments[i].tag as DShowItem);
            }
        }
        //单个跟随
        public void updatePointItem(USprite sp, DShowItem item)
        {
            // Position equals base plus offset, e.g. main.X 50 and item.x 20 give sprite X 70.
            sp.X = main.X + item.x;
            sp.Y = main.Y + item.y;
        }

        #region 最后按钮

        /// <summary>
        /// Saves the editable project rather than closing; a first save asks for a .doexp path, and
        /// later saves write to the remembered file.
        /// </summary>
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            //另存为
            if (project.file == "")
            {
                System.Windows.Forms.SaveFileDialog save = new System.Windows.Forms.SaveFileDialog() { AddExtension = true, Filter = "立绘项目文件(*.doexp)|*.doexp" , Title= RF.T("选择保存位置")};
                // If the dialog is dismissed, project.file stays empty and nothing is written.
                if (save.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {

                    string path = save.FileName;
                    project.file = path;
                    this.project.wirte(project.file);
                }
            }
            else
            {
                RF.ShowTalks(RF.T("已自动保存到文件中"));
                this.project.wirte(project.file);
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Exports the project together with the body into a .dopack file chosen by the user.
            DShowPack pack = new DShowPack(this.project, body);
            System.Windows.Forms.SaveFileDialog save = new System.Windows.Forms.SaveFileDialog() { AddExtension = true, Filter = "立绘数据文件(*.dopack)|*.dopack", Title = RF.T("选择保存位置") };
            if (save.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = save.FileName;
                pack.write(path);
            }
        }
        #endregion

        private void canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            isDown = false;
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Deletes the selected piece: its sprite is disposed, then the item leaves the current
            // part's list and its tile leaves the panel.
            if (nowSp != null)
            {
                nowSp.dispose();
            }
            project.patrs[nowPart].Remove(nowSelect.item);
            items.Children.Remove(nowSelect);
        }

        #region 修改函数
        private void lname_onSelect(object obj)
        {
            // Mirrors the edited name onto the selected tile's label.
            nowSelect.setText(obj.ToString());
        }

        private void xvalue_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (nowSp != null)
            {
                DShowItem item = nowSp.tag as DShowItem;
                // Stores the offset as an integer, then repositions only this sprite relative to
                // the base.
                item.x = (int)xvalue.Value;
                updatePointItem(nowSp, item);
            }
        }

        private void yvalue_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (nowSp != null)
            {
                DShowItem item = nowSp.tag as DShowItem;
                item.y = (int)yvalue.Value;
                updatePointItem(nowSp, item);
            }
        }

        private void zvalue_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (nowSp != null)
            {
                DShowItem item = nowSp.tag as DShowItem;
                // Depth needs no repositioning; only the sprite's Z is updated.
                item.z = (int)zvalue.Value;
                nowSp.Z = item.z;
            }
        }

        private void ccolor_Click(object sender, RoutedEventArgs e)
        {
            if (nowSp != null)
            {
                DShowItem item = nowSp.tag as DShowItem;
                // Only the item's flag changes; nothing on the canvas depends on it here.
                item.canChangeColor = this.ccolor.IsChecked == true;
            }
        }

        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string code = getCode(6);

            key.Text = code.Substring(0,2) + GarneLix.Root.RF.GetTime().ToString() + code.Substring(2,3);
        }

        public string getCode(int num)
        {
            Random random = new Random();
            string str = "1234567890qwertyuiopasdfghjklzxcvbnmPOIUYTREWQASDFGHJKLMNBVCXZ";
            string other = "";
            for(int i = 0; i < num; i++)
            {
                int nNum = random.Next(0, str.Length - 2);
                other += str.Substring(nNum, 1);
            }
            return other;
        }

        private void key_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps project.key in step with the box, including keys generated by Button_Click.
            project.key = key.Text;
        }
    }
}
