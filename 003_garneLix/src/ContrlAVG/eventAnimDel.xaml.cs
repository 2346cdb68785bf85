/*
 * A button panel that, when clicked, calls RevokeSave and then adds to the canvas a new event with
 * code 312 whose only arg is the id passed to setData.
 */
using GarneLix.Data;
using System.Windows;
using System.Windows.Controls;
using RV = GarneLix.Root.RV;

namespace GarneLix.ContrlAVG
{
    /// <summary>
    /// eventAnimDel.xaml 的交互逻辑
    /// </summary>
    public partial class EventAnimDel : UserControl
    {
        int id;

        public EventAnimDel()
        {
            // Stays -1 until setData is called.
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
            dEvent.code = 312;
            dEvent.args = new string[] { id + "" };
            RV.MainWindow.mainPlaneAVG.canvas.addEvent(dEvent, true);
        }
    }
}
