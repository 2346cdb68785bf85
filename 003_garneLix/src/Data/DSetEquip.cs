using System;
using System.Collections.Generic;

namespace GarneLix.Data
{
    /// <summary>
    /// 互动方块
    /// </summary>
    [System.Serializable]
    public class DSetInteractionBlock
    {
        public short id;
        public string name;
        public bool isItem;//0方块 1物品
        public short BlockId;//图块id
        public bool isStatus;//第二状态
        public short BlockId2;//第二状态图块id
        public bool isGravity;//重力
        public bool isPenetrate;//可穿透
        public short EventId;//触发事件id
        public short animId;//方块动画id
        public short actorAnimId;//接触时角色动画id
        public bool isImplant;//可嵌入物品
        public bool isDie;//让主角死亡
        public bool isDestroy;//可被摧毁
        public bool isVanish;//主角隐身
        public bool isJump;//可跳过
        public int money;
        public int hpValue;
        public int mpValue;
        public int maxHpValue;
        public int maxMpValue;
        public int leftValue;//剩余数量
        public Dictionary<short, short> cState;//给与的状态ID及概率

        public DSetInteractionBlock(short id)
        {
            this.id = id;
            this.name = Root.RF.T("互动方块") + id.ToString();
            this.isItem = false;
            this.BlockId = 0;
            this.isStatus = false;
            this.BlockId2 = -1;
            this.isGravity = false;
            this.isPenetrate = false;
            this.EventId = -1;
            this.animId = 0;
            this.actorAnimId = 0;
            this.isImplant = false;
            this.isDie = false;
            this.isDestroy = false;
            this.isVanish = false;
            this.isJump = false;
            this.money = 0;
            this.hpValue = 0;
            this.mpValue = 0;
            this.maxHpValue = 0;
            this.maxMpValue = 0;
            this.leftValue = 0;
            this.cState = new Dictionary<short, short>();
        }
        public DSetInteractionBlock(Root.ReadData rd)
        {
            this.id = rd.ReadShort();
            this.name = rd.ReadString();
            this.isItem = rd.ReadBool();
            this.BlockId = rd.ReadShort();
            this.isStatus = rd.ReadBool();
            this.BlockId2 = rd.ReadShort();
            this.isGravity = rd.ReadBool();
            this.isPenetrate = rd.ReadBool();
            this.EventId = rd.ReadShort();
            this.animId = rd.ReadShort();
            this.actorAnimId = rd.ReadShort();
            this.isImplant = rd.ReadBool();
            this.isDie = rd.ReadBool();
            this.isDestroy = rd.ReadBool();
            this.isVanish = rd.ReadBool();
            this.isJump = rd.ReadBool();
            this.money = rd.ReadInt();
            this.hpValue = rd.ReadInt();
            this.mpValue = rd.ReadInt();
            this.maxHpValue = rd.ReadInt();
            this.maxMpValue = rd.ReadInt();
            this.leftValue = rd.ReadInt();
            this.cState = new Dictionary<short, short>();
            int c = rd.ReadInt();
            for (int i = 0; i < c; i++)
            {
                cState.Add(rd.ReadShort(), rd.ReadShort());
            }
        }
        public byte[] write()
        {
            Root.WriteData wd = new Root.WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aBool(isItem);
            wd.aShort(BlockId);
            wd.aBool(isStatus);
            wd.aShort(BlockId2);
            wd.aBool(isGravity);
            wd.aBool(isPenetrate);
            wd.aShort(EventId);
            wd.aShort(animId);
            wd.aShort(actorAnimId);
            wd.aBool(isImplant);
            wd.aBool(isDie);
            wd.aBool(isDestroy);
            wd.aBool(isVanish);
            wd.aBool(isJump);
            wd.aInt(money);
            wd.aInt(hpValue);
            wd.aInt(mpValue);
            wd.aInt(maxHpValue);
            wd.aInt(maxMpValue);
            wd.aInt(leftValue);
            wd.aInt(cState.Count);
            foreach (var a in cState)
            {
                wd.aShort(a.Key);
                wd.aShort(a.Value);
            }
            return wd.getByts();
        }
        /// <summary>
        /// 方块所用的图块
        /// </summary>
        public DResBaseBlock FindBlock()
        {
            return Root.RV.NowRes.FindResBlock(BlockId);
        }
    }
    /// <summary>
    /// 子弹
    /// </summary>
    [System.Serializable]
    public class DSetBullet
    {
        public short id;
        public string name;
        public string msg;
        public bool userPic;//使用图片
        public string picFile;
        public bool userAnim;//使用动画
        public short animId;
        public short hitAnimId;//命中动画
        public bool isGravity;//受重力
        public bool isTrack;//追踪
        public bool isPenetration;//穿透
        public short bulletNum;//一次发射数量
        public short bulletSpeed;
        public short time;//存在时间 帧
        public short angle;//发射角度
        public short range;//散射范围

        public DSetBullet(short id)
        {
            this.id = id;
            this.name = Root.RF.T("子弹") + id.ToString();
            this.msg = "";
            this.userPic = true;
            this.picFile = "";
            this.userAnim = false;
            this.animId = 0;
            this.hitAnimId = 0;
            this.isGravity = false;
            this.isTrack = false;
            this.isPenetration = false;
            this.bulletNum = 1;
            this.bulletSpeed = 8;
            this.time = 60;
            this.angle = 0;
            this.range = 0;
        }
        public DSetBullet(Root.ReadData rd)
        {
            this.id = rd.ReadShort();
            this.name = rd.ReadString();
            this.msg = rd.ReadString();
            this.userPic = rd.ReadBool();
            this.picFile = rd.ReadString();
            this.userAnim = rd.ReadBool();
            this.animId = rd.ReadShort();
            this.hitAnimId = rd.ReadShort();
            this.isGravity = rd.ReadBool();
            this.isTrack = rd.ReadBool();
            this.isPenetration = rd.ReadBool();
            this.bulletNum = rd.ReadShort();
            this.bulletSpeed = rd.ReadShort();
            this.time = rd.ReadShort();
            this.angle = rd.ReadShort();
            this.range = rd.ReadShort();
        }
        public byte[] write()
        {
            Root.WriteData wd = new Root.WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aString(msg);
            wd.aBool(userPic);
            wd.aString(picFile);
            wd.aBool(userAnim);
            wd.aShort(animId);
            wd.aShort(hitAnimId);
            wd.aBool(isGravity);
            wd.aBool(isTrack);
            wd.aBool(isPenetration);
            wd.aShort(bulletNum);
            wd.aShort(bulletSpeed);
            wd.aShort(time);
            wd.aShort(angle);
            wd.aShort(range);
            return wd.getByts();
        }
    }
    /// <summary>
    /// 防具
    /// </summary>
    [System.Serializable]
    public class DSetArmor
    {
        public short id;
        public string name;
        public string msg;
        public string icon;
        public short mainAttribute;//主场属性
        public short otherAttribute;//外场属性
        public short type;//部位
        public bool useMp;//装备时持续消耗法力
        public short useMpValue;
        public bool useMoney;//装备时持续消耗金钱
        public short useMoneyValue;
        public int price;//售价
        public int maxHP;
        public int maxMP;
        public int watk;
        public int wdef;
        public int matk;
        public int mdef;
        public int speed;
        public int luck;
        public short repel;//击退
        public Dictionary<short, short> cState;//给与的状态ID及概率

        public DSetArmor(short id)
        {
            this.id = id;
            this.name = Root.RF.T("防具") + id.ToString();
            this.msg = "";
            this.icon = "";
            this.mainAttribute = 0;
            this.otherAttribute = 0;
            this.type = 0;
            this.useMp = false;
            this.useMpValue = 0;
            this.useMoney = false;
            this.useMoneyValue = 0;
            this.price = 10;
            this.maxHP = 0;
            this.maxMP = 0;
            this.watk = 0;
            this.wdef = 0;
            this.matk = 0;
            this.mdef = 0;
            this.speed = 0;
            this.luck = 0;
            this.repel = 0;
            this.cState = new Dictionary<short, short>();
        }
        public DSetArmor(Root.ReadData rd)
        {
            this.id = rd.ReadShort();
            this.name = rd.ReadString();
            this.msg = rd.ReadString();
            this.icon = rd.ReadString();
            this.mainAttribute = rd.ReadShort();
            this.otherAttribute = rd.ReadShort();
            this.type = rd.ReadShort();
            this.useMp = rd.ReadBool();
            this.useMpValue = rd.ReadShort();
            this.useMoney = rd.ReadBool();
            this.useMoneyValue = rd.ReadShort();
            this.price = rd.ReadInt();
            this.maxHP = rd.ReadInt();
            this.maxMP = rd.ReadInt();
            this.watk = rd.ReadInt();
            this.wdef = rd.ReadInt();
            this.matk = rd.ReadInt();
            this.mdef = rd.ReadInt();
            this.speed = rd.ReadInt();
            this.luck = rd.ReadInt();
            this.repel = rd.ReadShort();
            this.cState = new Dictionary<short, short>();
            int c = rd.ReadInt();
            for (int i = 0; i < c; i++)
            {
                cState.Add(rd.ReadShort(), rd.ReadShort());
            }
        }
        public byte[] write()
        {
            Root.WriteData wd = new Root.WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aString(msg);
            wd.aString(icon);
            wd.aShort(mainAttribute);
            wd.aShort(otherAttribute);
            wd.aShort(type);
            wd.aBool(useMp);
            wd.aShort(useMpValue);
            wd.aBool(useMoney);
            wd.aShort(useMoneyValue);
            wd.aInt(price);
            wd.aInt(maxHP);
            wd.aInt(maxMP);
            wd.aInt(watk);
            wd.aInt(wdef);
            wd.aInt(matk);
            wd.aInt(mdef);
            wd.aInt(speed);
            wd.aInt(luck);
            wd.aShort(repel);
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
    /// 武器
    /// </summary>
    [System.Serializable]
    public class DSetArms
    {
        public short id;
        public string name;
        public string msg;
        public string icon;
        public short mainAttribute;//主场属性
        public short otherAttribute;//外场属性
        public short type;//0近战 1远程
        public short atkInterval;//攻击间隔
        public short bulletId;//远程 发射的子弹id
        public short atkDistance;//近战 攻击距离
        public short atkAnimId;//近战 攻击动画id
        public int price;//售价
        public int maxHP;
        public int maxMP;
        public int watk;
        public int wdef;
        public int matk;
        public int mdef;
        public int speed;
        public int luck;
        public short repel;//击退
        public short bloodSucking;//吸血
        public Dictionary<short, short> cState;//给与的状态ID及概率

        public DSetArms(short id)
        {
            this.id = id;
            this.name = Root.RF.T("武器") + id.ToString();
            this.msg = "";
            this.icon = "";
            this.mainAttribute = 0;
            this.otherAttribute = 0;
            this.type = 0;
            this.atkInterval = 30;
            this.bulletId = 0;
            this.atkDistance = 100;
            this.atkAnimId = 0;
            this.price = 10;
            this.maxHP = 0;
            this.maxMP = 0;
            this.watk = 0;
            this.wdef = 0;
            this.matk = 0;
            this.mdef = 0;
            this.speed = 0;
            this.luck = 0;
            this.repel = 0;
            this.bloodSucking = 0;
            this.cState = new Dictionary<short, short>();
        }
        public DSetArms(Root.ReadData rd)
        {
            this.id = rd.ReadShort();
            this.name = rd.ReadString();
            this.msg = rd.ReadString();
            this.icon = rd.ReadString();
            this.mainAttribute = rd.ReadShort();
            this.otherAttribute = rd.ReadShort();
            this.type = rd.ReadShort();
            this.atkInterval = rd.ReadShort();
            this.bulletId = rd.ReadShort();
            this.atkDistance = rd.ReadShort();
            this.atkAnimId = rd.ReadShort();
            this.price = rd.ReadInt();
            this.maxHP = rd.ReadInt();
            this.maxMP = rd.ReadInt();
            this.watk = rd.ReadInt();
            this.wdef = rd.ReadInt();
            this.matk = rd.ReadInt();
            this.mdef = rd.ReadInt();
            this.speed = rd.ReadInt();
            this.luck = rd.ReadInt();
            this.repel = rd.ReadShort();
            this.bloodSucking = rd.ReadShort();
            this.cState = new Dictionary<short, short>();
            int c = rd.ReadInt();
            for (int i = 0; i < c; i++)
            {
                cState.Add(rd.ReadShort(), rd.ReadShort());
            }
        }
        public byte[] write()
        {
            Root.WriteData wd = new Root.WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aString(msg);
            wd.aString(icon);
            wd.aShort(mainAttribute);
            wd.aShort(otherAttribute);
            wd.aShort(type);
            wd.aShort(atkInterval);
            wd.aShort(bulletId);
            wd.aShort(atkDistance);
            wd.aShort(atkAnimId);
            wd.aInt(price);
            wd.aInt(maxHP);
            wd.aInt(maxMP);
            wd.aInt(watk);
            wd.aInt(wdef);
            wd.aInt(matk);
            wd.aInt(mdef);
            wd.aInt(speed);
            wd.aInt(luck);
            wd.aShort(repel);
            wd.aShort(bloodSucking);
            wd.aInt(cState.Count);
            foreach (var a in cState)
            {
                wd.aShort(a.Key);
                wd.aShort(a.Value);
            }
            return wd.getByts();
        }
    }
}
