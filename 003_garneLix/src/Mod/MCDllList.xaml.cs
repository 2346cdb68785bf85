/*
 * A ListBox whose menu items and command bindings pass the selected row index to copy, paste,
 * delete and edit events for the owner to handle. The menu handler and the command handler for an
 * action raise the same event, so a click and a keyboard command behave the same. A double-click
 * raises a preview double-click on the selected row's container.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneLix.mod
{
    public partial class MCDllList : ListBox
    {
        /// <summary>
        /// Handlers receive SelectedIndex, which is -1 when no row is selected, so subscribers must
        /// check the range themselves.
        /// </summary>
        public delegate void iFDelegate(int index);
        public event iFDelegate onCopy;
        public event iFDelegate onPast;
        public event iFDelegate onDel;
        public event iFDelegate onEdit;
        /// <summary>
        /// Setting true does nothing, because only setMenuType attaches a menu. Setting false
        /// removes the current menu.
        /// </summary>
        public bool HaveMenu
        {
            get
            {
                return ContextMenu != null;
            }
            set
            {
                if (!value)
                {
                    ContextMenu = null;
                }
            }
        }
        /// <summary>
        /// Type 0 picks the loadMenu resource and type 1 picks loadMenu1. Any other value leaves
        /// the current menu unchanged. FindResource throws if the key cannot be found in scope.
        /// </summary>
        public void setMenuType(int type)
        {
            if(type == 0)
                ContextMenu = FindResource("loadMenu") as ContextMenu;
            else if (type == 1)
                ContextMenu = FindResource("loadMenu1") as ContextMenu;
        }
        public MCDllList()
        {
            InitializeComponent();
        }
        #region 菜单
        /// <summary>
        /// The cut item raises onDel, so it deletes rather than copying.
        /// </summary>
        private void sCut_Click(object sender, RoutedEventArgs e)
        {
            if (onDel != null)
                onDel(SelectedIndex);
        }

        private void sPast_Click(object sender, RoutedEventArgs e)
        {
            if (onPast != null)
                onPast(SelectedIndex);
        }

        private void sCopy_Click(object sender, RoutedEventArgs e)
        {
            if (onCopy != null)
                onCopy(SelectedIndex);
        }

        /// <summary>
        /// These command handlers repeat the menu handlers: this one raises onCopy, _1 raises
        /// onPast, _2 raises onDel and _3 raises onEdit.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (onCopy != null)
                onCopy(SelectedIndex);
        }

        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            if (onPast != null)
                onPast(SelectedIndex);
        }

        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e)
        {
            if (onDel != null)
                onDel(SelectedIndex);
        }

        private void sedit_Click(object sender, RoutedEventArgs e)
        {
            if (onEdit != null)
                onEdit(SelectedIndex);
        }

        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e)
        {
            if (onEdit != null)
                onEdit(SelectedIndex);
        }

        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if(SelectedItem != null)
            {
                // The container can be null when the row has not been generated, for example when
                // it is virtualized. In that case nothing is raised.
                ListBoxItem item = ItemContainerGenerator.ContainerFromItem(SelectedItem) as ListBoxItem;
                if (item == null)
                    return;
                // The built arguments use timestamp 0 and the left button. RoutedEvent must be set
                // before RaiseEvent, because raising with no routed event throws.
                MouseButtonEventArgs mouseArg = new MouseButtonEventArgs(
                       Mouse.PrimaryDevice, 0, MouseButton.Left);
                mouseArg.RoutedEvent = Control.PreviewMouseDoubleClickEvent;
                item.RaiseEvent(mouseArg);

            }
        }
        #endregion
    }
}
