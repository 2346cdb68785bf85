using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GarneLix.Data;
using GarneLix.Root;
using Xunit;

namespace GarneLix.Tests.Editor
{
    static class EditorData
    {
        // The data classes' new-entry constructors name the entry through RF.T (WPF), so blank entries come from their readers.
        internal static ReadData Blank => new ReadData(new byte[8192]);

        static int n = 1;
        // gives every plain field (and those of its Data sub-objects) its own value, so a field read in another place shows
        internal static T Fill<T>(T o)
        {
            foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object v = f.GetValue(o);
                if (f.FieldType == typeof(short)) f.SetValue(o, (short)n++);
                else if (f.FieldType == typeof(int)) f.SetValue(o, n++);
                else if (f.FieldType == typeof(bool)) f.SetValue(o, n++ % 2 == 0);
                else if (f.FieldType == typeof(string)) f.SetValue(o, "s" + n++);
                else if (v is Dictionary<short, short> d) d[(short)n++] = (short)n++;
                else if (v != null && f.FieldType.Namespace == "GarneLix.Data" && f.FieldType.IsClass) Fill(v);
            }
            return o;
        }

        internal static string TempFile(byte[] bytes)
        {
            string p = Path.GetTempFileName();
            File.WriteAllBytes(p, bytes);
            return p;
        }
    }

    public class DatabaseTests
    {
        [Fact]
        public void EveryEntryTypeComesBackFromTheSettingsFile()
        {
            // a settings file of version 17 with no entries, read as RP.openProject reads ifset.ifset
            byte[] empty = new byte[8192];
            empty[0] = 17;
            var set = new DSet(EditorData.TempFile(empty));
            set.setArms.Add(EditorData.Fill(new DSetArms(EditorData.Blank)));
            set.setArmor.Add(EditorData.Fill(new DSetArmor(EditorData.Blank)));
            set.setBullet.Add(EditorData.Fill(new DSetBullet(EditorData.Blank)));
            set.setBlock.Add(EditorData.Fill(new DSetInteractionBlock(EditorData.Blank)));
            set.setItem.Add(EditorData.Fill(new DSetItem(EditorData.Blank)));
            set.setSkill.Add(EditorData.Fill(new DSetSkill(EditorData.Blank)));
            set.setState.Add(EditorData.Fill(new DSetState(EditorData.Blank)));
            set.setItem.Add(EditorData.Fill(new DSetItem(EditorData.Blank)));
            set.sEnemy.Add(EditorData.Fill(new DSEnemy(EditorData.Blank)));
            set.sActor.Add(EditorData.Fill(new DSActor(EditorData.Blank)));
            set.setAttribute.Add(EditorData.Fill(new DSetAttribute(EditorData.Blank)));
            set.setEvent.Add(EditorData.Fill(new DSet.DSetEvent(EditorData.Blank)));
            EditorData.Fill(set.setAll);
            byte[] bytes = set.write(); // DSet.save() writes these bytes to RV.WorkPath (RV: WPF), so the test writes the file itself

            var back = new DSet(EditorData.TempFile(bytes));
            Assert.Equal(new[] { 1, 1, 1, 1, 2, 1, 1 }, new[] { back.setArms.Count, back.setArmor.Count, back.setBullet.Count,
                back.setBlock.Count, back.setItem.Count, back.setSkill.Count, back.setState.Count });
            Assert.Equal(set.setItem[1].name, back.setItem[1].name);
            Assert.Equal(set.setArms[0].cState, back.setArms[0].cState);
            Assert.Equal(bytes, back.write());
        }
    }
}
