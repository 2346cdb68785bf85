using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneLix.Setting
{
    /// <summary>
    /// 设定-敌人
    /// </summary>
    public partial class SEnemy : UserControl
    {
        private WSetting win;
        private List<DSEnemy> data;
        private DSEnemy now;
        private DSEnemy.EnemyAction nowAct;
        private bool isInit;
        public static int oldIndex;

        public SEnemy()
        {
            InitializeComponent();
        }

        public void init(WSetting win)
        {
            this.win = win;
            data = win.ESet.sEnemy;
            win.initAttribute(ma);
            win.initAttribute(oa);
            win.initEvent(evet);
            win.initBullet(atkBullet);
            win.initSkill(skillId);
            dropType.SelectedIndex = 0;
            dropInit();
            listInit(oldIndex);
            list.ScrollIntoView(list.SelectedItem);
        }

        public void Close()
        {
            pic.Close();
        }

        public void listInit(int index = 0)
        {
            list.Items.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                ListBoxItem lb = new ListBoxItem();
                lb.Content = data[i].id.ToString("d4") + "：" + data[i].name;
                lb.Tag = data[i];
                list.Items.Add(lb);
            }
            list.SelectedIndex = index;
        }

        private void initItem(DSEnemy data)
        {
            isInit = true;
            now = data;
            name.Text = now.name;
            msg.Text = now.msg;
            setPic(now.picId);
            exp.Value = now.exp;
            money.Value = now.money;
            win.selectEvent(evet, now.evetId);
            maxHp.Value = now.maxHp;
            maxMp.Value = now.maxMp;
            watk.Value = now.WAtk;
            wdef.Value = now.WDef;
            matk.Value = now.MAtk;
            mdef.Value = now.MDef;
            speed.Value = now.Speed;
            luck.Value = now.Luck;
            win.selectAttribute(ma, now.attributeId);
            win.selectAttribute(oa, now.otherAttributeId);
            atkType.SelectedIndex = now.atkType;
            win.setAnim(atkAnim, now.atkAnim);
            win.selectBullet(atkBullet, now.atkBullet);
            atkDistance.Value = (decimal)(now.atkDistance / 100d);
            atkTime.Value = now.atkTime;
            atkRepel.Value = now.atkRepel;
            win.setAnim(dieAnim, now.dieAnimId);
            moveType.SelectedIndex = now.moveType;
            moveSpeed.Value = now.moveSpeed;
            moveTarget.SelectedIndex = now.moveTarget;
            isContactInjury.IsChecked = now.isContactInjury;
            isUpstairs.IsChecked = now.isUpstairs;
            isPenetrate.IsChecked = now.isPenetrate;
            isJump.IsChecked = now.isJump;
            isSwerve.IsChecked = now.isSwerve;
            isTeleporting.IsChecked = now.isTeleporting;
            isEntity.IsChecked = now.isEntity;
            itemsInit();
            actionsInit();
            state.init(win.ESet.setState, now.defState, win);
            isInit = false;
        }

        private void setPic(short id)
        {
            if (RV.NowProject.gameType == 0)
            {
                DResActor a = RV.NowRes.FindResActor(id);
                if (a != null)
                {
                    pic.init(0, a.GetBitmap(), a.standA, true);
                    return;
                }
            }
            else
            {
                DResActorARPG a = RV.NowRes.FindResActorARPG(id);
                if (a != null)
                {
                    pic.init(0, a.GetBitmap(), a.standA[0], true);
                    return;
                }
            }
            pic.none();
        }

        private void itemsInit()
        {
            items.Items.Clear();
            for (int i = 0; i < now.items.Count; i++)
            {
                ListBoxItem lb = new ListBoxItem();
                lb.Content = now.items[i].ToString(win.ESet);
                lb.Tag = now.items[i];
                items.Items.Add(lb);
            }
        }

        private void actionsInit()
        {
            nowAct = null;
            actPanel.IsEnabled = false;
            actions.Items.Clear();
            for (int i = 0; i < now.action.Count; i++)
            {
                ListBoxItem lb = new ListBoxItem();
                lb.Content = now.action[i].ToString();
                lb.Tag = now.action[i];
                actions.Items.Add(lb);
            }
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            win.edit();
            data.Add(new DSEnemy(win.ESet.MakerEnemyId()));
            listInit(data.Count - 1);
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list.SelectedItem == null || win == null) return;
            g1.IsEnabled = true;
            ListBoxItem lb = list.SelectedItem as ListBoxItem;
            oldIndex = list.SelectedIndex;
            initItem(lb.Tag as DSEnemy);
        }

        private void list_onCopy(int index)
        {
            if (list.SelectedItem == null) return;
            ListBoxItem lb = list.SelectedItem as ListBoxItem;
            RF.SaveToClipboard(lb.Tag as DSEnemy);
        }

        private void list_onPast(int index)
        {
            DSEnemy t = RF.LoadForClipboard<DSEnemy>("敌人");
            if (t != null)
            {
                t.id = win.ESet.MakerEnemyId();
                data.Add(t);
                listInit(data.Count - 1);
                win.edit();
            }
        }

        private void list_onDel(int index)
        {
            if (list.SelectedItem == null) return;
            win.edit();
            ListBoxItem lb = list.SelectedItem as ListBoxItem;
            data.Remove(lb.Tag as DSEnemy);
            listInit(0);
            if (data.Count == 0) { now = null; nowAct = null; g1.IsEnabled = false; }
        }

        private void text_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit) return;
            if (sender == msg)
            {
                now.msg = msg.Text;
            }
            else
            {
                now.name = name.Text;
                ListBoxItem lb = list.SelectedItem as ListBoxItem;
                lb.Content = now.id.ToString("d4") + "：" + now.name;
            }
            win.edit();
        }

        private void num_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            if (sender == exp) now.exp = (int)exp.Value;
            else if (sender == money) now.money = (int)money.Value;
            else if (sender == maxHp) now.maxHp = (int)maxHp.Value;
            else if (sender == maxMp) now.maxMp = (int)maxMp.Value;
            else if (sender == watk) now.WAtk = (int)watk.Value;
            else if (sender == wdef) now.WDef = (int)wdef.Value;
            else if (sender == matk) now.MAtk = (int)matk.Value;
            else if (sender == mdef) now.MDef = (int)mdef.Value;
            else if (sender == speed) now.Speed = (int)speed.Value;
            else if (sender == luck) now.Luck = (int)luck.Value;
            else if (sender == atkDistance) now.atkDistance = (short)(atkDistance.Value * 100);
            else if (sender == atkTime) now.atkTime = (short)atkTime.Value;
            else if (sender == atkRepel) now.atkRepel = (short)atkRepel.Value;
            else if (sender == moveSpeed) now.moveSpeed = (short)moveSpeed.Value;
            win.edit();
        }

        private void combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit) return;
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedIndex < 0) return;
            ComboBoxItem item = cb.SelectedItem as ComboBoxItem;
            if (cb == evet) now.evetId = (short)item.Tag;
            else if (cb == ma) now.attributeId = (short)item.Tag;
            else if (cb == oa) now.otherAttributeId = (short)item.Tag;
            else if (cb == atkBullet) now.atkBullet = (short)item.Tag;
            else if (cb == atkType) now.atkType = (short)cb.SelectedIndex;
            else if (cb == moveType) now.moveType = (short)cb.SelectedIndex;
            else if (cb == moveTarget) now.moveTarget = (short)cb.SelectedIndex;
            win.edit();
        }

        private void check_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit) return;
            bool c = (sender as CheckBox).IsChecked == true;
            if (sender == isContactInjury) now.isContactInjury = c;
            else if (sender == isUpstairs) now.isUpstairs = c;
            else if (sender == isPenetrate) now.isPenetrate = c;
            else if (sender == isJump) now.isJump = c;
            else if (sender == isSwerve) now.isSwerve = c;
            else if (sender == isTeleporting) now.isTeleporting = c;
            else if (sender == isEntity) now.isEntity = c;
            win.edit();
        }

        private void anim_Click(object sender, RoutedEventArgs e)
        {
            if (now == null) return;
            if (sender == atkAnim)
            {
                now.atkAnim = win.selectAnim(now.atkAnim);
                win.setAnim(atkAnim, now.atkAnim);
            }
            else
            {
                now.dieAnimId = win.selectAnim(now.dieAnimId);
                win.setAnim(dieAnim, now.dieAnimId);
            }
            win.edit();
        }

        private void pic_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (now == null) return;
            bool act = RV.NowProject.gameType == 0;
            WResSelect w = new WResSelect(act ? 1 : 11, false, now.picId);
            w.Owner = Window.GetWindow(this);
            if (w.ShowDialog() == true)
            {
                now.picId = act ? (w.SelectItem as DResActor).id : (w.SelectItem as DResActorARPG).id;
                setPic(now.picId);
                win.edit();
            }
        }

        private void dropType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (win == null) return;
            dropInit();
        }

        private void dropInit()
        {
            if (dropType.SelectedIndex == 0) win.ESet.itemForCtrl(dropId);
            else if (dropType.SelectedIndex == 1) win.ESet.ArmsForCtrl(dropId);
            else win.ESet.ArmorForCtlr(dropId);
        }

        private void dropAdd_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || dropId.SelectedItem == null) return;
            short id = (short)(dropId.SelectedItem as ComboBoxItem).Tag;
            now.items.Add(new DSEnemy.EnemyItem(id, (short)dropRate.Value, (short)dropType.SelectedIndex));
            itemsInit();
            win.edit();
        }

        private void dropDel_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || items.SelectedItem == null) return;
            now.items.Remove((items.SelectedItem as ListBoxItem).Tag as DSEnemy.EnemyItem);
            itemsInit();
            win.edit();
        }

        private void actAdd_Click(object sender, RoutedEventArgs e)
        {
            if (now == null) return;
            now.action.Add(new DSEnemy.EnemyAction());
            actionsInit();
            actions.SelectedIndex = actions.Items.Count - 1;
            win.edit();
        }

        private void actDel_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || nowAct == null) return;
            now.action.Remove(nowAct);
            actionsInit();
            win.edit();
        }

        private void actions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (actions.SelectedItem == null) return;
            isInit = true;
            nowAct = (actions.SelectedItem as ListBoxItem).Tag as DSEnemy.EnemyAction;
            actPanel.IsEnabled = true;
            ifType.SelectedIndex = nowAct.IfType;
            ifNum1.Value = nowAct.IfNum1;
            ifNum2.Value = nowAct.IfNum2;
            ifNum3.Value = nowAct.IfNum3;
            rate.Value = nowAct.rate;
            actionType.SelectedIndex = nowAct.actionType;
            actionId.SelectedIndex = nowAct.actionId;
            win.ESet.setForCtrl(skillId, nowAct.skillId);
            nextTime.Value = nowAct.nextTime;
            triggerX.Value = nowAct.triggerX;
            triggerY.Value = nowAct.triggerY;
            triggerW.Value = nowAct.triggerW;
            triggerH.Value = nowAct.triggerH;
            actionId.IsEnabled = nowAct.actionType == 0;
            skillId.IsEnabled = nowAct.actionType != 0;
            isInit = false;
        }

        //把行为面板的值写回选中的行为
        private void actSave()
        {
            if (nowAct == null || isInit) return;
            if (ifType.SelectedIndex >= 0) nowAct.IfType = (short)ifType.SelectedIndex;
            nowAct.IfNum1 = (short)ifNum1.Value;
            nowAct.IfNum2 = (short)ifNum2.Value;
            nowAct.IfNum3 = (int)ifNum3.Value;
            nowAct.rate = (short)rate.Value;
            if (actionType.SelectedIndex >= 0) nowAct.actionType = (short)actionType.SelectedIndex;
            if (actionId.SelectedIndex >= 0) nowAct.actionId = (short)actionId.SelectedIndex;
            if (skillId.SelectedItem != null) nowAct.skillId = (short)(skillId.SelectedItem as ComboBoxItem).Tag;
            nowAct.nextTime = (short)nextTime.Value;
            nowAct.triggerX = (short)triggerX.Value;
            nowAct.triggerY = (short)triggerY.Value;
            nowAct.triggerW = (short)triggerW.Value;
            nowAct.triggerH = (short)triggerH.Value;
            actionId.IsEnabled = nowAct.actionType == 0;
            skillId.IsEnabled = nowAct.actionType != 0;
            (actions.SelectedItem as ListBoxItem).Content = nowAct.ToString();
            win.edit();
        }

        private void act_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            actSave();
        }

        private void act_OnValueChanged(iFNumberBox sender)
        {
            actSave();
        }
    }
}
