/*
 * Collects Android packaging settings (icon, package key, package name, a four-part version and an
 * output folder), keeps them in Root.RV.PInfo.pack, and builds an APK from the current project on
 * request. The Loaded handler fills the form from the saved settings. okBtn_Click checks the
 * input, saves it, copies it into the iconS/packS/nameS/verS/pathS fields and starts packDo on a
 * background thread. packDo reads only those fields. It unpacks a template into a cache folder,
 * packs the project files into assets, patches the manifest and icons, then runs external tools
 * through startcmd. Progress goes back through Dispatcher.Invoke to updateBar, and both success
 * and failure re-enable the control.
 */
using GarneLix.pack;
using GarneLix.pinfo;
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace GarneLix.pack
{
public partial class PAndroid : GarneLix.window.WToolsBase
{
                    /// <summary>
                    /// Sets the captured settings to empty before the XAML loads. An empty iconS
                    /// means no icon is chosen, and packDo checks for that before copying icon
                    /// files.
                    /// </summary>
                    public PAndroid()
		{
			this.iconS = "";
			this.packS = "";
			this.nameS = "";
			this.verS = "";
			this.pathS = "";
			this.InitializeComponent();
		}
        
        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // A saved icon is shown only if the file still exists. setIcon checks the format and
            // size again, so a saved icon that now fails those checks leaves iconS empty.
            if (File.Exists(Root.RV.PInfo.pack.AndroidIcon))
            {
                this.setIcon(Root.RV.PInfo.pack.AndroidIcon);
            }
            // An empty stored key means none was ever made. The generated key is saved at once so
            // the form shows the same key each time it opens.
            if (Root.RV.PInfo.pack.AndroidPackKey == "")
            {
                this.packKey.Text = this.getPackKey(8);
                Root.RV.PInfo.pack.AndroidPackKey = this.packKey.Text;
                Root.RV.PInfo.Save();
            }
            else
            {
                this.packKey.Text = Root.RV.PInfo.pack.AndroidPackKey;
            }
            // Falls back to the project name when no package name has been stored.
            this.packName.Text = ((Root.RV.PInfo.pack.AndroidPackName == "") ? Root.RV.NowProject.name : Root.RV.PInfo.pack.AndroidPackName);
            string[] array = Root.RV.PInfo.pack.AndroidPackVer.Split(new char[]
            {
                '.'
            });
            for (int i = 0; i < array.Length; i++)
            {
                TextBox textBox = base.FindName("v" + (i + 1)) as TextBox;
                textBox.Text = array[i];
            }
            this.path.Text = Root.RV.PInfo.pack.pathAndroid;
        }
        /// <summary>
        /// Returns num random letters. Random.Next(52) yields 0 to 51, so every index falls inside
        /// the 52-letter alphabet. The key has only letters, so it always passes IsFileNameValid.
        /// </summary>
        private string getPackKey(int num)
        {
            string text = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            Random random = new Random();
            string text2 = "";
            for (int i = 0; i < num; i++)
            {
                text2 += text[random.Next(52)].ToString();
            }
            return text2;
        }
        /// <summary>
        /// Rejects any typed text that contains a non-digit. Setting Handled to true stops the text
        /// from reaching the box.
        /// </summary>
        private void v1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
        /// <summary>
        /// Opens a folder picker at My Documents and saves the chosen folder right away, so packDo
        /// and later visits use it.
        /// </summary>
        private void pathButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = Root.RF.GetMyDocumentsPath();
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Adds a trailing backslash unless the first backslash is the path's last
                // character. For example, "D:\Out" has its first backslash at index 2, not 5, so
                // it becomes "D:\Out\". "D:\" is left as it is.
                if (folderBrowserDialog.SelectedPath.IndexOf("\\") != folderBrowserDialog.SelectedPath.Length - 1)
                {
                    this.path.Text = folderBrowserDialog.SelectedPath + "\\";
                }
                else
                {
                    this.path.Text = folderBrowserDialog.SelectedPath;
                }
                Root.RV.PInfo.pack.pathAndroid = this.path.Text;
                Root.RV.PInfo.Save();
            }
        }
        /// <summary>
        /// Clicking the icon area opens a single-file PNG picker. iconS is cleared before setIcon,
        /// so a rejected file leaves no icon recorded.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = Root.RF.T("图片文件") + "(*.png)|*.png";
            openFileDialog.Multiselect = false;
            openFileDialog.Title = Root.RF.T("请选择图标");
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.iconS = "";
                this.setIcon(openFileDialog.FileName);
            }
        }
        /// <summary>
        /// Checks in order: a missing file is ignored silently, then the extension must be png,
        /// then the image must load, then it must be exactly 144 by 144 pixels. The brush is
        /// cleared before loading, so a failed load or size check leaves the area blank. The help
        /// text is hidden only when an icon is accepted.
        /// </summary>
        private void setIcon(string iconP)
        {
            if (!File.Exists(iconP))
            {
                return;
            }
            if (RP.FileExtensionName(iconP).ToLower() != "png")
            {
                MessageBox.Show(this, Root.RF.T("图标仅支持PNG格式图片"), Root.RF.T("提示"));
                return;
            }
            this.icon.Fill = null;
            BitmapImage bitmapImage = Root.RF.LoadBitmapImage(iconP, 0, 0);
            if (bitmapImage == null)
            {
                MessageBox.Show(this, Root.RF.T("加载图片出现错误"), Root.RF.T("提示"));
                return;
            }
            if (bitmapImage.PixelWidth != 144 || bitmapImage.PixelHeight != 144)
            {
                MessageBox.Show(this, Root.RF.T("请选择宽高为144的图片"), Root.RF.T("提示"));
                return;
            }
            this.iconS = iconP;
            this.icon.Fill = new ImageBrush
            {
                ImageSource = bitmapImage
            };
            this.help.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Checks the package name, then the key, then the path, and stops at the first failure,
        /// putting focus on the field that failed.
        /// </summary>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!this.IsFileNameValid(this.packName.Text))
            {
                MessageBox.Show(Root.RF.T("首字母不能是@#数字") + "另外不能包含特殊字符");
                this.packName.Focus();
                return;
            }
            if (!this.IsFileNameValid(this.packKey.Text))
            {
                MessageBox.Show(Root.RF.T("首字母不能是@#数字") + "另外不能包含特殊字符");
                this.packKey.Focus();
                return;
            }
            if (this.path.Text == "")
            {
                MessageBox.Show(this, Root.RF.T("请选择正确的导出目录"), Root.RF.T("错误"));
                return;
            }
            // Disabling the control blocks a second build until updateBar reaches 100 or the catch
            // in packDo turns it back on.
            this.IsEnabled = false;
            Root.RV.PInfo.pack.AndroidIcon = this.iconS;
            // Each value goes both into the saved settings and into a field, because the
            // background thread must not read WPF controls owned by the UI thread.
            Root.RV.PInfo.pack.AndroidPackKey = (this.packS = this.packKey.Text);
            Root.RV.PInfo.pack.AndroidPackName = (this.nameS = this.packName.Text);
            Root.RV.PInfo.pack.AndroidPackVer = (this.verS = string.Concat(new string[]
            {
                this.v1.Text,
                ".",
                this.v2.Text,
                ".",
                this.v3.Text,
                ".",
                this.v4.Text
            }));
            Root.RV.PInfo.pack.pathAndroid = (this.pathS = this.path.Text);
            Root.RV.PInfo.Save();
            // IsBackground lets the process exit even while a build is running.
            this.m_timer = new Thread(new ThreadStart(this.packDo));
            this.m_timer.IsBackground = true;
            this.m_timer.Start();
        }
        /// <summary>
        /// Returns false for null or empty text, or if any listed character appears anywhere in it.
        /// For example, "my#app" fails and "com.demo.app" passes, since a dot is not listed.
        /// </summary>
        private bool IsFileNameValid(string name)
        {
            bool result = true;
            string[] array = new string[]
            {
                "#",
                "\\",
                "/",
                "*",
                "?",
                "<",
                ">",
                "?",
                "$",
                ":",
                "&",
                "%",
                "^",
                "+",
                "=",
                ";",
                "|",
                "\""
            };
            if (string.IsNullOrEmpty(name))
            {
                result = false;
            }
            else
            {
                for (int i = 0; i < array.Length; i++)
                {
                    if (name.Contains(array[i]))
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Lets packDo pass a progress value to the UI thread through Dispatcher.Invoke.
        /// </summary>
        private delegate void update(int num);

        /// <summary>
        /// Runs on the UI thread. At 100 it re-enables the form, reports success and opens the
        /// output folder through Process.Start.
        /// </summary>
        private void updateBar(int num)
        {
            this.bar.Value = (double)num;
            if (num >= 100)
            {
                this.IsEnabled = true;
                MessageBox.Show(this, Root.RF.T("打包成功"), Root.RF.T("信息"));
                Process.Start(this.path.Text);
            }
        }
        /// <summary>
        /// Runs on the worker thread. Each stage reports progress in steps of ten. Any exception,
        /// including a non-zero tool exit from startcmd, skips the remaining stages.
        /// </summary>
        private void packDo()
        {
            update u = new update(this.updateBar);
            base.Dispatcher.Invoke(u, new object[]
            {
                0
            });
            try
            {
            string text = AppDomain.CurrentDomain.BaseDirectory;
            string workPath = Root.RV.WorkPath;
            // The work folder sits under the application folder and is rebuilt from the template
            // on each run.
            string text2 = text + "ANDROID_CACHE\\";
            string text3 = this.pathS;
            // The output path gets a trailing separator so the package name can be appended
            // straight after it below.
            if (!text3.EndsWith("\\"))
            {
                text3 += "\\";
            }
            if (!Directory.Exists(text3))
            {
                Directory.CreateDirectory(text3);
            }
            DPack dPack = new DPack(text + "SerFile\\AndroidModel.zip");
            if (dPack == null)
            {
                MessageBox.Show(this, Root.RF.T("转换模版异常"));
            }
            else
            {
                // Writes each template entry under the cache with its relative path, creating the
                // folder part before the last backslash first.
                for (int i = 0; i < dPack.fileList.list.Count; i++)
                {
                    byte[] file = dPack.getFile(dPack.fileList.list[i]);
                    if (file != null)
                    {
                        string text4 = text2 + dPack.fileList.list[i].name;
                        Directory.CreateDirectory(text4.Substring(0, text4.LastIndexOf("\\") + 1));
                        Root.WriteData.writeFile(file, text4);
                    }
                }
                base.Dispatcher.Invoke(u, new object[]
                {
                    10
                });
                string text5 = text2 + "assets\\";
                Directory.CreateDirectory(text5 + "AndroidC");
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                int num = 0;
                DPack dPack2 = new DPack();
                // Walks every file in the project. Files in subfolders other than SerFile go into
                // dPack2. Files under SerFile are copied into assets\AndroidC with a running
                // number and their own extension. For example, the third such file,
                // "SerFile\bg.jpg", becomes "AndroidC\2.jpg". Top-level files are packed unless
                // their extension is pinfo.
                foreach (string text6 in RP.DirEach(workPath))
                {
                    string text7 = text6.Replace(workPath, "");
                    if (text7.IndexOf("\\") >= 0)
                    {
                        string a = text7.Substring(0, text7.IndexOf("\\"));
                        if (a != "SerFile")
                        {
                            dPack2.addFile(text6);
                        }
                        else
                        {
                            string key = text7;
                            string text8 = "AndroidC\\" + num.ToString() + "." + RP.FileExtensionName(text6);
                            File.Copy(text6, text5 + text8, true);
                            dictionary.Add(key, text8);
                            num++;
                        }
                    }
                    else if (RP.FileExtensionName(text7) != "pinfo")
                    {
                        dPack2.addFile(text6);
                    }
                }
                // The packed bytes are written as assets\SerFile. The pack buffer is then emptied
                // before writeFile produces assets\FileList.
                dPack2.ToArray();
                Root.WriteData.writeFile(dPack2.pack, text5 + "SerFile");
                dPack2.pack = new byte[0];
                dPack2.writeFile(text5 + "FileList");
                RP.FileCopy(Root.RV.WorkPath + "data.rd", text5 + "data.rd");
                // TFile holds the entry count, then each original relative path followed by its
                // numbered AndroidC name, in dictionary order.
                Root.WriteData writeData = new Root.WriteData();
                writeData.aInt(dictionary.Count, -1);
                foreach (KeyValuePair<string, string> keyValuePair in dictionary)
                {
                    writeData.aString(keyValuePair.Key, -1);
                    writeData.aString(keyValuePair.Value, -1);
                }
                Root.WriteData.writeFile(writeData.getByts(), text5 + "TFile");
                base.Dispatcher.Invoke(u, new object[]
                {
                    20
                });
                // Replaces the key, name and version placeholders, then rewrites the manifest as
                // UTF-8.
                string text9 = File.ReadAllText(text2 + "AndroidManifest.xml");
                text9 = text9.Replace("NEWPACKKEY", this.packS);
                text9 = text9.Replace("NEWPACKNAME", this.nameS);
                text9 = text9.Replace("NEWPACKVER", this.verS);
                File.Delete(text2 + "AndroidManifest.xml");
                File.WriteAllText(text2 + "AndroidManifest.xml", text9, Encoding.UTF8);
                // The accepted icon replaces icon.png in all four drawable folders.
                if (this.iconS != "" && File.Exists(this.iconS))
                {
                    File.Copy(this.iconS, text2 + "res\\drawable-hdpi\\icon.png", true);
                    File.Copy(this.iconS, text2 + "res\\drawable-ldpi\\icon.png", true);
                    File.Copy(this.iconS, text2 + "res\\drawable-mdpi\\icon.png", true);
                    File.Copy(this.iconS, text2 + "res\\drawable-xhdpi\\icon.png", true);
                }
                base.Dispatcher.Invoke(u, new object[]
                {
                    30
                });
                // From here on, text points at the JDK folder, and every tool path is built from
                // it.
                text += "JDK\\";
                string text10 = "java";
                string text11 = text + "dx.jar";
                string text12 = text + "aapt.exe";
                string text13 = text + "signTool.jar";
                // text16 is the output file path without ".apk". text17 turns the package key into
                // nested folders, so "com.demo.app" becomes cache\com\demo\app\, whose gen folder
                // feeds the dex step.
                string text16 = text3 + this.nameS;
                string text17 = text2 + this.packS.Replace(".", "\\") + "\\";
                // First aapt pass: packages the patched manifest and res against the base library
                // into resources.ap_, with -f overwriting any existing file.
                startcmd("cmd", "\"" + text12 + "\" package -f -M \"" + text2 + "AndroidManifest.xml\" -S \"" + text2 + "res\" -I \"" + text + "ANDROID_BASE_LIB\" -F \"" + text2 + "resources.ap_\"", " /c ");
                base.Dispatcher.Invoke(u, new object[]
                {
                    40
                });
                // Runs dx.jar in --dex mode over src and the package's gen folder, producing
                // APP_BUILD.dex in the cache.
                startcmd("cmd", text10 + " -jar \"" + text11 + "\" --dex --output= \"" + text + "ANDROID_DEX_LIB\" \"" + text2 + "APP_BUILD.dex\" \"" + text2 + "src\" \"" + text17 + "gen\"", " /c ");
                base.Dispatcher.Invoke(u, new object[]
                {
                    50
                });
                // Runs signTool.jar with the resource package, the dex file and the assets folder.
                startcmd("cmd", text10 + " -jar \"" + text13 + "\" \"" + text2 + "resources.ap_\" \"" + text2 + "APP_BUILD.dex\"  \"" + text2 + "assets\"", " /c ");
                base.Dispatcher.Invoke(u, new object[]
                {
                    60
                });
                // Second aapt pass: rebuilds resources.ap_, this time adding the assets folder
                // through -A.
                startcmd("cmd", "\"" + text12 + "\" package -f -S \"" + text2 + "res\" -I \"" + text + "ANDROID_BASE_LIB\" -A \"" + text2 + "assets\" -M \"" + text2 + "AndroidManifest.xml\" -F \"" + text2 + "resources.ap_\"", " /c ");
                base.Dispatcher.Invoke(u, new object[]
                {
                    70
                });
                // apkUtils.jar writes the final .apk into the output folder from the resource
                // package, dex, assets and the sign material in the cache.
                startcmd("cmd", text10 + " -jar \"" + text + "apkUtils.jar\" set \"" + text16 + ".apk\" \"" + text2 + "resources.ap_\" \"" + text2 + "APP_BUILD.dex\" \"" + text2 + "assets\" \"" + text2 + "sign\" \"" + text2 + "sign.keystore\" KEYSTORE_PASSWORD", " /c");
                base.Dispatcher.Invoke(u, new object[]
                {
                    80
                });
                startcmd("cmd", text10 + " -jar \"" + text + "apkSetName.jar\" \"" + text16 + ".apk\"", " /c");
                base.Dispatcher.Invoke(u, new object[]
                {
                    90
                });
                // The cache is deleted only after every tool step has succeeded. After a failure
                // it stays on disk until the next run overwrites it.
                Directory.Delete(text2, true);
                base.Dispatcher.Invoke(u, new object[]
                {
                    100
                });
            }
            }
            catch (Exception ex)
            {
                // Marshals back to the UI thread to re-enable the form and show the exception
                // message.
                base.Dispatcher.Invoke(new Action(() =>
                {
                    this.IsEnabled = true;
                    MessageBox.Show(this, ex.Message, Root.RF.T("错误"));
                }));
            }
        }
        /// <summary>
        /// Runs command with the arguments file plus argument wrapped in quotes. For example,
        /// startcmd("cmd", X, " /c ") passes ` /c "X"`. Standard input is closed at once, so a tool
        /// waiting for input reads end-of-file. Standard error is read asynchronously with no
        /// handler attached here, while standard output is read to the end before waiting for exit.
        /// A non-zero exit code throws with the argument and the code, and the catch logs it and
        /// rethrows it unchanged.
        /// </summary>
        public static string startcmd(string command, string argument, string file)
        {
            try
            {
                Process process = new Process();
                process.StartInfo.FileName = command;
                process.StartInfo.Arguments = file + "\"" + argument + "\"";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                process.Start();
                process.BeginErrorReadLine();
                process.StandardInput.AutoFlush = true;
                process.StandardInput.Close();
                string text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                int exitCode = process.ExitCode;
                process.Close();
                if (exitCode != 0) throw new Exception(argument + " (" + exitCode + ")");
                return text;
            }
            catch (Exception value)
            {
                Console.WriteLine(value);
                throw;
            }
        }
        /// <summary>
        /// Only the first dropped file is used, and it goes through the same checks as a picked
        /// file.
        /// </summary>
        private void Grid_Drop(object sender, System.Windows.DragEventArgs e)
        {
            string iconP = ((Array)e.Data.GetData(System.Windows.DataFormats.FileDrop)).GetValue(0).ToString();
            this.setIcon(iconP);
        }
        /// <summary>
        /// Shows the link cursor only when the drag carries files. Anything else gets None.
        /// </summary>
        private void Grid_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                e.Effects = System.Windows.DragDropEffects.Link;
                return;
            }
            e.Effects = System.Windows.DragDropEffects.None;
        }

        /// <summary>
        /// Path of the last icon accepted by setIcon, or empty if none. The worker copies it into
        /// the drawable folders.
        /// </summary>
        private string iconS;

        /// <summary>
        /// Package key captured on confirm. It replaces NEWPACKKEY and sets the gen folder path.
        /// </summary>
        private string packS;

        /// <summary>
        /// Package name captured on confirm. It replaces NEWPACKNAME and names the output .apk.
        /// </summary>
        private string nameS;

        /// <summary>
        /// Version captured on confirm as four box values joined by dots. It replaces NEWPACKVER.
        /// </summary>
        private string verS;

        /// <summary>
        /// Output folder captured on confirm. The worker makes sure it ends in a backslash and
        /// creates it if missing.
        /// </summary>
        private string pathS;

        /// <summary>
        /// Holds the background thread that runs packDo.
        /// </summary>
        private Thread m_timer;
    }
}
