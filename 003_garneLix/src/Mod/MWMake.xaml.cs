/*
 * Editor window for one mod project. It works on a single DModProject, either new and bound to the
 * open project's key or loaded from a .modp file, and it closes on load if the keys differ. Six
 * page controls, picked from the list box, all edit that same object. Save, save-as and OK write
 * it as a project file, and the export button wraps it in DModOut to write a .mod package.
 */
using Forms = System.Windows.Forms;
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.mod
{
    /// <summary>
    /// MWMake.xaml 的交互逻辑
    /// </summary>
    public partial class MWMake : GarneLix.window.WToolsBase
    {
        private DModProject mod;

        /// <summary>
        /// A null path starts a new project tied to RV.NowProject.key. Otherwise the project is
        /// loaded from path and keeps that path as its save location.
        /// </summary>
        public MWMake(string path)
        {
            InitializeComponent();
            if (path == null)
            {
                mod = new DModProject();
                mod.projectKey = RV.NowProject.key;
            }
            else
            {
                mod = new DModProject();
                mod.load(path);
                mod.savePath = path;
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Only mods made for the currently open project can be edited, so the window closes
            // after the message.
            if (mod.projectKey != RV.NowProject.key)
            {
                MessageBox.Show(this, RF.T("要编辑的mod和现存的已下载的工程不符.\n它们的工程号是不同的,或者mod过期了。"), RF.T("工程号识别错误"));
                Close();
            }
            listPage.SelectedIndex = 0;
        }

        /// <summary>
        /// Each selection builds a new page on the shared mod object, so edits live in mod rather
        /// than in page instances. An index outside 0 to 5 leaves the area empty.
        /// </summary>
        private void listPage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            main.Children.Clear();
            if (listPage.SelectedIndex == 0)
            {
                main.Children.Add(new MUMakerP0(mod));
            }
            else if (listPage.SelectedIndex == 1)
            {
                main.Children.Add(new MUMakerP1(mod));
            }
            else if (listPage.SelectedIndex == 2)
            {
                main.Children.Add(new MUMakerP2(mod));
            }
            else if (listPage.SelectedIndex == 3)
            {
                main.Children.Add(new MUMakerP3(mod));
            }
            else if (listPage.SelectedIndex == 4)
            {
                main.Children.Add(new MUMakerP4(mod));
            }
            else if (listPage.SelectedIndex == 5)
            {
                main.Children.Add(new MUMakerP5(mod));
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // With no save location yet, OK behaves like Save As. Otherwise it overwrites the file
            // at savePath.
            if (mod.savePath=="")
            {
                saveBtn_Click(null,null);
            }
            else
            {
                save(mod.savePath);
            }
        }

        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            Forms.SaveFileDialog op = new Forms.SaveFileDialog();
            op.AddExtension = true;
            op.Filter = "mod project (*.modp)|*.modp";
            op.Title = RF.T("保存项目");
            if (op.ShowDialog() == Forms.DialogResult.OK)
            {
                string path = op.FileName;

                // Remembering the path lets later OK clicks save there without asking.
                mod.savePath = path;
                save(path);
            }
        }

        void save(string path)
        { 
            mod.save(path);
            RF.ShowTalks(RF.T("已保存"));
        }

        //输出mod
        private void out_Click(object sender, RoutedEventArgs e)
        {
            Forms.SaveFileDialog op = new Forms.SaveFileDialog();
            op.AddExtension = true;
            op.Filter = "mod Files (*.mod)|*.mod";
            op.Title = RF.T("将mod输出");
            if (op.ShowDialog() == Forms.DialogResult.OK)
            {
                string path = op.FileName;

                // write returns null on success, or an error value that is appended to the
                // message.
                DModOut m = new DModOut(mod);
                var err= m.write(path);
                if (err==null) {
                    MessageBox.Show(RF.T("将mod输出"));
                }
                else
                {
                    MessageBox.Show(RF.T("写入成功")+":" + err);
                }
            }
        }


        //学习链接
        private void study_Click(object sender, RoutedEventArgs e)
        {
            RF.openUrl("http://www.ixvalia.com/doc/mod_page/home");
        }
    }
}
