/*
 * Edits one body item's display name, key, user flag and image in a dialog, committing changes
 * only when OK passes validation. Loaded fills the controls from the item, lpic_onClick records a
 * chosen image path, and okBtn_Click writes key, flag and image bytes back into the same item
 * object. Cancel restores only the name from the copy taken in the constructor, because the name
 * control is bound to item.name while the other fields are written only on OK.
 */
using GarneLix.Root;
using GarneLix.window;
using GarneLix.AVGMakerActor.data;
using static GarneLix.AVGMakerActor.data.DBody;
using GarneLix.Data;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.AVGMakerActor
{
    /// <summary>
    /// WActorMEditro.xaml 的交互逻辑
    /// </summary>
    public partial class WActorMEditro : WToolsBase
    {

        /// <summary>
        /// The item being edited; okBtn_Click writes into it directly, so the caller sees changes
        /// through its own reference.
        /// </summary>
        public DBodyItem item;

        /// <summary>
        /// Path of a newly chosen image; it starts empty, so File.Exists fails until the user picks
        /// a file.
        /// </summary>
        public string path;

        public DLString oldName;

        public WActorMEditro(DBodyItem item)
        {
            InitializeComponent();

            this.item = item;

            // Copied before the name control is initialised so that cancelBtn_Click can put the
            // name back.
            this.oldName = RP.Copy(item.name);

            this.path = "";
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            lname.init(item.name);

            key.Text = item.key;

            isuser.IsChecked = item.canUser;

            // A non-empty byte array means the item already has an image, so OK may succeed
            // without a new file.
            if (item.image.Length > 0)
            {
                lpic.setText(RF.T("已修改图片"));
            }
        }

        private void lpic_onClick(object obj)
        {
            System.Windows.Forms.OpenFileDialog fd = new System.Windows.Forms.OpenFileDialog();
            fd.Filter = "图片文件|*.png|PNG图片|*.png|TST动图|*.tst";
            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.path = fd.FileName;
                lpic.setText(this.path);
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            if (key.Text.Length <= 0)
            {
                MessageBox.Show(RF.T("编号不能为空"));
                return;
            }

            // An image is required: either stored bytes already exist or the chosen path must
            // point at an existing file.
            if (item.image.Length <= 0 && (path == null || System.IO.File.Exists(path) == false))
            {
                MessageBox.Show(RF.T("必须添加一张图片"));
                return;
            }

            // A new file replaces the stored bytes; without one, the old image is kept.
            if (path != null && System.IO.File.Exists(path))
            {
                item.image = System.IO.File.ReadAllBytes(path);
            }
            item.key = this.key.Text;
            item.canUser = this.isuser.IsChecked == true;
            this.DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            item.name = this.oldName;
            this.DialogResult = false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string code = getCode(6);

            // Uses 5 of the 6 random characters around the time value, e.g. code "ab12cd" gives
            // "ab" + time + "12c".
            key.Text = code.Substring(0, 2) + GarneLix.Root.RF.GetTime().ToString() + code.Substring(2, 3);
        }

        public string getCode(int num)
        {
            Random random = new Random();
            string str = "1234567890qwertyuiopasdfghjklzxcvbnmPOIUYTREWQASDFGHJKLMNBVCXZ";
            string other = "";
            for (int i = 0; i < num; i++)
            {
                // Index is drawn from 0 to Length-3, and one character at that index is appended
                // per loop.
                int nNum = random.Next(0, str.Length - 2);
                other += str.Substring(nNum, 1);
            }
            return other;
        }
    }
}
