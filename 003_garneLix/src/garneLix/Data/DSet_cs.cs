/*
 * Keeps a set of typed record lists plus one DSetAll record and round-trips them through a binary
 * stream. init reads a version short, the DSetAll block, then for each list a count followed by
 * that many records; write emits the same sequence in the same order, so the two must be changed
 * together. The Maker*Id methods hand out the next free id for a list, and the Find* methods look
 * records up by id. The *ForCtrl methods load a list into a WPF ComboBox with each id in the item
 * Tag, which setForCtrl and selelctForCtrl read back as a short. To17 rewrites loaded data into
 * the version-17 layout, saves it and writes new script and UI files into the work folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using GarneLix.Root;
using GarneLix.DataAvg;
using System.IO;

namespace GarneLix.Data
{
    [Serializable()]
    public class DSet
    {
        /// <summary>
        /// Layout version, written first by write and read first by init. It is static, so one
        /// value is shared by every DSet: the initializer 11 lasts only until a constructor sets 17
        /// or init stores the short read from a stream.
        /// </summary>
        public static short code = 11;
        /// <summary>
        /// Single settings record, serialized ahead of all the lists.
        /// </summary>
        public DSetAll setAll;
        public List<DSActor> sActor;
        public List<DSetInteractionBlock> setBlock;
        public List<DSetItem> setItem;
        public List<DSetArms> setArms;
        public List<DSetArmor> setArmor;
        public List<DSEnemy> sEnemy;
        public List<DSetState> setState;
        public List<DSetAttribute> setAttribute;
        public List<DSetSkill> setSkill;
        public List<DSetBullet> setBullet;
        public List<DSetEvent> setEvent;

        public DSet()
        {
            code = 17;
            setAll = new DSetAll();
            sActor = new List<DSActor>();
            // MakerActorId runs after sActor was just replaced by an empty list, so this first
            // actor always gets id 1.
            sActor.Add(new DSActor(MakerActorId()));
            setBlock = new List<DSetInteractionBlock>();
            setItem = new List<DSetItem>();
            setArms = new List<DSetArms>();
            setArmor = new List<DSetArmor>();
            sEnemy = new List<DSEnemy>();
            setState = new List<DSetState>();
            setAttribute = new List<DSetAttribute>();
            setSkill = new List<DSetSkill>();
            setBullet = new List<DSetBullet>();
            setEvent = new List<DSetEvent>();
        }
        public DSet(string file)
        {
            // A missing file is not an error; the else branch builds the same defaults as the
            // parameterless constructor, leaving one actor with id 1 and every other list empty.
            if (File.Exists(file))
            {
                ReadData rd = new ReadData(file);
                init(rd);
            }
            else
            {
                code = 17;
                setAll = new DSetAll();
                sActor = new List<DSActor>();
                sActor.Add(new DSActor(MakerActorId()));
                setBlock = new List<DSetInteractionBlock>();
                setItem = new List<DSetItem>();
                setArms = new List<DSetArms>();
                setArmor = new List<DSetArmor>();
                sEnemy = new List<DSEnemy>();
                setState = new List<DSetState>();
                setAttribute = new List<DSetAttribute>();
                setSkill = new List<DSetSkill>();
                setBullet = new List<DSetBullet>();
                setEvent = new List<DSetEvent>();
            }
        }
        /// <summary>
        /// Fills this instance from rd in stream order; every list is replaced before reading, so
        /// calling init on a populated instance discards its old records rather than appending to
        /// them.
        /// </summary>
        public void init(ReadData rd)
        {
            code = rd.ReadShort();
            sActor = new List<DSActor>();
            setBlock = new List<DSetInteractionBlock>();
            setItem = new List<DSetItem>();
            setArms = new List<DSetArms>();
            setArmor = new List<DSetArmor>();
            sEnemy = new List<DSEnemy>();
            setState = new List<DSetState>();
            setAttribute = new List<DSetAttribute>();
            setSkill = new List<DSetSkill>();
            setBullet = new List<DSetBullet>();
            setEvent = new List<DSetEvent>();
            // setAll is read straight after the version short and before the first count, the same
            // position write gives it.
            setAll = new DSetAll(rd);
            // Each section is an int count followed by that many records, read by each record
            // type's ReadData constructor. A count of 0 leaves the list empty, and a negative
            // count skips the loop the same way.
            int length = rd.ReadInt();
            for (int i = 0; i < length; i++)
            {
                sActor.Add(new DSActor(rd));
            }
            length = rd.ReadInt();
            for (int i = 0; i < length; i++)
            {
                setBlock.Add(new DSetInteractionBlock(rd));
            }
            length = rd.ReadInt();
            for (int i = 0; i < length; i++)
            {
                setItem.Add(new DSetItem(rd));
            }
            length = rd.ReadInt();
            for (int i = 0; i < length; i++)
            {
                setArms.Add(new DSetArms(rd));
            }
            length = rd.ReadInt();
            for (int i = 0; i < length; i++)
            {
                setArmor.Add(new DSetArmor(rd));
            }
            length = rd.ReadInt();
            for (int i = 0; i < length; i++)
            {
                sEnemy.Add(new DSEnemy(rd));
            }
            length = rd.ReadInt();
            for (int i = 0; i < length; i++)
            {
                setState.Add(new DSetState(rd));
            }
            length = rd.ReadInt();
            for (int i = 0; i < length; i++)
            {
                setAttribute.Add(new DSetAttribute(rd));
            }
            length = rd.ReadInt();
            for (int i = 0; i < length; i++)
            {
                setSkill.Add(new DSetSkill(rd));
            }
            length = rd.ReadInt();
            for (int i = 0; i < length; i++)
            {
                setBullet.Add(new DSetBullet(rd));
            }
            length = rd.ReadInt();
            for (int i = 0; i < length; i++)
            {
                setEvent.Add(new DSetEvent(rd));
            }
        }
        /// <summary>
        /// Builds the byte image that init parses. Nothing in the stream labels a section, so the
        /// order here must match init exactly: swapping the setItem and setArms blocks would make
        /// init read item bytes as arms.
        /// </summary>
        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aShort(code);
            wd.aByte(setAll.write());
            // Each list is prefixed by its Count so init knows how many records to read before
            // moving on to the next section.
            wd.aInt(sActor.Count);
            for (int i = 0; i < sActor.Count; i++)
            {
                wd.aByte(sActor[i].write());
            }
            wd.aInt(setBlock.Count);
            for (int i = 0; i < setBlock.Count; i++)
            {
                wd.aByte(setBlock[i].write());
            }
            wd.aInt(setItem.Count);
            for (int i = 0; i < setItem.Count; i++)
            {
                wd.aByte(setItem[i].write());
            }
            wd.aInt(setArms.Count);
            for (int i = 0; i < setArms.Count; i++)
            {
                wd.aByte(setArms[i].write());
            }
            wd.aInt(setArmor.Count);
            for (int i = 0; i < setArmor.Count; i++)
            {
                wd.aByte(setArmor[i].write());
            }
            wd.aInt(sEnemy.Count);
            for (int i = 0; i < sEnemy.Count; i++)
            {
                wd.aByte(sEnemy[i].write());
            }
            wd.aInt(setState.Count);
            for (int i = 0; i < setState.Count; i++)
            {
                wd.aByte(setState[i].write());
            }
            wd.aInt(setAttribute.Count);
            for (int i = 0; i < setAttribute.Count; i++)
            {
                wd.aByte(setAttribute[i].write());
            }
            wd.aInt(setSkill.Count);
            for (int i = 0; i < setSkill.Count; i++)
            {
                wd.aByte(setSkill[i].write());
            }
            wd.aInt(setBullet.Count);
            for (int i = 0; i < setBullet.Count; i++)
            {
                wd.aByte(setBullet[i].write());
            }
            wd.aInt(setEvent.Count);
            for (int i = 0; i < setEvent.Count; i++)
            {
                wd.aByte(setEvent[i].write());
            }
            return wd.getByts();
        }
        public void save()
        {
            // Always writes to setting.if under the current work path, wherever this instance was
            // loaded from.
            WriteData.writeFile(write(), RV.WorkPath + "setting.if");
        }
        /// <summary>
        /// Converts this data to version 17 in place, then saves it and replaces the work folder's
        /// flow, script and UI files from the template resources in the application directory.
        /// </summary>
        public void To17()
        {
            code = 17;
            // The four labels go in at positions 0 to 3, the same numbers used as keys in each
            // actor's parts dictionary below.
            setAll.parts = new List<string>();
            setAll.titleFile = "Menu/Title.json";
            setAll.parts.Add(RF.T("主体"));
            setAll.parts.Add(RF.T("衣装"));
            setAll.parts.Add(RF.T("靴"));
            setAll.parts.Add(RF.T("装飾"));
            setAll.maxItems = 4;
            setAll.maxSkills = 5;
            setAll.talkUIid = 1;
            setAll.MsgUIid = 2;
            setAll.MsgIfid = 1;
            // Each actor's four separate equipment ids are copied into parts under keys 0 to 3, in
            // the order of the labels above; the dictionary is recreated, so any entries it
            // already held are dropped.
            foreach (var item in sActor)
            {
                item.parts = new Dictionary<short, short>();
                item.parts.Add(0, item.helmetId);
                item.parts.Add(1, item.armorId);
                item.parts.Add(2, item.shoesId);
                item.parts.Add(3, item.ornamentsId);
            }
            setAll.newKey = new short[30];
            // Saving happens before any resource is copied, so setting.if already holds the
            // version-17 data if a later copy or load throws.
            save();
            // Template folders are resolved against the application's base directory, not the work
            // path.
            string bp = AppDomain.CurrentDomain.BaseDirectory;
            // gameType 0 and 1 pick the 2D or 3D flow folder and template set. For any other value
            // nothing is copied, and the loads below read whatever already sits at those paths.
            if (RV.NowProject.gameType == 0)
            {
                RP.DirCop(bp + "Res/Flow/2D", RV.WorkPath + "Flow/", true);
                copyRes(bp, "Res/sce_2d_2006_a101");
            }
            else if (RV.NowProject.gameType == 1)
            {
                RP.DirCop(bp + "Res/Flow/3D", RV.WorkPath + "Flow/", true);
                copyRes(bp, "Res/sce_2d_2006_a102");
            }
            // These loads must follow copyRes, because they read the Main.json and Datas.bin files
            // it has just written.
            RV.NowScript = new DScript(RV.WorkPath + "script/Main.json");
            RV.UIs = new GarneLix.SelfUI.Data.DUI(new ReadData(RV.WorkPath + "UI/Datas.bin"));
            // The freshly loaded UI data takes the current project's key before being written
            // back.
            RV.UIs.key = RV.NowProject.key;
            RV.UIs.save();
        }
        /// <summary>
        /// Copies a title script and UI data file from template folder b, chosen by
        /// RV.TInfo.language. A value of 2 selects the jp files, while 1 and every other value take
        /// the zh files. Both land at fixed destinations under RV.WorkPath.
        /// </summary>
        private void copyRes(string bp, string b)
        {
            if (RV.TInfo.language == 1)
            {
                RP.FileCopy(bp + b + "/Title/zh.json", RV.WorkPath + "script/Main.json");
                RP.FileCopy(bp + b + "/UI/zh.bin", RV.WorkPath + "UI/Datas.bin");
            }
            else if (RV.TInfo.language == 2)
            {
                RP.FileCopy(bp + b + "/Title/jp.json", RV.WorkPath + "script/Main.json");
                RP.FileCopy(bp + b + "/UI/jp.bin", RV.WorkPath + "UI/Datas.bin");
            }
            else
            {
                RP.FileCopy(bp + b + "/Title/zh.json", RV.WorkPath + "script/Main.json");
                RP.FileCopy(bp + b + "/UI/zh.bin", RV.WorkPath + "UI/Datas.bin");
            }
        }
        /// <summary>
        /// Returns one more than the highest enemy id, or 1 when the list is empty or every id is
        /// below 1. For example, ids 3, 7 and 5 give 8. Gaps left by deleted records are not
        /// reused, and an existing id of 32767 makes the short cast wrap to -32768.
        /// </summary>
        public short MakerEnemyId()
        {
            short a = 1;
            for (int i = 0; i < sEnemy.Count; i++)
            {
                if (sEnemy[i].id >= a)
                    a = (short)(sEnemy[i].id + 1);
            }
            return a;
        }
        /// <summary>
        /// Same highest-plus-one scheme as MakerEnemyId, applied to actors; on an empty list it
        /// yields 1.
        /// </summary>
        public short MakerActorId()
        {
            short a = 1;
            for (int i = 0; i < sActor.Count; i++)
            {
                if (sActor[i].id >= a)
                    a = (short)(sActor[i].id + 1);
            }
            return a;
        }
        /// <summary>
        /// Highest item id plus one, or 1 for an empty list.
        /// </summary>
        public short MakerItemId()
        {
            short a = 1;
            for (int i = 0; i < setItem.Count; i++)
            {
                if (setItem[i].id >= a)
                    a = (short)(setItem[i].id + 1);
            }
            return a;
        }
        /// <summary>
        /// Highest bullet id plus one, or 1 for an empty list.
        /// </summary>
        public short MakerBulletId()
        {
            short a = 1;
            for (int i = 0; i < setBullet.Count; i++)
            {
                if (setBullet[i].id >= a)
                    a = (short)(setBullet[i].id + 1);
            }
            return a;
        }
        /// <summary>
        /// Highest attribute id plus one, or 1 for an empty list.
        /// </summary>
        public short MakerAttributeId()
        {
            short a = 1;
            for (int i = 0; i < setAttribute.Count; i++)
            {
                if (setAttribute[i].id >= a)
                    a = (short)(setAttribute[i].id + 1);
            }
            return a;
        }
        /// <summary>
        /// Highest state id plus one, or 1 for an empty list.
        /// </summary>
        public short MakerStateId()
        {
            short a = 1;
            for (int i = 0; i < setState.Count; i++)
            {
                if (setState[i].id >= a)
                    a = (short)(setState[i].id + 1);
            }
            return a;
        }
        /// <summary>
        /// Highest skill id plus one, or 1 for an empty list.
        /// </summary>
        public short MakerSkillId()
        {
            short a = 1;
            for (int i = 0; i < setSkill.Count; i++)
            {
                if (setSkill[i].id >= a)
                    a = (short)(setSkill[i].id + 1);
            }
            return a;
        }
        /// <summary>
        /// Highest arms id plus one, or 1 for an empty list.
        /// </summary>
        public short MakerArmsId()
        {
            short a = 1;
            for (int i = 0; i < setArms.Count; i++)
            {
                if (setArms[i].id >= a)
                    a = (short)(setArms[i].id + 1);
            }
            return a;
        }
        /// <summary>
        /// Highest armor id plus one, or 1 for an empty list.
        /// </summary>
        public short MakerArmorId()
        {
            short a = 1;
            for (int i = 0; i < setArmor.Count; i++)
            {
                if (setArmor[i].id >= a)
                    a = (short)(setArmor[i].id + 1);
            }
            return a;
        }
        /// <summary>
        /// Event ids are int, so this variant has no short cast; ids 2 and 40000 give 40001.
        /// </summary>
        public int MakerEventId()
        {
            int a = 1;
            for (int i = 0; i < setEvent.Count; i++)
            {
                if (setEvent[i].id >= a)
                    a = setEvent[i].id + 1;
            }
            return a;
        }
        /// <summary>
        /// Highest block id plus one, or 1 for an empty list.
        /// </summary>
        public short MakerBlockId()
        {
            short a = 1;
            for (int i = 0; i < setBlock.Count; i++)
            {
                if (setBlock[i].id >= a)
                    a = (short)(setBlock[i].id + 1);
            }
            return a;
        }

        /// <summary>
        /// Linear scan that returns the first enemy whose id matches, or null if none does. The
        /// object returned is the one held in the list, so edits to it change the stored record.
        /// </summary>
        public DSEnemy FindEnemy(short id)
        {
            for (int i = 0; i < sEnemy.Count; i++)
            {
                if (sEnemy[i].id == id)
                    return sEnemy[i];
            }
            return null;
        }
        /// <summary>
        /// First event with this int id, or null; the same scan is used by every Find method below.
        /// </summary>
        public DSetEvent FindEventId(int id)
        {
            for (int i = 0; i < setEvent.Count; i++)
            {
                if (setEvent[i].id == id)
                    return setEvent[i];
            }
            return null;
        }
        /// <summary>
        /// First block with this id, or null.
        /// </summary>
        public DSetInteractionBlock FindBlockId(short id)
        {
            for (int i = 0; i < setBlock.Count; i++)
            {
                if (setBlock[i].id == id)
                    return setBlock[i];
            }
            return null;
        }
        /// <summary>
        /// First skill with this id, or null.
        /// </summary>
        public DSetSkill FindSkillId(short id)
        {
            for (int i = 0; i < setSkill.Count; i++)
            {
                if (setSkill[i].id == id)
                    return setSkill[i];
            }
            return null;
        }
        /// <summary>
        /// First bullet with this id, or null.
        /// </summary>
        public DSetBullet FindBulletId(short id)
        {
            for (int i = 0; i < setBullet.Count; i++)
            {
                if (setBullet[i].id == id)
                    return setBullet[i];
            }
            return null;
        }
        /// <summary>
        /// First item with this id, or null.
        /// </summary>
        public DSetItem FindItemId(short id)
        {
            for (int i = 0; i < setItem.Count; i++)
            {
                if (setItem[i].id == id)
                    return setItem[i];
            }
            return null;
        }
        /// <summary>
        /// First arms record with this id, or null.
        /// </summary>
        public DSetArms FindArmsId(short id)
        {
            for (int i = 0; i < setArms.Count; i++)
            {
                if (setArms[i].id == id)
                    return setArms[i];
            }
            return null;
        }
        /// <summary>
        /// First armor record with this id, or null.
        /// </summary>
        public DSetArmor FindArmorId(short id)
        {
            for (int i = 0; i < setArmor.Count; i++)
            {
                if (setArmor[i].id == id)
                    return setArmor[i];
            }
            return null;
        }
        /// <summary>
        /// First actor with this id, or null.
        /// </summary>
        public DSActor FindActorId(short id)
        {
            for (int i = 0; i < sActor.Count; i++)
            {
                if (sActor[i].id == id)
                    return sActor[i];
            }
            return null;
        }
        /// <summary>
        /// First state with this id, or null.
        /// </summary>
        public DSetState FindStateId(short id)
        {
            for (int i = 0; i < setState.Count; i++)
            {
                if (setState[i].id == id)
                    return setState[i];
            }
            return null;
        }
        public void actionForCtrl(ComboBox cb)
        {
            cb.Items.Clear();
            List<string> list = null;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    ComboBoxItem cbi = new ComboBoxItem();
                    cbi.Content = i.ToString("D3") + "：" + list[i];
                    cb.Items.Add(cbi);
                }
            }
        }
        /// <summary>
        /// Refills cb with one entry per actor, labelled as a three-digit id, a full-width colon
        /// and the name. For example, id 7 named Slime shows "007：Slime", and ids above 999 show
        /// all their digits. The Tag holds the id boxed as a short, which setForCtrl and
        /// selelctForCtrl depend on.
        /// </summary>
        public void actorForCtlr(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < sActor.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = sActor[i].id.ToString("D3") + "：" + sActor[i].name;
                cbi.Tag = sActor[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Same labelling and short Tag as actorForCtlr, for blocks.
        /// </summary>
        public void blockForCtrl(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < setBlock.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = setBlock[i].id.ToString("D3") + "：" + setBlock[i].name;
                cbi.Tag = setBlock[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Same labelling and short Tag, for items.
        /// </summary>
        public void itemForCtrl(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < setItem.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = setItem[i].id.ToString("D3") + "：" + setItem[i].name;
                cbi.Tag = setItem[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Same labelling and short Tag, for arms.
        /// </summary>
        public void ArmsForCtrl(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < setArms.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = setArms[i].id.ToString("D3") + "：" + setArms[i].name;
                cbi.Tag = setArms[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Same labelling and short Tag, for armor.
        /// </summary>
        public void ArmorForCtlr(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < setArmor.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = setArmor[i].id.ToString("D3") + "：" + setArmor[i].name;
                cbi.Tag = setArmor[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Same labelling and short Tag, for enemies.
        /// </summary>
        public void enemyForCtlr(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < sEnemy.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = sEnemy[i].id.ToString("D3") + "：" + sEnemy[i].name;
                cbi.Tag = sEnemy[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Same labelling and short Tag, for states.
        /// </summary>
        public void stateForCtlr(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < setState.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = setState[i].id.ToString("D3") + "：" + setState[i].name;
                cbi.Tag = setState[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Same labelling and short Tag, for attributes.
        /// </summary>
        public void attributeForCtlr(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < setAttribute.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = setAttribute[i].id.ToString("D3") + "：" + setAttribute[i].name;
                cbi.Tag = setAttribute[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Same labelling and short Tag, for skills.
        /// </summary>
        public void skillForCtlr(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < setSkill.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = setSkill[i].id.ToString("D3") + "：" + setSkill[i].name;
                cbi.Tag = setSkill[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Same labelling and short Tag, for bullets.
        /// </summary>
        public void bulletForCtlr(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < setBullet.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = setBullet[i].id.ToString("D3") + "：" + setBullet[i].name;
                cbi.Tag = setBullet[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Same labelling as the other lists, but the Tag is a boxed int because event ids are int.
        /// </summary>
        public void eventForCtlr(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < setEvent.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = setEvent[i].id.ToString("D3") + "：" + setEvent[i].name;
                cbi.Tag = setEvent[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Fills cb with a fixed list of eleven choices whose Tag is each one's array position, 0
        /// to 10, boxed as int. The stored value is that position, so inserting or reordering
        /// entries changes the meaning of every later value.
        /// </summary>
        public void powForCtlr(ComboBox cb)
        {
            cb.Items.Clear();
            string[] pows=new string[] { RF.T("指定なし"), RF.T("未使用一"), "動作中条件分岐", "動作中條件分歧", RF.T("False（偽）"), RF.T("TRUE（真）"), RF.T("AND（且つ）"), RF.T("OR（又は）"), RF.T("文字列"),RF.T("数値"),RF.T("キー入力")};
            for (int i = 0; i < pows.Length; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = pows[i];
                cbi.Tag=i;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Sets IsSelected on every item whose Tag equals id. Tags arrive boxed either as short or
        /// as int, so each is unboxed by its exact type, and any other Tag leaves itid at -1. For
        /// example, an int Tag of 5 with id 5 selects that item.
        /// </summary>
        public void setForCtrl(ComboBox cb,short id)
        {
            for (int i = 0; i < cb.Items.Count; i++)
            {
                ComboBoxItem cbi=cb.Items[i] as ComboBoxItem;
                short itid = -1;

                if (cbi.Tag is short)
                {
                    itid = (short)cbi.Tag;
                }
                else if (cbi.Tag is int)
                {
                    // A boxed int must be unboxed as int before narrowing; casting it straight to
                    // short would throw InvalidCastException.
                    itid = (short)(int)cbi.Tag;
                }
                if (itid == id)
                    cbi.IsSelected = true;
            }
        }
        /// <summary>
        /// Returns the selected item's Tag as a short. It returns 0 when nothing is selected, when
        /// the Tag is null, or when the Tag is neither short nor int; 0 is below the first id any
        /// Maker*Id hands out.
        /// </summary>
        public short selelctForCtrl(ComboBox cb)
        {
            if (cb.SelectedItem == null)
                return 0;
            ComboBoxItem item = cb.SelectedItem as ComboBoxItem;
            if (item.Tag == null)
                return 0;
            if (item.Tag is short)
            {
                return (short)item.Tag;
            }
            else if (item.Tag is int)
            {
                // Int Tags are narrowed by the cast, so an event id of 40000 comes back as -25536.
                return (short)(int)item.Tag;
            }
            return 0;
        }
        /// <summary>
        /// Represents one event record: an int id, a name, a start condition, two flags and a list
        /// of DEvent steps. The ReadData constructor and write use the order id, name, logic,
        /// isParallel, autoRun, count, steps. That differs from the declaration order, so it is the
        /// stream order that must be kept in step.
        /// </summary>
        [Serializable()]
        public class DSetEvent
        {
            public int id;//事件ID
            public string name;//事件名
            public DIf logic;//启动条件
            public bool autoRun;
            public bool isParallel;
            public List<DEvent> events;
            public DSetEvent(int id)
            {
                this.id = id;
                // The default name is a localized prefix followed by the id, so event 3 gets that
                // prefix plus "3".
                name = RF.T("ビベント") + id.ToString();
                logic = new DIf();
                autoRun = false;
                isParallel = false;
                events = new List<DEvent>();
            }
            public DSetEvent(ReadData rd)
            {
                this.id = rd.ReadInt();
                name = rd.ReadString();
                logic = new DIf(rd);
                isParallel = rd.ReadBool();
                events = new List<DEvent>();
                // autoRun is read after isParallel, the order write emits them in.
                autoRun = rd.ReadBool();
                int size = rd.ReadInt();
                for (int i = 0; i < size; i++)
                {
                    // Each step starts out blank and is filled by read, which consumes its bytes
                    // from rd; write produces those bytes with DEvent.save.
                    DEvent ee = new DEvent(null, false);
                    ee.read(rd);
                    events.Add(ee);
                }
            }
            public byte[] write()
            {
                WriteData wd = new WriteData();
                wd.aInt(id);
                wd.aString(name);
                wd.aByte(logic.write());
                wd.aBool(isParallel);
                wd.aBool(autoRun);
                wd.aInt(events.Count);
                for (int i = 0; i < events.Count; i++)
                {
                    wd.aByte(events[i].save());
                }
                return wd.getByts();
            }

        }
        /// <summary>
        /// Represents an appearance record that serializes with static WriteData helpers into a
        /// List&lt;byte&gt; instead of a WriteData instance. Its fields are read back in the same
        /// order: id, name, Sex, Complexion, then six ShowItem pairs from hairstyle to accessories.
        /// </summary>
        [Serializable()]
        public class DSetActor
        {
            public int id;//ID
            public string name;//名字
            public bool Sex;//性别
            public int Complexion;//肤色
            public ShowItem ShowHairstyle;//发型显示
            public ShowItem ShowFace;//脸部显示
            public ShowItem ShowJacket;//外衣
            public ShowItem ShowTrousers;//下衣
            public ShowItem ShowShoes;//鞋
            public ShowItem ShowAccessories;//饰品
            public DSetActor(int id, string name)
            {
                this.id = id;
                this.name = name;
                Sex = true;
                Complexion = 0;
                ShowHairstyle = new ShowItem(1, 0);
                ShowFace = new ShowItem(1, 0);
                ShowJacket = new ShowItem(1, 0);
                ShowTrousers = new ShowItem(1, 0);
                ShowShoes = new ShowItem(1, 0);
                // Every display part starts with image id 1 and hue 0 except accessories, which
                // start with image id 0.
                ShowAccessories = new ShowItem(0, 0);
            }
            public DSetActor(ReadData rd)
            {
                id = rd.ReadInt();
                name = rd.ReadString();
                Sex = rd.ReadBool();
                Complexion = rd.ReadInt();
                ShowHairstyle = new ShowItem(rd);
                ShowFace = new ShowItem(rd);
                ShowJacket = new ShowItem(rd);
                ShowTrousers = new ShowItem(rd);
                ShowShoes = new ShowItem(rd);
                ShowAccessories = new ShowItem(rd);
            }
            public byte[] write()
            {
                List<byte> ls = new List<byte>();
                WriteData.writeInt(ls, id);
                WriteData.writeString(ls, name);
                WriteData.writeBool(ls, Sex);
                WriteData.writeInt(ls, Complexion);
                // ShowItem bytes are appended directly with no count or marker, so the reader
                // relies on the fixed sequence of six parts.
                ls.AddRange(ShowHairstyle.write());
                ls.AddRange(ShowFace.write());
                ls.AddRange(ShowJacket.write());
                ls.AddRange(ShowTrousers.write());
                ls.AddRange(ShowShoes.write());
                ls.AddRange(ShowAccessories.write());
                return ls.ToArray();
            }
            /// <summary>
            /// Represents an image id and hue pair, written id first then hue; the ReadData
            /// constructor reads them back in that order.
            /// </summary>
            [Serializable()]
            public class ShowItem
            {
                public int id;//图档ID
                public int hue;//色相
                public ShowItem(int id = 0, int hue = 0)
                {
                    this.id = id;
                    this.hue = hue;
                }
                public ShowItem(ReadData rd)
                {
                    id = rd.ReadInt();
                    hue = rd.ReadInt();
                }                
                public byte[] write()
                {
                    List<byte> ls = new List<byte>();
                    WriteData.writeInt(ls, id);
                    WriteData.writeInt(ls, hue);
                    return ls.ToArray();
                }
            }
        }
    }
}
