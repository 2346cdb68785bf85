using System.Data;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using GarneLix.window;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows.Threading;
using GarneLix.Data;
using GarneLix.DataAvg;
using GarneLix.Root;
using GarneLix.shop.data;
using GarneLix.window;
namespace GarneLix.Root {
    public class RF {
        
        public static void Log( string str ) {
#if DEBUG
            Debug.WriteLine(str);
#endif
        }
        
        public static void ShowTips( string msg ) {
            RV.Tips.setText(msg);
        }
        
        public static void HideTips() {
            RV.Tips.wait = -1;
            RV.Tips.Top = SystemParameters.WorkArea.Height + 300;
        }
        
        public static void HideTalks() {
            RV.Talks.wait = -1;
            RV.Talks.Top = SystemParameters.WorkArea.Height + 300;
        }

        /// <summary>
        /// 建议对话
        /// </summary>
        /// <param name="msg">Message.</param>
        public static void ShowTalks( string msg ) {
            RV.Talks.setText(msg);
        }
        
        public static string T( string key ) { //翻译
            object sr = Application.Current.Resources.MergedDictionaries[0][key];
            if( sr != null ) {
                return sr.ToString();
            } else {
                return "";
            }
        }

        private static readonly Dictionary<int, string> TI = new Dictionary<int, string> {
            {748, "1"}, {5137, "删除图片"}, {8033, "对话"}, {8051, "显示图片"}, {8075, "移动图片"}, {8089, "删除动画"}, {9202, "警告"},
            {18014, "-1"}, {18078, "请先选择变量！"}, {18287, "20"}, {48500, "未选择"}, {49808, "其他动作..."}, {81698, "确定要删除吗？"},
            {112549, "等于"}, {112569, "大于"}, {112589, "小于"}, {112609, "大于等于"}, {112629, "小于等于"}, {112649, "不等于"},
            {112669, "按键："}, {112689, "请先选择变量！"}
        };

        public static string T( int id ) { //按编号取文字
            return TI[id];
        }

        public static string CP() { return "："; }
        public static string BSQ() { return ","; }
        public static string BST() { return "("; }
        public static string KHY() { return ")"; }
        public static string NM() { return "\n"; }
        public static string BF() { return "res/actors/"; }
        public static string INC( string name ) { return "/garneLix;component/Resources/" + name; }
        public static string GetCanUseRPicTypes() { return "*.png;*.jpg;*.jpeg;*.bmp"; }

        public static System.Windows.Point Point2Size( System.Windows.Point p ) {
            Window win = Application.Current.MainWindow;
            PresentationSource compositionTarget = PresentationSource.FromVisual(win);
            System.Windows.Media.Matrix m = compositionTarget.CompositionTarget.TransformFromDevice;
            double dpiWidthFactor = m.M11;
            double dpiHeightFactor = m.M22;

            p.X = p.X * dpiWidthFactor;
            p.Y = p.Y * dpiHeightFactor;

            return p;
        }

        public static RW.POINT Point2Size( RW.POINT p ) {
            Window win = Application.Current.MainWindow;
            PresentationSource compositionTarget = PresentationSource.FromVisual(win);
            System.Windows.Media.Matrix m = compositionTarget.CompositionTarget.TransformFromDevice;
            double dpiWidthFactor = m.M11;
            double dpiHeightFactor = m.M22;

            p.x = (int)(p.x * dpiWidthFactor);
            p.y = (int)(p.y * dpiHeightFactor);

            return p;
        }
        
        public static string GetMyDocumentsPath() {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); 
        }

        public static bool IsExistDir( string dir ) {
            return Directory.Exists(dir);
        }

        public static bool IsExistFile( string file ) {
            return File.Exists(file);
        }

        public static void CreateDir( string Dir ) {
            if( !IsExistDir(Dir) ) {
                DirectoryInfo folder = Directory.CreateDirectory(Dir);
            }
        }
#region RF
        public static bool NoSelfProject() { //自己的项目不提示
            return (RV.NowProject.owner != "28484" && RV.NowProject.owner != RV.TUser.uid.ToString());
        }

        public static long GetTime() {
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            return (long)(DateTime.Now - startTime).TotalMilliseconds;
        }

        public static long GetTimePHP() {
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            return (long)(DateTime.Now - startTime).TotalMilliseconds / 1000;
        }

        /// <summary>
        /// 将 Timestamp 转换成 DateTime
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static DateTime StampToDateTime( string timeStamp ) {
            DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dateTimeStart.Add(toNow);
        }

        public static DInfo FindInfo( System.Collections.Generic.List<DInfo> list, int id ) {
            for( int i = 0; i < list.Count; i++ ) {
                if( list[i].id == id ) {
                    return list[i];
                }
            }
            return null;
        }

        public static DValue FindValue( int id ) {
            if( RV.NowProject == null )
                return null;
            for( int i = 0; i < RV.NowProject.values.Count; i++ ) {
                if( RV.NowProject.values[i].id == id ) {
                    return RV.NowProject.values[i];
                }
            }
            return RV.NowProject.values[0];
        }

        public static DValue FindValue( string sid ) {
            if( RV.NowProject == null )
                return null;
            int id = 0;
            if( int.TryParse(sid, out id) ) {
                for( int i = 0; i < RV.NowProject.values.Count; i++ ) {
                    if( RV.NowProject.values[i].id == id ) {
                        return RV.NowProject.values[i];
                    }
                }
                return null;
            } else
                return null;
        }

        public static void CacheLoad( string path ) {
            if( !RV.CB.ContainsKey(path) ) {
                RC bmp = new RC(path, 0, 0, 0);
                RV.CB[path] = bmp;
            }
        }
		
        public static BitmapImage CacheLoadApp( string path ) {
            if( !RV.CB.ContainsKey(path) || RV.CB[path] == null ) {
                RC bmp = new RC(path);
                RV.CB[path] = bmp;
                return bmp.bi;
            } else {
                return RV.CB[path].bi;
            }
        }

        public static void SetCacahe(RC bmp, string key) {
            if (RV.CB.ContainsKey(key))
                return;
            RV.CB[key] = bmp;
        }

        //载入图片 会缓存管理
        public static BitmapImage CacheGet( string path, bool isUpdate = false ) {//Resource Location
            if( !RV.CB.ContainsKey(path) || RV.CB[path] == null ) {
                RC bmp = new RC(path, 0, 0, 0);
                RV.CB[path] = bmp;
                return RV.CB[path].bi;
            } else {
                if( isUpdate || RV.CB[path].reUpdate ) {
                    RV.CB[path].reUpdate = false;
                    RV.CB[path].updateFile(path);
                    return RV.CB[path].bi;
                } else {
                    return RV.CB[path].bi;
                }
            }
        }
        //Bitmap版本
        public static Bitmap CacheGetBitmap( string path, bool isUpdate = false ) {//Resource Location
            if( !RV.CBB.ContainsKey(path) || RV.CBB[path] == null) {
                RC bmp = new RC(path, 1);
                RV.CBB[path] = bmp;
                return RV.CBB[path].b;
            } else {
                if (isUpdate || RV.CBB[path].reUpdate) {
                    RV.CBB[path].reUpdate = false;
                    RV.CBB[path].updateFile(path, 1);
                    return RV.CBB[path].b;
                } else
                    return RV.CBB[path].b;
            }
        }

        public static void CacheDel( string path ) {
            if( RV.CB.ContainsKey(path) ) {
                RV.CB.Remove(path);
            }
        }

        public static void ReUpdateCacheAll() {
            foreach( var item in RV.CB ) {
                item.Value.reUpdate = true;
            }

            foreach (var item in RV.CBB) {
                item.Value.reUpdate = true;
            }
        }


        public static BitmapImage LoadWebImage(string path) {
            string needPath = path.Substring(path.LastIndexOf("/") + 1);
            needPath = AppDomain.CurrentDomain.BaseDirectory + @"Ross/" + needPath;
            RP.DirCreat(AppDomain.CurrentDomain.BaseDirectory + @"Ross");
            if (File.Exists(needPath)) {
                return LoadBitmapImage(needPath);
            }
            else {
                if (RA.DownFile(path, needPath)) {
                    return LoadBitmapImage(needPath);
                } else
                    return null;
            }
        }

        public static string LoadWebMusic(string path) {
            string needPath = path.Substring(path.LastIndexOf("/") + 1);
            needPath = AppDomain.CurrentDomain.BaseDirectory + @"Ross/" + needPath;
            RP.DirCreat(AppDomain.CurrentDomain.BaseDirectory + @"Ross");
            if (File.Exists(needPath)) {
                return (needPath);
            } else {
                if (RA.DownFile(path, needPath)) {
                    return (needPath);
                } else
                    return null;
            }
        }


        public static System.Windows.Media.Imaging.BitmapImage LoadBitmapImage( string imagePath, int height = 0, int width = 0 ) {
            try {
                System.Windows.Media.Imaging.BitmapImage bm = new System.Windows.Media.Imaging.BitmapImage();
                if( File.Exists(imagePath) ) {
                    bm.BeginInit();
                    if( width > 0 )
                        bm.DecodePixelWidth = width;
                    if( height > 0 )
                        bm.DecodePixelHeight = height;

                    //下面这两句,使读取图片之后释放文件  
                    bm.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    using( var stream = new MemoryStream(File.ReadAllBytes(imagePath)) ) {
                        bm.StreamSource = stream;
                        bm.EndInit();
                        bm.Freeze();//必须冻结  
                    }
                } else {
                    return null;
                }
                return bm;
            } catch {
                return null;
            }
        }

        public static System.Windows.Media.Imaging.BitmapImage ByteToBitmapImage(byte[] byteArray) {
            System.Windows.Media.Imaging.BitmapImage bmp = null;
            try {
                bmp = new System.Windows.Media.Imaging.BitmapImage();
                bmp.BeginInit();
                bmp.StreamSource = new MemoryStream(byteArray);
                bmp.EndInit();
            } catch {
                bmp = null;
            }
            return bmp;
        }

        public static System.Drawing.Bitmap ByteToBitmap( byte[] byteArray ) {
            System.Drawing.Bitmap bmp = null;
            try {
                System.IO.MemoryStream ms = new System.IO.MemoryStream(byteArray);
                bmp = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(ms);
                ms.Close();
            } catch {
                bmp = null;
            }
            return bmp;
        }

        public static System.Drawing.Bitmap LoadBitmap( string path ) {
            try {
                if( File.Exists(path) ) {
                    FileStream data = new FileStream(path, FileMode.Open);
                    Bitmap bmp = new Bitmap(data);
                    data.Close();
                    return bmp;
                } else {
                    return null;
                }
            } catch( Exception ) {
                return null;
            }

        }

        /// <summary>
        /// 在该项目下通过文件路径读取文件
        /// </summary>
        /// <param name="file">文件的路径以Pic开头等形式</param>
        /// <returns>返回 byte[] 文件的字节数组</returns>
        public static byte[] loadByteFormApp( string file ) {
            Uri uri = new Uri("pack://application:,,,/" + file, UriKind.RelativeOrAbsolute);
            try {
                StreamResourceInfo info = System.Windows.Application.GetResourceStream(uri);
                long bytelength = info.Stream.Length;
                byte[] Bytes = new byte[bytelength];
                
                info.Stream.Read(Bytes, 0, (int)bytelength);

                return Bytes;
            } catch( Exception e ) {
                Console.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// 根据BitmapSource创建BitmapImage
        /// </summary>
        /// <param name="file">图片源BitmapSource的路径，以Pic开头等形式</param>
        /// <returns>返回新创建的BitmapImage</returns>
        public static System.Windows.Media.Imaging.BitmapImage loadBitmapFormApp( string file ) {
            Uri uri = new Uri("pack://application:,,,/" + file, UriKind.RelativeOrAbsolute);
            BitmapImage bitmap = new BitmapImage();
            try {
                StreamResourceInfo info = System.Windows.Application.GetResourceStream(uri);
                long bytelength = info.Stream.Length;
                byte[] bytes = new byte[bytelength];
                info.Stream.Read(bytes, 0, (int)bytelength);
                bitmap.BeginInit();
                bitmap.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                using( var stream = new MemoryStream(bytes) ) {
                    bitmap.StreamSource = stream;
                    bitmap.EndInit();
                    bitmap.Freeze();
                }
                return bitmap;
            } catch {
                return null;
            }
        }


        public static int GetTextLength( string str, int length, ref int point ) {
            if( str.Length == 0 )
                return 0;
            bool isout = false;
            ASCIIEncoding ascii = new ASCIIEncoding();
            int tempLen = 0;
            byte[] s = ascii.GetBytes(str);
            for( int i = 0 ; i < s.Length ; i++ ) {
                if( (int)s[i] == 63 ) {
                    tempLen += 2;
                } else {
                    tempLen += 1;
                }
                if( tempLen > length && !isout ) {
                    isout = true;
                    point = i;
                }
            }
            return tempLen;
        }

        public static int GetTextLength(string str) {
            return Encoding.Default.GetBytes(str).Length;
        }
#endregion
        /// <summary>
        /// 将图片转换成Byte数组
        /// </summary>
        /// <param name="bmp">图片转换成Byte数组</param>
        /// <returns></returns>
        public static byte[] BitMapImageToByteArray( BitmapImage bmp ) {
            byte[] byteArray = null;
            try {
                Stream sMap = bmp.StreamSource;
                if( sMap != null && sMap.Length > 0 ) {
                    //很重要，不添加ist里就没有图片 
                    sMap.Position = 0;
                    using( System.IO.BinaryReader br = new System.IO.BinaryReader(sMap) ) {
                        byteArray = br.ReadBytes((int)sMap.Length);
                    }
                }
            } catch {
            }
            return byteArray;
        }

        /// <summary>
        /// Byte数组转换成Bitmap
        /// </summary>
        /// <param name="bytes">Byte数组</param>
        /// <returns></returns>
        public static Bitmap ConvertByteToImg( byte[] bytes ) {
            Bitmap bmp = null;
            try {
                if( bytes == null || bytes.Length == 0 ) {
                    return null;
                } else {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes);
                    bmp = new Bitmap((Stream)ms);
                }
            } catch( Exception ) {
            }
            return bmp;
        }

        /// <summary>
        /// Bitmap转BitmapImage
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static BitmapImage BitmapToBitmapImage( System.Drawing.Bitmap bitmap ) {
            if( bitmap == null )
                return null;
            using( MemoryStream ms = new MemoryStream() ) {
                bitmap.Save(ms, ImageFormat.Png);
                ms.Position = 0;
                var image_source = new BitmapImage();
                image_source.BeginInit();
                image_source.CacheOption = BitmapCacheOption.OnLoad;
                image_source.StreamSource = ms;
                image_source.EndInit();
                image_source.Freeze();
                return image_source;
            }
        }

        public static System.Drawing.Bitmap BitmapImageToBitmap( BitmapImage bitmapImage ) {

            using( MemoryStream outStream = new MemoryStream() ) {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(outStream);
                Bitmap bitmap = new System.Drawing.Bitmap(outStream);

                return new Bitmap(bitmap);
            }
        }
#region RF
        public static void RevokeSave( DMapBase map ) {
            byte[] mapbyte = null;
            if( map is DMap ) {
                mapbyte = ((DMap)map).save();
            } else if( map is DMapARPG ) {
                mapbyte = ((DMapARPG)map).save();
            } else if( map is DStory ) {
                mapbyte = ((DStory)map).WriteData();
            }

            if( RV.MapCut.Count > 0 && mapbyte.Length == RV.MapCut[0].Length && ((IStructuralEquatable)mapbyte).Equals(RV.MapCut[0], StructuralComparisons.StructuralEqualityComparer) ) {//地图未改变。
            } else {
                if( mapbyte != null ) {
                    RV.MapCut.Insert(0, mapbyte);
                }

                int dorCount = 20;
                if( RV.MapCut.Count > dorCount ) {
                    RV.MapCut.RemoveAt(RV.MapCut.Count - 1);
                }

            }
        }

        public static ReadData RevokeLoad() {
            if( RV.MapCut.Count <= 0 )
                return null;
            ReadData data = new ReadData(RV.MapCut[0]);
            RV.MapCut.RemoveAt(0);
            return data;
        }


        public static System.Windows.Point CenterPoint( double w, double h, double x, double y ) {
            double nX = x - w / 2;
            double nY = y - h / 2;
            return new System.Windows.Point(nX, nY);
        }

        public static System.Windows.Point CenterPoint( double w, double h, double x, double y, double dx, double dy ) {
            double nX = dx + (x - w / 2);
            double nY = dy + (y - h / 2);
            return new System.Windows.Point(nX, nY);
        }

        public static DShowElement FindShowElemnt( System.Collections.Generic.List<DShowElement> list, int id ) {
            for( int i = 0; i < list.Count; i++ ) {
                if( list[i].id == id ) {
                    return list[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="path"></param>
        public static void SerializeSave<T>( T obj, string path ) {
            FileStream fs = new FileStream(path, FileMode.Create);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(fs, obj);
            fs.Close();
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <returns></returns>
        public static T Unserialize<T>( string path ) {
            FileStream fs = new FileStream(path, FileMode.Open);
            BinaryFormatter bf = new BinaryFormatter();
            T data = (T)bf.Deserialize(fs);
            fs.Close();
            return data;
        }
        
        public static void SaveToClipboard<T>( T obj ) { //保存 到临时档
            try {
                RV.clipboard = RP.Serialize<T>(obj);
                ShowTips(RF.T("値を取得しました。"));
            } catch {
                ShowTips(RF.T("取得に失敗しました。"));
            }
        }

        public static T LoadForClipboard<T>(string name) { //读取 临时档
            string Buffer = RV.clipboard;
            if (Buffer != null) {
                try {
                    return RP.Desrialize<T>(Buffer);
                } catch {

                }
                return default(T);
            } else {
                return default(T);
            }
        }

        //创建斜下拉菜单
        /// <summary>
        /// 创建斜下拉菜单
        /// </summary>
        /// <param name="cb"></param>
        public static void DirForCtlr( System.Windows.Controls.ComboBox cb ) {
            List<string> dir = null;;
            if( RV.NowProject.gameType == 0 ) {
                dir = RI.GAME_DIR_ACT;
            } else if( RV.NowProject.gameType == 1 ) {
                    dir = RI.GAME_DIR_RPG;
                }
            for( int i = 0; i < dir.Count; i++ ) {
                System.Windows.Controls.ComboBoxItem item = new System.Windows.Controls.ComboBoxItem();
                
                item.Content = dir[ i ];
                cb.Items.Add(item);
            }
        }
#endregion

        public static string Decrypt(char[] data) {
            string key = "112000S";
            var k = key.ToCharArray();
            for (var i = 0; i < data.Length; i++) {
                data[i] ^= k[i % k.Length];
            }
            return new string(data);
        }
        /// <summary>
        /// 跳入 指定网页
        /// </summary>
        /// <param name="url"></param>
        public static void openUrl(string url) {
            try {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = url;
                process.Start();

            } catch {
                WTextBox win = new WTextBox(T("mc.026"), T("mc.027"), new string[0], url);
                win.ShowDialog();
            }
        }
#region RF
        public static bool NoActivity(Window win, string msg) {
            if (RV.TUser.uid == -1) { //未登录
                if( MessageBox.Show("このメッセージが表示されたら、ユーザーはまだログインしていない。\nログイン画面を開きますか？", "制限", System.Windows.MessageBoxButton.YesNo) == MessageBoxResult.Yes ) {
                    if( RV.IsSteam ) {
                        WSteamLogin steamLogin = new WSteamLogin();
                        steamLogin = new WSteamLogin();
                        steamLogin.Owner = win;
                        if( (bool)steamLogin.ShowDialog() ) {
                            RV.MainWindow.updateUser();
                            return false;
                        } else {
                            MessageBox.Show(T("futures.runshow.find"));
                            return true;
                        }
                    }
                    WLogo wlogo = new WLogo(false); //否则开启登录框
                    wlogo.Owner = Window.GetWindow(win);
                    if ((bool)wlogo.ShowDialog()) { //显示出对话框 登录完成
                        if (!RV.TUser.isActivity) { //未激活启动框
                            RV.MainWindow.updateUser(); //刷新用户标题
                            WBuyTips buyTips = new WBuyTips();
                            buyTips.Owner = Window.GetWindow(win);
                            buyTips.ShowDialog();
                            return true;
                        }
                    }
                }
                return !RV.TUser.isActivity; //游客受限，除非登录了已激活的用户
            } else if (!RV.TUser.isActivity) {
                WBuyTips buyTips = new WBuyTips(msg);
                buyTips.Owner = win;
                buyTips.ShowDialog();
                return true;
            }
            return false;
        }
#endregion //获取文件校验码
        public static string GetMD5HashFromFile(string fileName) {
            try {
                FileStream file = new FileStream(fileName, System.IO.FileMode.Open);
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++) {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            } catch (Exception ex) {
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }
#region RF
        /// <summary>
        /// 商店文件相关
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>

        public static SDItem LoadShopItem( JObject json ) {
            if( json == null )
                return null;
            int id = json.Value<int>("id");
            if( RV.ShopItems.ContainsKey(id) ) {
                return RV.ShopItems[id];
            } else {
                SDItem item = new SDItem(json);
                RV.ShopItems.Add(id, item);
                return item;
            }
        }



        public static void DefShopItem( SDItem sd, JObject json ) {
            if( sd.isComplete )
                return;
            sd.updateSDItem(json);
        }

        public static void GroupScript() {
            if( !RV.PInfo.FILE_SCRIPT || !Directory.Exists(RV.WorkPath + "/Script") ) {
                return;
            }
            Dictionary<string, string> languageDic = new Dictionary<string, string>(); 
            languageDic.Add("001Define", T("FileScriptDir.001Define"));
            languageDic.Add("002Room",  T("FileScriptDir.002Room"));
            languageDic.Add("003Mate",   T("FileScriptDir.003Mate"));
            languageDic.Add("004Map",   T("FileScriptDir.004Map"));
            languageDic.Add("005Chara",  T("FileScriptDir.005Chara"));
            languageDic.Add("006Item",  T("FileScriptDir.006Item"));
            languageDic.Add("007Motion",   T("FileScriptDir.007Motion"));
            languageDic.Add("008ActChara",  T("FileScriptDir.008ActChara"));
            languageDic.Add("009Picto",  T("FileScriptDir.009Picto"));

            RV.NowScript.list.Clear();
            foreach( string path in ScripteEach(RV.WorkPath + "/Script") ) {
                if( path == "out" ) {
                    DScript.DScriptItem itemOut = new DScript.DScriptItem();
                    itemOut.name = "";
                    itemOut.script = "";
                    RV.NowScript.list.Add(itemOut);
                } else if( path.IndexOf("#") == 0 ) {
                    string dir = path.Substring(path.LastIndexOf(@"\") + 1);
                    DScript.DScriptItem item = new DScript.DScriptItem();
                    if( languageDic.ContainsKey(dir) ) {
                        item.name = languageDic[dir];
                        item.script = "";
                        RV.NowScript.list.Add(item);
                    }else{
                        item.name = "#" + dir;
                        item.script = "";
                        RV.NowScript.list.Add(item);
                    }
                } else {
                    string name = path.Substring(path.LastIndexOf(@"\") + 1);
                    DScript.DScriptItem item = new DScript.DScriptItem();
                    item.name = name.Replace(".rb", "");
                    item.name = item.name.Replace("_", "");
                    item.name = item.name.Replace("-", "");
                    item.name = item.name.Replace(" ", "");
                    item.script = File.ReadAllText(path);
                    RV.NowScript.list.Add(item);
                }
                RV.NowScript.save();
            }
        }
#endregion
        public static IEnumerable<String> ScripteEach(string srcPath) {
            var dir = new DirectoryInfo(srcPath);  
            FileSystemInfo[] informations = dir.GetFileSystemInfos();

            foreach (FileSystemInfo item in informations) {
                if (item is DirectoryInfo) {
                    yield return "#" + item.FullName;
                    foreach (var innerItem in ScripteEach(item.FullName)) {
                        yield return innerItem;
                    }
                    yield return "out";
                } else {
                    yield return item.FullName;
                }
            }            
        }

        public static DataTable OpenCSV( string filePath ) {
            Encoding encoding = GetType(filePath);
            DataTable dt = new DataTable();
            FileStream fs = new FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            StreamReader sr = new StreamReader(fs, encoding);
            string[] tem;
            string[] tem1 = null;
            string strLine = "";
            int i = 0;
            bool rowOne = true;
            string avg = "";

            while( (strLine = sr.ReadLine()) != null ) {
                int counts = StringCount(strLine, "\"");
                if( counts == 0 || counts % 2 == 0 ) {
                    strLine = avg + strLine;
                    avg = "";
                } else {
                    if( avg.Length > 0 ) {
                        strLine = avg + strLine;
                        avg = "";
                    } else {
                        avg = strLine;
                        continue;
                    }
                }
                if( rowOne ) {
                    tem1 = CSVstrToArry(strLine);
                    rowOne = false;
                    i = tem1.Length;
                    for( int j = 0 ; j < i ; j++ ) {
                        DataColumn dc = new DataColumn(tem1[j]);
                        dt.Columns.Add(dc);
                    }
                } else {
                    tem = CSVstrToArry(strLine);
                    DataRow dr = dt.NewRow();
                    for( int j = 0 ; j < i ; j++ ) {
                        if( j > tem.Length - 1 ) {
                            continue;
                        }
                        dr[j] = tem[j];
                    }
                    dt.Rows.Add(dr);
                }
            }
            sr.Close();
            fs.Close();
            return dt;
        }

        public static string[] CSVstrToArry(string splitStr){
            string temp = string.Empty;
            List<string>  getStr = new List<string>();
            bool inQuote = false;
            for (string str = string.Copy(splitStr); str.Length > 0;){
                string s_str = str.Substring(0, 1);
                str = str.Substring(1);
                if (s_str == "\""){
                    inQuote = !inQuote;
                }
                else if (s_str == "," && !inQuote){
                    getStr.Add(temp);
                    temp = "";
                }
                else if (s_str != @"\"){
                    temp += s_str;
                }
            }
            getStr.Add(temp);
            return getStr.ToArray();
        }


        public static int StringCount(string str, string s ) {
            int count = 0;

            for( int i = 0; i < str.Length; i++ ) {
                string temp = str.Substring( i, 1 );
                if( temp == s ) {
                    count++;
                }
            }

            return count;
        }

        /// <summary>         
        /// 给定文件的路径，读取文件的二进制数据，判断文件的编码类型         
        /// </summary>         
        /// <param name="FILE_NAME">文件路径</param>         
        /// <returns>文件的编码类型</returns>         
        public static System.Text.Encoding GetType( string FILE_NAME ) {
            System.IO.FileStream fs = new System.IO.FileStream(FILE_NAME, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            Encoding r = GetType(fs);
            fs.Close();
            return r;
        }

        /// <summary>         
        /// 通过给定的文件流，判断文件的编码类型         
        /// </summary>         
        /// <param name="fs">文件流</param>         
        /// <returns>文件的编码类型</returns>         
        public static System.Text.Encoding GetType( FileStream fs ) {
            byte[] Unicode = new byte[] { 0xFF, 0xFE, 0x41 };
            byte[] UnicodeBIG = new byte[] { 0xFE, 0xFF, 0x00 };
            byte[] UTF8 = new byte[] { 0xEF, 0xBB, 0xBF }; //带BOM         
            Encoding reVal = Encoding.Default;

            BinaryReader r = new BinaryReader(fs, System.Text.Encoding.Default);
            int i;
            int.TryParse(fs.Length.ToString(), out i);
            byte[] ss = r.ReadBytes(i);
            if( IsUTF8Bytes(ss) || (ss[0] == 0xEF && ss[1] == 0xBB && ss[2] == 0xBF) ) {
                reVal = Encoding.UTF8;
            } else if( ss[0] == 0xFE && ss[1] == 0xFF && ss[2] == 0x00 ) {
                reVal = Encoding.BigEndianUnicode;
            } else if( ss[0] == 0xFF && ss[1] == 0xFE && ss[2] == 0x41 ) {
                reVal = Encoding.Unicode;
            }
            r.Close();
            return reVal;
        }
        /// <summary>         
        /// 判断是否是不带 BOM 的 UTF8 格式         
        /// </summary>         
        /// <param name="data"></param>         
        /// <returns></returns>        
        private static bool IsUTF8Bytes( byte[] data ) {
            int charByteCounter = 1;//计算当前正分析的字符应还有的字节数         
            byte curByte; //当前分析的字节。         
            for( int i = 0 ; i < data.Length ; i++ ) {
                curByte = data[i];
                if( charByteCounter == 1 ) {
                    if( curByte >= 0x80 ) {
                        //判断当前              
                        while( ((curByte <<= 1) & 0x80) != 0 ) {
                            charByteCounter++;
                        }
                        //标记位首位若为非0 则至少以2个1开始 如:110XXXXX...........1111110X            
                        if( charByteCounter == 1 || charByteCounter > 6 ) {
                            return false;
                        }
                    }
                } else {
                    //若是UTF-8 此时第一位必须为1          
                    if( (curByte & 0xC0) != 0x80 ) {
                        return false;
                    }
                    charByteCounter--;
                }
            }
            if( charByteCounter > 1 ) {
                throw new Exception(T("非预期的byte格式"));
            }
            return true;
        }

        /// <summary>
        /// 截取字符串功能
        /// </summary>
        /// <param name="mainText"></param>
        /// <param name="s">截取字符串的开始位置标志</param>
        /// <param name="e">截取字符串的结束位置标志</param>
        /// <param name="rex">不需要处理的字符串的标签</param>
        /// <returns>返回一个数组{0：处理后的字符串；1：截取后的未处理的字符串}</returns>
        public static string[] textTotemp( string mainText, string s, string e, string rex ) {
            string strInit = mainText.Substring(mainText.IndexOf(s) + s.Length, mainText.IndexOf(e) - (mainText.IndexOf(s) + s.Length));
            mainText = mainText.Substring(strInit.Length + s.Length + e.Length);//当前文本处理后删除本段文本
            string temp = System.Text.RegularExpressions.Regex.Replace(strInit, rex, "");  //去掉变量[v10]或转义字符：[n]
            string temp1 = System.Text.RegularExpressions.Regex.Replace(temp, "\n", "");  //去掉\n
            string temp2 = System.Text.RegularExpressions.Regex.Replace(temp1, "#nm", "\n"); //#nm替换成\n
            return new string[] { temp2, mainText };
        }

        /// <summary>
        /// 文字解析
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string textAnalysis( string text ) {
            text = Regex.Replace( text, "#v", intToCharToASCII( 60000 ) ); //替换转义字符 #v
            text = Regex.Replace( text, "#n", intToCharToASCII( 60001 ) + "#n#o" );//替换转义字符 #n
            text = Regex.Replace( text, "#c", intToCharToASCII( 60002 ) + "#n#o" );//替换转义字符 #c
            text = Regex.Replace( text, "#s", intToCharToASCII( 60003 ) + "#n#o" );//替换转义字符 #s
            text = Regex.Replace( text, "SS", intToCharToASCII( 60004 ) + "#n#o" );//替换转义字符 SS
            return text;
        }

        /// <summary>
        /// 文字解析 (空版本)
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string textAnalysisNull( string str ) {
            string str0 = str;
            str0 = str.Replace("#うんち", "🍃");
            str0 = Regex.Replace(str0, "#v", intToCharToASCII( 60000 ) ); //替换转义字符 #v
            str0 = Regex.Replace( str0, "#n", "" );//替换转义字符 #n
            str0 = Regex.Replace( str0, "#c", "" );//替换转义字符 #c
            str0 = Regex.Replace( str0, "#s", "" );//替换转义字符 #s
            str0 = Regex.Replace( str0, "SS", "" );//替换转义字符 SS
            str0 = Regex.Replace(str0, "#ogin", "" );//替换转义字符 #ogin
            str0 = Regex.Replace(str0, "#glr", "");//替换转义字符 #glr
            str0 = Regex.Replace(str0, "#shk", "");//替换转义字符 #shk
            str0 = Regex.Replace(str0, "#gliter", "");//替换转义字符 #gliter
            str0 = Regex.Replace(str0, "#shake", ""); //替换转义字符 #shake
            return str0;
        }

        /// <summary>         
        /// 十进制整数转ASCII         
        /// </summary>        
        /// <param name="num">要转换的整型数</param>        
        /// <returns>字符串</returns>         
        public static string intToCharToASCII( int num ) {
            char ch = (char)num;
            return ch.ToString();
        }
        
        /// <summary>
        /// VisualParent查找
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T FindVisualParent<T>( DependencyObject obj ) where T : class {
            while( obj != null ) {
                if( obj is T )
                    return obj as T;

                obj = System.Windows.Media.VisualTreeHelper.GetParent( obj );
            }
            return default( T );
        }

#region RF
        public static string MakerValueText( string str ) {
            str = Regex.Replace(str, "#n", intToCharToASCII( 60003 ) + "#n#o" );
            string newStr = "";
            while( str.Length > 0 ) {
                string temp = str.Substring( 0, 1 );
                str = str.Substring( 1 );
                char tc = temp.ToCharArray()[ 0 ];
                if( tc == 60003 ) {
                    string[] tes = textTotemp(str, "[v", "]", "[^0-9]");
                    str = FindValue(int.Parse(tes[0])).getStringValue() + tes[1];
                } else {
                    newStr += temp;
                }
            }
            return newStr;
        }
#endregion
        /// <summary>
        /// 强加字体文件
        /// </summary>
        public static void InitFonts() {
            string fileDir = Environment.GetEnvironmentVariable("windir") + @"\Fonts";
            DirectoryInfo root = new DirectoryInfo(fileDir);
            foreach( FileInfo f in root.GetFiles() ) {
                if( f.Exists && (f.FullName.EndsWith( ".ttf" ) || f.FullName.EndsWith( ".ttc" )) ) {
                    System.Drawing.Text.PrivateFontCollection pfc = new System.Drawing.Text.PrivateFontCollection();
                    try {
                        pfc.AddFontFile( f.FullName );
                        RV.fonts.AddFontFile( f.FullName );
                        if( pfc.Families.Length != 0 ) {
                            string name = pfc.Families[ 0 ].Name;
                            if( !RV.FontIndex.ContainsKey( name ) && name.Length > 0 ) {
                                RV.FontIndex.Add( name, f.FullName );
                            }

                        }
                    } catch( Exception ) {
                    }
                }
            }
        }

        /// <summary>
        /// 读取字体名称
        /// </summary>
        /// <returns></returns>
        public static bool ReadFont() {
            if (File.Exists(RV.WorkPath + "/font.ttf")) {
                string file = RV.WorkPath + "/font.ttf";
                System.Windows.Media.GlyphTypeface gt = new GlyphTypeface(new Uri(file));
                string ff = "";
                if (gt.Win32FamilyNames.ContainsKey(System.Globalization.CultureInfo.CurrentCulture)) {
                    ff = gt.Win32FamilyNames[System.Globalization.CultureInfo.CurrentCulture];
                } else {
                    foreach (var item in gt.Win32FamilyNames) {
                        ff = item.Value;
                        break;
                    }
                }

                try {
                    RV.Font = new System.Drawing.FontFamily(ff);
                } catch {
                    MessageBox.Show( "\"" + ff + "\"" + T( "mc.154" ) );
                    RV.Font = new System.Drawing.FontFamily(System.Drawing.SystemFonts.DefaultFont.Name);
                }
                return true;
            } else {
                return false;
            }
        }

    }
}
