using GarneLix.Data;
using GarneLix.Root;
using GarneLix.shop.data;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Forms = System.Windows.Forms;

namespace GarneLix.shop.updateLoad
{
    /// <summary>
    /// 上传自己的素材到商店（新作品或修改已上传的作品）
    /// </summary>
    public partial class SWOut : window.WToolsBase
    {
        private int type;
        private SDItem data;
        private string iconP;
        private string copyP;
        private string fileP;
        private string[] previewP;

        public SWOut(int type)
        {
            InitializeComponent();
            this.type = type;
            data = new SDItem();
            data.type = type;
        }

        public SWOut(SDItem data)
        {
            InitializeComponent();
            this.type = data.type;
            this.data = data;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            MTitle = data.id > 0 ? "修改作品" : "上传作品";
            if (SWIndex.trees != null)
            {
                foreach (DTreeBase t in SWIndex.trees[type].children)
                {
                    rsort1.Items.Add(t);
                }
            }
            rname.Text = data.name;
            rmsg.Text = data.msg;
            rprice.Text = data.price.ToString();
            rsole.IsChecked = data.sole == 1;
            rkey.Text = data.keywrod;
            rcopy.SelectedIndex = data.copyright_ascription;
            rdis.Text = data.disclaimer;
            if (data.sort1 < rsort1.Items.Count) rsort1.SelectedIndex = data.sort1;
            if (data.sort2 < rsort2.Items.Count) rsort2.SelectedIndex = data.sort2;
            tcopy.Text = data.copyright_file;
            ticon.Text = data.icon;
            foreach (string p in (data.preview_file ?? "").Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries)) addPreview(p);
            tfile.Text = data.file;
        }

        private void rsort1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            rsort2.Items.Clear();
            DTreeBase t = rsort1.SelectedItem as DTreeBase;
            if (t == null) return;
            foreach (DTreeBase c in t.children)
            {
                rsort2.Items.Add(c);
            }
            rsort2.SelectedIndex = 0;
        }

        private string[] pick(string filter, bool multi)
        {
            Forms.OpenFileDialog ofd = new Forms.OpenFileDialog();
            ofd.Filter = filter;
            ofd.Multiselect = multi;
            if (ofd.ShowDialog() == Forms.DialogResult.OK)
            {
                return ofd.FileNames;
            }
            return null;
        }

        private void copyFile_Click(object sender, RoutedEventArgs e)
        {
            string[] f = pick("所有文件|*.*", false);
            if (f == null) return;
            copyP = f[0];
            tcopy.Text = Path.GetFileName(copyP);
        }

        private void icon_Click(object sender, RoutedEventArgs e)
        {
            string[] f = pick("PNG|*.png", false);
            if (f == null) return;
            iconP = f[0];
            ticon.Text = Path.GetFileName(iconP);
        }

        private void preview_Click(object sender, RoutedEventArgs e)
        {
            string[] f = pick(type == 1 ? "音频|*.mp3;*.wav;*.ogg" : "图片|*.png;*.jpg;*.jpeg", true);
            if (f == null) return;
            foreach (string p in f) addPreview(p);
        }

        private void addPreview(string p)
        {
            SUAdd a = new SUAdd();
            a.tag = p;
            a.setText(p);
            a.onDel += c => previews.Children.Remove(c);
            a.onChange += c =>
            {
                string[] f = pick(type == 1 ? "音频|*.mp3;*.wav;*.ogg" : "图片|*.png;*.jpg;*.jpeg", false);
                if (f == null) return;
                c.tag = f[0];
                c.setText(f[0]);
            };
            previews.Children.Add(a);
        }

        private void file_Click(object sender, RoutedEventArgs e)
        {
            string[] f = pick("所有文件|*.*", false);
            if (f == null) return;
            fileP = f[0];
            tfile.Text = Path.GetFileName(fileP);
        }

        private void upBtn_Click(object sender, RoutedEventArgs e)
        {
            float price;
            if (rname.Text.Length <= 0)
            {
                RF.ShowTalks("请输入作品名称");
                return;
            }
            if (!float.TryParse(rprice.Text, out price) || price < 0)
            {
                RF.ShowTalks("请输入正确的价格");
                return;
            }
            if (rsort1.SelectedIndex < 0 || rsort2.SelectedIndex < 0)
            {
                RF.ShowTalks("请选择分类");
                return;
            }
            if (fileP == null && string.IsNullOrEmpty(data.file))
            {
                RF.ShowTalks("请选择作品文件");
                return;
            }
            data.name = rname.Text;
            data.msg = rmsg.Text;
            data.price = price;
            data.sole = rsole.IsChecked == true ? 1 : 0;
            data.sort1 = rsort1.SelectedIndex;
            data.sort2 = rsort2.SelectedIndex;
            data.keywrod = rkey.Text;
            data.copyright_ascription = rcopy.SelectedIndex;
            data.disclaimer = rdis.Text;
            previewP = new string[previews.Children.Count];
            for (int i = 0; i < previewP.Length; i++) previewP[i] = (string)((SUAdd)previews.Children[i]).tag;
            upBtn.IsEnabled = false;
            text.Text = "上传中，请耐心等待...";
            BackgroundWorker work = new BackgroundWorker();
            work.DoWork += Work_DoWork;
            work.RunWorkerCompleted += Work_RunWorkerCompleted;
            work.RunWorkerAsync();
        }

        /// <summary>
        /// 上传本地文件，返回其网址；未选新文件时保留原网址
        /// </summary>
        private string up(string local, string old)
        {
            if (local == null) return old ?? "";
            string key = "res/" + RF.GetMD5HashFromFile(local) + Path.GetExtension(local);
            return RA.UpFile(key, local) ? RN.baseUrl + "oss/" + key : null;
        }

        private void Work_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = 0;
            string icon = up(iconP, data.icon);
            string copy = up(copyP, data.copyright_file);
            string file = up(fileP, data.file);
            if (icon == null || copy == null || file == null) return;
            string preview = data.preview_file ?? "";
            string previewName = data.preview_name ?? "";
            if (previewP != null)
            {
                List<string> urls = new List<string>();
                List<string> names = new List<string>();
                string[] oldUrls = preview.Split('|'), oldNames = previewName.Split('|');
                foreach (string p in previewP)
                {
                    string u = p.StartsWith("http") ? p : up(p, null);
                    if (u == null) return;
                    urls.Add(u);
                    int k = System.Array.IndexOf(oldUrls, p);
                    names.Add(k >= 0 && k < oldNames.Length ? oldNames[k] : Path.GetFileName(p));
                }
                preview = string.Join("|", urls);
                previewName = string.Join("|", names);
            }
            long size = data.file_size;
            string suffix = data.suffix ?? "";
            if (fileP != null)
            {
                size = new FileInfo(fileP).Length;
                suffix = Path.GetExtension(fileP);
            }
            e.Result = RN.UpRes(RV.TUser.token, type, data.name, data.msg, data.price, data.sole, data.sort1, data.sort2, data.keywrod,
                data.copyright_ascription, copy, data.disclaimer, icon, preview, file, suffix, data.id, size, previewName,
                RV.NowProject.gameType + 1, RV.TInfo.language);
        }

        private void Work_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if ((int)e.Result == 1)
            {
                RF.ShowTalks("上传成功，请等待审核");
                DialogResult = true;
            }
            else
            {
                text.Text = "";
                RF.ShowTalks("上传失败，请联系garneLix工作人员。");
                upBtn.IsEnabled = true;
            }
        }
    }
}
