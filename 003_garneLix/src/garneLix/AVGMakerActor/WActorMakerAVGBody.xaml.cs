/*
 * Shows the entries of a body list supplied by the caller, previews the selected entry's image,
 * and lets the user add entries, plus edit or delete their own. The `body` field holds the current
 * selection: `list_SelectionChanged` sets it, and the edit, delete and confirm handlers act on it.
 * Adding and deleting save the list through `bd.write()`.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using GarneLix.Contrl;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.AVGMakerActor
{
    /// <summary>
    /// WActorMakerAVGBody.xaml 的交互逻辑
    /// </summary>
    public partial class WActorMakerAVGBody : WToolsBase
    {
        /// <summary>
        /// Stays null until the user selects an entry and is reset after a delete, so the edit,
        /// delete and confirm handlers do nothing without a selection.
        /// </summary>
        public AVGMakerActor.data.DBody.DBodyItem body;
        public AVGMakerActor.data.DBody bd;
        public WActorMakerAVGBody(AVGMakerActor.data.DBody bd)
        {
            InitializeComponent();
            this.bd = bd;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            list.HaveMenu = false;
            this.initList();
        }

        /// <summary>
        /// Each row's Content is the item itself, which `list_SelectionChanged` casts back to get
        /// the selection.
        /// </summary>
        private void initList()
        {
            list.Items.Clear();
            for (int i = 0; i < bd.items.Count; i++)
            {
                ListBoxItem item = new ListBoxItem();
                item.Content = bd.items[i];
                list.Items.Add(item);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (body == null) return;
            WActorMEditro w = new WActorMEditro(body);
            w.Owner = this;
            if (w.ShowDialog() == true)
            {
                ListBoxItem item = list.SelectedItem as ListBoxItem;
                // Clearing Content first makes the row redraw, because assigning the same object
                // again would not count as a change.
                item.Content = null;
                item.Content = body;
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (body != null)
            {
                // The caller can read the chosen entry from `body` once the dialog returns true.
                DialogResult = true;
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // The new entry's number is the count plus one, so with 3 entries it gets 4. It is
            // added and saved only if the editor dialog returns true.
            AVGMakerActor.data.DBody.DBodyItem node = new AVGMakerActor.data.DBody.DBodyItem(bd.items.Count + 1);
            WActorMEditro w = new WActorMEditro(node);
            w.Owner = this;
            if (w.ShowDialog()==true)
            {
                bd.items.Add(node);
                ListBoxItem item = new ListBoxItem() ;
                item.Content = node;
                list.Items.Add(item);
                bd.write();
            }
        }

        private void del_Click(object sender, RoutedEventArgs e)
        {
            if (body == null) return;
            if(MessageBox.Show(RF.T(81698), RF.T(9202), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                bd.items.Remove(body);
                list.Items.Remove(list.SelectedItem);
                body = null;
                bd.write();
            }
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Removing the selected row fires this handler with no selection, so this guard skips
            // it.
            if (list.SelectedItem == null) return;
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            body = item.Content as AVGMakerActor.data.DBody.DBodyItem;
            pic.initBackground(RF.ByteToBitmapImage(body.image), 10);
            // Only the entry's owner sees the edit and delete buttons.
            if (body.ownerUid== RV.TUser.uid)
            {
                editor.Visibility = Visibility.Visible;
                del.Visibility = Visibility.Visible;
            }
            else
            {
                editor.Visibility = Visibility.Collapsed;
                del.Visibility = Visibility.Collapsed;
            }
        }
    }
}
