using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace GarneLix.Data
{
    /// <summary>
    /// 地图基类（DMap、DMapARPG、DStory）
    /// </summary>
    [Serializable]
    public class DMapBase
    {
        public short id;//地图id
        public string name = "";//地图名
        public short width = 20;//地图宽
        public short height = 12;//地图高
        public short backgroundId = 1;//背景图ID
        public DSetSound bgm = new DSetSound();//BGM
        public DSetSound bgs = new DSetSound();//BGS
        public bool autoMove;//自动移动
        public short autoMoveSpeed;//自动移动速度
        public short autoDir;//自动移动方向
        public short fid = -1;//大地图标记ID
        public short order;//地图显示排序
        public List<DMap.DMapEnemy> enemys = new List<DMap.DMapEnemy>();//敌人
        public List<DTrigger> trigger = new List<DTrigger>();//触发器

        /// <summary>
        /// 读取地图头（id到排序）
        /// </summary>
        protected void readBase(ReadData rd)
        {
            id = rd.ReadShort();
            name = rd.ReadString();
            width = rd.ReadShort();
            height = rd.ReadShort();
            backgroundId = rd.ReadShort();
            bgm = new DSetSound(rd);
            bgs = new DSetSound(rd);
            autoMove = rd.ReadBool();
            autoMoveSpeed = rd.ReadShort();
            if (DProject.code >= 103)
            {
                autoDir = rd.ReadShort();
            }
            fid = rd.ReadShort();
            order = rd.ReadShort();
        }
        /// <summary>
        /// 写入地图头（id到排序）
        /// </summary>
        protected void saveBase(List<byte> data)
        {
            WriteData.writeShort(data, id);
            WriteData.writeString(data, name);
            WriteData.writeShort(data, width);
            WriteData.writeShort(data, height);
            WriteData.writeShort(data, backgroundId);
            data.AddRange(bgm.write());
            data.AddRange(bgs.write());
            WriteData.writeBool(data, autoMove);
            WriteData.writeShort(data, autoMoveSpeed);
            WriteData.writeShort(data, autoDir);
            WriteData.writeShort(data, fid);
            WriteData.writeShort(data, order);
        }
        /// <summary>
        /// 取得指定位置的地图触发器
        /// </summary>
        public DTrigger FindTrigger(int x, int y)
        {
            for (int i = 0; i < trigger.Count; i++)
            {
                if (trigger[i].x == x && trigger[i].y == y)
                    return trigger[i];
            }
            return null;
        }
        /// <summary>
        /// 取得指定位置的敌人
        /// </summary>
        public DMap.DMapEnemy findEnemyForXY(int x, int y)
        {
            for (int i = 0; i < enemys.Count; i++)
            {
                if (enemys[i].x == x && enemys[i].y == y)
                    return enemys[i];
            }
            return null;
        }
        public int maxEnemyIndex()
        {
            int max = 0;
            for (int i = 0; i < enemys.Count; i++)
            {
                if (enemys[i].index > max)
                    max = enemys[i].index;
            }
            return max + 1;
        }
        public int makeMaxTriggerId()
        {
            int max = 0;
            for (int i = 0; i < trigger.Count; i++)
            {
                if (trigger[i].id > max)
                    max = trigger[i].id;
            }
            return max + 1;
        }
        /// <summary>
        /// 触发器下拉菜单，haveSelf为真时首项为本事件(-1)
        /// </summary>
        public void TirggerForCtrl(ComboBox cb, bool haveSelf)
        {
            cb.Items.Clear();
            if (haveSelf)
            {
                ComboBoxItem self = new ComboBoxItem();
                self.Content = RF.T("本事件");
                self.Tag = -1;
                cb.Items.Add(self);
            }
            for (int i = 0; i < trigger.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = trigger[i].id.ToString("D3") + "：" + trigger[i].name;
                cbi.Tag = trigger[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// 地图敌人下拉菜单
        /// </summary>
        public void EnemyForCtrl(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < enemys.Count; i++)
            {
                DSEnemy se = RV.NowSetting.FindEnemy(enemys[i].eid);
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = enemys[i].index.ToString("D3") + "：" + (se == null ? "" : se.name);
                cbi.Tag = enemys[i].index;
                cb.Items.Add(cbi);
            }
        }
    }
}
