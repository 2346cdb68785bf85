/*
 * Holds a project's UI definitions, a list of DUIMain screens and a list of DUISelfCtrl controls
 * under a key, and turns them to and from bytes. The reading constructor consumes a ReadData
 * stream in the same order that write() produces it: a leading int, the key, the screen count and
 * screens, then the control count and controls. New ids come from scanning each list for its
 * highest id, lookups walk the list by id, and save() writes the serialised bytes to uis.if in the
 * work path.
 */
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace GarneLix.SelfUI.Data
{
    [Serializable]
    public class DUI
    {
        /// <summary>
        /// Static, so every instance shares it, and each construction overwrites it: a new object
        /// sets 7, and a read object takes the stream's leading int.
        /// </summary>
        public static int code;
        public string key;//标识符
        public List<DUIMain> uis;
        public List<DUISelfCtrl> ctrls;
        public DUI(string key) {
            code = 7;
            this.key = key;
            this.uis = new List<DUIMain>();
            this.ctrls = new List<DUISelfCtrl>();
        }
        public DUI(GarneLix.Root.ReadData rd)
        {
            code = rd.ReadInt();
            this.key = rd.ReadString();

            int count = rd.ReadInt();
            uis = new List<DUIMain>();
            for (int i = 0; i < count; i++)
            {
                DUIMain ui = new DUIMain(rd);
                uis.Add(ui);
            }

            count = rd.ReadInt();
            ctrls = new List<DUISelfCtrl>();
            for (int i = 0; i < count; i++)
            {
                DUISelfCtrl ctrl = new DUISelfCtrl(rd);
                ctrls.Add(ctrl);
            }
        }
        public byte[] write()
        {
            GarneLix.Root.WriteData wd = new GarneLix.Root.WriteData();
            // The leading int is always the literal 7, not the value of code.
            wd.aInt(7, -1);
            wd.aString(this.key, -1);
            wd.aInt(uis.Count, -1);
            for (int i = 0; i < uis.Count; i++)
            {
                wd.aByte(uis[i].write(), -1);
            }
            wd.aInt(ctrls.Count, -1);
            for (int i = 0; i < ctrls.Count; i++)
            {
                wd.aByte(ctrls[i].write(), -1);
            }
            return wd.getByts();
        }
        /// <summary>
        /// Returns one more than the highest screen id, or 1 when the list is empty; ids 3, 1, 5
        /// give 6, and gaps left by removed ids are not reused. MakeCtrlId applies the same rule to
        /// controls.
        /// </summary>
        public int MakeUIId()
        {
            int id = 1;
            for (int i = 0; i < uis.Count; i++)
            {
                if (uis[i].id >= id)
                {
                    id = uis[i].id + 1;
                }
            }
            return id;
        }
        public int MakeCtrlId()
        {
            int id = 1;
            for (int i = 0; i < ctrls.Count; i++)
            {
                if (ctrls[i].id >= id)
                {
                    id = ctrls[i].id + 1;
                }
            }
            return id;
        }
        /// <summary>
        /// Returns the first screen with a matching id, or null when none matches; findCtrl does
        /// the same for controls.
        /// </summary>
        public DUIMain findUI(int id)
        {
            for (int i = 0; i < uis.Count; i++)
            {
                if (uis[i].id == id)
                {
                    return uis[i];
                }
            }
            return null;
        }
        public DUISelfCtrl findCtrl(int id)
        {
            for (int i = 0; i < ctrls.Count; i++)
            {
                if (ctrls[i].id == id)
                {
                    return ctrls[i];
                }
            }
            return null;
        }
        public void save()
        {
            GarneLix.Root.WriteData.writeFile(write(), RV.WorkPath + "/uis.if");
        }
    }
}
