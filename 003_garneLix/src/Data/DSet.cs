/*
 * Defines serializable game records (balance tables, items, skills, sounds, states with their
 * action limits) and a list of animation frames. Each record has a constructor taking an id, which
 * fills defaults for a new entry. It also has a constructor that reads fields in sequence from a
 * Root.ReadData, and a write() that emits bytes through Root.WriteData in the same order. Nested
 * records (sound, limit) are read in place from the owner's reader, and their bytes are appended
 * at the matching position. Some reads depend on DSet.code, so data below a threshold loads
 * without that field. DShow saves or reads a whole frame file as a count followed by each frame.
 */
using System;
using System.Collections.Generic;

namespace GarneLix.Data
{
    /// <summary>
    /// 攻防均衡表，用简易公式计算属性值等
    /// </summary>
    [System.Serializable]
    public class DSetAttribute
    {
        public short id;
        public string name;
        public string msg;
        /// <summary>
        /// Both tables map a short key to a short value. write() stores each table as an int count
        /// followed by key/value pairs, and the reading constructor rebuilds it with Add, so a
        /// repeated key in the data throws ArgumentException.
        /// </summary>
        public Dictionary<short, short> atk;
        public Dictionary<short, short> def;
        /// <summary>
        /// Creates an empty table for a new id. The name is the Root.RF.T text for the template
        /// label with the id appended; for example, id 7 gives that text followed by "7".
        /// </summary>
        public DSetAttribute(short id)
        {
            this.id = id;
            this.name = Root.RF.T(RM_UI.较差的均衡表模板__) + id.ToString();
            this.msg = "";

            atk = new Dictionary<short, short>();
            def = new Dictionary<short, short>();
        }
        /// <summary>
        /// Reads fields in exactly the order write() emits them: id, name, msg, then the atk block,
        /// then the def block. Changing either side alone misaligns every later read.
        /// </summary>
        public DSetAttribute(Root.ReadData rd)
        {
            this.id = rd.ReadShort();
            this.name = rd.ReadString();
            this.msg = rd.ReadString();
            atk = new Dictionary<short, short>();
            def = new Dictionary<short, short>();
            // Each block starts with its own int count; a count of 0 leaves that table empty and
            // moves straight on to the next value.
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                atk.Add(rd.ReadShort(), rd.ReadShort());
            }
            count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                def.Add(rd.ReadShort(), rd.ReadShort());
            }
        }
        /// <summary>
        /// Serializes into a fresh Root.WriteData and returns its bytes. Pairs go out in dictionary
        /// enumeration order, which the reader does not depend on.
        /// </summary>
        public byte[] write()
        {
            Root.WriteData wd = new Root.WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aString(msg);

            wd.aInt(atk.Count);
            foreach (var a in atk)
            {
                wd.aShort(a.Key);
                wd.aShort(a.Value);
            }
            wd.aInt(def.Count);
            foreach (var a in def)
            {
                wd.aShort(a.Key);
                wd.aShort(a.Value);
            }
            return wd.getByts();
        }
    }
    /// <summary>
    /// 道具
    /// </summary>
    [System.Serializable]
    public class DSetItem
    {
        public short id;//道具ID
        public string name;
        public string msg;
        public string icon;
        public short mainAttribute;//主场属性
        public short otherAttribute;//外场属性
        public short userType;//道具使用者类型 0不区分主角配角 1仅配角  另外也有其他参数可能
        public short userAnim;//使用时播放的动作动画id
        public short userAction;
        public short bullet;//发射的子弹id
        public short triggerX;//可以设定道具触发范围 目前仅限5.0以上使用
        public short triggerY;
        public short triggerAnim;//道具触发范围动画id
        public short triggerWidth;//宽 方向可左右随角色 面向方向变化
        public short triggerHeight;//高 方向向上
        public int price;//售价
        public int cd;//冷却等待时间 帧
        public short eventId;//道具使用时触发事件id
        public DSetSound se;//音效
        public bool noExpend;//不消耗
        public bool afterDeath;//队员牺牲依然能使用
        public short upType;//1 设置属性   2增加属性
        public short upValue;//设置/增加属性的数值
        public short HpNum1;//回复体力 百分比
        public int HpNum2;//回复体力 固定值 百分比优先
        public short MpNum1;//回复法力
        public int MpNum2;
        public short dispersed;//相邻道具格宽度用于相应通过效果降低生成概率
        //道具可以增加状态

        public Dictionary<short, short> cState;//给与的状态ID及概率

        /// <summary>
        /// Defaults for a new item: trigger area 3 by 3, price 10, cd 5, a sound record with no
        /// file and volume 80, and no states granted. The name is the Root.RF.T text for the item
        /// label with the id appended.
        /// </summary>
        public DSetItem(short id)
        {
            this.id = id;
            this.name = Root.RF.T(RM_UI.天才的道具__) + id.ToString();
            this.msg = "";
            this.icon = "";
            this.mainAttribute = 0;
            this.otherAttribute = 0;
            this.userType = 0;
            this.userAnim = 0;
            this.userAction = 0;
            this.bullet = 0;
            this.triggerX = 0;
            this.triggerY = 0;
            this.triggerAnim = 0;
            this.triggerHeight = 3;
            this.triggerWidth = 3;
            this.price = 10;
            this.cd = 5;
            this.eventId = 0;
            this.se = new DSetSound();
            this.noExpend = false;
            this.afterDeath = false;
            this.upType = 0;
            this.upValue = 0;
            this.HpNum1 = 0;
            this.HpNum2 = 0;
            this.MpNum1 = 0;
            this.MpNum2 = 0;
            this.dispersed = 0;
            this.cState = new Dictionary<short, short>();
        }
        /// <summary>
        /// Reads the item in the same order as write(); userAction is the only conditional field.
        /// </summary>
        public DSetItem(Root.ReadData rd)
        {
            this.id = rd.ReadShort();
            this.name = rd.ReadString();
            this.msg = rd.ReadString();
            this.icon = rd.ReadString();
            this.mainAttribute = rd.ReadShort();
            this.otherAttribute = rd.ReadShort();
            this.userType = rd.ReadShort();
            this.userAnim = rd.ReadShort();
            // userAction is present in the data only when DSet.code is 11 or higher. Below that it
            // is skipped and keeps its default 0, so the next short read is bullet.
            if (DSet.code >= 11)
                this.userAction = rd.ReadShort();
            this.bullet = rd.ReadShort();
            this.triggerX = rd.ReadShort();
            this.triggerY = rd.ReadShort();
            this.triggerAnim = rd.ReadShort();
            this.triggerWidth = rd.ReadShort();
            this.triggerHeight = rd.ReadShort();
            this.price = rd.ReadInt();
            this.cd = rd.ReadInt();
            this.eventId = rd.ReadShort();
            // The sound record is read in place from the same reader, consuming its string and
            // short, so its position here must match where write() appends se's bytes.
            this.se = new DSetSound(rd);
            this.noExpend = rd.ReadBool();
            this.afterDeath = rd.ReadBool();
            this.upType = rd.ReadShort();
            this.upValue = rd.ReadShort();
            this.HpNum1 = rd.ReadShort();
            this.HpNum2 = rd.ReadInt();
            this.MpNum1 = rd.ReadShort();
            this.MpNum2 = rd.ReadInt();
            this.dispersed = rd.ReadShort();
            this.cState = new Dictionary<short, short>();

            // The state table is an int count followed by id/probability pairs; a duplicate id in
            // the data makes Add throw.
            int c = rd.ReadInt();
            for (int i = 0; i < c; i++)
            {
                cState.Add(rd.ReadShort(), rd.ReadShort());
            }
        }
        /// <summary>
        /// Always writes userAction whatever DSet.code is, so the output has the layout the reader
        /// expects at code 11 or above.
        /// </summary>
        public byte[] write()
        {
            Root.WriteData wd = new Root.WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aString(msg);
            wd.aString(icon);
            wd.aShort(mainAttribute);
            wd.aShort(otherAttribute);
            wd.aShort(userType);
            wd.aShort(userAnim);
            wd.aShort(userAction);
            wd.aShort(bullet);
            wd.aShort(triggerX);
            wd.aShort(triggerY);
            wd.aShort(triggerAnim);
            wd.aShort(triggerWidth);
            wd.aShort(triggerHeight);
            wd.aInt(price);
            wd.aInt(cd);
            wd.aShort(eventId);
            // The nested sound bytes go between eventId and noExpend, mirroring the DSetSound(rd)
            // call in the reader.
            wd.aByte(se.write());
            wd.aBool(noExpend);
            wd.aBool(afterDeath);
            wd.aShort(upType);
            wd.aShort(upValue);
            wd.aShort(HpNum1);
            wd.aInt(HpNum2);
            wd.aShort(MpNum1);
            wd.aInt(MpNum2);
            wd.aShort(dispersed);
            wd.aInt(cState.Count);
            foreach (var a in cState)
            {
                wd.aShort(a.Key);
                wd.aShort(a.Value);
            }
            return wd.getByts();
        }
    }
    /// <summary>
    /// 技能
    /// </summary>
    [System.Serializable]
    public class DSetSkill
    {
        public short id;
        public string name;
        public string msg;
        public string icon;
        public short mainAttribute;
        public short otherAttribute;
        public short userType;
        public short userAnim;
        public short bullet;
        public short launchTimes;
        public short launchInterval;
        public short triggerAnim;
        public short triggerX;
        public short triggerY;
        public short triggerWidth;
        public short triggerHeight;
        public short eventId;
        public int useMp;
        public int pow;
        public int cd;
        public short repel;
        public short fly;
        public short maxHP;
        public short maxMP;
        public short Hp;
        public short Mp;
        public short watk;
        public short wdef;
        public short matk;
        public short mdef;
        public short speed;
        public short luck;
        public short dispersed;
        public short readyAction;
        public short doAction;
        public bool waitOverSkill;
        public bool lockDirection;
        public bool superArmor;
        public bool bloodSucking;
        public bool selectRect;
        public short moveTime;
        public short moveX;
        public short moveY;
        public short rectAnim;
        //使用后可以增加状态
        public Dictionary<short, short> cState;

        /// <summary>
        /// Defaults for a new skill: trigger 3 by 3, cd 10, dispersed 15, waitOverSkill and
        /// lockDirection on, superArmor, bloodSucking and selectRect off. All stat, movement and
        /// rectAnim values are 0, and no states are granted.
        /// </summary>
        public DSetSkill(short id)
        {
            this.id = id;
            this.name = Root.RF.T(RM_UI.守护的技能__) + id.ToString();
            this.msg = "";
            this.icon = "";
            this.mainAttribute = 0;
            this.otherAttribute = 0;
            this.userType = 0;
            this.userAnim = 0;
            this.bullet = 0;
            this.launchTimes = 0;
            this.launchInterval = 0;
            this.triggerAnim = 0;
            this.triggerX = 0;
            this.triggerY = 0;
            this.triggerHeight = 3;
            this.triggerWidth = 3;
            this.eventId = 0;
            this.useMp = 0;
            this.pow = 0;
            this.cd = 10;
            this.repel = 0;
            this.fly = 0;
            this.maxHP = 0;
            this.maxMP = 0;
            this.Hp = 0;
            this.Mp = 0;
            this.watk = 0;
            this.wdef = 0;
            this.matk = 0;
            this.mdef = 0;
            this.speed = 0;
            this.luck = 0;
            this.dispersed = 15;
            this.readyAction = 0;
            this.doAction = 0;
            this.waitOverSkill = true;
            this.lockDirection = true;
            this.superArmor = false;
            this.bloodSucking = false;
            this.selectRect = false;
            this.moveTime = 0;
            this.moveY = 0;
            this.moveX = 0;
            this.cState = new Dictionary<short, short>();
            this.rectAnim = 0;
        }
        /// <summary>
        /// Reads in write() order with three gates on DSet.code: triggerX/Y need 14 or more,
        /// moveTime/moveX/moveY need 4 or more, and rectAnim needs 17 or more. A skipped field
        /// keeps its default 0.
        /// </summary>
        public DSetSkill(Root.ReadData rd)
        {
            this.id = rd.ReadShort();
            this.name = rd.ReadString();
            this.msg = rd.ReadString();
            this.icon = rd.ReadString();
            this.mainAttribute = rd.ReadShort();
            this.otherAttribute = rd.ReadShort();
            this.userType = rd.ReadShort();
            this.userAnim = rd.ReadShort();
            this.bullet = rd.ReadShort();
            this.launchTimes = rd.ReadShort();
            this.launchInterval = rd.ReadShort();
            this.triggerAnim = rd.ReadShort();
            // For example, at DSet.code 13 the two trigger shorts are absent, so the next short
            // read after triggerAnim is triggerWidth.
            if (DSet.code >= 14)
            {
                this.triggerX = rd.ReadShort();
                this.triggerY = rd.ReadShort();
            }
            this.triggerWidth = rd.ReadShort();
            this.triggerHeight = rd.ReadShort();
            this.eventId = rd.ReadShort();
            this.useMp = rd.ReadInt();
            this.pow = rd.ReadInt();
            this.cd = rd.ReadInt();
            this.repel = rd.ReadShort();
            this.fly = rd.ReadShort();
            this.maxHP = rd.ReadShort();
            this.maxMP = rd.ReadShort();
            this.Hp = rd.ReadShort();
            this.Mp = rd.ReadShort();
            this.watk = rd.ReadShort();
            this.wdef = rd.ReadShort();
            this.matk = rd.ReadShort();
            this.mdef = rd.ReadShort();
            this.speed = rd.ReadShort();
            this.luck = rd.ReadShort();
            this.dispersed = rd.ReadShort();
            readyAction = rd.ReadShort();
            doAction = rd.ReadShort();
            waitOverSkill = rd.ReadBool();
            lockDirection = rd.ReadBool();
            superArmor = rd.ReadBool();
            bloodSucking = rd.ReadBool();
            selectRect = rd.ReadBool();
            // The three movement shorts sit after the five bools and before the state table; below
            // code 4 the state count follows the bools directly.
            if (DSet.code >= 4)
            {
                this.moveTime = rd.ReadShort();
                this.moveX = rd.ReadShort();
                this.moveY = rd.ReadShort();
            }
            this.cState = new Dictionary<short, short>();
            int c = rd.ReadInt();
            for (int i = 0; i < c; i++)
            {
                cState.Add(rd.ReadShort(), rd.ReadShort());
            }
            // rectAnim is the last value, after the state table, and is read only from code 17 on.
            if (DSet.code >= 17)
                this.rectAnim = rd.ReadShort();
        }
        /// <summary>
        /// Writes triggerX/Y and the movement fields unconditionally, but writes rectAnim only when
        /// DSet.code is 17 or more, matching the reader's final gate.
        /// </summary>
        public byte[] write()
        {
            Root.WriteData wd = new Root.WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aString(msg);
            wd.aString(icon);
            wd.aShort(mainAttribute);
            wd.aShort(otherAttribute);
            wd.aShort(userType);
            wd.aShort(userAnim);
            wd.aShort(bullet);
            wd.aShort(launchTimes);
            wd.aShort(launchInterval);
            wd.aShort(triggerAnim);
            wd.aShort(triggerX);
            wd.aShort(triggerY);
            wd.aShort(triggerWidth);
            wd.aShort(triggerHeight);
            wd.aShort(eventId);
            wd.aInt(useMp);
            wd.aInt(pow);
            wd.aInt(cd);
            wd.aShort(repel);
            wd.aShort(fly);
            wd.aShort(maxHP);
            wd.aShort(maxMP);
            wd.aShort(Hp);
            wd.aShort(Mp);
            wd.aShort(watk);
            wd.aShort(wdef);
            wd.aShort(matk);
            wd.aShort(mdef);
            wd.aShort(speed);
            wd.aShort(luck);
            wd.aShort(dispersed);
            wd.aShort(readyAction);
            wd.aShort(doAction);
            wd.aBool(waitOverSkill);
            wd.aBool(lockDirection);
            wd.aBool(superArmor);
            wd.aBool(bloodSucking);
            wd.aBool(selectRect);
            wd.aShort(moveTime);
            wd.aShort(moveX);
            wd.aShort(moveY);
            // The state table is a count plus id/probability pairs, placed after the movement
            // fields and before the optional rectAnim.
            wd.aInt(cState.Count);
            foreach (var a in cState)
            {
                wd.aShort(a.Key);
                wd.aShort(a.Value);
            }
            if (DSet.code >= 17)
                wd.aShort(rectAnim);
            return wd.getByts();
        }
    }
    /// <summary>
    /// 音效
    /// </summary>
    [System.Serializable]
    public class DSetSound
    {
        public string file;
        public short volume;//音量

        /// <summary>
        /// A new sound has no file and volume 80.
        /// </summary>
        public DSetSound()
        {
            this.file = "";
            this.volume = 80;
        }

        /// <summary>
        /// Reads exactly the string and short that write() emits. DSetItem calls this inline, so it
        /// must consume no more and no less from the shared reader.
        /// </summary>
        public DSetSound(Root.ReadData rd)
        {
            this.file = rd.ReadString();
            this.volume = rd.ReadShort();
        }
        public byte[] write()
        {
            Root.WriteData wd = new Root.WriteData();
            wd.aString(this.file);
            wd.aShort(this.volume);
            return wd.getByts();
        }
        /// <summary>
        /// Returns the file name; when no file name is set, it returns the Root.RF.T text for the
        /// in-game-only label instead.
        /// </summary>
        public override string ToString()
        {
            if (this.file == "") return Root.RF.T(RM_UI.仅限游戏内使用__);
            return file;//游戏角色库文件夹内对应文件名
        }
    }
    /// <summary>
    /// 状态
    /// </summary>
    [System.Serializable]
    public class DSetState
    {

        public short id;
        public string name;
        public string msg;
        public string pic;//状态遮盖显示图片路径
        public short animID;//状态动画id
        public short mainAttribute;//主场属性
        public short otherAttribute;//外场属性
        public DSetStateLimit limit;
        public bool cantResist;//不可抵抗
        public bool invincible;//状态无敌 免疫伤害
        public bool superArmor;//霸体
        public bool cHpBool; //每秒加减体力 开关
        public short cHP;//每秒加减体力
        public bool cMpBool; //每秒加减法力 开关
        public short cMP;//每秒加减法力
        public bool cSpeedBool; //每秒加减速度 开关
        public short cSpeed;//每秒加减速度
        public short cTimes;//生效次数，每秒效果结算的总次数

        public bool RelieveOutOfCombat;//脱战
        public bool RelieveTime;//时间
        public short RTime;
        public bool RelieveHP;//体力损失
        public short RHP;
        public bool RelieveMove;//距离
        public short RMove;

        //获得状态后再给与状态
        public Dictionary<short, short> cState;//给与的状态ID及概率

        public int maxHP;//体力上限
        public int maxMP;//法力上限
        public int watk;//物攻
        public int wdef;//物防
        public int matk;//魔攻
        public int mdef;//魔防
        public int speed;//速度
        public int luck;//幸运
        public int crit;//暴击
        public int critF;//暴击伤害倍数
        public int dodge;//回避
        /// <summary>
        /// Defaults for a new state: all limits off, no periodic changes, cTimes 60, no relief
        /// conditions, no granted states, and every stat value 0.
        /// </summary>
        public DSetState(short id)
        {
            this.id = id;
            this.name = Root.RF.T(RM_UI.虚弱的状态__) + id.ToString();
            this.msg = "";
            this.pic = "";
            this.animID = 0;
            this.mainAttribute = 0;
            this.otherAttribute = 0;
            this.limit = new DSetStateLimit();
            cantResist = false;
            invincible = false;
            superArmor = false;

            cHpBool = false;
            this.cHP = 0;
            cMpBool = false;
            this.cMP = 0;
            cSpeedBool = false;
            this.cSpeed = 0;
            cTimes = 60;


            this.RelieveOutOfCombat = false;
            this.RelieveTime = false;
            this.RTime = 0;
            this.RelieveHP = false;
            this.RHP = 0;
            this.RelieveMove = false;
            this.RMove = 0;

            this.cState = new Dictionary<short, short>();

            this.maxHP = 0;
            this.maxMP = 0;
            this.watk = 0;
            this.wdef = 0;
            this.matk = 0;
            this.mdef = 0;
            this.speed = 0;
            this.luck = 0;
            this.crit = 0;
            this.critF = 0;
            this.dodge = 0;

        }

        /// <summary>
        /// Reads in write() order. Only pic is gated: it needs DSet.code 3 or more and is set to an
        /// empty string before the check, so below 3 the next value read is animID.
        /// </summary>
        public DSetState(Root.ReadData rd)
        {
            this.id = rd.ReadShort();
            this.name = rd.ReadString();
            this.msg = rd.ReadString();
            this.pic = "";
            if (DSet.code >= 3)
                this.pic = rd.ReadString();
            this.animID = rd.ReadShort();
            this.mainAttribute = rd.ReadShort();
            this.otherAttribute = rd.ReadShort();
            // The limit block of seven bools is read in place by DSetStateLimit(rd), matching the
            // limit bytes that write() appends after otherAttribute.
            this.limit = new DSetStateLimit(rd);
            this.cantResist = rd.ReadBool();
            this.invincible = rd.ReadBool();
            this.superArmor = rd.ReadBool();
            // Each periodic change is a bool switch followed by its short amount, read as a pair
            // for HP, MP and speed, then the single cTimes count.
            this.cHpBool = rd.ReadBool();
            this.cHP = rd.ReadShort();
            this.cMpBool = rd.ReadBool();
            this.cMP = rd.ReadShort();
            this.cSpeedBool = rd.ReadBool();
            this.cSpeed = rd.ReadShort();
            this.cTimes = rd.ReadShort();
            // Each relief condition is a bool followed by its short threshold (RTime, RHP, RMove);
            // out-of-combat relief is only a bool.
            this.RelieveOutOfCombat = rd.ReadBool();
            this.RelieveTime = rd.ReadBool();
            this.RTime = rd.ReadShort();
            this.RelieveHP = rd.ReadBool();
            this.RHP = rd.ReadShort();
            this.RelieveMove = rd.ReadBool();
            this.RMove = rd.ReadShort();
            this.cState = new Dictionary<short, short>();
            int c = rd.ReadInt();
            for (int i = 0; i < c; i++)
            {
                cState.Add(rd.ReadShort(), rd.ReadShort());
            }
            // The eleven int stat values follow the state table in a fixed order that write()
            // repeats exactly.
            this.maxHP = rd.ReadInt();
            this.maxMP = rd.ReadInt();
            this.watk = rd.ReadInt();
            this.wdef = rd.ReadInt();
            this.matk = rd.ReadInt();
            this.mdef = rd.ReadInt();
            this.speed = rd.ReadInt();
            this.luck = rd.ReadInt();
            this.crit = rd.ReadInt();
            this.critF = rd.ReadInt();
            this.dodge = rd.ReadInt();
        }
        /// <summary>
        /// Always writes pic, so its output follows the layout the reader expects at DSet.code 3 or
        /// above.
        /// </summary>
        public byte[] write()
        {
            Root.WriteData wd = new Root.WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aString(msg);
            wd.aString(pic);
            wd.aShort(animID);
            wd.aShort(mainAttribute);
            wd.aShort(otherAttribute);
            wd.aByte(limit.write());
            wd.aBool(cantResist);
            wd.aBool(invincible);
            wd.aBool(superArmor);
            wd.aBool(cHpBool);
            wd.aShort(cHP);
            wd.aBool(cMpBool);
            wd.aShort(cMP);
            wd.aBool(cSpeedBool);
            wd.aShort(cSpeed);
            wd.aShort(cTimes);
            wd.aBool(RelieveOutOfCombat);
            wd.aBool(RelieveTime);
            wd.aShort(RTime);
            wd.aBool(RelieveHP);
            wd.aShort(RHP);
            wd.aBool(RelieveMove);
            wd.aShort(RMove);
            wd.aInt(cState.Count);
            foreach (var a in cState)
            {
                wd.aShort(a.Key);
                wd.aShort(a.Value);
            }
            wd.aInt(maxHP);
            wd.aInt(maxMP);
            wd.aInt(watk);
            wd.aInt(wdef);
            wd.aInt(matk);
            wd.aInt(mdef);
            wd.aInt(speed);
            wd.aInt(luck);
            wd.aInt(crit);
            wd.aInt(critF);
            wd.aInt(dodge);
            return wd.getByts();
        }


        [System.Serializable]
        public class DSetStateLimit
        {
            public bool cantAtk;
            public bool cantSkill;
            public bool cantItem;
            public bool cantMove;
            public bool cantSquat;
            public bool cantJump;
            public bool cantOutOfCombat;//脱战

            /// <summary>
            /// All seven restrictions start off.
            /// </summary>
            public DSetStateLimit()
            {
                this.cantAtk = false;
                this.cantSkill = false;
                this.cantItem = false;
                this.cantMove = false;
                this.cantSquat = false;
                this.cantJump = false;
                this.cantOutOfCombat = false;
            }
            /// <summary>
            /// Reads the seven bools in the order write() emits them.
            /// </summary>
            public DSetStateLimit(Root.ReadData rd)
            {
                this.cantAtk = rd.ReadBool();
                this.cantSkill = rd.ReadBool();
                this.cantItem = rd.ReadBool();
                this.cantMove = rd.ReadBool();
                this.cantSquat = rd.ReadBool();
                this.cantJump = rd.ReadBool();
                this.cantOutOfCombat = rd.ReadBool();
            }
            public byte[] write()
            {
                Root.WriteData wd = new Root.WriteData();
                wd.aBool(cantAtk);
                wd.aBool(cantSkill);
                wd.aBool(cantItem);
                wd.aBool(cantMove);
                wd.aBool(cantSquat);
                wd.aBool(cantJump);
                wd.aBool(cantOutOfCombat);
                return wd.getByts();
            }
            /// <summary>
            /// Appends the Root.RF.T text for each restriction that is on, each followed by a
            /// space. For example, with cantAtk and cantJump on, the result is the attack text, a
            /// space, the jump text and a space; with none on, nothing is appended.
            /// </summary>
            public override string ToString()
            {
                string s = "";
                if (cantAtk) s += Root.RF.T(RM_UI.不可攻击) + " ";
                if (cantSkill) s += Root.RF.T(RM_UI.不可使用战技) + " ";
                if (cantItem) s += Root.RF.T(RM_UI.不可使用道具) + " ";
                if (cantMove) s += Root.RF.T(RM_UI.不可移动) + " ";
                if (cantSquat) s += Root.RF.T(RM_UI.不可防御) + " ";
                if (cantJump) s += Root.RF.T(RM_UI.不可跳跃) + " ";
                if (cantOutOfCombat) s += Root.RF.T(RM_UI.不可脱战) + " ";
                return s;
            }
        }
    }
    /// <summary>
    /// 动画
    /// </summary>
    public class DShow
    {
        /// <summary>
        /// Frames in playback order; getAction looks them up by their index in this list.
        /// </summary>
        public List<OneAction> actions;
        public DShow()
        {
            this.actions = new List<OneAction>();
        }
        /// <summary>
        /// Writes an int count, then each frame's save() bytes back to back, and hands the whole
        /// buffer to Root.WriteData.writeFile for the given path.
        /// </summary>
        public void save(string file)
        {
            List<byte> byts = new List<byte>();
            Root.WriteData.writeInt(byts, actions.Count);
            for (int i = 0; i < actions.Count; i++)
            {
                byts.AddRange(actions[i].save());
            }
            Root.WriteData.writeFile(byts.ToArray(), file);
        }
        /// <summary>
        /// Replaces the current frames with the ones in the file: clears the list, reads the count,
        /// then has each OneAction read its own fields. bp is passed down to each frame to prefix
        /// its file name.
        /// </summary>
        public void read(string file, string bp)
        {
            actions.Clear();
            Root.ReadData rd = new Root.ReadData(file);
            int _c = rd.ReadInt();
            for (int i = 0; i < _c; i++)
            {
                OneAction OA = new OneAction();
                OA.read(rd, bp);
                actions.Add(OA);
            }
        }
        /// <summary>
        /// Returns null for an index at or past the end instead of throwing, so callers must check
        /// the result.
        /// </summary>
        public OneAction getAction(int index)
        {
            if (index >= actions.Count) return null;
            return actions[index];
        }
        /// <summary>
        /// One frame: an image file name with an int offset x/y and a wait value that are saved,
        /// plus the runtime fields bmpKey, TempX and TempY that are not saved.
        /// </summary>
        public class OneAction
        {
            public string file;
            public int x;
            public int y;
            public int wait;
            /// <summary>
            /// Image cache key, set by read() as bp + file or by setBitmap(); it is not itself
            /// saved.
            /// </summary>
            public string bmpKey;
            /// <summary>
            /// Fetches the image from Root.RF.CacheGet by bmpKey on every access; it relies on that
            /// key already being loaded into the cache, as setBitmap does.
            /// </summary>
            public System.Windows.Media.Imaging.BitmapImage Bitmap
            {
                get { return Root.RF.CacheGet(bmpKey); }
            }

            //记录告诉下帧坐标用
            public double TempX;
            /// <summary>
            /// TempX and TempY hold double coordinates at runtime; neither is written by save() nor
            /// set by read().
            /// </summary>
            public double TempY;
            /// <summary>
            /// A new frame has no file, offset 0,0 and wait 8.
            /// </summary>
            public OneAction()
            {
                this.file = "";
                this.x = 0;
                this.y = 0;
                this.wait = 8;
            }
            /// <summary>
            /// Stores path as the key and loads it through Root.RF.CacheLoad, so that Bitmap can
            /// then fetch it.
            /// </summary>
            public void setBitmap(string path)
            {
                bmpKey = path;
                Root.RF.CacheLoad(path);
            }
            /// <summary>
            /// Loads a System.Drawing bitmap through Root.RF.LoadBitmap by the same key, separately
            /// from the BitmapImage returned by Bitmap.
            /// </summary>
            public System.Drawing.Bitmap loadBitmap()
            {
                return Root.RF.LoadBitmap(bmpKey);
            }
            /// <summary>
            /// Reads file, x, y and wait in save() order, then joins bp and file into bmpKey by
            /// plain concatenation. For example, bp "img/" and file "a.png" give "img/a.png", so bp
            /// must carry its own trailing separator.
            /// </summary>
            public void read(Root.ReadData read, string bp)
            {
                file = read.ReadString();
                x = read.ReadInt();
                y = read.ReadInt();
                wait = read.ReadInt();
                bmpKey = bp + file;
            }
            /// <summary>
            /// Writes only file, x, y and wait; on reading, bmpKey is rebuilt from bp, and TempX
            /// and TempY keep their defaults.
            /// </summary>
            public byte[] save()
            {
                List<byte> byts = new List<byte>();
                Root.WriteData.writeString(byts, file);
                Root.WriteData.writeInt(byts, x);
                Root.WriteData.writeInt(byts, y);
                Root.WriteData.writeInt(byts, wait);
                return byts.ToArray();
            }
        }
    }
}
