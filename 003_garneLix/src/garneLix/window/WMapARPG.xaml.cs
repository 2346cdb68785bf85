/*
 * Dialog that edits an ARPG map's settings. The constructor stores the map it is given. On load, a
 * null map is replaced by a new one using the next id from the current project, the background
 * combo box is filled from the current resource list, and the controls are set from the map.
 * Toggling auto-move enables or disables its label, speed and direction controls. OK copies the
 * control values back into the map and sets DialogResult true, resizing the map only when width or
 * height changed; Cancel sets DialogResult false.
 */
namespace GarneLix.window
{
    using GarneLix.Contrl;

    /// <summary>
    /// WMapARPG.xaml 的交互逻辑
    /// </summary>
    public partial class WMapARPG : GarneLix.window.WToolsBase
    {
        public GarneLix.Data.DMapARPG map;

        private void WToolsBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // A null map means the dialog creates a new one, and its id also forms the default
            // name: for id 5, the translated new-scene text plus "_5".
            if (this.map == null)
            {
                short id = Root.RV.NowProject.makerMapMaxId();
                this.map = new GarneLix.Data.DMapARPG(id, Root.RF.T("新场景") + "_" + id);
                MTitle = Root.RF.T("新建") + "RPG_" + map.id;
            }
            else
            {
                MTitle = Root.RF.T("场景") + "RPG_" + map.id;
            }

            // The items have to exist before setForCtrl runs below, since that call is given this
            // combo box together with the map's backgroundId.
            for (int i = 0; i < GarneLix.Root.RV.NowRes.resSceneARPG.Count; i++)
            {
                var cbi = new System.Windows.Controls.ComboBoxItem();
                cbi.Content = GarneLix.Root.RV.NowRes.resSceneARPG[i].ToString();
                cbi.Tag = GarneLix.Root.RV.NowRes.resSceneARPG[i].id;
                sceneType.Items.Add(cbi);
            }

            this.name.Text = this.map.name;
            Root.RV.NowSetting.setForCtrl(this.sceneType, this.map.backgroundId);
            this.sceneWidth.Value = this.map.width;
            this.sceneHeight.Value = this.map.height;
            this.moveType.IsChecked = this.map.autoMove;
            // These are the same enable states moveType_Click sets, so the loaded dialog matches
            // the checkbox.
            if (this.map.autoMove)
            {
                this.moveText.IsEnabled = true;
                this.speed.IsEnabled = true;
                this.dir.IsEnabled = true;
            }
            else
            {
                this.moveText.IsEnabled = false;
                this.speed.IsEnabled = false;
                this.dir.IsEnabled = false;
            }
            // autoMoveSpeed is used as an index into SpeedMsg, so it must be a valid index there;
            // speed_ValueChanged refreshes this label the same way.
            this.moveText.Content = Root.RF.T("移动速度:") + GarneLix.Data.DMap.SpeedMsg[this.map.autoMoveSpeed];
            this.speed.Value = this.map.autoMoveSpeed;
            this.bgm.init(this.map.bgm);
            this.bgs.init(this.map.bgs);
            this.dir.SelectedIndex = this.map.autoDir;

        }

        public WMapARPG(GarneLix.Data.DMapARPG map)
        {
            InitializeComponent();
            this.map = map;
        }

        private void moveType_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.moveType.IsChecked == true)
            {
                this.moveText.IsEnabled = true;
                this.speed.IsEnabled = true;
                this.dir.IsEnabled = true;
            }
            else
            {
                this.dir.IsEnabled = false;
                this.moveText.IsEnabled = false;
                this.speed.IsEnabled = false;
            }
        }

        private void okBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.map.name = this.name.Text;
            this.map.backgroundId = Root.RV.NowSetting.selelctForCtrl(this.sceneType);
            // Slider values are cast to short before the comparison, so 20.7 counts as 20; when
            // both sizes match, changeSize is not called.
            if (map.width != (short)this.sceneWidth.Value || map.height != (short)this.sceneHeight.Value)
            {
                map.changeSize((short)this.sceneWidth.Value, (short)this.sceneHeight.Value);
            }
            this.map.autoMove = (bool)this.moveType.IsChecked;
            this.map.autoMoveSpeed = (short)this.speed.Value;
            this.map.bgm = this.bgm.tag as GarneLix.Data.DSetSound;
            this.map.bgs = this.bgs.tag as GarneLix.Data.DSetSound;
            this.map.autoDir = (short)this.dir.SelectedIndex;
            this.DialogResult = true;
        }

        private void cancelBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void speed_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            // ValueChanged can fire before map is assigned, for example while the slider is
            // initialised inside InitializeComponent, so this guard avoids a null dereference.
            if (this.map == null) return;
            // The map's speed changes as the slider moves, not only when OK is pressed.
            this.map.autoMoveSpeed = (short)this.speed.Value;
            this.moveText.Content = Root.RF.T("移动速度:") + GarneLix.Data.DMap.SpeedMsg[this.map.autoMoveSpeed];
        }

        private void bgm_onSelect(object obj)
        {

        }

        private void bgs_onSelect(object obj)
        {

        }
    }
}
