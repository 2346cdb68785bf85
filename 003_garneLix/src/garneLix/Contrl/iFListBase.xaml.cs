/*
 * A ListBox that turns its context-menu clicks and command bindings into four events (copy, paste,
 * delete, edit), each carrying the current SelectedIndex, so the owner handles list editing
 * without touching the menu. The menu is one of three named resources picked by setMenuType. It
 * can be extended with AddMenuItem or removed through HaveMenu. A double click is re-raised on the
 * selected item.
 */
using GarneLix.Data;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFListBase.xaml 的交互逻辑
    /// </summary>
    public partial class iFListBase : ListBox
    {
        /// <summary>
        /// Every event below uses this signature. The index is SelectedIndex, which WPF sets to -1
        /// when nothing is selected.
        /// </summary>
        public delegate void iFDelegate(int index);

        public event iFDelegate onCopy;

        public event iFDelegate onPast;

        public event iFDelegate onDel;

        public event iFDelegate onEdit;

        public bool HaveMenu
        {
            get  { return ContextMenu != null; }
            // Setting true does nothing. Only false has an effect: it clears the menu, so the
            // getter then returns false.
            set
            {
                if (!value)
                {
                    ContextMenu = null;
                }
            }
        }

        public void setMenuType(int type)
        {
            // Types other than 0, 1 and 2 leave the current menu as it is. FindResource throws if
            // the key cannot be found.
            if(type==0)
            {
                string key = "BaseMenu";
                ContextMenu = this.FindResource(key) as ContextMenu;
            }else if (type == 1)
            {
                ContextMenu = this.FindResource("BaseMenu1") as ContextMenu;
            }else if (type == 2)
            {
                ContextMenu = this.FindResource("BaseMenu2") as ContextMenu;
            }
        }

        public void AddMenuItem(MenuItem item)
        {
            // Requires ContextMenu to be non-null, for example after setMenuType.
            ContextMenu.Items.Add(item);
        }

        public iFListBase()
        {
            InitializeComponent();
        }

        private void sCut_Click(object sender, RoutedEventArgs e)
        {
            // The cut handler raises onDel, not a separate cut event.
            onDel?.Invoke(SelectedIndex);
        }

        private void sPast_Click(object sender, RoutedEventArgs e)
        {
            onPast?.Invoke(SelectedIndex);
        }

        private void sCopy_Click(object sender, RoutedEventArgs e)
        {
            onCopy?.Invoke(SelectedIndex);
        }

        /// <summary>
        /// The command bindings mirror the menu clicks, so both paths raise the same events.
        /// </summary>
        private void CommandBinding_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            onCopy?.Invoke(SelectedIndex);
        }

        private void CommandBinding_Executed_1(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            onPast?.Invoke(SelectedIndex);
        }

        private void CommandBinding_Executed_2(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            onDel?.Invoke(SelectedIndex);
        }

        private void sedit_Click(object sender, RoutedEventArgs e)
        {
            onEdit?.Invoke(this.SelectedIndex);
        }

        private void CommandBinding_Executed_3(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            onEdit?.Invoke(SelectedIndex);
        }

        private void ListBox_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (SelectedItem != null)
            {
                // Expects the items themselves to be ListBoxItem objects. The synthetic
                // left-button event is raised on that item so that its own PreviewMouseDoubleClick
                // handlers run.
                ListBoxItem lstBoxItem = SelectedItem as ListBoxItem;
                System.Windows.Input.MouseButtonEventArgs eve = new System.Windows.Input.MouseButtonEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0, System.Windows.Input.MouseButton.Left);
                eve.RoutedEvent = Control.PreviewMouseDoubleClickEvent;
                lstBoxItem.RaiseEvent(eve);
            }
        }
    }
}
