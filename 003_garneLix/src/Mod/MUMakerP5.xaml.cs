/*
 * Shows the UI modules and custom controls listed in RV.UIs as two checkable lists, and ticks each
 * entry whose id already appears in the project's mod.uis lists. Saving rebuilds mod.uis.uis from
 * the ticked rows of list1 and mod.uis.ctrls from the ticked rows of list2, so the project holds
 * the same item objects the lists display. A separate add path appends a script entry to
 * mod.js.js, keyed by list1's selected row. It then refills list2 from those script entries and
 * drops any whose index falls outside RV.NowScript.list.
 */
using System;
using System.Linq;
using GarneLix;
using GarneLix.Data;
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.mod
{
    public partial class MUMakerP5 : UserControl
    {
        /// <summary>
        /// The project being edited. It is read on load and overwritten on save, so it must not be
        /// null.
        /// </summary>
        private DModProject mod;
        public MUMakerP5(DModProject mod)
        {
            InitializeComponent();
            this.mod = mod;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each item stores the module id in index, not its row position, so saving keeps the
            // ids whatever order the rows are in.
            for (int k = 0; k < GarneLix.Root.RV.UIs.uis.Count; k++)
            {
                DModDllItem item = new DModDllItem();
                item.Name = RV.UIs.uis[k].name;
                item.CheckText = "";
                item.index = RV.UIs.uis[k].id;
                item.IsCheck = findUI(RV.UIs.uis[k].id);
                list1.Items.Add(item);
            }
            for (int k = 0; k < GarneLix.Root.RV.UIs.ctrls.Count; k++)
            {
                DModDllItem item = new DModDllItem();
                item.Name = RV.UIs.ctrls[k].name;
                item.CheckText = "";
                item.index = RV.UIs.ctrls[k].id;
                item.IsCheck = findCtrl(RV.UIs.ctrls[k].id);
                list2.Items.Add(item);
            }
            isInit = false;
        }

        /// <summary>
        /// Linear scan that is true if any stored entry has this id. For example, id 3 against
        /// stored indexes 1 and 3 gives true.
        /// </summary>
        private bool findUI(int id)
        {
            for(int k = 0; k < mod.uis.uis.Count; k++)
            {
                if(mod.uis.uis[k].index == id)
                {
                    return true;
                }
            }
            return false;
        }

        private bool findCtrl(int id)
        {
            for (int k = 0; k < mod.uis.ctrls.Count; k++)
            {
                if (mod.uis.ctrls[k].index == id)
                {
                    return true;
                }
            }
            return false;
        }
        private void updateList()
        {
            list2.Items.Clear();
            // The loop walks backwards so that RemoveAt(k) on a stale entry does not shift entries
            // still to be visited. As a result, list2 is filled in reverse order of mod.js.js.
            for (int k = mod.js.js.Count - 1; k >= 0; k--)
            {
                DModDllItem ijs = mod.js.js[k];
                if (ijs.index < RV.NowScript.list.Count)
                {
                    DScript.DScriptItem js = RV.NowScript.list[ijs.index];
                    ijs.CheckText = RF.T("使用");
                    ijs.Name = js.name;
                    list2.Items.Add(ijs);
                }
                else
                {
                    mod.js.js.RemoveAt(k);
                }

            }
        }

        private bool isInit;
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (list1.SelectedIndex < 0)
                return;
            // A duplicate is found by comparing stored indexes with the selected row position.
            // Adding row 2 a second time shows the message and adds nothing.
            for (int k = 0; k < mod.js.js.Count; k++)
            {
                if (mod.js.js[k].index == list1.SelectedIndex)
                {
                    RF.ShowTalks(RF.T("已有相应的选项，请不要重复添加"));
                    return;
                }
            }
            var uui = new DModDllItem();
            uui.index = list1.SelectedIndex;
            mod.js.js.Add(uui);
            updateList();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Clearing first and then re-adding means rows that are unticked drop out of the
            // project. The saved entries are the list item objects themselves.
            mod.uis.uis.Clear();
            mod.uis.ctrls.Clear();       
            for (int k = 0; k < list1.Items.Count; k++)
            {
                DModDllItem dll = list1.Items[k] as DModDllItem;
                if (dll.IsCheck)
                {
                    mod.uis.uis.Add(dll);
                }
            }
            for (int k = 0; k < list2.Items.Count; k++)
            {
                DModDllItem dll = list2.Items[k] as DModDllItem;
                if (dll.IsCheck)
                {
                    mod.uis.ctrls.Add(dll);
                }
            }
            MessageBox.Show(RF.T("保存成功"), RF.T("即时手势动作器"));
        }
    }
}
