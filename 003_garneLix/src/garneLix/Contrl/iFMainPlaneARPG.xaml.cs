/*
 * Follows the same flow as iFMainPlane, for DMapARPG maps. A selection in the map list shows,
 * initializes or hides the resource panel, map plane and event list. It also records the map id in
 * RV.PInfo and replaces RV.MapCut with a new empty list.
 */
using GarneLix.Data;
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFMainPlaneARPG.xaml 的交互逻辑
    /// </summary>
    public partial class iFMainPlaneARPG : UserControl
    {
        public iFMainPlaneARPG()
        {
            InitializeComponent();
        }

        public void init()
        {
            mapList.onSelectMap += MapList_onSelectMap;
            mapList.init();
        }

        public void close()
        {
            // close first shuts the list, then passes null so that the panels are hidden.
            mapList.close();
            MapList_onSelectMap(null);
        }

        private void MapList_onSelectMap(DMapARPG map)
        {
            if (map != null)
            {
                res.Visibility = Visibility.Visible;
                mapPlane.Visibility = Visibility.Visible;
                eventList.Visibility = Visibility.Visible;
                res.init(map);
                RV.PInfo.LAST_MAP_ID = map.id;
                mapPlane.init(map, true);
                xview.ScrollToEnd();
                RV.MapCut = new System.Collections.Generic.List<byte[]>();
            }
            else
            {
                res.Visibility = Visibility.Hidden;
                eventList.Visibility = Visibility.Hidden;
                mapPlane.Visibility = Visibility.Hidden;
            }
        }

        private void xview_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Mouse up goes through the plane's canvas handler, with a null sender and the view's
            // event args. Leaving the view calls TheMouseUp directly.
            mapPlane.canvas_MouseUp(null, e);
        }

        private void xview_MouseLeave(object sender, MouseEventArgs e)
        {
            mapPlane.TheMouseUp();
        }
    }
}
