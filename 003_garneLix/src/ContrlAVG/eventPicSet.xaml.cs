/*
 * Button panel for the picture whose id is given to setData: delete adds an event with code 308
 * and that id, and move adds a code 307 event prefilled from the sprite's current state, then
 * opens it in eSet.
 */
using GarneLix.Data;
using GarneLix.SelfUI.ctrl;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using RV = GarneLix.Root.RV;

namespace GarneLix.ContrlAVG
{
    /// <summary>
    /// eventPicSet.xaml 的交互逻辑
    /// </summary>
    public partial class EventPicSet : UserControl
    {
        int id;

        public EventPicSet()
        {
            id = -1;
            InitializeComponent();
        }

        public void setData(short id)
        {
            this.id = id;
        }

        private void del_Click(object sender, RoutedEventArgs e)
        {
            RV.MainWindow.mainPlaneAVG.RevokeSave(null);
            DEvent dEvent = new DEvent(null, false);
            dEvent.code = 308;
            dEvent.args = new string[] { id + "" };
            RV.MainWindow.mainPlaneAVG.canvas.addEvent(dEvent, true);
        }

        private void move_Click(object sender, RoutedEventArgs e)
        {
            RV.MainWindow.mainPlaneAVG.RevokeSave(null);
            USprite usp = RV.MainWindow.mainPlaneAVG.canvas.findPic(id) as USprite;
            DEvent dEvent = new DEvent(null, false);
            dEvent.code = 307;
            // Scaled values are truncated to whole numbers, e.g. ZoomX 1.5 gives 150 and Opacity
            // 0.5 gives 127.
            dEvent.args = new string[] { "" + id, "1", "100", "0", "0", "" + usp.X, "" + usp.Y,
                "" + (int)(usp.ZoomX * 100), "" + (int)(usp.ZoomY * 100), "" + (int)(usp.Opacity * 255), "" + (int)usp.Angle, usp.Mirror ? "1" : "0"};
            RV.MainWindow.mainPlaneAVG.canvas.addEvent(dEvent, true);
            // eSet.setData takes a list, so the single new event is wrapped in one.
            List<DEvent> des = new List<DEvent>();
            des.Add(dEvent);
            RV.MainWindow.mainPlaneAVG.eSet.setData(des);
        }
    }
}
