/*
 * Holds the project's chosen UI module and custom control entries, writes them as two
 * count-prefixed sequences, and attaches the matching definitions to a DUI. The ReadData
 * constructor reads in the same order write() produces: the uis count and its items, then the
 * ctrls count and its items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarneLix.mod
{
    /// <summary>
    /// 界面模组
    /// </summary>
    [Serializable]
    public class DModUI
    {
        public List<DModDllItem> uis;
        public List<DModDllItem> ctrls;
        public DModUI()
        {
            uis = new List<DModDllItem>();
            ctrls = new List<DModDllItem>();
        }
        public DModUI(GarneLix.Root.ReadData rd)
        {
            uis = new List<DModDllItem>();
            ctrls = new List<DModDllItem>();
            // A count of zero or less leaves the list empty, because the loop body never runs.
            int temp = rd.ReadInt();
            for(int k = 0; k < temp; k++)
            {
                uis.Add(new DModDllItem(rd));
            }
            temp = rd.ReadInt();
            for (int k = 0; k < temp; k++)
            {
                ctrls.Add(new DModDllItem(rd));
            }
        }
        public byte[] write()
        {
            GarneLix.Root.WriteData wd = new GarneLix.Root.WriteData();
            wd.aInt(uis.Count);
            for(int k = 0;k<uis.Count;k++)
                wd.aByte(uis[k].write());
            wd.aInt(ctrls.Count);
            for (int k = 0; k < ctrls.Count; k++)
                wd.aByte(ctrls[k].write());
            return wd.getByts();
        }

        /// <summary>
        /// 应用到当前
        /// </summary>
        public void addUI(SelfUI.Data.DUI ui)
        {
            for(int k = 0; k < uis.Count; k++)
            {
                // Ids with no match in RV.UIs are skipped, so a stale id adds nothing instead of
                // failing.
                SelfUI.Data.DUIMain uu = GarneLix.Root.RV.UIs.findUI(uis[k].index);
                if(uu != null)
                {
                    // Entries are appended to ui's existing lists, and nothing here checks whether
                    // ui already holds them.
                    ui.uis.Add(uu);
                }
            }
            for (int k = 0; k < ctrls.Count; k++)
            {
                SelfUI.Data.DUISelfCtrl uu = GarneLix.Root.RV.UIs.findCtrl(ctrls[k].index);
                if (uu != null)
                {
                    ui.ctrls.Add(uu);
                }
            }
        }
    }
}
