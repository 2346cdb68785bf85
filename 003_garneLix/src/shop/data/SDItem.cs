/*
 * Holds one shop item read from JSON and works out the values a bound view shows: the icon, the
 * review-state text and button caption, a type label, the price text, and whether the item fits
 * the open project. The JObject constructor fills a list-level subset of fields and leaves
 * isComplete false, while updateSDItem fills the detail fields and sets it true. Preview images,
 * preview audio and the cover are parsed on first use from the '|'-separated preview_file. They
 * stay cached in fields until dispose or disposePrePic drops them. The nested RelayCommand lets a
 * view bind Update, which raises onButton with the item itself.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using GarneLix.Root;

namespace GarneLix.shop.data
{
    /// <summary>
    /// 商品数据
    /// </summary>
    [Serializable]
    public class SDItem
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        public int id;
        /// <summary>
        /// 卖家唯一标识
        /// </summary>
        public int uid;
        /// <summary>
        /// 商品类型
        /// </summary>
        public int type;
        /// <summary>
        /// 商品名称
        /// </summary>
        public string name;
        /// <summary>
        /// 商品简介
        /// </summary>
        public string msg;
        /// <summary>
        /// 商品价格
        /// </summary>
        public float price;
        /// <summary>
        /// 是否只能购买一次
        /// </summary>
        public int sole;
        /// <summary>
        /// 分类第1级
        /// </summary>
        public int sort1;
        /// <summary>
        /// 分类第2级
        /// </summary>
        public int sort2;
        /// <summary>
        /// 应用平台
        /// </summary>
        public int userType;
        /// <summary>
        /// 关键词
        /// </summary>
        public string keywrod;
        /// <summary>
        /// 版权归属 0:完全、1:部分
        /// </summary>
        public int copyright_ascription;
        /// <summary>
        /// 作品授权协议
        /// </summary>
        public string copyright_file;
        /// <summary>
        /// 作品免责声明
        /// </summary>
        public string disclaimer;
        /// <summary>
        /// 图标
        /// </summary>
        public string icon;
        /// <summary>
        /// 预览图片组
        /// </summary>
        public string preview_file;
        /// <summary>
        /// 预览图片原名
        /// </summary>
        public string preview_name;
        /// <summary>
        /// 商品文件
        /// </summary>
        public string file;
        /// <summary>
        /// 商品文件大小
        /// </summary>
        public int file_size;
        /// <summary>
        /// 商品文件类型
        /// </summary>
        public string suffix;
        /// <summary>
        /// 审核状态
        /// </summary>
        public int status;
        /// <summary>
        /// 下架原因
        /// </summary>
        public string error;
        /// <summary>
        /// 上传时间
        /// </summary>
        public int time_upload;
        /// <summary>
        /// 更新时间
        /// </summary>
        public int time_update;
        /// <summary>
        /// 浏览人数
        /// </summary>
        public int times_browse;
        /// <summary>
        /// 购买人数
        /// </summary>
        public int times_buy;
        /// <summary>
        /// 上传者昵称
        /// </summary>
        public string username;
        /// <summary>
        /// 上传者个性域名
        /// </summary>
        public string userurl;
        /// <summary>
        /// 展示语言
        /// </summary>
        public int language;
        /// <summary>
        /// 特价价格
        /// </summary>
        public float discounted_price;
        /// <summary>
        /// 特价到期时间
        /// </summary>
        public long discount_time;
        /// <summary>
        /// 商品标签
        /// </summary>
        public string label;

        /// <summary>
        /// 是否已加载完整数据
        /// </summary>
        public bool isComplete;
        /// <summary>
        /// 缓存预览图片
        /// </summary>
        public List<BitmapImage> previewPics;
        /// <summary>
        /// 缓存预览音频
        /// </summary>
        public List<string> previewMusic;

        /// <summary>
        /// 点击事件
        /// </summary>
        public event ifDel onButton;

        /// <summary>
        /// 商品名称
        /// </summary>
        public string Name { get { return name; } }
        /// <summary>
        /// 获取图标
        /// </summary>
        public BitmapImage Icon
        {
            // Nothing is cached here, so every read loads the image again. loadPreviewPics and
            // loadCover also read it when they fall back to the icon.
            get
            {
                if (icon != null && icon.Length > 0)
                {
                    return RF.LoadWebImage(icon);
                }
                else
                {
                    // Without an icon URL the picture depends on type: 0, 1 and 2 each map to a
                    // bundled resource, and any other type yields null.
                    if (type == 0)
                        return RF.loadBitmapFormApp("garneLix.shop/Resources/苹果APP.png");
                    else if (type == 1)
                        return RF.loadBitmapFormApp("garneLix.shop/Resources/安卓APP.png");
                    else if (type == 2)
                        return RF.loadBitmapFormApp("garneLix.shop/Resources/PC远程.png");
                    return null;
                }
            }
        }
        /// <summary>
        /// 获取审核状态说明
        /// </summary>
        public string Status
        {
            // Reads only status, which neither JSON path in this class assigns, so it has to be
            // set on the field directly. Any value other than 1, 2 or 10 gives an empty string.
            get
            {
                if (status == 1) //被下架
                {
                    // The text ends with a label, and the reason itself is exposed separately
                    // through Error.
                    return RF.T("您的商品已被下架!\n检查您的邮箱或者客户端审核消息\n原因:");
                }
                else if (status == 2) //申请上架
                {
                    return RF.T("商品上架申请已提交\n审核时间:1到2个工作日\n整个审核过程耐心等待@_@");
                }
                else if (status == 10) //审核中
                {
                    return RF.T("您的商品还在审核,请耐心等待@_@");
                }
                return "";
            }
        }
        /// <summary>
        /// 下架原因
        /// </summary>
        public string Error { get { return error; } }

        /// <summary>
        /// 获取下架按钮文字
        /// </summary>
        public string ButtonText
        {
            // Uses the same three status values as Status, so the caption and the explanation stay
            // paired. Any other value gives an empty caption.
            get
            {
                if (status == 1) //被下架
                {
                    return RF.T("申请上架");
                }
                else if (status == 2) //申请上架
                {
                    return RF.T("取消申请");
                }
                else if (status == 10) //审核中
                {
                    return RF.T("取消上架");
                }
                return "";
            }
        }

        /// <summary>
        /// 加载预览图片
        /// </summary>
        /// <returns></returns>
        public List<BitmapImage> loadPreviewPics()
        {
            // The list is built once, and later calls return the same instance until disposePrePic
            // sets it back to null.
            if (previewPics == null)
            {
                previewPics = new List<BitmapImage>();

                // Example: 'a.png|b.mp3|c.jpg' splits into three entries. a.png and c.jpg are
                // loaded here, and b.mp3 is left for LoadPreviewMusic.
                string[] files = preview_file.Split('|');
                for (int i = 0; i < files.Length; i++)
                {
                    if (RP.FileExtensionName(files[i]) == "png" || RP.FileExtensionName(files[i]) == "jpg")
                    {
                        previewPics.Add(RF.LoadWebImage(files[i]));
                    }
                }
                // With no png or jpg entries the list still gets one item, the Icon value. That
                // value is null when there is no icon URL and type is outside 0 to 2.
                if (previewPics.Count <= 0)
                {
                    previewPics.Add(Icon);
                }
                return previewPics;
            }
            else
            {
                return previewPics;
            }
        }
        /// <summary>
        /// 加载预览音频
        /// </summary>
        /// <returns></returns>
        public void LoadPreviewMusic()
        {
            // Runs only while previewMusic is null. Neither dispose nor disposePrePic resets it,
            // so only a direct assignment to the field makes it reload.
            if (previewMusic == null)
            {
                previewMusic = new List<string>();

                string[] files = preview_file.Split('|');
                for (int i = 0; i < files.Length; i++)
                {
                    // Stores whatever RF.LoadWebMusic returns for each mp3 or ogg entry. There is
                    // no fallback, so an item without audio ends up with an empty list.
                    if (RP.FileExtensionName(files[i]) == "mp3" || RP.FileExtensionName(files[i]) == "ogg")
                    {
                        previewMusic.Add(RF.LoadWebMusic(files[i]));
                    }
                }
            }
        }

        /// <summary>
        /// 缓存首图
        /// </summary>
        public BitmapImage cover;
        /// <summary>
        /// 加载并且缓存首图
        /// </summary>
        /// <returns></returns>
        public BitmapImage loadCover()
        {
            // Only the first '|' entry is checked, and only a png extension qualifies. For
            // 'a.jpg|b.png' the cover therefore falls back to Icon.
            if (cover == null)
            {
                string[] files = preview_file.Split('|');
                if (RP.FileExtensionName(files[0]) == "png")
                {
                    cover = RF.LoadWebImage(files[0]);
                }
                // Also reached when RF.LoadWebImage returns null for the png entry.
                if (cover == null)
                {
                    cover = this.Icon;
                }
                return cover;
            }
            else
            {
                return cover;
            }
        }

        /// <summary>
        /// Leaves every other field at its default, so the caller fills them directly.
        /// </summary>
        public SDItem()
        {
            isComplete = false;
        }
        /// <summary>
        /// Reads the list-level keys only, so preview_name, file_size, the time and count fields,
        /// username and userurl stay at defaults until updateSDItem runs. With Newtonsoft's
        /// Value&lt;T&gt;, a missing key gives the type's default, such as 0 or null.
        /// </summary>
        public SDItem(JObject js)
        {
            isComplete = false;
            id = js.Value<int>("id");
            uid = js.Value<int>("uid");
            type = js.Value<int>("type");
            name = js.Value<string>("name");
            msg = js.Value<string>("msg");
            price = js.Value<float>("price");
            sole = js.Value<int>("sole");
            sort1 = js.Value<int>("sort1");
            sort2 = js.Value<int>("sort2");
            userType = js.Value<int>("userType");
            icon = js.Value<string>("icon");
            preview_file = js.Value<string>("preview_file");
            suffix = js.Value<string>("suffix");
            language = js.Value<int>("language");
            discounted_price = js.Value<float>("discounted_price");
            discount_time = js.Value<long>("discount_time");
            label = js.Value<string>("label");
            // Applied after userType is read, so a type 1 item always reports userType 4 whatever
            // the JSON holds. That makes isCanUse true and makes TypeName pick its userType 4
            // label.
            if (type == 1) userType = 4;
        }

        /// <summary>
        /// 更新商品数据
        /// </summary>
        /// <param name="js"></param>
        public void updateSDItem(JObject js)
        {
            // Overwrites the fields from the detail response. language is not read here, so it
            // keeps the value the constructor gave it.
            id = js.Value<int>("id");
            uid = js.Value<int>("uid");
            type = js.Value<int>("type");
            name = js.Value<string>("name");
            msg = js.Value<string>("msg");
            price = js.Value<float>("price");
            sole = js.Value<int>("sole");
            sort1 = js.Value<int>("sort1");
            sort2 = js.Value<int>("sort2");
            userType = js.Value<int>("userType");
            icon = js.Value<string>("icon");
            preview_file = js.Value<string>("preview_file");
            preview_name = js.Value<string>("preview_name");
            suffix = js.Value<string>("suffix");
            file_size = js.Value<int>("file_size");
            time_upload = js.Value<int>("time_upload");
            time_update = js.Value<int>("time_update");
            times_browse = js.Value<int>("times_browse");
            times_buy = js.Value<int>("times_buy");
            username = js.Value<string>("username");
            userurl = js.Value<string>("userurl");
            discounted_price = js.Value<float>("discounted_price");
            discount_time = js.Value<long>("discount_time");
            label = js.Value<string>("label");
            // Repeats the constructor's override so that a refresh cannot bring back the JSON
            // userType for type 1 items.
            if (type == 1) userType = 4;

            // The cached cover and preview lists are not touched here. They keep reflecting the
            // preview_file that was current when they were first loaded.
            isComplete = true;
        }




        /// <summary>
        /// 商品数据释放
        /// </summary>
        public void dispose()
        {
            // Drops the cover and the preview image references, so the next loadCover or
            // loadPreviewPics call loads them again. previewMusic is left as it is.
            if (cover != null)
            {
                cover = null;
            }
            disposePrePic();
        }
        /// <summary>
        /// 释放预览图片
        /// </summary>
        public void disposePrePic()
        {
            // The list is only cleared and nulled when it has entries. An empty list stays in
            // place, and loadPreviewPics then returns it unchanged.
            if (previewPics != null && previewPics.Count > 0)
            {
                for (int i = 0; i < previewPics.Count; i++)
                {
                    previewPics[i] = null;
                }
                previewPics.Clear();
                previewPics = null;
            }
        }

        /// <summary>
        /// 是否可以使用该商品
        /// </summary>
        public bool isCanUse
        {
            get
            {
                // userType 0 and 4 fit every project. Otherwise userType minus one must equal
                // RV.NowProject.gameType: userType 2 gives 1, so the item is usable only when
                // gameType is 1.
                if (userType == 0 || userType == 4)
                {
                    return true;
                }
                else
                {
                    int tid = userType - 1;
                    return tid == RV.NowProject.gameType;
                }
            }
        }
        /// <summary>
        /// 获取类型名称
        /// </summary>
        public string TypeName
        {
            get
            {
                // userType 1 to 3 get a short code, with a translated suffix added only when
                // RV.TInfo.language is 2. Values above 4 or below 0 fall through to the
                // unknown-type label.
                if (userType == 0)
                {
                    return RF.T("通用素材");
                }
                else if (userType == 1)
                {
                    if (RV.TInfo.language == 2)
                    {
                        return "UI" + RF.T("模版");
                    }
                    else
                    {
                        return "UI";
                    }
                }
                else if (userType == 2)
                {
                    if (RV.TInfo.language == 2)
                    {
                        return "RH" + RF.T("模版");
                    }
                    else
                    {
                        return "RH";
                    }
                }
                else if (userType == 3)
                {
                    if (RV.TInfo.language == 2)
                    {
                        return "CA" + RF.T("模版");
                    }
                    else
                    {
                        return "CA";
                    }
                }
                else if (userType == 4)
                {
                    return RF.T("安卓一键APP");
                }
                return RF.T("未知类型");
            }
        }
        public string getPrice
        {
            get
            {
                // Uses price only, without consulting discounted_price or discount_time. Zero and
                // negative prices both read as free.
                if (price <= 0)
                {
                    return RF.T("免费");
                }
                else
                {
                    return price.ToString() + RF.T("一键币");
                }
            }
        }


        #region 内部命令
        /// <summary>
        /// 更新商品数据
        /// </summary>
        public ICommand Update { get { return new RelayCommand(UpdateData); } }
        /// <summary>
        /// Update builds a new RelayCommand on every read, and binding executes it to land here.
        /// The null-conditional call does nothing when onButton has no subscribers.
        /// </summary>
        private void UpdateData()
        {
            onButton?.Invoke(this);
        }
        #endregion

        /// <summary>  
        /// 创建一个可以绑定command命令的类，类似于swift中按钮的addTarget  
        /// </summary>  
        public class RelayCommand : ICommand
        {
            // Fields  
            private readonly Action _execute = null;
            /// <summary>
            /// Stays null for commands built with the one-argument constructor, which is how Update
            /// builds them.
            /// </summary>
            private readonly Func<bool> _canExecute = null;

            /// <summary>
            /// Handlers are forwarded to CommandManager.RequerySuggested only when a predicate
            /// exists. Without one, CanExecute is constantly true and subscriptions are simply
            /// dropped.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add
                {
                    if (_canExecute != null)
                        CommandManager.RequerySuggested += value;
                }
                remove
                {
                    if (_canExecute != null)
                        CommandManager.RequerySuggested -= value;
                }
            }

            public RelayCommand(Action execute) : this(execute, null) { }

            public RelayCommand(Action execute, Func<bool> canExecute)
            {
                // A null action is rejected at construction, so Execute can call it without a
                // check.
                if (execute == null)
                    throw new ArgumentNullException(@"I<V7bV_b;ZpCiG@gB_3vdq86zd/6{к");

                _execute = execute;
                _canExecute = canExecute;
            }

            [System.Diagnostics.DebuggerStepThrough]
            public bool CanExecute(object parameter)
            {
                // With no predicate the command always reports itself as enabled.
                return _canExecute == null || _canExecute();
            }

            public void Execute(object parameter)
            {
                // The parameter is ignored because the stored action takes no arguments.
                _execute();
            }
        }


        /// <summary>
        /// 点击事件委托
        /// </summary>
        /// <param name="sender"></param>
        public delegate void ifDel(SDItem data);
    }
}
