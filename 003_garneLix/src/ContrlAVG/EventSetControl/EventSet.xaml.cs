/*
 * Shows a row of tabs for a list of events and, below it, an editor for whichever tab is checked.
 * setData builds one tab per event whose code has a title; checking a tab runs Radio_Checked,
 * which puts the matching editor into main. setDel instead builds a single tab for a picture or
 * animation deletion, handled by Radio_Checked1. The data field holds the list being shown, so
 * repeat calls with the same events can skip the rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Data = GarneLix.Data;
using Root = GarneLix.Root;
using Contrl = GarneLix.Contrl;

namespace GarneLix.ContrlAVG
{
    /// <summary>
    /// EventSet.xaml 的交互逻辑
    /// </summary>
    public partial class EventSet : UserControl 
    {
        /// <summary>
        /// List currently shown as tabs; null means nothing is shown, so the next setData call
        /// always rebuilds.
        /// </summary>
        private List<Data.DEvent> data = null;

        public EventSet()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        public void setNone()
        {
            // Clearing the list here makes the next setData call rebuild even if it receives the
            // previous list.
            data = null;
            top.Visibility = Visibility.Hidden;
            main.Visibility = Visibility.Hidden;
            none.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="data"></param>
        public void setData(List<Data.DEvent> data)
        {
            // Runs before the equality check, so it happens even when the same list is passed
            // again; a list whose first code is 110 skips it.
            if (data.Count > 0 && data[0].code != 110)
            {
                Root.RV.MainWindow.mainPlaneAVG.RevokeSave(null);
            }
            // Avoids rebuilding tabs, and losing the editor that is open, when the same event
            // objects are passed again.
            if (EqualsList(data))
            {
                return;
            }

            top.Visibility = Visibility.Visible;
            main.Visibility = Visibility.Visible;
            none.Visibility = Visibility.Hidden;

            top.Children.Clear();
            main.Content = null;

            this.data = data;

            for (int i=0;i< data.Count;i++)
            {
                string title = this.codeToTitle(data[i].code);
                // Codes without a title get no tab; for example, codes [110, 999] produce one tab.
                if (title == null)
                {
                    continue;
                }

                Contrl.iFImageRadio r = new Contrl.iFImageRadio();
                r.Content = title;
                r.Tag = data[i];
                r.Width = 100;
                r.Margin = new Thickness(0,0,3,0);
                r.Style = this.FindResource("iFBt_TabItem") as Style;
                r.Checked += Radio_Checked;

                top.Children.Add(r);

                // Only the last event's tab is checked, which fires Radio_Checked and opens its
                // editor; if the last event had no title, no tab is checked and main stays empty.
                if (i == data.Count - 1)
                {
                    r.IsChecked = true;
                }
            }


            // Every code lacked a title, so the empty view is shown instead of an empty tab row.
            if (top.Children.Count <= 0)
            {
                this.setNone();
            }

        }

        /// <summary>
        /// Compares item by item by reference, so a new list holding the same event objects in the
        /// same order counts as equal.
        /// </summary>
        private bool EqualsList(List<Data.DEvent> list)
        {
            if (this.data == null)
            {
                return false;
            }

            if (this.data.Count != list.Count)
            {
                return false;
            }

            for (int i=0;i< data.Count;i++)
            {
                if (data[i] != list[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 设置删除的标签
        /// </summary>
        /// <param name="type"></param>
        /// <param name="tag"></param>
        public void setDel(int type, object tag)
        {
            // Clearing the list makes the next setData call rebuild the tabs.
            data = null;
            top.Visibility = Visibility.Visible;
            main.Visibility = Visibility.Visible;
            none.Visibility = Visibility.Hidden;

            top.Children.Clear();
            main.Content = null;


            Contrl.iFImageRadio r = new Contrl.iFImageRadio();
            r.Content = this.typeToTile(type);
            // Keeps the type and the caller's tag together for Radio_Checked1; tag must be a boxed
            // Int16, because it is unboxed as one there.
            r.Tag = new object[] { type, tag };
            r.Width = 100;
            r.Margin = new Thickness(0, 0, 3, 0);
            r.Style = this.FindResource("iFBt_TabItem") as Style;
            r.Checked += Radio_Checked1;

            top.Children.Add(r);
            // Checking the tab at once calls Radio_Checked1, which fills main.
            r.IsChecked = true;
        }

        private void Radio_Checked1(object sender, RoutedEventArgs e)
        {
            Contrl.iFImageRadio r = sender as Contrl.iFImageRadio;
            object[] tag = r.Tag as object[];
            // Type 0 opens the picture editor; any other type opens the animation-deletion editor.
            if ((int)tag[0] == 0)
            {
                EventPicSet tar = new EventPicSet();
                this.main.Content = tar;
                tar.setData((Int16)tag[1]);
            }
            else
            {
                EventAnimDel tar = new EventAnimDel();
                this.main.Content = tar;
                tar.setData((Int16)tag[1]);
            }
        }

        private void Radio_Checked(object sender, RoutedEventArgs e)
        {
            Contrl.iFImageRadio r = sender as Contrl.iFImageRadio;
            Data.DEvent tag = r.Tag as Data.DEvent;
            // Each handled code gets its own editor; other codes leave main as it was.
            if (tag.code == 110)
            {
                EventText tar = new EventText();
                this.main.Content = tar;
                tar.setData(tag);
            }
            else if (tag.code == 306)
            {
                EventPic tar = new EventPic();
                this.main.Content = tar;
                // The first event argument is parsed as an integer to find the picture on the
                // canvas; the whole list is passed as well.
                tar.setData(tag, Root.RV.MainWindow.mainPlaneAVG.canvas.findPic(int.Parse(tag.args[0])), data);
            }
            else if (tag.code == 307)
            {
                EventPicMove tar = new EventPicMove();
                this.main.Content = tar;
                tar.setData(tag, Root.RV.MainWindow.mainPlaneAVG.canvas.findPic(int.Parse(tag.args[0])), data);
            }
            else if (tag.code == 314)
            {
                EventAnim tar = new EventAnim();
                if (tag != null)
                {
                    this.main.Content = tar;
                }
                // Same lookup by the first argument, but on the canvas's animations.
                tar.setData(tag, Root.RV.MainWindow.mainPlaneAVG.canvas.findAnim(int.Parse(tag.args[0])));
            }

        }

        /// <summary>
        /// 获取当前的控件
        /// </summary>
        /// <returns></returns>
        public UserControl getNowCtrl()
        {
            // Returns null when main holds nothing or holds something other than a UserControl.
            return this.main.Content as UserControl;
        }

        /// <summary>
        /// Codes 306 and 314 share one title text; null means the event gets no tab.
        /// </summary>
        public string codeToTitle(int code)
        {
            if (code == 110) return Root.RF.T(8033);
            if (code == 306) return Root.RF.T(8051);
            if (code == 307) return Root.RF.T(8075);
            if (code == 314) return Root.RF.T(8051);
            return null;
        }

        /// <summary>
        /// Only types 0 and 1 have titles; other types give a null tab label.
        /// </summary>
        public string typeToTile(int type)
        {
            if (type == 0) return Root.RF.T(5137);
            if (type == 1) return Root.RF.T(8089);
            return null;
        }
    }
}
