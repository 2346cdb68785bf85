using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.DataAvg;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Setting
{
    /// <summary>
    /// 设定-整体设定
    /// </summary>
    public partial class SAll : UserControl
    {
        private WSetting win;
        private DSetAll data;
        private bool isInit;

        public SAll()
        {
            InitializeComponent();
        }

        public void init(WSetting win)
        {
            this.win = win;
            data = win.ESet.setAll;
            isInit = true;
            gName.Text = RV.NowProject.name;
            win.initActor(actor);
            win.selectActor(actor, data.startActorID);
            life.Value = data.life;
            ctrl.SelectedIndex = data.ctrlUpDown;
            autoMove.IsChecked = data.autoMove;
            skipTitle.IsChecked = data.skipTitle;
            win.setAnim(dieAnim, data.actorDieAnimID);
            win.setAnim(levelAnim, data.actorLevelupAnimId);
            jumpSpeed.Value = data.jumpSpeed;
            jumpTimes.Value = data.jumpTimes;
            gravity.IsChecked = data.haveGravity;
            gravityNum.IsEnabled = data.haveGravity;
            gravityNum.Value = data.gravityNum;
            blockDie.IsChecked = data.blockDieToDie;
            dieType.SelectedIndex = data.blockDieType;
            dieNum1.Value = data.blockDieNum1;
            dieNum2.Value = data.blockDieNum2;
            foreach (Button bt in new Button[] { s0, s1, s2, s3, s4, s5, s6 })
            {
                win.initMusic(bt, sound(bt));
            }
            fontSize.Value = data.fontSize;
            win.initCtrl(talkUI);
            win.SelectUI(talkUI, data.talkUIid);
            win.initCtrl(msgUI);
            win.SelectUI(msgUI, data.MsgUIid);
            win.initUI(msgIf);
            win.SelectUI(msgIf, data.MsgIfid);
            win.initUI(menuUI);
            win.SelectUI(menuUI, data.MenuId);
            canvasZoom.SelectedIndex = data.key[20];
            canvasGw.IsChecked = data.key[21] == 1;
            isInit = false;
        }

        private DSetSound sound(Button bt)
        {
            if (bt == s0) return data.titleMusic;
            if (bt == s1) return data.jumpSound;
            if (bt == s2) return data.enterSound;
            if (bt == s3) return data.cancelSound;
            if (bt == s4) return data.selectSound;
            if (bt == s5) return data.equipSound;
            return data.injuredSound;
        }

        private void gName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (data == null || isInit) return;
            RV.NowProject.name = gName.Text;
            win.edit();
        }

        private void combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (data == null || isInit) return;
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedIndex < 0) return;
            ComboBoxItem item = cb.SelectedItem as ComboBoxItem;
            if (cb == actor) data.startActorID = (short)item.Tag;
            else if (cb == ctrl) data.ctrlUpDown = (short)cb.SelectedIndex;
            else if (cb == dieType) data.blockDieType = (short)cb.SelectedIndex;
            else if (cb == talkUI) data.talkUIid = (int)item.Tag;
            else if (cb == msgUI) data.MsgUIid = (int)item.Tag;
            else if (cb == msgIf) data.MsgIfid = (int)item.Tag;
            else if (cb == menuUI) data.MenuId = (int)item.Tag;
            else if (cb == canvasZoom) data.key[20] = (short)cb.SelectedIndex;
            win.edit();
        }

        private void check_Click(object sender, RoutedEventArgs e)
        {
            if (data == null || isInit) return;
            bool c = (sender as CheckBox).IsChecked == true;
            if (sender == autoMove) data.autoMove = c;
            else if (sender == skipTitle) data.skipTitle = c;
            else if (sender == blockDie) data.blockDieToDie = c;
            else if (sender == canvasGw) data.key[21] = c ? (short)1 : (short)0;
            else if (sender == gravity)
            {
                data.haveGravity = c;
                gravityNum.IsEnabled = c;
            }
            win.edit();
        }

        private void num_OnValueChanged(iFNumberBox sender)
        {
            if (data == null || isInit) return;
            if (sender == life) data.life = (short)life.Value;
            else if (sender == jumpSpeed) data.jumpSpeed = (short)jumpSpeed.Value;
            else if (sender == jumpTimes) data.jumpTimes = (short)jumpTimes.Value;
            else if (sender == gravityNum) data.gravityNum = (short)gravityNum.Value;
            else if (sender == dieNum1) data.blockDieNum1 = (short)dieNum1.Value;
            else if (sender == dieNum2) data.blockDieNum2 = (short)dieNum2.Value;
            else if (sender == fontSize) data.fontSize = (int)fontSize.Value;
            win.edit();
        }

        private void anim_Click(object sender, RoutedEventArgs e)
        {
            if (data == null) return;
            if (sender == dieAnim)
            {
                data.actorDieAnimID = win.selectAnim(data.actorDieAnimID);
                win.setAnim(dieAnim, data.actorDieAnimID);
            }
            else
            {
                data.actorLevelupAnimId = win.selectAnim(data.actorLevelupAnimId);
                win.setAnim(levelAnim, data.actorLevelupAnimId);
            }
            win.edit();
        }

        private void sound_Click(object sender, RoutedEventArgs e)
        {
            if (data == null) return;
            Button bt = sender as Button;
            win.setMusic(sound(bt));
            win.initMusic(bt, sound(bt));
            win.edit();
        }
    }
}
