/*
 * Dialog for creating or editing a map. The constructor takes a map or null, and on load a null
 * map is replaced by a new one with the next id, with the title showing create or edit. Load
 * copies the map's fields into the controls, while OK writes them back and sets DialogResult true,
 * so the caller reads the result from the map field.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.window
{
    /// <summary>
    /// WMap.xaml 的交互逻辑
    /// </summary>
    public partial class WMap : WToolsBase
    {
        /// <summary>
        /// Null until load when creating, then the new map the caller reads after OK.
        /// </summary>
        public DMap map;
        public WMap(DMap map)
        {
            InitializeComponent();
            this.map = map;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (map == null)
            {
                // A new map's id comes from makerMapMaxId, and its default name ends with a space
                // and that id, e.g. " 5" for id 5.
                var id = RV.NowProject.makerMapMaxId();
                map = new DMap(id, RF.T("新地图") + " " + id);
                MTitle = RF.T("创建地图") + " ID:" + id.ToString();
            }
            else
            {
                MTitle = RF.T("编辑地图") + " ID:" + map.id.ToString();
            }
            // Each scene becomes a ComboBox item holding its id in Tag; the items must exist
            // before setForCtrl is called with the map's background id.
            for(int i = 0; i < RV.NowRes.resScene.Count; i++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = RV.NowRes.resScene[i].ToString();
                item.Tag = RV.NowRes.resScene[i].id;
                sceneType.Items.Add(item);
            }
            name.Text = map.name;
            RV.NowSetting.setForCtrl(sceneType, map.backgroundId);
            sceneWidth.Value = map.width;
            sceneHeight.Value = map.height;
            gravity.Value = map.gravity;
            resistance.Value = map.resistance;

            moveType.IsChecked = map.autoMove;
            // Auto-move controls are enabled only when autoMove is set, and moveType_Click keeps
            // them in step when the box is toggled.
            if(map.autoMove)
            {
                moveText.IsEnabled = true;
                speed.IsEnabled = true;
                dir.IsEnabled = true;
            }
            else
            {
                moveText.IsEnabled = false;
                speed.IsEnabled = false;
                dir.IsEnabled = false;
            }
            // autoMoveSpeed indexes DMap.SpeedMsg directly, so it must stay within that array's
            // range.
            moveText.Content = RF.T("移动速度:") + DMap.SpeedMsg[map.autoMoveSpeed];
            speed.Value = map.autoMoveSpeed;

            bgm.init(map.bgm);
            bgs.init(map.bgs);

            dir.SelectedIndex = map.autoDir;
        }

        private void moveType_Click(object sender, RoutedEventArgs e)
        {
            if (moveType.IsChecked == true)
            {
                moveText.IsEnabled = true;
                speed.IsEnabled = true;
                dir.IsEnabled = true;
            }
            else
            {
                dir.IsEnabled = false;
                moveText.IsEnabled = false;
                speed.IsEnabled = false;
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            map.name = name.Text;
            map.backgroundId = RV.NowSetting.selelctForCtrl(sceneType);
            // changeSize runs only when the width or height actually changed, with slider values
            // truncated to short.
            if (map.width != (short)sceneWidth.Value || map.height != (short)sceneHeight.Value)
            {
                map.changeSize((short)sceneWidth.Value, (short)sceneHeight.Value, 0);
            }
            map.gravity = (short)gravity.Value;
            map.resistance = (short)resistance.Value; 

            map.autoMove = moveType.IsChecked.Value;
            map.autoMoveSpeed = (short)speed.Value;
            // Each sound comes from its selector's tag, and a tag that is not a DSetSound gives
            // null.
            map.bgm = bgm.tag as DSetSound;
            map.bgs = bgs.tag as DSetSound;

            map.autoDir = (short)dir.SelectedIndex;

            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void speed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // map stays null until load when creating, so slider changes before then are ignored.
            if (map == null) return;
            map.autoMoveSpeed = (short)speed.Value;
            moveText.Content = RF.T("移动速度:") + DMap.SpeedMsg[map.autoMoveSpeed];
        }

        private void bgm_onSelect(object obj)
        {
            
        }

        private void bgs_onSelect(object obj)
        {
            
        }
    }
}
