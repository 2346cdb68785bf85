/*
 * Edits one animation event in place: setData loads args 0 to 4 (id, animation index, x, y, loop
 * flag) into the controls, and each control handler writes its value back into data.args as text
 * and, when a preview object was given, onto that object. The isInit flag is true while code sets
 * control values, so the value-changed and click handlers return early instead of echoing the
 * change back. The lock checkbox mirrors the current region's animSet entry at key id minus 1, and
 * the fuc area is hidden when no region is selected.
 */
using GarneLix.Data;
using GarneLix.SelfUI.ctrl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RV = GarneLix.Root.RV;

namespace GarneLix.ContrlAVG
{
    /// <summary>
    /// eventAnim.xaml 的交互逻辑
    /// </summary>
    public partial class EventAnim : UserControl
    {
        DEvent data;
        UBase nowAnim;
        bool isInit;
        public short animIndex;

        public EventAnim()
        {
            isInit = true;
            InitializeComponent();
        }

        public void setData(DEvent data, UBase nanim)
        {
            this.data = data;
            nowAnim = nanim;
            isInit = true;
            // int.Parse and short.Parse throw if an arg is not numeric, and at least five args are
            // needed.
            id.Value = int.Parse(data.args[0]);
            animIndex = short.Parse(data.args[1]);
            c1.Value = int.Parse(data.args[2]);
            c2.Value = int.Parse(data.args[3]);
            isLoop.IsChecked = data.args[4] == "1";
            // If animSet has no entry for this id, the lock box keeps whatever state it already
            // had.
            if (RV.MainWindow.mainPlaneAVG.canvas.regionNow != null && RV.MainWindow.mainPlaneAVG.canvas.regionNow.animSet.ContainsKey(int.Parse(data.args[0]) - 1))
            {
                @lock.IsChecked = RV.MainWindow.mainPlaneAVG.canvas.regionNow.animSet[int.Parse(data.args[0]) - 1];
            }
            if(RV.MainWindow.mainPlaneAVG.canvas.regionNow == null)
            {
                fuc.Visibility = Visibility.Collapsed;
            }
            isInit = false;
        }

        public void setXY(int x, int y)
        {
            // Setting isInit keeps the c1 and c2 handlers from pushing values to the preview while
            // the boxes are refreshed from the new args.
            isInit = true;
            data.args[2] = x + "";
            data.args[3] = y + "";
            c1.Value = int.Parse(data.args[2]);
            c2.Value = int.Parse(data.args[3]);
            RV.MainWindow.mainPlaneAVG.eventList.updateListNow();
            isInit = false;
        }

        private void isLoop_Click(object sender, RoutedEventArgs e)
        {
            if (isInit) return;
            data.args[4] = isLoop.IsChecked == true ? "1" : "0";
            // The loop flag is stored in the args even with no preview object; only UAnim and
            // UParticle previews receive it.
            if (nowAnim == null) return;
            if (nowAnim is GarneLix.Game.UAnim)
            {
                (nowAnim as GarneLix.Game.UAnim).isLoop = isLoop.IsChecked == true;
            }
            else if (nowAnim is GarneLix.Game.UParticle)
            {
                (nowAnim as GarneLix.Game.UParticle).isLoop = isLoop.IsChecked == true;
            }
        }

        private void c1_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (isInit) return;
            data.args[2] = c1.Value + "";
            if (nowAnim != null)
                nowAnim.X = (double)c1.Value;
        }

        private void c2_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (isInit) return;
            data.args[3] = c2.Value + "";
            if (nowAnim != null)
                nowAnim.Y = (double)c2.Value;
        }

        private void id_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (isInit) return;
            data.args[0] = id.Value + "";
            if (nowAnim != null)
            {
                if (nowAnim is GarneLix.Game.UAnim)
                {
                    (nowAnim as GarneLix.Game.UAnim).Tag = "anim" + id.Value;
                }
                else if (nowAnim is GarneLix.Game.UParticle)
                {
                    (nowAnim as GarneLix.Game.UParticle).Tag = "anim" + id.Value;
                }
                // Stacking order follows the id, e.g. id 3 gives Z 104.
                nowAnim.Z = 101 + (int)id.Value;
            }
            // Writes the lock state under the new id's key, e.g. id 1 goes to key 0; the entry for
            // the previous id is left as it was.
            if (RV.MainWindow.mainPlaneAVG.canvas.regionNow != null)
                RV.MainWindow.mainPlaneAVG.canvas.regionNow.animSet[int.Parse(data.args[0]) - 1] = @lock.IsChecked == true;
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // RevokeSave is called before delEvent, in the same order the other panels use before
            // addEvent.
            RV.MainWindow.mainPlaneAVG.RevokeSave(null);
            RV.MainWindow.mainPlaneAVG.canvas.delEvent(data, true);
        }

        private void lock_Click(object sender, RoutedEventArgs e)
        {
            if (isInit || RV.MainWindow.mainPlaneAVG.canvas.regionNow == null) return;
            RV.MainWindow.mainPlaneAVG.canvas.regionNow.animSet[int.Parse(data.args[0]) - 1] = @lock.IsChecked == true;
        }
    }
}
