/*
 * RP is a set of static helpers that load and save a game project and keep the loaded pieces in
 * RV's static fields, which the rest of the program reads as shared state. openProject must run
 * first: it sets RV.WorkPath, then reads every project file relative to that folder. saveProject
 * writes those same objects back, so it needs the fields openProject filled. infoLoad builds
 * RV.ShowBase and the part lists, reading CSV text from loose files or embedded resources
 * depending on RV.DEBUG. Binary/Base64 serialization, a simple CSV splitter and directory and file
 * wrappers round out the class.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing.Text;
using GarneLix.window;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using GarneLix.Root;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Resources;
using System.Drawing;
using GarneLix.pinfo;
using GarneLix.Data;
using GarneLix.DataAvg;
using GarneLix.SelfUI.Data;
namespace GarneLix.Root
{
    /// <summary>
    /// 正在进行程序
    /// </summary>
    public class RP
    {
        //-----------------------------------// 项目部分 //-----------------------------------/
        /// <summary>打开项目</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool openProject(String fl)
        {
            // Holds the project file path: a null fl opens a file dialog, and any other value is
            // used as given.
            String path = "";

            //如果文件路径不符合，则唤起【文件面板】
            if (fl == null)
            {
                //打开【文件面板】
                OpenFileDialog dlg = new OpenFileDialog();

                //设定文件过滤器
                dlg.Filter = RF.T("arc文件") + "|*.pj";

                //如果取消，则返回
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    path = dlg.FileName;
                }
                else
                {
                    // Cancelling returns before the try block, so no RV field is changed and any
                    // project already open stays loaded.
                    return false;
                }
            }
            else
            {
                path = fl;
            }

            // An exception from any load step lands in the catch, which clears only NowProject;
            // fields assigned earlier in the try, such as WorkPath or NowRes, keep their new
            // values.
            try
            {
                // Backslashes become forward slashes so that LastIndexOf('/') also finds the
                // folder in Windows paths. "C:\games\a\x.pj" gives WorkPath "C:/games/a/". With no
                // slash at all, LastIndexOf returns -1 and WorkPath becomes "".
                path = path.Replace("\\", "/");

                //读取路径
                RV.WorkPath = path.Substring(0, path.LastIndexOf('/') + 1);
                //读取项目信息
                RV.NowProject = new DProject(path, 0);

                // gameType below 2 loads the resource list, DSet settings and script and ensures
                // the cover folder exists; any other type loads DSetAVG from the same setting.if.
                // That branch leaves NowRes and NowSetting as they were.
                if (RV.NowProject.gameType < 2)
                {
                    //读取资源列表
                    RV.NowRes = new DRes(RV.WorkPath + "edit.res");
                    //读取相关配置
                    RV.NowSetting = new DSet(RV.WorkPath + "setting.if");
                    //读取脚本包
                    RV.NowScript = new DScript(RV.WorkPath + "script.lua");
                    //如果没有设置封面目录，则创建一个
                    if (!Directory.Exists(RV.WorkPath + "project/playImg"))
                    {
                        // CreateDirectory also creates the intermediate "project" folder if it is
                        // missing.
                        Directory.CreateDirectory(RV.WorkPath + "project/playImg");
                    }
                }
                else
                {
                    //读取相关配置
                    DSet.code = 18;
                    // The static DSet.code is set to 18 before DSetAVG reads setting.if, and this
                    // method never sets it back, not even when a later project has gameType below
                    // 2.
                    RV.NowSettingAVG = new DSetAVG(RV.WorkPath + "setting.if");
                    //读取脚本包
                    RV.NowScript = new DScript(RV.WorkPath + "script.lua");

                }

                //改变标题
                RV.MainWindow.mainTitle.Content = "AI Game Studio - " + RV.NowProject.name;

                //读取Mods
                RV.Mods = new DMods();
                // Mods starts as an empty DMods and is filled only when mod.mods exists; the else
                // branch assigns another empty DMods.
                if (File.Exists(RV.WorkPath + "mod.mods"))
                {
                    RV.Mods.load(RV.WorkPath + "mod.mods");
                }
                else
                {
                    RV.Mods = new DMods();
                }

                //读取字体
                RF.ReadFont();

                //读取UI数据
                RV.UIs = null;
                if (File.Exists(RV.WorkPath + "uis.if"))
                {
                    RV.UIs = new DUI(new ReadData(RV.WorkPath + "uis.if"));
                    // A stored UI set keeps its data and takes the project key when its key is one
                    // of the two default markers or the project is gameType 2. Any other key that
                    // differs from the project key is replaced by a new DUI built from the project
                    // key.
                    if (RV.UIs.key == "default-ui-key" || RV.UIs.key == "default-ui-key-old" || RV.NowProject.gameType == 2)
                    {
                        RV.UIs.key = RV.NowProject.key;
                    }
                    else if (RV.UIs.key != RV.NowProject.key)
                    {
                        RV.UIs = new DUI(RV.NowProject.key);
                    }
                }
                else
                {
                    // With no uis.if file, a new UI set is created from the project key.
                    RV.UIs = new DUI(RV.NowProject.key);
                }
                if (RV.UIs != null)
                {
                    // save runs on every successful load, so it also runs right after a key is
                    // rewritten or a new DUI is created.
                    RV.UIs.save();
                }

                //读取地图参数
                RV.PInfo = PMain.Load();

                // true is reached only after every load step above has finished without throwing.
                return true;
            }
            catch
            {
                // NowProject is cleared so that the failed project does not stay marked as the
                // current one.
                RV.NowProject = null;
                System.Windows.MessageBox.Show(RF.T("阿伊斯游戏工作室项目文件(.ias)损坏，请删除后，重新创建一个IF工程游戏项目。"), RF.T("文件损坏"));
                return false;
            }
        }
        /// <summary>保存项目</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void saveProject(Boolean showTip = true)
        {
            //标注为已经保存
            RV.isSave = true;

            //写项目
            RV.NowProject.write();
            // gameType 2 projects write only the project itself. Other types also write resources,
            // settings and map info, which needs the NowRes and NowSetting that openProject sets
            // for gameType below 2.
            if (RV.NowProject.gameType == 2)
            {
            }
            else
            {
                //写资源列表
                RV.NowRes.write();
                //写设置
                RV.NowSetting.save();
                //写地图信息
                if (RV.PInfo != null) RV.PInfo.Save();
            }

            // Passing false saves without the tip.
            if (showTip)
            {
                RF.ShowTips(RV.NowProject.name + " " + RF.T("项目保存成功"));
            }
        }
        //-----------------------------------// 项目部分 //-----------------------------------/


        //-----------------------------------// 信息部分 //-----------------------------------/
        /// <summary>数据读取表</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void infoLoad()
        {
            //程序路径
            String bp = System.AppDomain.CurrentDomain.BaseDirectory;

            ////////////////////一般用途的信息读取/////////////////////
            //设类型的用法
            RV.ShowBase = new Dictionary<string, DShow>();
            // Each name is both the .idat file stem under window/data/part and the ShowBase key. A
            // repeated name would make Dictionary.Add throw.
            String[] key = new String[] { "站立", "走动", "跑动", "跳跃", "蹲下", "攻击1", "跳跃攻击", "蹲下攻击", "投掷1", "跳跃投掷", "蹲下投掷" };
            for (int i = 0; i < key.Length; i++)
            {
                DShow temp = new DShow();
                // The second argument is the folder that holds the part files, shared by all
                // eleven entries.
                temp.read(bp + "window/data/part/" + key[i] + ".idat", bp + "window/data/part/");
                RV.ShowBase.Add(key[i], temp);
            }

            ////////////////////立绘用的信息读取/、//////////////////
            //初始化
            RV.HairInfo = new List<DShowElement>[] { null, null };
            // Each array has two slots, and readShow fills every slot, reading the files numbered
            // 0.0 and 0.1 for each part.
            RV.FaceInfo = new List<DShowElement>[] { null, null };
            RV.ClothesInfo = new List<DShowElement>[] { null, null };
            RV.TrousersInfo = new List<DShowElement>[] { null, null };
            RV.ShoesInfo = new List<DShowElement>[] { null, null };
            RV.AccessoriesInfo = new List<DShowElement>[] { null, null };
            RV.ArmsInfo = new List<DShowElement>[] { null, null };
            RV.AtkInfo = new List<DShowElement>();
            RV.ShootInfo = new List<DShowElement>();

            //读取
            readShow(RV.HairInfo, bp, "window/data/part/Hair", "hairs", true);
            readShow(RV.FaceInfo, bp, "window/data/part/Face", "facios");
            readShow(RV.ClothesInfo, bp, "window/data/part/Clothes", "clothes");
            readShow(RV.TrousersInfo, bp, "window/data/part/Trousers", "Trousers");
            readShow(RV.ShoesInfo, bp, "window/data/part/Shoes", "shoes");
            readShow(RV.AccessoriesInfo, bp, "window/data/part/Accessories", "accessories");
            readShow(RV.ArmsInfo, bp, "window/data/part/Arms", "arms");
            // Attack and shoot data are flat lists, each from one CSV, with images under
            // window/data/part/atk/ and window/data/part/shoot/.
            readShow2(RV.AtkInfo, bp, "window/data/part/cAtk", "atk");
            readShow2(RV.ShootInfo, bp, "window/data/part/cShoot", "shoot");
        }

        /// <summary>
        /// readShow builds one DShowElement list per array slot from CSV rows. It replaces each
        /// slot with a new list, so any earlier contents are dropped.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static void readShow(List<DShowElement>[] info, String bp, string csv, string part, Boolean isS = false)
        {
            // info.Length sets how many CSV variants are read. For the two-slot arrays, i runs 0
            // and 1, so Face reads "window/data/part/Face/0.0" and "window/data/part/Face/0.1".
            for (int i = 0; i < info.Length; i++)
            {
                info[i] = new List<DShowElement>();
                String tempStr = "";
                // In DEBUG the loose .ifcsv file under the program folder is read with the system
                // default encoding. Otherwise the string resource with the same relative name,
                // without the extension, is used.
                if (RV.DEBUG)
                {
                    tempStr = File.ReadAllText(bp + csv + "/0." + i.ToString() + ".ifcsv", Encoding.Default);
                }
                else
                {
                    Assembly _assembly = Assembly.GetEntryAssembly();
                    ResourceManager _resourceManager = new ResourceManager("garneLix.Properties.Resources", _assembly);
                    // GetString returns null when no resource has that name, and Regex.Split in
                    // LoadCSV then throws ArgumentNullException.
                    tempStr = _resourceManager.GetString(csv + "/0." + i.ToString());
                }
                // isOne is left false, so the first CSV line is treated as a header and skipped.
                List<List<String>> girsCell = LoadCSV(tempStr);
                for (int a = 0; a < girsCell.Count; a++)
                {
                    // Images are looked up per slot and part, e.g. slot 1 of hair gives bp +
                    // "window/data/part/1/hairs/".
                    info[i].Add(new DShowElement(girsCell[a], bp + "window/data/part/" + i.ToString() + "/" + part + "/", isS));
                }
            }
        }

        /// <summary>
        /// readShow2 reads a single CSV, with no numbered variants, into a flat list. It appends to
        /// the list it is given, which is why infoLoad creates fresh lists first.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static void readShow2(List<DShowElement> info, String bp, string csv, string part)
        {
            String tempStr = "";
            if (RV.DEBUG)
            {
                // The source choice matches readShow: the loose file in DEBUG, otherwise the
                // resource named by csv alone.
                tempStr = File.ReadAllText(bp + csv + ".ifcsv", Encoding.Default);
            }
            else
            {
                Assembly _assembly = Assembly.GetEntryAssembly();
                ResourceManager _resourceManager = new ResourceManager("garneLix.Properties.Resources", _assembly);
                tempStr = _resourceManager.GetString(csv);
            }
            List<List<String>> girsCell = LoadCSV(tempStr);
            for (int a = 0; a < girsCell.Count; a++)
            {
                info.Add(new DShowElement(girsCell[a], bp + "window/data/part/" + part + "/", false));
            }
        }
        //-----------------------------------// 信息部分 //-----------------------------------/


        //-----------------------------------// 序列化反序列化 //-----------------------------------/
        /// <summary>深度复制对象</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static T Copy<T>(T RealObject)
        {
            // The whole object graph is written with BinaryFormatter and read back, giving new
            // instances. Every type in the graph must be serializable or a SerializationException
            // is thrown. The using block disposes the memory stream.
            using (Stream objectStream = new MemoryStream())//序列化到内存中
            {
                IFormatter formatter = new BinaryFormatter();//BinaryFormatter：以二进制方式序列化  
                formatter.Serialize(objectStream, RealObject);
                // Deserialize reads from the current position, so without the rewind it would
                // start at the end of the written data.
                objectStream.Seek(0, SeekOrigin.Begin);       //把信息流的位置移动到开始处
                return (T)formatter.Deserialize(objectStream);
            }
        }
        /// <summary>序列化对象</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static String Serialize<T>(T obj)
        {
            try
            {
                // The output is the Base64 form of the BinaryFormatter bytes, the text that
                // Desrialize turns back into an object. Any failure reaches the caller as a plain
                // Exception holding the original message text.
                IFormatter formatter = new BinaryFormatter();
                MemoryStream ms = new MemoryStream();
                formatter.Serialize(ms, obj);//序列化
                // The position goes back to 0 before the bytes are read out; after writing it sits
                // at the end.
                ms.Position = 0;
                byte[] bytes = new byte[ms.Length];
                ms.Read(bytes, 0, bytes.Length);
                ms.Flush(); //缓冲区数据写入
                ms.Close();
                return Convert.ToBase64String(bytes);
            }
            catch (Exception ex)
            {
                throw new Exception(RF.T("序列化失败") + ex.Message);
            }
        }
        /// <summary>逆序列化对象</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static T Desrialize<T>(String str)
        {
            try
            {
                IFormatter formatter = new BinaryFormatter();
                // Input that is not valid Base64 throws FormatException here, and the catch wraps
                // it with the same prefix that Serialize uses.
                byte[] bytes = Convert.FromBase64String(str);
                MemoryStream ms = new MemoryStream(bytes);
                // If the stored object is not a T, the cast throws InvalidCastException, which is
                // wrapped the same way.
                T model = (T)formatter.Deserialize(ms);
                ms.Flush();
                ms.Close();
                return model;
            }
            catch (Exception ex)
            {
                throw new Exception(RF.T("序列化失败") + ex.Message);
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<List<String>> LoadCSV(string csv, Boolean isOne = false)
        {
            List<List<String>> sData = new List<List<string>>();
            // The pattern "\n" has no special regex characters, so this splits on newlines exactly
            // like a plain string split.
            string[] aData = System.Text.RegularExpressions.Regex.Split(csv, "\n");

            for (int i = 0; i < aData.Length; ++i)
            {
                if (!isOne && i == 0)
                {

                }
                else
                {
                    string[] bData = aData[i].Split(',');
                    // More than one field means the line contains at least one comma; blank lines
                    // and single-value lines are dropped here.
                    if (bData.Length > 1)
                    {
                        List<String> cData = new List<String>();
                        for (int j = 0; j < bData.Length; j++)
                        {
                            cData.Add(bData[j]);
                        }
                        sData.Add(cData);
                    }
                }
            }
            return sData;
        }
        //-----------------------------------// 序列化反序列化 //-----------------------------------/


        //-----------------------------------// 文件夹部分 //-----------------------------------/
        /// <summary>创建目录</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Boolean DirCreat(String path)
        {
            // Returns true only when this call created the folder; an existing folder or a failed
            // create gives false.
            try
            {
                //如果目录不存在
                if (Directory.Exists(path) == false)
                {
                    //创建目录
                    Directory.CreateDirectory(path);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>删除目录</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Boolean DirDel(String path)
        {
            try
            {
                // Subfolders and files are deleted first, then the folder itself. Any exception,
                // such as a missing path or a locked file, returns false, possibly after some
                // entries are already gone.
                DirectoryInfo dir = new DirectoryInfo(path);
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();
                //返回目录中所有文件和子目录
                foreach (FileSystemInfo fi in fileinfo)
                {
                    if (fi is DirectoryInfo) //判断是否文件夹
                    {
                        DirectoryInfo subdir = new DirectoryInfo(fi.FullName);
                        subdir.Delete(true);          //删除子目录和文件
                    }
                    else
                    {
                        File.Delete(fi.FullName);      //删除指定文件
                    }
                }
                dir.Delete(true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>改变目录名字</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Boolean DirChangeName(String path, String toPath)
        {
            try
            {
                // Runs only when the source exists and the target does not. MoveTo can also move
                // the folder under a different parent, not only rename it.
                if (Directory.Exists(path) && !Directory.Exists(toPath))
                {
                    DirectoryInfo dir = new DirectoryInfo(path);
                    dir.MoveTo(toPath);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;

            }
        }
        /// <summary>复制目录及文件</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        //[比如 Copy成A[为文件or文件夹] 到 B【目标文件夹】 //里面的所有文件]
        public static void DirCop(String srcPath, String destPath, Boolean recursion = true, List<String> noCopy = null)
        {
            // noCopy holds exact file names checked with IndexOf. The recursive call passes no
            // list and leaves recursion at its default true, so exclusions apply only to files
            // directly in srcPath, while every deeper level is copied in full.
            if (noCopy == null)
            {
                noCopy = new List<string>();
            }
            try
            {
                // CreateDirectory does nothing when destPath already exists, so copying into an
                // existing folder works.
                Directory.CreateDirectory(destPath);//创建B文件夹
                DirectoryInfo dir = new DirectoryInfo(srcPath);//创建文件类
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();
                //遍历A文件夹中所有内容
                foreach (FileSystemInfo fsinfo in fileinfo)
                {
                    if (fsinfo is DirectoryInfo)     //是否为子文件夹
                    {
                        if (!Directory.Exists(destPath + "/" + fsinfo.Name))
                        {
                            Directory.CreateDirectory(destPath + "/" + fsinfo.Name);
                        }
                        // With recursion false, top-level files are copied and each subfolder name
                        // is created in destPath but left empty.
                        if (recursion)
                        {
                            DirCop(fsinfo.FullName, destPath + "/" + fsinfo.Name);  //递归调用
                        }
                    }
                    else
                    {
                        if (noCopy.IndexOf(fsinfo.Name) < 0)
                        {
                            // The true argument overwrites target files that already exist.
                            File.Copy(fsinfo.FullName, destPath + "/" + fsinfo.Name, true); //否则直接Copy文件
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // The catch rethrows, so any failure, including one partway through, reaches the
                // caller.
                throw e;
            }
        }
        /// <summary>遍历文件</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static IEnumerable<String> DirEach(String srcPath)
        {
            // DirEach is an iterator, so no directory is read until enumeration starts. It yields
            // full file paths depth-first, in the order GetFileSystemInfos returns them, and never
            // yields folders themselves.
            DirectoryInfo dir = new DirectoryInfo(srcPath);//创建文件类
            FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();
            //遍历A文件夹中所有内容
            foreach (FileSystemInfo fsinfo in fileinfo)
            {
                if (fsinfo is DirectoryInfo)     //是否为子文件夹
                {
                    //子类遍历
                    foreach (String path in DirEach(fsinfo.FullName))
                    {
                        //返回结果
                        yield return path;
                    }
                }
                else
                {
                    yield return fsinfo.FullName;
                }
            }
        }

        //-----------------------------------// 文件夹部分 //-----------------------------------/


        //-----------------------------------// 文件部分 //-----------------------------------/
        /// <summary>删除文件</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Boolean FileDel(String file)
        {
            try
            {
                // Returns true only when the file existed and was deleted; a missing file or a
                // delete error gives false.
                if (File.Exists(file))
                {
                    File.Delete(file);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;

            }
        }
        /// <summary>复制文件</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Boolean FileCopy(String srcFile, String toFile)
        {
            // Nothing is copied when the source is missing or the two path strings are equal. An
            // existing target is overwritten, and File.Copy exceptions are not caught here.
            if (File.Exists(srcFile) && srcFile != toFile)
            {
                File.Copy(srcFile, toFile, true);
                return true;
            }
            else return false;
        }

        /// <summary>读取后缀</summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static String FileExtensionName(String filepath)
        {
            // Takes the text after the last dot and lowercases it, e.g. "a/b.PNG" gives "png".
            // With no dot, LastIndexOf returns -1 and the whole path comes back lowercased, so
            // "Readme" gives "readme".
            return filepath.Substring(filepath.LastIndexOf(".") + 1, filepath.Length - filepath.LastIndexOf(".") - 1).ToLower();
        }
        //-----------------------------------// 文件部分 //-----------------------------------/
    }
    /// <summary>
    /// 正在进行数据
    /// </summary>
    public class RV
    {
        //---------------------// 游戏数据 //-----------------------/
        public static bool DEBUG = false;
        /// <summary>保存状态</summary>
        public static bool isSave = true;
        /// <summary>磁盘启动路径</summary>
        public static String startPath = "";
        /// <summary>主窗口</summary>
        public static MainWindow MainWindow;
        /// <summary>当前工程路径</summary>
        public static String WorkPath = "";
        /// <summary>工具栏资料</summary>
        public static DTools TInfo;
        /// <summary>地图信息</summary>
        public static GarneLix.pinfo.PMain PInfo;
        /// <summary>当前用户</summary>
        public static DUser TUser = null;
        /// <summary>是否已经登录</summary>
        public static Boolean IsLogin = false;
        /// <summary>界面是否锁死</summary>
        public static Boolean lockTools = false;
        /// <summary>提示框</summary>
        public static WTips Tips = null;
        /// <summary>对话窗口</summary>
        public static WTalk Talks = null;
        /// <summary>当前工程</summary>
        public static DProject NowProject = null;
        /// <summary>当前资源</summary>
        public static DRes NowRes = null;
        /// <summary>常用设定</summary>
        public static DSet NowSetting = null;
        /// <summary>常用设定2</summary>
        public static DSetAVG NowSettingAVG = null;
        /// <summary>当前脚本</summary>
        public static DScript NowScript = null;
        /// <summary>参数：常量 / 变量</summary>
        public static string A = "0", I = "1";
        /// <summary>开关值：开 / 关</summary>
        public static string TIME_SWITCH = "1", TIME_SWITCH_EMPTY = "0";
        /// <summary>路径分隔</summary>
        public static string pathSign = "/";
        /// <summary>键分隔（模组key Φ 触发器key）</summary>
        public static class RR { public const string br = "Φ"; }


        //---------------------// 立绘用 //-----------------------/
        /// <summary>毛发资料</summary>
        public static List<DShowElement>[] HairInfo = null;
        /// <summary>脸资料</summary>
        public static List<DShowElement>[] FaceInfo = null;
        /// <summary>衣服资料</summary>
        public static List<DShowElement>[] ClothesInfo = null;
        /// <summary>裤子资料</summary>
        public static List<DShowElement>[] TrousersInfo = null;
        /// <summary>鞋子资料</summary>
        public static List<DShowElement>[] ShoesInfo = null;
        /// <summary>饰品资料</summary>
        public static List<DShowElement>[] AccessoriesInfo = null;
        /// <summary>武器资料</summary>
        public static List<DShowElement>[] ArmsInfo = null;
        /// <summary>通用攻击资料</summary>
        public static List<DShowElement> AtkInfo = null;
        /// <summary>通用射击资料</summary>
        public static List<DShowElement> ShootInfo = null;


        //---------------------// 图片 C库专用 //-----------------------/
        //网络加载的缓存
        public static Dictionary<String, RC> CB = null;
        //内部加载的缓存
        public static Dictionary<String, RC> CBB = null;


        //---------------------// 样式资料 //-----------------------/
        /// <summary>显示样式集合[文字,显示资料]</summary>
        public static Dictionary<String, DShow> ShowBase = null;
        /// <summary>地图详情图切片检测表</summary>
        public static List<Byte[]> MapCut;

        /// <summary>是否采用系统默认路径来运行启动游戏</summary>
        public static Boolean DefaultRun = false;
        //---------------------// 加载变量 //-----------------------/
        public static MediaPlayer MPlayer;


        //---------------------// 商城系统 //-----------------------/
        public static String buyUrl = "";
        public static String teachUrl = "";
        public static String qq = "";
        public static String fb_buy_url = "";
        public static String open_self_pay = "";
        /// <summary>
        /// Shop items are keyed by an int and stay null until they are assigned.
        /// </summary>
        public static Dictionary<int, GarneLix.shop.data.SDItem> ShopItems = null;



        /// <summary>模块</summary>
        public static DMods Mods = null;


        /// <summary>UI数据</summary>
        public static DUI UIs = null;

        /// <summary>剪贴板</summary>
        public static string clipboard = "";


        public static WPreview PreviewWin = null;


        /// <summary>载入的字体</summary>
        public static PrivateFontCollection fonts = null;               //全局使用字体
        public static System.Drawing.FontFamily Font = null;            //全局使用的字体

        public static Dictionary<String, String> FontIndex = null;      //字体对应表
        


        public static bool IsSteam = false;                             //是否在STEAM里面运行 是 是STEAM正式内容的运行
        public static bool SteamInit = false;                           //steam 系统初始化


        public static bool isDropAvg = false;                           //AVG专属
    }
}
