using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GarneLix.ContrlAVG;
using GarneLix.Data;
using GarneLix.DataAvg;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.WindowAVG
{
    /// <summary>
    /// 在当前故事里查找文字
    /// </summary>
    public partial class WFind : WToolsBase
    {
        /// <summary>找到的一处: 区番 (图形模式) 或事件 (代码模式)</summary>
        public class FindData
        {
            public DRegion region;
            public DEvent evt;
            /// <summary>含有所查文字的内容</summary>
            public string text { get; set; }
        }

        public WFind()
        {
            InitializeComponent();
        }

        private void find_Click(object sender, RoutedEventArgs e)
        {
            List<FindData> list = find(text.Text);
            if (list.Count <= 0)
            {
                MessageBox.Show(RF.T("没有找到"));
                return;
            }
            WFindEnd win = new WFindEnd(list);
            win.Owner = this;
            win.ShowDialog();
        }

        /// <summary>查找当前故事中含有msg的区番或事件</summary>
        public static List<FindData> find(string msg)
        {
            List<FindData> list = new List<FindData>();
            DStory story = RV.MainWindow.mainPlaneAVG.nowMap;
            if (story == null || string.IsNullOrEmpty(msg)) return list;
            if (story.isHard) findEvents(list, story.events, msg);
            else findRegions(list, story.regions, msg);
            return list;
        }

        static string findText(DEvent evt, string msg)
        {
            foreach (string a in evt.args)
            {
                if (a.IndexOf(msg) >= 0) return a;
            }
            return null;
        }

        static void findEvents(List<FindData> list, List<DEvent> events, string msg)
        {
            foreach (DEvent evt in events)
            {
                string t = findText(evt, msg);
                if (t != null) list.Add(new FindData() { evt = evt, text = t });
                if (evt.events != null) findEvents(list, evt.events, msg);
            }
        }

        static void findRegions(List<FindData> list, List<DRegion> regions, string msg)
        {
            foreach (DRegion region in regions)
            {
                foreach (DEvent evt in region.events)
                {
                    string t = findText(evt, msg);
                    if (t != null)
                    {
                        list.Add(new FindData() { region = region, text = t });
                        break;
                    }
                }
                if (region.regions != null) findRegions(list, region.regions, msg);
            }
        }

        /// <summary>在列表中选中找到的一处</summary>
        public static void SelectFind(FindData data)
        {
            MainEvent main = RV.MainWindow.mainPlaneAVG.eventList;
            ListBox box = main.eventList;
            object tag = data.evt;
            if (data.region != null)
            {
                main.mainList.isUpdate = false;
                box = main.mainList;
                tag = data.region;
            }
            foreach (object o in box.Items)
            {
                ListBoxItem item = o as ListBoxItem;
                if (item != null && item.Content == tag)
                {
                    box.SelectedItem = item;
                    box.ScrollIntoView(item);
                    return;
                }
            }
        }
    }
}
