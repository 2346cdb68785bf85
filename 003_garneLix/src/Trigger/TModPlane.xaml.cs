/*
 * Shows one mod's project as a panel: when it loads it adds one styled button per project trigger,
 * each holding its trigger object in Tag. A click reports the chosen trigger through onSelelct.
 * Triggers with arguments open a TWMod dialog owned by the host window and report its data, or
 * null if the dialog is not confirmed. Triggers without arguments are reported at once as a new
 * DEvent.
 */
using GarneLix.Data;
using GarneLix.mod;
using GarneLix.Data;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger
{
    /// <summary>
    /// TModPlane.xaml 的交互逻辑
    /// </summary>
    public partial class TModPlane : UserControl
    {
        public delegate void iFDelegate(DEvent evt);
        public event iFDelegate onSelelct;
        /// <summary>
        /// Set by the constructor and read only when the control loads or a button is clicked.
        /// </summary>
        DMods.Mod mod;
        public TModPlane(DMods.Mod mod)
        {
            InitializeComponent();
            this.mod = mod;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            name.Text = mod.project.name;
            for (int i = 0; i < mod.project.triggers.Count; i++)
            {
                Button b = new Button();
                b.Content = mod.project.triggers[i].name;
                b.Width = 180;
                b.Height = 25;
                b.Style = FindResource("trriger") as Style;
                b.Margin = new Thickness(5);
                b.Click += Button_Click;
                // The click handler reads the trigger back from Tag, so each button carries its
                // own trigger.
                b.Tag = mod.project.triggers[i];
                pl.Children.Add(b);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
            DModTrigger mt = b.Tag as DModTrigger;
            if (mt.args.Count > 0)
            {
                TWMod wmod = new TWMod(mod.key, b.Tag as DModTrigger, null);
                wmod.Owner = Window.GetWindow(this);
                if (wmod.ShowDialog()==true) 
                {
                    if (onSelelct != null) onSelelct(wmod.data);
                }
                else
                {
                    if (onSelelct != null) onSelelct(null);
                }
            }
            else
            {
                // No dialog is needed here, so the event is built in place with a fixed code and
                // one argument: the mod key and the trigger key joined by Φ.
                DEvent de = new DEvent(null, false);
                de.code = -32286;
                de.args = new string[] { mod.key + "Φ" + mt.key };
                onSelelct(de);
            }
            
        }
    }
}
