using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GarneLix.Setting
{
    /// <summary>
    /// 设定-角色
    /// </summary>
    public partial class SCharacters : UserControl
    {
        private WSetting win;
        private List<DSActor> data;
        private DSActor now;
        private bool isInit;
        private static int oldIndex;

        public SCharacters()
        {
            InitializeComponent();
        }

        public void init(WSetting win)
        {
            this.win = win;
            data = win.ESet.sActor;
            win.initEquip(arms, -1);
            win.initSkill(skill);
            skillLv.MinValue = 1;
            //装备部位
            List<string> names = win.ESet.setAll.parts;
            if (names == null)
            {
                names = new List<string> { RF.T("帽子"), RF.T("衣服"), RF.T("鞋子"), RF.T("饰品") };
            }
            parts.Children.Clear();
            for (int i = 0; i < names.Count; i++)
            {
                DockPanel dp = new DockPanel();
                dp.Margin = new Thickness(2);
                TextBlock tb = new TextBlock();
                tb.Text = names[i];
                tb.Width = 80;
                tb.VerticalAlignment = VerticalAlignment.Center;
                dp.Children.Add(tb);
                ComboBox cb = new ComboBox();
                cb.Tag = i;
                win.initEquip(cb, i);
                cb.SelectionChanged += part_SelectionChanged;
                dp.Children.Add(cb);
                parts.Children.Add(dp);
            }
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

        private void initItem(DSActor data)
        {
            isInit = true;
            now = data;
            name.Text = now.name;
            atkType.SelectedIndex = now.attackType;
            win.setAnim(bulletAnim, now.bulletAnimId);
            minLevel.Value = now.minLevel;
            maxLevel.Value = now.maxLevel;
            setPic(now.actorId);
            win.selectEquip(arms, now.armsId1);
            foreach (DockPanel dp in parts.Children)
            {
                ComboBox cb = dp.Children[1] as ComboBox;
                win.selectEquip(cb, getPart((int)cb.Tag));
            }
            c1.init(now.MaxHP, Brushes.Red, 99999, RF.T("生命上限"), win);
            c2.init(now.MaxMP, Brushes.Blue, 9999, RF.T("魔法上限"), win);
            c3.init(now.WAttack, Brushes.Orange, 999, RF.T("物理攻击"), win);
            c4.init(now.WDefense, Brushes.Green, 999, RF.T("物理防御"), win);
            c5.init(now.MAttack, Brushes.Purple, 999, RF.T("魔法攻击"), win);
            c6.init(now.MDefens, Brushes.Teal, 999, RF.T("魔法防御"), win);
            c7.init(now.Speed, Brushes.SkyBlue, 999, RF.T("速度"), win);
            c8.init(now.Luck, Brushes.Gold, 999, RF.T("幸运"), win);
            skillInit();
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

        //1.7版以前的角色没有部位表，用固定的四个部位
        private short getPart(int i)
        {
            if (now.parts != null) return now.parts.ContainsKey((short)i) ? now.parts[(short)i] : (short)0;
            if (i == 0) return now.helmetId;
            if (i == 1) return now.armorId;
            if (i == 2) return now.shoesId;
            return now.ornamentsId;
        }

        private void setPart(int i, short id)
        {
            if (now.parts != null) now.parts[(short)i] = id;
            else if (i == 0) now.helmetId = id;
            else if (i == 1) now.armorId = id;
            else if (i == 2) now.shoesId = id;
            else now.ornamentsId = id;
        }

        private void skillInit()
        {
            skills.Items.Clear();
            for (int i = 0; i < now.skills.Count; i++)
            {
                DSetSkill s = win.ESet.FindSkillId(now.skills[i].skillId);
                ListBoxItem lb = new ListBoxItem();
                lb.Content = "Lv" + now.skills[i].level + "  " + (s == null ? RF.T("空白(数据被删除)") : s.name);
                lb.Tag = now.skills[i];
                skills.Items.Add(lb);
            }
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            win.edit();
            data.Add(new DSActor(win.ESet.MakerActorId()));
            listInit(data.Count - 1);
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list.SelectedItem == null || win == null) return;
            g1.IsEnabled = true;
            ListBoxItem lb = list.SelectedItem as ListBoxItem;
            oldIndex = list.SelectedIndex;
            initItem(lb.Tag as DSActor);
        }

        private void list_onCopy(int index)
        {
            if (list.SelectedItem == null) return;
            ListBoxItem lb = list.SelectedItem as ListBoxItem;
            RF.SaveToClipboard(lb.Tag as DSActor);
        }

        private void list_onPast(int index)
        {
            DSActor t = RF.LoadForClipboard<DSActor>("角色");
            if (t != null)
            {
                t.id = win.ESet.MakerActorId();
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
            data.Remove(lb.Tag as DSActor);
            listInit(0);
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit) return;
            now.name = name.Text;
            ListBoxItem lb = list.SelectedItem as ListBoxItem;
            if (lb != null) lb.Content = now.id.ToString("d4") + "：" + now.name;
            win.edit();
        }

        private void atkType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit || atkType.SelectedIndex < 0) return;
            now.attackType = (short)atkType.SelectedIndex;
            win.edit();
        }

        private void bulletAnim_Click(object sender, RoutedEventArgs e)
        {
            if (now == null) return;
            now.bulletAnimId = win.selectAnim(now.bulletAnimId);
            win.setAnim(bulletAnim, now.bulletAnimId);
            win.edit();
        }

        private void level_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            if (sender == minLevel) now.minLevel = (short)minLevel.Value;
            else now.maxLevel = (short)maxLevel.Value;
            win.edit();
        }

        private void pic_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (now == null) return;
            bool act = RV.NowProject.gameType == 0;
            WResSelect w = new WResSelect(act ? 1 : 11, false, now.actorId);
            w.Owner = Window.GetWindow(this);
            if (w.ShowDialog() == true)
            {
                now.actorId = act ? (w.SelectItem as DResActor).id : (w.SelectItem as DResActorARPG).id;
                setPic(now.actorId);
                win.edit();
            }
        }

        private void curve_Click(object sender, RoutedEventArgs e)
        {
            if (now == null) return;
            WExpValue we = new WExpValue(now.exp);
            we.Owner = Window.GetWindow(this);
            if (we.ShowDialog() == true)
            {
                now.exp = we.data;
                win.edit();
            }
        }

        private void arms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit || arms.SelectedItem == null) return;
            now.armsId1 = (short)(arms.SelectedItem as ComboBoxItem).Tag;
            win.edit();
        }

        private void part_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (now == null || isInit || cb.SelectedItem == null) return;
            setPart((int)cb.Tag, (short)(cb.SelectedItem as ComboBoxItem).Tag);
            win.edit();
        }

        private void skillAdd_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || skill.SelectedItem == null) return;
            now.skills.Add(new DSActor.DSetActorSkill((short)skillLv.Value, (short)(skill.SelectedItem as ComboBoxItem).Tag));
            skillInit();
            win.edit();
        }

        private void skillDel_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || skills.SelectedItem == null) return;
            now.skills.Remove((skills.SelectedItem as ListBoxItem).Tag as DSActor.DSetActorSkill);
            skillInit();
            win.edit();
        }
    }
}
