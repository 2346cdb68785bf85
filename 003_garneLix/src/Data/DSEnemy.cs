/*
 * Holds one enemy's editor data and turns it to and from a binary stream through Root.ReadData and
 * Root.WriteData. Nested EnemyItem entries describe drops, and EnemyAction entries describe
 * conditional behaviours; both serialize with their own fields, and the enemy stream embeds them
 * as counted lists. Reading checks the shared DSet.code format number, so older streams skip
 * fields added later and keep their defaults, while writing always emits every field. The display
 * helpers build readable strings by looking up names in NowSetting and passing fixed labels
 * through Root.RF.T. GetBitmap picks a resource finder by the current project's gameType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using static GarneLix.Root.RV;

namespace GarneLix.Data
{
    /** 敌人信息类 */
    [Serializable]
    public class DSEnemy
    {
        /// <summary>
        /// One drop entry: which table id points into, chosen by type, and the chance shown as a
        /// percentage.
        /// </summary>
        [Serializable]
        public class EnemyItem
        {
            public short id; //物品id,武器id,防具id
            public short type; //掉落类型0物品,1武器,2防具
            public short rate; //掉落几率

            /// <summary>
            /// Parameters arrive as (id, rate, type), unlike the field order, so callers must pass
            /// rate before type.
            /// </summary>
            public EnemyItem(short id, short rate, short type)
            {
                this.id = id;
                this.type = type;
                this.rate = rate;
            }

            /// <summary>
            /// Reads id, type, rate in the same order write emits them; the two must stay aligned
            /// or later fields in the stream shift.
            /// </summary>
            public EnemyItem(Root.ReadData rd)
            {
                id = rd.ReadShort();
                type = rd.ReadShort();
                rate = rd.ReadShort();
            }

            public byte[] write()
            {
                Root.WriteData wd = new Root.WriteData();
                wd.aShort(id);
                wd.aShort(type);
                wd.aShort(rate);
                return wd.getByts();
            }

            /// <summary>
            /// Type 0 checks the item table and 1 the arms table; every other value, including
            /// out-of-range ones, falls through to the armor lookup.
            /// </summary>
            public bool isHave(DSet set)
            {
                if (type == 0)
                {
                    return (null != set.FindItemId(id));
                }
                else if (type == 1)
                {
                    return (null != set.FindArmsId(id));
                }
                else
                {
                    return (null != set.FindArmorId(id));
                }
            }

            /// <summary>
            /// Builds the rate prefix, then appends the name found in NowSetting for the entry's
            /// type, or the translated "deleted" placeholder when the lookup returns null. A type
            /// outside 0 to 2 leaves only the prefix, e.g. rate 30 gives "30% 的可能性获得".
            /// </summary>
            public string ToString(DSet set)
            {
                string ss = rate.ToString() + "% 的可能性获得";
                if (type == 0)
                {
                    DSetItem ti1 = NowSetting.FindItemId(id);
                    if (ti1 != null)
                    {
                        ss += ti1.name;
                    }
                    else
                    {
                        ss += Root.RF.T("空白(数据被删除)");
                    }
                }
                else if (type == 1)
                {
                    DSetArms ta1 = NowSetting.FindArmsId(id);
                    if (ta1 != null)
                    {
                        ss += ta1.name;
                    }
                    else
                    {
                        ss += Root.RF.T("空白(数据被删除)");
                    }
                }
                else if (type == 2)
                {
                    DSetArmor taa1 = NowSetting.FindArmorId(id);
                    if (taa1 != null)
                    {
                        ss += taa1.name;
                    }
                    else
                    {
                        ss += Root.RF.T("空白(数据被删除)");
                    }
                }
                return ss;
            }
        }

        /// <summary>
        /// One enemy behaviour rule: a trigger condition selected by IfType with parameters IfNum1
        /// to IfNum3 and a trigger box, a probability, and either a built-in action or a skill to
        /// run.
        /// </summary>
        [Serializable]
        public class EnemyAction
        {
            public short IfType;    //行为触发类型
            public short IfNum1;    //行为触发类型参数计数
            public short IfNum2;    //行为触发类型参数％
            public int IfNum3;      //行为触发类型参数回合
            public short rate;      //行为触发概率

            public short actionType;//行为方式
            public short actionId;  //行为指令值
            public short skillId;   //行为技能值
            public short nextTime;  //下次行为延迟
            public short triggerX;  //触发框X
            public short triggerY;  //触发框Y
            public short triggerW;  //触发框宽
            public short triggerH;  //触发框高

            /// <summary>
            /// Composes "rate% 的概率" plus condition text plus "，执行" plus action text. IfType 7 and
            /// values above 9 add no condition text.
            /// </summary>
            public override string ToString()
            {
                string[] ss = { Root.RF.T("%"), Root.RF.T("次") };
                // Chooses the unit suffix: IfNum2 of 0 picks the translated "%", anything else
                // picks "次". With the defaults IfNum2 = 20 and IfNum1 = 50, IfType 1 renders as
                // "行动50时" followed by ss[1].
                int i1 = IfNum2 == 0 ? 0 : 1;
                string sb = "";
                sb += rate.ToString() + "% 的概率";

                if (IfType == 0)
                {
                    sb += Root.RF.T("当HP:") + "0";
                }
                else if (IfType == 1)
                {
                    sb += "行动" + IfNum1.ToString() + "时" + ss[i1];
                }
                else if (IfType == 2)
                {
                    sb += Root.RF.T("战斗经过") + "0" + IfNum1.ToString() + "时" + ss[i1];
                }
                else if (IfType == 3)
                {
                    sb += Root.RF.T("第") + "0" + IfNum3.ToString() + "回合时";
                }
                else if (IfType == 4)
                {
                    sb += Root.RF.T("自身状态正常时");
                }
                else if (IfType == 5)
                {
                    sb += Root.RF.T("我方完全出手时");
                }
                else if (IfType == 6)
                {
                    // Only the box width and height appear in the text; triggerX and triggerY are
                    // not shown.
                    sb += Root.RF.T("以我为中心") + "0(" + triggerW.ToString() + "," + triggerH.ToString() + "),";
                    sb += Root.RF.T("水平方向与垂直方向各占一半");
                }
                else if (IfType == 8)
                {
                    sb += Root.RF.T("无视条件");
                }
                else if (IfType == 9)
                {
                    sb += Root.RF.T("玩家处于死亡状态时");
                }

                sb += "，执行";
                // actionType 0 maps actionId 0 to 9 to fixed labels, and other actionId values add
                // nothing. Any other actionType describes the skill named by skillId instead.
                if (actionType == 0)
                {
                    if (actionId == 0)
                    {
                        sb += Root.RF.T("防御动作");
                    }
                    else if (actionId == 1)
                    {
                        sb += Root.RF.T("教学移动模式A");
                    }
                    else if (actionId == 2)
                    {
                        sb += Root.RF.T("教学移动模式B");
                    }
                    else if (actionId == 3)
                    {
                        sb += Root.RF.T("物理攻击");
                    }
                    else if (actionId == 4)
                    {
                        sb += Root.RF.T("教学攻击模式A");
                    }
                    else if (actionId == 5)
                    {
                        sb += Root.RF.T("教学攻击模式B");
                    }
                    else if (actionId == 6)
                    {
                        sb += Root.RF.T("教学攻击模式C");
                    }
                    else if (actionId == 7)
                    {
                        sb += Root.RF.T("教学攻击模式D");
                    }
                    else if (actionId == 8)
                    {
                        sb += Root.RF.T("后跳");
                    }
                    else if (actionId == 9)
                    {
                        sb += Root.RF.T("随机攻击");
                    }
                }
                else
                {
                    // A missing skill still produces text, with the "deleted" placeholder in place
                    // of the name.
                    var ds = NowSetting.FindSkillId(skillId);
                    if (null != ds)
                    {
                        sb += Root.RF.T("技能") + "0" + ds.name + "0";
                    }
                    else
                    {
                        sb += Root.RF.T("技能") + "0" + Root.RF.T("空白(数据被删除)") + "0";
                    }
                }

                return sb;
            }

            /// <summary>
            /// Defaults for a new rule; the trigger box fields are not set and stay 0.
            /// </summary>
            public EnemyAction()
            {
                IfType = 0;
                IfNum1 = 50;
                IfNum2 = 20;
                IfNum3 = -1;
                rate = 10;

                actionType = 0;
                actionId = 0;
                skillId = 0;
                nextTime = 100;
            }

            /// <summary>
            /// The field order mirrors write. The four trigger box shorts exist only when DSet.code
            /// is 14 or higher, so older streams leave them at 0.
            /// </summary>
            public EnemyAction(Root.ReadData rd)
            {
                IfType = rd.ReadShort();
                IfNum1 = rd.ReadShort();
                IfNum2 = rd.ReadShort();
                // IfNum3 is the one int in this record, so it takes four bytes where the
                // neighbouring fields take short reads.
                IfNum3 = rd.ReadInt();
                rate = rd.ReadShort();
                actionType = rd.ReadShort();
                actionId = rd.ReadShort();
                skillId = rd.ReadShort();
                nextTime = rd.ReadShort();
                if (DSet.code >= 14)
                {
                    triggerX = rd.ReadShort();
                    triggerY = rd.ReadShort();
                    triggerW = rd.ReadShort();
                    triggerH = rd.ReadShort();
                }
            }

            /// <summary>
            /// All four trigger box values are written every time, so the output always has the
            /// code 14 or later layout.
            /// </summary>
            public byte[] write()
            {
                Root.WriteData wd = new Root.WriteData();
                wd.aShort(IfType);
                wd.aShort(IfNum1);
                wd.aShort(IfNum2);
                wd.aInt(IfNum3);
                wd.aShort(rate);

                wd.aShort(actionType);
                wd.aShort(actionId);
                wd.aShort(skillId);
                wd.aShort(nextTime);
                wd.aShort(triggerX);
                wd.aShort(triggerY);
                wd.aShort(triggerW);
                wd.aShort(triggerH);
                return wd.getByts();
            }
        }

        public short id;
        public string name;
        public string msg;
        public short picId;
        public int exp;
        public int money;
        public short evetId;
        /// <summary>
        /// Drop table, serialized as a count followed by each entry.
        /// </summary>
        public List<EnemyItem> items;

        public short atkType;//行为样式0随机1先物理后魔法
        public short moveType;//敌人的移动类型0随机1追踪
        public int maxHp;
        public int maxMp;
        public int WAtk;
        public int WDef;
        public int MAtk;
        public int MDef;
        public int Speed;
        public int Luck;
        public short attributeId;
        public short otherAttributeId;

        public short dieAnimId;
        public short atkRepel;
        public short atkDistance;
        public short atkAnim;
        public short atkBullet;
        public short atkTime;

        public bool isContactInjury; //接触伤害
        public short moveSpeed;
        public short actionTime; //行动周期
        public short moveTarget; //锁定目标0预设1最近角色
        public bool isUpstairs;
        public bool isPenetrate;
        public bool isJump;
        public bool isSwerve;
        public bool isTeleporting;

        public bool isEntity;
        /// <summary>
        /// Behaviour rules, serialized like items as a count then entries.
        /// </summary>
        public List<EnemyAction> action;
        /// <summary>
        /// Map from one short to another, written as key/value pairs after a count.
        /// </summary>
        public Dictionary<short, short> defState;//默认状态

        /// <summary>
        /// New-enemy defaults. The name is the translated "null" followed by the id, so id 5 gives
        /// T("null") + "5". isPenetrate and actionTime are not assigned here and keep false and 0.
        /// </summary>
        public DSEnemy(short id)
        {
            this.id = id;
            name = Root.RF.T("null") + id.ToString();
            msg = "";
            picId = 0;

            exp = 0;
            money = 0;

            evetId = 0;
            items = new List<EnemyItem>();
            atkType = 0;
            moveType = 0;

            maxHp = 100;
            maxMp = 100;
            WAtk = 10;
            WDef = 10;
            MAtk = 10;
            MDef = 10;
            Speed = 10;
            Luck = 10;
            
            attributeId = 0;
            otherAttributeId = 0;
            dieAnimId = 0;

            atkRepel = 0;
            atkAnim = 0;
            atkDistance = 100;
            atkBullet = 0;
            atkTime = 0;

            isContactInjury = false;
            moveSpeed = 1;
            moveTarget = 0;
            isUpstairs = false;
            isJump = false;
            isSwerve = false;
            isTeleporting = false;
            isEntity = false;
            action = new List<EnemyAction>();
            defState = new Dictionary<short, short>();
        }
        
        /// <summary>
        /// Prefixes a translated movement label for moveType 0 or 1, then the speed. For example,
        /// moveType 1 with moveSpeed 3 gives T("追踪") + ":3", and any other moveType gives just "3".
        /// </summary>
        public string toMoveString()
        {
            string ss = "";
            if(moveType == 0)
            {
                ss += Root.RF.T("随机") + ":";
            }else if(moveType == 1)
            {
                ss += Root.RF.T("追踪") + ":";
            }
            ss += moveSpeed.ToString();
            return ss;
        }

        /// <summary>
        /// Returns an empty string for any atkType other than 0, 1 or 2.
        /// </summary>
        public string toAtkString()
        {
            string ss = "";
            if (atkType == 0)
            {
                ss += Root.RF.T("随机攻击");
            }else if(atkType == 1)
            {
                ss += Root.RF.T("先物攻");
            }else if (atkType == 2)
            {
                ss += Root.RF.T("先魔攻");
            }
            return ss;
        }

        /// <summary>
        /// Returns null when gameType is neither 0 nor 1, or when the resource finder has no entry
        /// for picId.
        /// </summary>
        public BitmapImage GetBitmap()
        {
            BitmapImage bi = null;
            if(Root.RV.NowProject.gameType == 0)
            {
                var rsa1 = NowRes.FindResActor(picId);
                if (rsa1 != null)
                {
                    bi = rsa1.GetBitmap();
                }
            }
            else if(Root.RV.NowProject.gameType == 1)
            {
                var rsarpg1 = NowRes.FindResActorARPG(picId);
                if (rsarpg1 != null)
                {
                    bi = rsarpg1.GetBitmap();
                }
            }
            return bi;
        }

		/// <summary>
		/// Reads fields in the exact order write emits them. Fields added in later formats are
		/// guarded by DSet.code so older streams still parse.
		/// </summary>
		public DSEnemy(Root.ReadData rd)
        {
            // The collections are created before reading because the count loops below only call
            // Add on them.
            defState = new Dictionary<short, short>();
            action = new List<EnemyAction>();
            items = new List<EnemyItem>();

            id = rd.ReadShort();
            name = rd.ReadString();
            msg = rd.ReadString();
            picId = rd.ReadShort();
            exp = rd.ReadInt();
            money = rd.ReadInt();
            evetId = rd.ReadShort();
            atkType = rd.ReadShort();
            moveType = rd.ReadShort();
            attributeId = rd.ReadShort();
            otherAttributeId = rd.ReadShort();
            // dieAnimId and isContactInjury exist only from format 4, and otherwise keep their
            // zero and false defaults.
            if (DSet.code >= 4) {
                dieAnimId = rd.ReadShort();
                isContactInjury = rd.ReadBool();
            }
            atkRepel = rd.ReadShort();
            atkAnim = rd.ReadShort();
            atkDistance = rd.ReadShort();
            // Before format 16 the distance was stored in smaller units, so it is scaled up: a
            // stored 3 becomes 300. The compound assignment narrows back to short, so a stored
            // value above 327 wraps.
            if (DSet.code < 16){
                atkDistance *= 100;
            }
            atkBullet = rd.ReadShort();
            atkTime = rd.ReadShort();
            moveSpeed = rd.ReadShort();
            moveTarget = rd.ReadShort();
            isUpstairs = rd.ReadBool();
            // isPenetrate is present from format 8 and isEntity from format 12; earlier streams
            // leave them false.
            if (DSet.code >= 8) {
                isPenetrate = rd.ReadBool();
            }
            isJump = rd.ReadBool();
            isSwerve = rd.ReadBool();
            isTeleporting = rd.ReadBool();
            if (DSet.code >= 12) {
                isEntity = rd.ReadBool();
            }
            maxHp = rd.ReadInt();
            maxMp = rd.ReadInt();
            WAtk = rd.ReadInt();
            WDef = rd.ReadInt();
            MAtk = rd.ReadInt();
            MDef = rd.ReadInt();
            Speed = rd.ReadInt();
            Luck = rd.ReadInt();
            // Each list is a four-byte count followed by that many records, parsed by the nested
            // reading constructors. A count of 0 leaves the list empty.
            int leg = rd.ReadInt();
            for(int i = 0; i < leg;i++)
            {
                items.Add(new EnemyItem(rd));
            }
            leg = rd.ReadInt();
            for (int i = 0; i < leg; i++)
            {
                action.Add(new EnemyAction(rd));
            }
            leg = rd.ReadInt();
            for (int i = 0; i < leg; i++)
            {
                // C# evaluates arguments left to right, so the key short is read before the value
                // short. Dictionary.Add throws if a key repeats in the stream.
                defState.Add(rd.ReadShort(), rd.ReadShort());
            }
        }

        /// <summary>
        /// Emits every field unconditionally, including the guarded ones, so the result is in the
        /// newest layout the reader handles, with atkDistance already in scaled units. The order
        /// must match the reading constructor field for field.
        /// </summary>
        public byte[] write() {
            Root.WriteData wd = new Root.WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aString(msg);
            wd.aShort(picId);
            wd.aInt(exp);
            wd.aInt(money);
            wd.aShort(evetId);
            wd.aShort(atkType);
            wd.aShort(moveType);
            wd.aShort(attributeId);
            wd.aShort(otherAttributeId);
            wd.aShort(dieAnimId);
            wd.aBool(isContactInjury);
            wd.aShort(atkRepel);
            wd.aShort(atkAnim);
            wd.aShort(atkDistance);
            wd.aShort(atkBullet);
            wd.aShort(atkTime);
            wd.aShort(moveSpeed);
            wd.aShort(moveTarget);
            wd.aBool(isUpstairs);
            wd.aBool(isPenetrate);
            wd.aBool(isJump);
            wd.aBool(isSwerve);
            wd.aBool(isTeleporting);
            wd.aBool(isEntity);
            wd.aInt(maxHp);
            wd.aInt(maxMp);
            wd.aInt(WAtk);
            wd.aInt(WDef);
            wd.aInt(MAtk);
            wd.aInt(MDef);
            wd.aInt(Speed);
            wd.aInt(Luck);
            // Each nested record's bytes follow the count directly, in list order, which matches
            // the reader's loops.
            wd.aInt(items.Count);
            for(int i = 0; i < items.Count;i++)
            {
                wd.aByte(items[i].write());
            }
            wd.aInt(action.Count);
            for (int i = 0; i < action.Count; i++)
            {
                wd.aByte(action[i].write());
            }
            wd.aInt(defState.Count);
            // Pairs are written in the dictionary's enumeration order, and each is read back as a
            // key short then a value short.
            foreach (var v in defState)
            {
                wd.aShort(v.Key);
                wd.aShort(v.Value);
            }
			return wd.getByts();
		}
    }
}
