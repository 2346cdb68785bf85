/*
 * Shows the UI controls as one flat ListBox. Each top-level control in data gets a row, and each
 * DUIView's children, kept in its ctrls list, get rows directly after it. addItem, copy and delete
 * keep data, the views' ctrls lists and the rows in step, and onCopy and onDel notify listeners
 * after a change. Rows are matched to controls by reference through ListBoxItem.Content.
 */
using GarneLix.SelfUI.Data;
using GarneLix.Root;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.SelfUI.ctrl
{
    /// <summary>
    /// CUICtrlList.xaml 的交互逻辑
    /// </summary>
    public partial class CUICtrlList : ListBox
    {
        /// <summary>
        /// Holds only top-level controls; a view's children are reached through its ctrls list, not
        /// through this one.
        /// </summary>
        public List<DUICtrlBase> data;
        public delegate void iFDelegate(DUICtrlBase data);
        public event iFDelegate onCopy;
        public event iFDelegate onDel;

        public CUICtrlList()
        {
            InitializeComponent();
        }

        public void init(List<DUICtrlBase> list)
        {
            data = list;
            initList();
        }

        /// <summary>
        /// 初始化列表
        /// </summary>
        private void initList() 
        {
            // Clears every row first, so each call rebuilds the whole list from data alone.
            Items.Clear();
            for(int i=0;i<data.Count;i++) 
            {
                ListBoxItem item = new ListBoxItem();
                item.Content = data[i];
                Items.Add(item);

                if (data[i] is DUIView)
                {
                    DUIView view = data[i] as DUIView;
                    for (int j = 0; j < view.ctrls.Count; j++)
                    {
                        ListBoxItem items = new ListBoxItem();
                        items.Content = view.ctrls[j];
                        Items.Add(items);
                    }
                }
            }
        }
        
        /// <summary>
        /// 添加ctrl
        /// </summary>
        public void addItem(DUICtrlBase item, DUIView view, List<DUICtrlBase> ctrls = null)
        {
            // When view is null, the item joins data and its row is appended. Otherwise ctrls must
            // be non-null and is the view's child list. The item is added to that list first, then
            // inserted at the view's row plus the new child count: a view at row 3 with two
            // children in rows 4 and 5 gets the new child at 3 + 3 = 6, just after them. The new
            // row is then selected.
            ListBoxItem litem = new ListBoxItem();
            litem.Content = item;
            if(view == null) 
            {
                data.Add(item);
                Items.Add(litem);
            } 
            else 
            {
                ctrls.Add(item);
                int indx = findIndex(view);
                if(ctrls.Count<=0) 
                {
                    Items.Insert(indx, litem);
                } 
                else 
                {
                    Items.Insert(indx + ctrls.Count, litem);
                }
            }
            
            SelectedItem = litem;
        }

        /// <summary>
        /// 选择cctrl
        /// </summary>
        public void select(DUICtrlBase item)
        {
            // Selects every row whose content is this exact object.
            for (int i = 0; i < Items.Count; i++)
            {
                ListBoxItem items = Items[i] as ListBoxItem;
                if (items.Content == item) items.IsSelected = true;
            }
        }

        /// <summary>
        /// 查找序号，根据ctrl
        /// </summary>
        public int findIndex(DUICtrlBase item)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                ListBoxItem items = Items[i] as ListBoxItem;
                if (items.Content == item) return i;
            }

            // Returns 0, the first row, when no row holds item, so a caller cannot tell a miss
            // from a match at row 0.
            return 0;
        }

        /// <summary>
        /// 找到iuctrl
        /// </summary>
        public DUICtrlBase findCtrl(string key)
        {
            // Searches only the top-level controls by key and returns the first match, or null.
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].key == key)
                {
                    return data[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 找到对应的ctrl
        /// </summary>
        public ListBoxItem findItems(DUICtrlBase ctrl)
        {
            for(int i=0;i<Items.Count;i++) 
            {
                ListBoxItem item = Items[i] as ListBoxItem;
                if(item.Content==ctrl) 
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 复制
        /// </summary>
        private void copy_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedItem != null)
            {
                ListBoxItem item = SelectedItem as ListBoxItem;
                DUICtrlBase ctrl = item.Content as DUICtrlBase;
                // The copy gets y raised by 25, level raised by one, and a new key from
                // DUIMain.MakerKey, built from DUIMain.returnKey's value and checked against data.
                DUICtrlBase newCtrl = RP.Copy<DUICtrlBase>(ctrl);
                string oldKey = DUIMain.returnKey(newCtrl);
                newCtrl.y += 25;
                newCtrl.level++;
                newCtrl.key = DUIMain.MakerKey(oldKey, data);

                //检查是view,还是普通
                if (newCtrl.viewportKey == "")
                {
                    addItem(newCtrl, null);
                }
                else
                {
                    // A child copy goes into the view named by its viewportKey. If no top-level
                    // DUIView has that key, the copy gets no row, yet onCopy still fires.
                    DUIView view = null;
                    for(int i=0;i<data.Count;i++) 
                    {
                        if(data[i].key==newCtrl.viewportKey) 
                        {
                            view = data[i] as DUIView;
                            break;
                        }
                    }
                    if (view != null) addItem(newCtrl, view, view.ctrls);
                }
                onCopy?.Invoke(newCtrl);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        private void del_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedItem != null)
            {
                ListBoxItem item = SelectedItem as ListBoxItem;
                DUICtrlBase ctrl = item.Content as DUICtrlBase;

                //发现ctrl有viewport,则检查view，否则删除
                if (ctrl.viewportKey != "")
                {
                    // A child is removed from its view and from its row only when viewportKey
                    // names a top-level DUIView; otherwise nothing changes and onDel does not
                    // fire.
                    DUICtrlBase view = findCtrl(ctrl.viewportKey);
                    if(view!=null && view is DUIView) 
                    {
                        DUIView nview = view as DUIView;
                        nview.ctrls.Remove(ctrl);
                        Items.Remove(item);
                        onDel?.Invoke(ctrl);
                    }
                }
                else
                {
                    //检查view
                    if (ctrl is DUIView)
                    {
                        // Deleting a view first removes its children's rows, but the children stay
                        // in the view's ctrls list.
                        DUIView view = ctrl as DUIView;
                        for (int i = 0; i < view.ctrls.Count; i++)
                        {
                            ListBoxItem items = findItems(view.ctrls[i]);
                            if (items!=null)
                            {
                                Items.Remove(items);
                            }
                        }
                    }
                    data.Remove(ctrl);
                    Items.Remove(item);
                    onDel?.Invoke(ctrl);
                }
            }
        }
    }
}
