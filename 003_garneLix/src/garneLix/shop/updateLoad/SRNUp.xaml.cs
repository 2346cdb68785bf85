/*
 * Form for a real-name verification request: a name, an ID number, a phone number and three JPEG
 * photos, each picked by clicking the p1, p2 or p3 picture box. upLoad_Click validates the input,
 * copies the text into private fields and starts a BackgroundWorker so the slow work runs off the
 * UI thread. Work_DoWork hands each photo to Root.RA.UpFile and then passes every value to
 * Root.RN.GetRName, and Work_RunWorkerCompleted reads the bool result. Success raises toNext, and
 * failure re-enables the form for a retry.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using System.Web;
using System.Windows.Threading;
using Forms = System.Windows.Forms;
using DrawingColor = System.Drawing.Color;
using GarneLix;
using GarneLix.window;

namespace GarneLix.shop.updateLoad
{
    /// <summary>
    /// SRNUp.xaml 的交互逻辑
    /// </summary>
    public partial class SRNUp : UserControl
    {
        public delegate void ifDel();
        public event ifDel toNext;//UI类里绑定事件
        public SRNUp()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Puts placeholder images from application resources into the three picture boxes; picking
        /// a file later replaces each one.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            p1.initBackground(Root.RF.loadBitmapFormApp("res/new/mod1.png"), 10, -1, -1);
            p2.initBackground(Root.RF.loadBitmapFormApp("res/new/rn1.png"), 10, -1, -1);
            p3.initBackground(Root.RF.loadBitmapFormApp("res/new/rn2.png"), 10, -1, -1);
        }
        /// <summary>
        /// Picks the first photo; cancelling the dialog leaves ps1 and the picture unchanged. The
        /// _1 and _2 handlers do the same for p2/ps2 and p3/ps3.
        /// </summary>
        private void iFPicBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Forms.OpenFileDialog ofd = new Forms.OpenFileDialog();
            ofd.Filter = "JPEG|*.jpg;*.jpeg";
            ofd.Title = "选择一张jpg/jpeg图片";
            if (ofd.ShowDialog() == Forms.DialogResult.OK)
            {
                string file = ofd.FileName;
                ps1 = file;
                p1.initBackground(Root.RF.LoadBitmapImage(file, 0, 0), 10, -1, -1);
            }
        }

        private void iFPicBox_MouseUp_1(object sender, MouseButtonEventArgs e)
        {
            Forms.OpenFileDialog ofd = new Forms.OpenFileDialog();
            ofd.Filter = "JPEG|*.jpg;*.jpeg";
            ofd.Title = "选择一张jpg/jpeg图片";
            if (ofd.ShowDialog() == Forms.DialogResult.OK)
            {
                string file = ofd.FileName;
                ps2 = file;
                p2.initBackground(Root.RF.LoadBitmapImage(file, 0, 0), 10, -1, -1);
            }
        }
        /// <summary>
        /// The checks run in order and stop at the first failure with a message; only an empty
        /// string fails a text check, so a field of spaces passes.
        /// </summary>
        private void upLoad_Click(object sender, RoutedEventArgs e)
        {
            if (rn.Text.Length <= 0)
            {
                Root.RF.ShowTalks("请输入真实姓名");
                return;
            }
            if (rcode.Text.Length <= 0)
            {
                Root.RF.ShowTalks("请输入身份证");
                return;
            }
            if (rphone.Text.Length <= 0)
            {
                Root.RF.ShowTalks("请输入手机");
                return;
            }
            // A photo can be moved or deleted after it is picked, so its existence is checked here
            // at submit time.
            if (ps1 == null || File.Exists(ps1) == false)
            {
                Root.RF.ShowTalks("请选择审核照片");
                return;
            }
            if (ps2 == null || File.Exists(ps2) == false)
            {
                Root.RF.ShowTalks("请选择审核照片");
                return;
            }
            if (ps3 == null || File.Exists(ps3) == false)
            {
                Root.RF.ShowTalks("请选择审核照片");
                return;
            }
            // The values are copied on the UI thread because Work_DoWork runs on a worker thread,
            // where WPF controls must not be read.
            name = rn.Text;
            code = rcode.Text;
            phone = rphone.Text;

            // Disabling both controls blocks a second submission while the worker runs;
            // Work_RunWorkerCompleted restores them only on failure.
            check.IsEnabled = false;
            upLoad.IsEnabled = false;
            upLoad.Content = "申请中，请耐心等待...";
            BackgroundWorker work = new BackgroundWorker();
            work.DoWork += new DoWorkEventHandler(Work_DoWork);
            work.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Work_RunWorkerCompleted);
            work.RunWorkerAsync();
        }

        private void BlogHl_Click(object sender, RoutedEventArgs e)
        {
            WWeb ww = new WWeb("用户须知", BlogHl.NavigateUri.ToString());
            ww.Show();
        }
        private string name;
        private string code;
        private string phone;
        private string ps1;
        private string ps2;
        private string ps3;

        /// <summary>
        /// Each photo is named after its MD5 hash, e.g. a hash abc gives rn/abc.jpg, so identical
        /// files get the same name. The first false from UpFile sets Result to false and skips the
        /// remaining steps.
        /// </summary>
        private void Work_DoWork(object sender, DoWorkEventArgs e)
        {
            string md5 = Root.RF.GetMD5HashFromFile(ps1);

            string f1 = "rn/" + md5 + ".jpg";
            bool r = Root.RA.UpFile(f1, ps1);
            if (r == false)
            {
                e.Result = false;
                return;
            }

            md5 = Root.RF.GetMD5HashFromFile(ps2);
            string f2 = "rn/" + md5 + ".jpg";
            r = Root.RA.UpFile(f2, ps2);
            if (r == false)
            {
                e.Result = false;
                return;
            }

            md5 = Root.RF.GetMD5HashFromFile(ps3);
            string f3 = "rn/" + md5 + ".jpg";
            r = Root.RA.UpFile(f3, ps3);
            if (r == false)
            {
                e.Result = false;
                return;
            }


            // Result is whatever GetRName returns; the completed handler casts it to bool.
            e.Result = Root.RN.GetRName(Root.RV.TUser.token, name, code, phone, f1, f2, f3);
        }
        /// <summary>
        /// This handler runs back on the UI thread, so it may touch controls.
        /// </summary>
        private void Work_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if ((bool)e.Result)
            {
                Root.RF.ShowTalks("认证申请已经提交，请等待人工审核");
                if (toNext != null)
                {
                    toNext.Invoke();
                }
            }
            else
            {
                // The entered text and picked photos are kept, so the user can submit again
                // without re-entering them.
                Root.RF.ShowTalks("失败，请联系garneLix工作人员。");
                check.IsEnabled = true;
                upLoad.IsEnabled = true;
                upLoad.Content = "申请实名认证";
            }
        }

        private void iFPicBox_MouseUp_2(object sender, MouseButtonEventArgs e)
        {
            Forms.OpenFileDialog ofd = new Forms.OpenFileDialog();
            ofd.Filter = "JPEG|*.jpg;*.jpeg";
            ofd.Title = "选择一张jpg/jpeg图片";
            if (ofd.ShowDialog() == Forms.DialogResult.OK)
            {
                string file = ofd.FileName;
                ps3 = file;
                p3.initBackground(Root.RF.LoadBitmapImage(file, 0, 0), 10, -1, -1);
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; comparing it to true treats both unchecked and null as
            // off.
            upLoad.IsEnabled = check.IsChecked == true;
        }
    }
}
