/*
 * Holds two lists of DModDllItem. The IRWFile constructor reads each list as an int count followed
 * by that many items, uis first and then ctrls.
 */
using System;
using System.Collections.Generic;
using System.Security;

namespace belroLor.mod
{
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

        public DModUI(IRWFile rd)
        {
            uis = new List<DModDllItem>();
            ctrls = new List<DModDllItem>();
            // A zero or negative count leaves the list empty and reads no items.
            int size = rd.ReadInt();
            for(int i=0;i<size;i++)
            {
                uis.Add(new DModDllItem(rd));
            }
            size = rd.ReadInt();
            for (int i = 0; i < size; i++)
            {
                ctrls.Add(new DModDllItem(rd));
            }
        }
    }
}
