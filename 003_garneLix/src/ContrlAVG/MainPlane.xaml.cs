/*
 * Hosts the story editor: a map list, a preview canvas and the MainEvent editor, eventList. init
 * hooks the map list's selection event. Picking a story stores it as the last opened map, clears
 * RV.MapCut and loads it into the editor. zoomCanvas applies a scale chosen by zoomIndex, and
 * index 0 fits the canvas to the scroll viewport and is worked out again on every resize.
 * RevokeSave and RevokeStory share the static RevokeStoryIng flag, so restoring an undo snapshot
 * never records a new one.
 */
using GarneLix.Data;
using GarneLix.DataAvg;
using GarneLix.Game;
using GarneLix.Root;
using GarneLix.WindowAVG;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.ContrlAVG
{
    /// <summary>
    /// MainPlane.xaml 的互動邏輯
    /// </summary>
    public partial class MainPlane : UserControl
    {
        public MainPlane()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 0 fits the view, 1 is 100%, 2 is 50%, 3 is 25% and 4 is 200%; any other value only sets
        /// the canvas size.
        /// </summary>
        public int zoomIndex = 0;
        public DStory nowMap;
        /// <summary>
        /// Static, so it is shared by every MainPlane.
        /// </summary>
        public static bool RevokeStoryIng = false;

        //初始化
        public void init()
        {
            // The handler is attached before mapList.init, so any selection raised during init is
            // handled.
            mapList.onSelectMap += MapList_onSelectMap;
            mapList.init();
            canvas.init();
            zoomCanvas();
        }

        public void close()
        {
            mapList.close();
            // The handler ignores null, so this call changes nothing and nowMap keeps its last
            // story.
            MapList_onSelectMap(null);
        }

        //改变比例
        public void zoomCanvas()
        {
            // The canvas always keeps the game's native size and zooms through Scale, while
            // zoomGrid takes the scaled size so the scroll viewer sees the zoomed extent.
            canvas.Width = RV.NowProject.gameWidth;
            canvas.Height = RV.NowProject.gameHeight;
            if (zoomIndex == 0)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                updateZoomSize();
            }
            else if (zoomIndex == 1)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 1;
                zoomGrid.Width = RV.NowProject.gameWidth;
                zoomGrid.Height = RV.NowProject.gameHeight;
            }
            else if (zoomIndex == 2)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 0.5;
                zoomGrid.Width = RV.NowProject.gameWidth / 2;
                zoomGrid.Height = RV.NowProject.gameHeight / 2;
            }
            else if (zoomIndex == 3)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 0.25;
                zoomGrid.Width = RV.NowProject.gameWidth / 4;
                zoomGrid.Height = RV.NowProject.gameHeight / 4;
            }
            else if (zoomIndex == 4)
            {
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                canvas.Scale = 2;
                zoomGrid.Width = RV.NowProject.gameWidth * 2;
                zoomGrid.Height = RV.NowProject.gameHeight * 2;
            }
        }

        public void updateZoomSize()
        {
            // Returns only when both sizes are zero or less, for example before the first layout.
            if (scroll.ActualWidth <= 0 && scroll.ActualHeight <= 0) return;

            //确定目标大小
            double w = scroll.ActualWidth;
            double h = scroll.ActualHeight;

            //确定比例
            double zh = 1;
            double xsh = w / RV.NowProject.gameWidth;
            double ysh = h / RV.NowProject.gameHeight;
            // ow is the side margin left when the game is scaled to the full height. For an
            // 800x800 viewport and a 1280x720 game, ysh is about 1.11, the width becomes about
            // 1422, ow is negative, and zh = xsh = 0.625, so the view is 800x450.
            double ow = (w - RV.NowProject.gameWidth * 1d * ysh) / 2;
            if (ow < 0)
            {
                zh = xsh;
            }
            else
            {
                zh = ysh;
            }
            // The 0.01 floor keeps the scale positive when one side of the viewport is zero.
            if (zh <= 0) zh = 0.01;

            //设置比例
            canvas.Scale = zh;
            zoomGrid.Width = RV.NowProject.gameWidth * zh;
            zoomGrid.Height = RV.NowProject.gameHeight * zh;
        }

        //撤销故事
        public void RevokeStory()
        {
            if (nowMap == null) return;
            RevokeStoryIng = true;

            // A null load means there is no snapshot, so the flag is reset before returning.
            ReadData j = RF.RevokeLoad();
            if (j == null)
            {
                RevokeStoryIng = false;
                return;
            }
            DStory story = new DStory(j);
            if (story != null)
            {
                nowMap.Revoke(story);
                // The editor is rebuilt from nowMap and keeps its current selection.
                eventList.updateLisgBig(nowMap);
            }

            RevokeStoryIng = false;
        }

        //保存撤销缓存
        public void RevokeSave(DStory story = null)
        {
            // While a snapshot is being restored, nothing is recorded.
            if (RevokeStoryIng) return;
            // Every recorded snapshot marks the project as unsaved.
            RV.isSave = false;
            if (story == null)
            {
                story = nowMap;
            }

            RF.RevokeSave(story);
        }

        //地图框架列表
        //选中地图
        private void MapList_onSelectMap(DStory map)
        {
            if (map != null)
            {
                // The last opened map id is saved right away.
                RV.PInfo.LAST_MAP_ID = map.id;
                RV.PInfo.Save();

                nowMap = map;
                RV.MapCut.Clear();
                // true asks the region list to select its first region.
                eventList.init(map, true);
            }
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only fit mode depends on the control's size.
            if (zoomIndex != 0) return;

            updateZoomSize();
        }
    }
}
