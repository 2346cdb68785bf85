/*
 * Holds the AVG settings data in memory and converts it to and from a flat binary stream. DSetAVG
 * owns one DSetAll block plus lists of CG, BGM, animation and event entries. Each type's ReadData
 * constructor reads fields in exactly the order its write method emits them. Loading goes from the
 * file-path constructor into init, which reads a shared static code, then the DSetAll block, then
 * four count-prefixed lists; save calls write and stores the bytes under RV.WorkPath. The
 * remaining helpers hand out the next free id, look entries up by id, and fill or read WPF
 * ComboBox controls whose item Tags carry those ids.
 */
using GarneLix.Data;
using static GarneLix.Data.DSet;
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace GarneLix.DataAvg
{
    /// <summary>
    /// 数据档-AVG设置
    /// </summary>
    [Serializable]
    public class DSetAVG
    {
        /// AVG固定代码
        public static short code;
        /// <summary>
        /// 整体设置
        /// </summary>
        public DSetAll setAll;
        /// <summary>
        /// CG库列表
        /// </summary>
        public List<DSetCG> setCG;
        /// <summary>
        /// 背景音乐库列表
        /// </summary>
        public List<DSetBGM> setBGM;
        /// <summary>
        /// 资源动画列表
        /// </summary>
        public List<DResAnimBase> setAnim;
        /// <summary>
        /// 事件库列表
        /// </summary>
        public List<DSetEvent> setEvent;
        /// <summary>
        /// 方法：生成序列化数据
        /// </summary>
        public DSetAVG()
        {
            // The parameterless constructor leaves the static code untouched and starts every
            // collection empty, so calling write on a fresh instance emits a zero count for each
            // of the four lists.
            setAll = new DSetAll();
            setCG = new List<DSetCG>();
            setBGM = new List<DSetBGM>();
            setAnim = new List<DResAnimBase>();
            setEvent = new List<DSetEvent>();
        }
        /// <summary>
        /// 方法：生成序列化数据
        /// </summary>
        /// <param name="file">文件路径</param>
        public DSetAVG(String file)
        {
            // A missing file is not treated as an error: the else branch builds the same empty
            // defaults as the parameterless constructor, and the static code keeps whatever value
            // it already had.
            if (System.IO.File.Exists(file))
            {
                ReadData rd = new ReadData(file);
                init(rd);
            }
            else
            {
                setAll = new DSetAll();
                setCG = new List<DSetCG>();
                setBGM = new List<DSetBGM>();
                setAnim = new List<DResAnimBase>();
                setEvent = new List<DSetEvent>();
            }
        }
        /// <summary>
        /// 方法：生成序列化数据
        /// </summary>
        /// <param name="rd">ReadData 数据档 读取数据序列</param> 
        private void init(ReadData rd)
        {
            // The lists are created before any read so the Add calls below have targets; setAll is
            // assigned only after code has been read, because code comes first in the stream.
            setCG = new List<DSetCG>();
            setBGM = new List<DSetBGM>();
            setAnim = new List<DResAnimBase>();
            setEvent = new List<DSetEvent>();

            // code is static, so loading any file overwrites the single value shared by every
            // DSetAVG instance, and write later emits that shared value. Inside this class the
            // simple name resolves to DSetAVG.code, not to the DSet.code imported by the using
            // static directive.
            code = rd.ReadShort();
            setAll = new DSetAll(rd);
            // Each list is stored as an Int32 count followed by that many entries, and this one
            // counter variable is reused for all four lists. The order CG, BGM, animation, event
            // must match write exactly, or every later value is read from the wrong offset.
            Int32 setCG_Count = rd.ReadInt();
            for (Int32 i = 0; i < setCG_Count; i++)
            {
                setCG.Add(new DSetCG(rd));
            }
            setCG_Count = rd.ReadInt();
            for (Int32 i = 0; i < setCG_Count; i++)
            {
                setBGM.Add(new DSetBGM(rd));
            }
            setCG_Count = rd.ReadInt();
            for (Int32 i = 0; i < setCG_Count; i++)
            {
                // A short tag precedes each animation entry and picks which subclass constructor
                // reads the entry's body; write emits the same two tag values.
                short animCode = rd.ReadShort();
                if (animCode == -3310)
                {
                    this.setAnim.Add(new DResAnimFrame(rd));
                }
                else if (animCode == -2801)
                {
                    this.setAnim.Add(new DResAnimParticle(rd));
                }
            }
            // The event list is last in the stream, so nothing follows its entries in this method.
            setCG_Count = rd.ReadInt();
            for (Int32 i = 0; i < setCG_Count; i++)
            {
                setEvent.Add(new DSetEvent(rd));
            }
        }
        /// <summary>
        /// 方法：输出序列化数据
        /// </summary>
        /// <returns>byte[]</returns>
        public byte[] write()
        {
            // The byte layout mirrors init field for field: the shared code, the DSetAll bytes,
            // then each list as its count followed by each entry's own write output.
            WriteData wd = new WriteData();
            wd.aShort(code);
            wd.aByte(setAll.write());

            wd.aInt(this.setCG.Count);
            for (Int32 i = 0; i < this.setCG.Count; i++)
            {
                wd.aByte(this.setCG[i].write());
            }

            wd.aInt(this.setBGM.Count);
            for (Int32 i = 0; i < this.setBGM.Count; i++)
            {
                wd.aByte(this.setBGM[i].write());
            }

            wd.aInt(this.setAnim.Count);
            for (Int32 i = 0; i < this.setAnim.Count; i++)
            {
                // Each animation is written as its type tag followed by its body, using the same
                // tags that init checks to choose DResAnimFrame or DResAnimParticle. The tag and
                // body must stay paired for the file to read back.
                if (this.setAnim[i] is DResAnimFrame)
                {
                    wd.aShort(-3310);
                    wd.aByte((this.setAnim[i] as DResAnimFrame).write());
                }
                else if (this.setAnim[i] is DResAnimParticle)
                {
                    wd.aShort(-2801);
                    wd.aByte((this.setAnim[i] as DResAnimParticle).write());
                }
            }

            wd.aInt(this.setEvent.Count);
            for (Int32 i = 0; i < this.setEvent.Count; i++)
            {
                wd.aByte(this.setEvent[i].write());
            }

            return wd.getByts();
        }
        /// <summary>
        /// 方法：获取CG最大的ID + 1
        /// </summary>
        /// <returns>Int32</returns>
        public Int32 MakerCGId()
        {
            // Starts at 1 and moves past every entry whose id is at or above the current value.
            // The result is one more than the largest id, or 1 when the list is empty or every id
            // is below 1. Example: ids 3, 7, 5 take id from 1 to 4, then to 8, and 5 is below 8,
            // so the result is 8.
            Int32 id = 1;
            for (int i = 0; i < setCG.Count; i++)
            {
                if (setCG[i].id >= id)
                {
                    id = setCG[i].id + 1;
                }
            }
            return id;
        }
        /// <summary>
        /// 方法：获取BGM最大的ID + 1
        /// </summary>
        /// <returns>Int32</returns>
        public Int32 MakerBGMId()
        {
            // Same scan as MakerCGId, applied to the BGM list: ids 2 and 9 yield 10, and an empty
            // list yields 1.
            Int32 id = 1;
            for (int i = 0; i < setBGM.Count; i++)
            {
                if (setBGM[i].id >= id)
                {
                    id = setBGM[i].id + 1;
                }
            }
            return id;
        }
        /// <summary>
        /// 方法：获取动画最大的ID + 1
        /// </summary>
        /// <returns>Int16</returns>
        public Int16 MakerAnimId()
        {
            // The sum is computed as int and narrowed back to Int16 to fit the return type, which
            // matches the short parameter of FindAnimId.
            Int16 id = 1;
            for (int i = 0; i < setAnim.Count; i++)
            {
                if (setAnim[i].id >= id)
                {
                    id = (Int16)(setAnim[i].id + 1);
                }
            }
            return id;
        }
        /// <summary>
        /// 方法：获取事件最大的ID + 1
        /// </summary>
        /// <returns>Int32</returns>
        public Int32 MakerEventId()
        {
            // Same scan applied to the event list; for example, ids 1, 4 and 2 yield 5.
            Int32 id = 1;
            for (int i = 0; i < setEvent.Count; i++)
            {
                if (setEvent[i].id >= id)
                {
                    id = setEvent[i].id + 1;
                }
            }
            return id;
        }
        /// <summary>
        /// 方法：在CG中查找
        /// </summary>
        /// <param name="id">ID</param> 
        /// <returns>DSetCG</returns>
        public DSetCG FindCGId(Int32 id)
        {
            // Linear search that returns the first CG whose id equals the argument, or null when
            // none matches, so callers must check for null before using the result.
            for (int i = 0; i < setCG.Count; i++)
            {
                if (setCG[i].id == id)
                {
                    return setCG[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 方法：在BGM中查找
        /// </summary>
        /// <param name="id">ID</param> 
        /// <returns>DSetBGM</returns>
        public DSetBGM FindBGMId(Int32 id)
        {
            // Returns the first BGM with a matching id, or null when none matches.
            for (int i = 0; i < setBGM.Count; i++)
            {
                if (setBGM[i].id == id)
                {
                    return setBGM[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 方法：在动画中查找
        /// </summary>
        /// <param name="id">ID</param> 
        /// <returns>DResAnimBase</returns>
        public DResAnimBase FindAnimId(Int16 id)
        {
            // The parameter is Int16, unlike the other finders, and null is returned when no
            // animation has that id.
            for (int i = 0; i < setAnim.Count; i++)
            {
                if (setAnim[i].id == id)
                {
                    return setAnim[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 方法：在事件中查找
        /// </summary>
        /// <param name="id">ID</param> 
        /// <returns>DSetEvent</returns>
        public DSetEvent FindEvetId(Int32 id)
        {
            // Returns the first event with a matching id, or null when none matches.
            for (int i = 0; i < setEvent.Count; i++)
            {
                if (setEvent[i].id == id)
                {
                    return setEvent[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 方法：生成ComboBox可选项
        /// </summary>
        /// <param name="cb">ComboBox</param> 
        public void eventForCtlr(ComboBox cb)
        {
            // Existing items are removed first, so repeated calls rebuild the list instead of
            // appending to it.
            cb.Items.Clear();
            for (int i = 0; i < setEvent.Count; i++)
            {
                ComboBoxItem item = new ComboBoxItem();
                // The label is the id padded to at least four digits, then a dot, then the name;
                // id 7 named Intro shows as 0007.Intro, while id 12345 stays 12345.
                item.Content = setEvent[i].id.ToString("0000") + "." + setEvent[i].name;
                // Tag keeps the raw id, so setForCtrl and selelctForCtrl can recover it without
                // parsing the label text.
                item.Tag = setEvent[i].id;
                cb.Items.Add(item);
            }
        }
        /// <summary>
        /// 方法：选择ComboBox值
        /// </summary>
        /// <param name="cb">ComboBox</param>
        /// <param name="id">ID</param>
        public void setForCtrl(ComboBox cb, short id)
        {
            // Every item whose Tag converts to the given short id is marked selected. No item is
            // touched when none matches, so the control keeps its current selection.
            for (int i = 0; i < cb.Items.Count; i++)
            {
                ComboBoxItem item = cb.Items[i] as ComboBoxItem;
                // -1 is the fallback when the Tag is neither Int16 nor Int32, so such items can
                // match only a requested id of -1.
                short _id = -1;
                if (item.Tag is Int16)
                {
                    _id = (Int16)item.Tag;
                }
                else if (item.Tag is Int32)
                {
                    // An Int32 tag, such as the ones cgForCtrl and bgmForCtrl store for int ids,
                    // must be unboxed as Int32 and then narrowed; unboxing it directly to Int16
                    // throws InvalidCastException.
                    _id = (Int16)(Int32)item.Tag;
                }
                if (_id == id)
                {
                    item.IsSelected = true;
                }             
            }
        }
        /// <summary>
        /// 方法：在事件中查找
        /// </summary>
        /// <param name="id">ID</param> 
        /// <returns>DSetEvent</returns>
        public DSetEvent FindEventId(Int32 id)
        {
            for (int i = 0; i < setEvent.Count; i++)
            {
                if (setEvent[i].id == id)
                {
                    return setEvent[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 方法：获取事件菜单ID
        /// </summary>
        /// <param name="cb">Combobox</param>
        /// <returns>Int16</returns>
        public Int16 selelctForCtrl(ComboBox cb)
        {
            // Returns 0 when nothing is selected, when the selected item has no Tag, or when the
            // Tag is some other type, so 0 also serves as the no-selection result.
            if (cb.SelectedItem == null)
                return 0;
            ComboBoxItem cbi = cb.SelectedItem as ComboBoxItem;
            if (cbi.Tag == null)
                return 0;
            else if (cbi.Tag is Int16)
            {
                return (Int16)cbi.Tag;
            }
            else if (cbi.Tag is Int32)
            {
                // Same two-step unbox-then-narrow as in setForCtrl, because the builders store int
                // ids.
                return (Int16)(Int32)cbi.Tag;
            }
            else
                return 0;
        }
        /// <summary>
        /// 方法：生成ComboBox可选择CG项
        /// </summary>
        /// <param name="cb">ComboBox</param>
        public void cgForCtrl(ComboBox cb)
        {
            // Clears the control and refills it from setCG in list order, not sorted by id.
            cb.Items.Clear();
            for (int i = 0; i < setCG.Count; i++)
            {
                ComboBoxItem item = new ComboBoxItem();
                // Uses the same four-digit-plus-name label format as the event list; for example,
                // CG id 8 named CG_8 shows as 0008.CG_8.
                item.Content = setCG[i].id.ToString("0000") + "." + setCG[i].name;
                item.Tag = setCG[i].id;
                cb.Items.Add(item);
            }
        }
        /// <summary>
        /// 方法：生成ComboBox可选择BGM项
        /// </summary>
        /// <param name="cb">ComboBox</param>
        public void bgmForCtrl(ComboBox cb)
        {
            // Clears the control and refills it from setBGM in list order; each Tag holds the int
            // id.
            cb.Items.Clear();
            for (int i = 0; i < setBGM.Count; i++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = setBGM[i].id.ToString("0000") + "." + setBGM[i].name;
                item.Tag = setBGM[i].id;
                cb.Items.Add(item);
            }
        }
        /// <summary>
        /// 方法：保存设置数据档
        /// </summary>
        public void save()
        {
            // The path is a plain concatenation of RV.WorkPath and the file name; no separator is
            // inserted here.
            WriteData.writeFile(write(), RV.WorkPath + "setting.if");
        }
    };
    /// <summary>
    /// 数据档-AVG整体设置
    /// </summary>
    [Serializable]
    public class DSetAll
    {
        /// <summary>
        /// 初始角色ID
        /// </summary>
        public short startActorID;
        /// <summary>
        /// 角色死亡特效
        /// </summary>
        public short actorDieAnimID;
        /// <summary>
        /// 角色升级特效
        /// </summary>
        public short actorLevelupAnimId;
        /// <summary>
        /// 角色生命
        /// </summary>
        public short life;
        /// <summary>
        /// 角色操作键
        /// </summary>
        /// <returns>0上下左右，1左右跳跃</returns>
        public short ctrlUpDown;
        /// <summary>
        /// 画面自动移动
        /// </summary>
        public bool autoMove;
        /// <summary>
        /// 游戏标题文件
        /// </summary>
        public string titleFile;
        /// <summary>
        /// 标题曲
        /// </summary>
        public DSetSound titleMusic;
        /// <summary>
        /// 标题跳过
        /// </summary>
        public bool skipTitle;
        /// <summary>
        /// 角色跳跃上升速度
        /// </summary>
        public short jumpSpeed;
        /// <summary>
        /// 角色跳跃次数
        /// </summary>
        public short jumpTimes;
        /// <summary>
        /// 角色跳跃音效
        /// </summary>
        public DSetSound jumpSound;
        /// <summary>
        /// 碰撞死亡后死亡
        /// </summary>
        public bool blockDieToDie;
        /// <summary>
        /// 底地死亡变更值类型
        /// </summary>
        /// <returns>0生命，1其他</returns>
        public short blockDieType;
        /// <summary>
        /// 底地死亡变更值数值
        /// </summary>
        public short blockDieNum1;
        /// <summary>
        /// 底地死亡变更值数值【增加】
        /// </summary>
        public short blockDieNum2;
        /// <summary>
        /// 角色有重力
        /// </summary>
        public bool haveGravity;
        /// <summary>
        /// 角色重力速度
        /// </summary>
        public short gravityNum;
        /// <summary>
        /// 决定音效
        /// </summary>
        public DSetSound enterSound;
        /// <summary>
        /// 取消音效
        /// </summary>
        public DSetSound cancelSound;
        /// <summary>
        /// 选择移动音效
        /// </summary>
        public DSetSound selectSound;
        /// <summary>
        /// 项目装备音效
        /// </summary>
        public DSetSound equipSound;
        /// <summary>
        /// 角色受伤
        /// </summary>
        public DSetSound injuredSound;

        public short[] key;

        /// <summary>
        /// 游戏文字相关
        /// </summary>
        public int fontSize;//文字大小
        public DColor fontColor;//文字颜色
        /// <summary>
        /// 游戏UI相关
        /// </summary>
        public int talkUIid;//对话框UI ID
        public int MsgUIid;//系统消息UI ID
        public int MsgIfid;//系统消息IF ID
        public int MenuId;//选择菜单UI ID
        public List<string> parts;//装备部位（17版起）
        public short maxItems;//快捷道具数
        public short maxSkills;//快捷技能数
        public short[] newKey;//新操作键
        /// <summary>
        /// 方法：生成序列化数据
        /// </summary>
        public DSetAll()
        {
            // Defaults for a new project; these are the values an unloaded DSetAll writes out.
            startActorID = 1;
            actorDieAnimID = 1;
            actorLevelupAnimId = 0;
            life = 10;
            ctrlUpDown = 0;
            autoMove = false;
            titleFile = "";
            titleMusic = new DSetSound();
            skipTitle = false;
            jumpSpeed = 12;
            jumpTimes = 1;
            jumpSound = new DSetSound();
            blockDieToDie = true;
            blockDieType = 0;
            blockDieNum1 = 10;
            blockDieNum2 = 10;
            haveGravity = true;
            gravityNum = 48;
            enterSound = new DSetSound();
            cancelSound = new DSetSound();
            selectSound = new DSetSound();
            equipSound = new DSetSound();
            injuredSound = new DSetSound();
            // key and newKey each get 30 zeroed slots, because write always emits exactly 30
            // shorts from each array.
            key = new short[30];
            fontSize = 16;
            fontColor = new DColor();
            talkUIid = 1;
            MsgUIid = 1;
            MsgIfid = 1;
            MenuId = 1;
            parts = new List<string>();
            maxItems = 4;
            maxSkills = 5;
            newKey = new short[30];
        }
        /// <summary>
        /// 方法：生成序列化数据
        /// </summary>
        /// <param name="rd">ReadData 数据档 读取数据序列</param> 
        public DSetAll(ReadData rd)
        {
            // Fields are read in the same order write emits them. A new field must go in the same
            // position in both methods, or every later value shifts.
            key = new short[30];
            startActorID = rd.ReadShort();
            actorDieAnimID = rd.ReadShort();
            actorLevelupAnimId = rd.ReadShort();
            life = rd.ReadShort();
            ctrlUpDown = rd.ReadShort();
            autoMove = rd.ReadBool();
            titleFile = rd.ReadString();
            titleMusic = new DSetSound(rd);
            skipTitle = rd.ReadBool();
            jumpSpeed = rd.ReadShort();
            jumpTimes = rd.ReadShort();
            jumpSound = new DSetSound(rd);
            blockDieToDie = rd.ReadBool();
            blockDieType = rd.ReadShort();
            blockDieNum1 = rd.ReadShort();
            blockDieNum2 = rd.ReadShort();
            haveGravity = rd.ReadBool();
            gravityNum = rd.ReadShort();
            enterSound = new DSetSound(rd);
            cancelSound = new DSetSound(rd);
            selectSound = new DSetSound(rd);
            equipSound = new DSetSound(rd);
            injuredSound = new DSetSound(rd);
            // The key block is a fixed run of 30 shorts with no count prefix in front of it.
            for (int i = 0; i < 30; i++)
            {
                key[i] = rd.ReadShort();
            }
            fontSize = rd.ReadInt();
            fontColor = new DColor(rd);
            talkUIid = rd.ReadInt();
            MsgUIid = rd.ReadInt();
            MsgIfid = rd.ReadInt();
            MenuId = rd.ReadInt();
            // parts and newKey are created up front so they are non-null even when the gate below
            // skips them. In that case maxItems and maxSkills stay 0, not the 4 and 5 that the
            // parameterless constructor sets.
            parts = new List<string>();
            newKey = new short[30];
            // This tests DSet.code, a different static from DSetAVG.code, so DSet.code must
            // already hold a suitable value when this runs. The tail block is present only when it
            // is 17 or more, as the note on parts says.
            if (DSet.code >= 17)
            {
                // parts is stored as an Int32 count followed by that many strings; a count of 0
                // leaves the list empty.
                int size = rd.ReadInt();
                for (int i = 0; i < size; i++)
                {
                    parts.Add(rd.ReadString());
                }
                maxItems = rd.ReadShort();
                maxSkills = rd.ReadShort();
                for (int i = 0; i < 30; i++)
                {
                    newKey[i] = rd.ReadShort();
                }
            }
        }
        /// <summary>
        /// 方法：输出序列化数据
        /// </summary>
        /// <returns>byte[]</returns>
        public byte[] write()
        {

            // Mirror of the ReadData constructor. key and newKey must each have at least 30
            // elements, or the loops throw IndexOutOfRangeException.
            WriteData wd = new WriteData();
            wd.aShort(this.startActorID);
            wd.aShort(this.actorDieAnimID);
            wd.aShort(this.actorLevelupAnimId);
            wd.aShort(this.life);
            wd.aShort(this.ctrlUpDown);
            wd.aBool(this.autoMove);
            wd.aString(this.titleFile);
            wd.aByte(this.titleMusic.write());
            wd.aBool(this.skipTitle);
            wd.aShort(this.jumpSpeed);
            wd.aShort(this.jumpTimes);
            wd.aByte(this.jumpSound.write());
            wd.aBool(this.blockDieToDie);
            wd.aShort(this.blockDieType);
            wd.aShort(this.blockDieNum1);
            wd.aShort(this.blockDieNum2);
            wd.aBool(this.haveGravity);
            wd.aShort(this.gravityNum);
            wd.aByte(this.enterSound.write());
            wd.aByte(this.cancelSound.write());
            wd.aByte(this.selectSound.write());
            wd.aByte(this.equipSound.write());
            wd.aByte(this.injuredSound.write());
            for (int i = 0; i < 30; i++)
            {
                wd.aShort(this.key[i]);
            }
            wd.aInt(this.fontSize);
            wd.aByte(this.fontColor.write());
            wd.aInt(this.talkUIid);
            wd.aInt(this.MsgUIid);
            wd.aInt(this.MsgIfid);
            wd.aInt(this.MenuId);
            // Uses the same DSet.code test as reading. While the code is below 17, this block is
            // omitted, and the data reads back with the default tail values described above.
            if (DSet.code >= 17)
            {
                wd.aInt(parts.Count);
                for (int i = 0; i < parts.Count; i++)
                {
                    wd.aString(parts[i]);
                }
                wd.aShort(maxItems);
                wd.aShort(maxSkills);
                for (int i = 0; i < 30; i++)
                {
                    wd.aShort(newKey[i]);
                }
            }
            return wd.getByts();
        }
    }
    /// <summary>
    /// 数据档-AVG设置-BGM
    /// </summary>
    [Serializable]
    public class DSetBGM
    {
        /// <summary>
        /// BGM ID
        /// </summary>
        public int id;
        /// <summary>
        /// BGM名称
        /// </summary>
        public string name;
        /// <summary>
        /// BGM说明
        /// </summary>
        public string text;
        /// <summary>
        /// BGM封面
        /// </summary>
        public string cover;
        /// <summary>
        /// 背景音乐内容
        /// </summary>
        public string music;
        /// <summary>
        /// 速度
        /// </summary>
        public int speed;
        /// <summary>
        /// 方法：生成序列化数据
        /// </summary>
        public DSetBGM(Int32 id)
        {
            // New entries get a generated name, for example id 3 becomes BGM_3, with empty strings
            // and speed 0. There is no parameterless constructor, so an id, typically from
            // MakerBGMId, is required.
            this.id = id;
            this.name = "BGM_" + id.ToString();
            this.text = "";
            this.cover = "";
            this.music = "";
            this.speed = 0;
        }
        /// <summary>
        /// 方法：生成序列化数据
        /// </summary>
        /// <param name="rd">ReadData 数据档 读取数据序列</param> 
        public DSetBGM(ReadData rd)
        {
            // The read order is id, name, text, cover, music, speed, and it must match write.
            id = rd.ReadInt();
            name = rd.ReadString();
            text = rd.ReadString();
            cover = rd.ReadString();
            music = rd.ReadString();
            speed = rd.ReadInt();
        }
        /// <summary>
        /// 方法：输出序列化数据
        /// </summary>
        /// <returns>byte[]</returns>
        public byte[] write()
        {
            // Emits the same six fields in the same order the ReadData constructor consumes them.
            WriteData wd = new WriteData();
            wd.aInt(this.id);
            wd.aString(this.name);
            wd.aString(this.text);
            wd.aString(this.cover);
            wd.aString(this.music);
            wd.aInt(this.speed);
            return wd.getByts();
        }
    }
    /// <summary>
    /// 数据档-AVG设置-CG
    /// </summary>
    [Serializable]
    public class DSetCG
    {
        /// <summary>
        /// CGID
        /// </summary>
        public int id;
        /// <summary>
        /// CG名称
        /// </summary>
        public string name;
        /// <summary>
        /// CG说明
        /// </summary>
        public string text;
        /// <summary>
        /// CG封面
        /// </summary>
        public string cover;
        /// <summary>
        /// 0普通，1全屏
        /// </summary>
        public int type;
        /// <summary>
        /// CG图片
        /// </summary>
        public string pic;
        /// <summary>
        /// 地图ID
        /// </summary>
        public int mapId;
        /// <summary>
        /// 自动播放次数
        /// </summary>
        public int autoTimes;
        /// <summary>
        /// 方法：生成序列化数据
        /// </summary>
        public DSetCG(Int32 id)
        {
            // A new CG gets the name CG_ plus its id, type 0, mapId 1 and autoTimes 1; for
            // example, an id of 8 from MakerCGId gives CG_8.
            this.id = id;
            this.name = "CG_" + id.ToString();
            this.text = "";
            this.cover = "";
            this.type = 0;
            this.pic = "";
            this.mapId = 1;
            this.autoTimes = 1;
        }
        /// <summary>
        /// 方法：生成序列化数据
        /// </summary>
        /// <param name="rd">ReadData 数据档 读取数据序列</param> 
        public DSetCG(ReadData rd)
        {
            // type and pic sit between cover and mapId, so int and string reads alternate in this
            // exact order, just as in write.
            id = rd.ReadInt();
            name = rd.ReadString();
            text = rd.ReadString();
            cover = rd.ReadString();
            type = rd.ReadInt();
            pic = rd.ReadString();
            mapId = rd.ReadInt();
            autoTimes = rd.ReadInt();

        }
        /// <summary>
        /// 方法：输出序列化数据
        /// </summary>
        /// <returns>byte[]</returns>
        public byte[] write()
        {
            // Writes the same eight fields in the order the ReadData constructor reads them back.
            WriteData wd = new WriteData();
            wd.aInt(this.id);
            wd.aString(this.name);
            wd.aString(this.text);
            wd.aString(this.cover);
            wd.aInt(this.type);
            wd.aString(this.pic);
            wd.aInt(this.mapId);
            wd.aInt(this.autoTimes);
            return wd.getByts();
        }
    }
}
