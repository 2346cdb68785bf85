/*
 * Dialog for picking a map from a list: each selection copies the map's id into the DMapSelect
 * object, and OK or Cancel closes the window through DialogResult.
 */
using GarneLix.ContrlAVG;
using GarneLix.DataAvg;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.window
{
    /// <summary>
    /// Interaction logic for WMapSelectAVG.xaml
    /// </summary>
    public partial class WMapSelectAVG : WToolsBase
    {
        /// <summary>
        /// Shared with the caller when one was passed in, so the id changes as soon as a map is
        /// picked, even if the dialog is then cancelled.
        /// </summary>
        public GarneLix.Data.DMapSelect data;
        bool isInit;
        public WMapSelectAVG(GarneLix.Data.DMapSelect dms)
        {
            isInit = false;
            InitializeComponent();
            data = dms;
            if (data == null)
            {
                data = new GarneLix.Data.DMapSelect();
            }
            mapList.onSelectMap += MapList_onSelectMap;
        }

        private void MapList_onSelectMap(DStory map)
        {
            // A null selection keeps the previously chosen id.
            if (map == null) return;
            data.id = map.id;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The list is filled only once the window has loaded.
            mapList.init();
            isInit = true;
            isInit = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
