/*
 * Edits one scene background entry, its image file and draw type, and previews it in pic. Clicking
 * the picture opens a resource selector. A choice stores the path relative to res/resScene, and a
 * delete clears the file. The edits change the passed data object directly, so OK and Cancel only
 * set DialogResult.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneLix.Res
{
    public partial class RWSceneBackground : WToolsBase
    {
        public DResScene.SecenBack data;

        public RWSceneBackground(DResScene.SecenBack data)
        {
            InitializeComponent();
            this.data = data;
        }


        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Casts the stored draw type to the combo box index, then rebuilds the preview.
            drawType.SelectedIndex = (int)data.type;
            setBackground();
        }
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        private void iFPicBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            WResSelect wsel = new WResSelect(4, data.file != "", -1, data.file);
            wsel.Owner = this;
            if (wsel.ShowDialog() == true)
            {
                // Removes the folder prefix, so a selected WorkPath + "res/resScene/sky.png" is
                // stored as "sky.png".
                data.file = (wsel.SelectItem as string).Replace(RV.WorkPath + "res/resScene/", "");
                setBackground();
            }
            else
            {
                if (wsel.isDel)
                {
                    data.file = "";
                    setBackground();
                }
            }
        }

        private void setBackground()
        {
            string picPath = RV.WorkPath + "res/resScene/";
            pic.initBackground(RF.CacheGet(picPath + data.file, false), data.type, -1, -1);
        }

        private void drawType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // data is only assigned after InitializeComponent, so a selection event raised before
            // then is ignored.
            if (data == null) return;
            data.type = (short)drawType.SelectedIndex;
            string picPath = RV.WorkPath + "res/resScene/";
            pic.initBackground(RF.CacheGet(picPath + data.file, false), data.type, -1, -1);
        }
    }
}
