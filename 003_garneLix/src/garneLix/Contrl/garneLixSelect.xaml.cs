/*
 * Lets the user pick an action type from a drop-down list. The constructor fills the context menu
 * according to RV.NowProject.gameType: 12 entries for type 0, 7 for type 1, and in both cases one
 * more entry that opens a WActorAction dialog. Other game types add nothing, so the menu opens
 * empty. Button_Click opens the menu under mainButton. Choosing an entry, or confirming the
 * dialog, writes the entry's label into text, stores the number in index and raises onSelect with
 * it.
 */
using System.Windows.Controls;
using System.Windows;
using GarneLix.Root;

namespace GarneLix.Contrl
{
    /// <summary>
    /// garneLixSelect.xaml 的交互逻辑
    /// </summary>
    public partial class garneLixSelect : UserControl
    {
        /// <summary>
        /// The number of the last action chosen. It starts at 0 and is set by both Item_Click and
        /// Other_Click, but not by setText.
        /// </summary>
        public int index;

        public delegate void iFDelegate(int index);

        public event iFDelegate onSelect;

        public garneLixSelect()
        {
            InitializeComponent();

            index = 0;
            if (RV.NowProject.gameType == 0)
            {
                // Entry i gets the label for action i, and its Tag holds i so Item_Click can read
                // the number back.
                for (int i = 0; i < 12; i++)
                {
                    MenuItem item = new MenuItem();
                    item.Header = RI.GET_GAME_ACTION_TYPE(i);
                    item.Tag = i;
                    item.Click += Item_Click;
                    this.contextMenu.Items.Add(item);
                }
                MenuItem item2 = new MenuItem();
                // The extra entry has no Tag. It is handled by Other_Click, not Item_Click.
                item2.Header = RF.T(49808);
                item2.Click += Other_Click;
                this.contextMenu.Items.Add(item2);
            }
            else if (RV.NowProject.gameType == 1)
            {
                for (int i = 0; i < 7; i++)
                {
                    MenuItem item = new MenuItem();
                    item.Header = RI.GET_GAME_ACTION_TYPE_ARPG(i);
                    item.Tag = i;
                    item.Click += Item_Click;
                    this.contextMenu.Items.Add(item);
                }
                MenuItem item2 = new MenuItem();
                item2.Header = RF.T(49808);
                item2.Click += Other_Click;
                this.contextMenu.Items.Add(item2);
            }
        }

        //更多按钮
        private void Other_Click(object sender, RoutedEventArgs e)
        {
            window.WActorAction window = new window.WActorAction();
            window.Owner = Window.GetWindow(this);
            // The choice is applied only when the dialog result is true. Any other close leaves
            // text, index and listeners unchanged.
            if ((bool)window.ShowDialog())
            {
                if (RV.NowProject.gameType == 0)
                    this.text.Text = RI.GET_GAME_ACTION_TYPE(window.select);
                else if (RV.NowProject.gameType == 1)
                    this.text.Text = RI.GET_GAME_ACTION_TYPE_ARPG(window.select);
                index = window.select;
                onSelect?.Invoke(index);
            }
        }
        private void Item_Click(object sender, RoutedEventArgs e)
        {      
            // Every menu entry's Tag holds its loop number. For example, clicking the third entry
            // gives mode 2, which sets both the label and index.
            int mode = (int)(sender as MenuItem).Tag;
            if (RV.NowProject.gameType == 0)
                this.text.Text = RI.GET_GAME_ACTION_TYPE(mode);
            else if(RV.NowProject.gameType == 1)
                this.text.Text = RI.GET_GAME_ACTION_TYPE_ARPG(mode);
            index = mode;
            onSelect?.Invoke(mode);
        }

        /// <summary>
        /// Changes only the shown label. index is kept and onSelect is not raised, so the text and
        /// index can differ after this call.
        /// </summary>
        public void setText(string str)
        {
            this.text.Text = str;
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Anchors the menu to mainButton so it opens directly below that button.
            contextMenu.PlacementTarget = mainButton;
            contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            contextMenu.IsOpen = true;
        }
    }
}
