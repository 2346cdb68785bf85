/*
 * Builds a modal editor dialog for one trigger module, with one grid row per argument the module
 * declares, most rows holding a name label, an input control chosen by the argument's numeric
 * type, and a suffix label. The constructor prepares data, an event whose args array holds the
 * event key at index 0 and one string per module argument after it, taken either from defaults or
 * from a copy of an existing event. On load those strings are pushed into freshly built controls
 * through addCtlr and setCtlr. okBtn_Click reads them back through getCtrl into a new args array
 * and closes with a true result. The three type switches share one numbering, so a type added to
 * one needs matching branches in the others.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.mod;
using GarneLix.Root;
using GarneLix.window;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
namespace GarneLix.Trigger
{
    /// <summary>
    /// TWMod.xaml 的交互逻辑
    /// </summary>
    public partial class TWMod : WToolsBase
    {
        /// <summary>
        /// Module definition supplying the window size, title, key and ordered argument list;
        /// argument i always maps to data.args[i + 1].
        /// </summary>
        DModTrigger mod;
        /// <summary>
        /// 返回的触发数据
        /// </summary>
        public DEvent data;
        /// <summary>
        /// Input controls keyed by argument index. Arguments of type 7, and types for which addCtlr
        /// returns null, get no entry, and okBtn_Click turns a missing entry into an empty string.
        /// </summary>
        Dictionary<int, FrameworkElement> ctlrs;
        //触发器key
        string eventKey = "";
        /// <summary>
        /// Sizes and centres the window from the module, then fills data. mk is joined with
        /// RV.RR.br and the module key to form eventKey, which occupies args[0]. With no evt, every
        /// argument gets defValue. With an evt, the copy is kept unless its args array is shorter
        /// than the module needs, in which case all values, old ones included, are replaced by
        /// defaults. For example, a module with 3 arguments needs 4 slots, so an event carrying
        /// only 2 args is rebuilt from scratch.
        /// </summary>
        public TWMod(string mk, DModTrigger mod, DEvent evt = null)
        {
            InitializeComponent();
            ctlrs = new Dictionary<int, FrameworkElement>();
            this.mod = mod;
            Width = mod.winWidth;
            Height = mod.winHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            eventKey = mk + RV.RR.br + mod.key;

            int i = mod.args.Count + 1;
            if (evt == null)
            {
                // A new event gets a fixed code and an array with one slot more than the argument
                // count, the extra first slot holding the key.
                data = new DEvent(null);
                data.code = -32286;
                data.args = new string[mod.args.Count + 1];
                for (int c = 0; c < data.args.Length; c++)
                {
                    if (c == 0)
                    {
                        data.args[c] = eventKey;
                    }
                    else
                    {
                        data.args[c] = defValue(mod.args[c - 1].type, mod.args[c - 1].defValue);
                    }
                }
            }
            else
            {
                // Edits are made on the result of evt.copy(), and this is the object okBtn_Click
                // later rewrites and the caller reads back.
                data = evt.copy();
                // Only a too-short array triggers the reset. An equal or longer array is kept as
                // is, including its existing slot 0 and any extra trailing slots, until
                // okBtn_Click rebuilds it to the exact length with eventKey in slot 0.
                if (data.args.Length < mod.args.Count + 1)
                {
                    data.args = new string[mod.args.Count + 1];
                    for (int c = 0; c < data.args.Length; c++)
                    {
                        if (c == 0)
                        {
                            data.args[c] = eventKey;
                        }
                        else
                        {
                            data.args[c] = defValue(mod.args[c - 1].type, mod.args[c - 1].defValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the grid from mod.args once the window has loaded, so it depends on data already
        /// being filled by the constructor. Column 0 holds the argument name, column 1 the input
        /// control and column 2 the lastName suffix. The name and suffix columns size to their
        /// content while the control column takes the remaining width.
        /// </summary>
        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            MTitle = mod.name;

            main.ColumnDefinitions.Add(
                new ColumnDefinition()
                {
                    Width = new GridLength(20, GridUnitType.Auto)
                });
            main.ColumnDefinitions.Add(
                new ColumnDefinition()
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
            main.ColumnDefinitions.Add(
                new ColumnDefinition()
                {
                    Width = new GridLength(20, GridUnitType.Auto)
                });

            // One auto-height row per argument, so row i lines up with mod.args[i].
            for (int i = 0; i < mod.args.Count; i++)
            {
                main.RowDefinitions.Add(
                    new RowDefinition()
                    {
                        Height = new GridLength(20, GridUnitType.Auto)
                    }
                    );
            }

            for (int i = 0; i < mod.args.Count; i++)
            {
                // Type 7 is display text only: its name wraps across all three columns and no
                // control is created, so nothing is read back for it.
                if (mod.args[i].type == 7) {

                    TextBlock text = new TextBlock();
                    text.Text = mod.args[i].name;
                    text.TextWrapping = TextWrapping.Wrap;
                    text.VerticalAlignment = VerticalAlignment.Center;
                    main.Children.Add(text);
                    Grid.SetColumnSpan(text, 3);
                    Grid.SetColumn(text, 0);
                    Grid.SetRow(text, i);
                    continue;
                }

                TextBlock t = new TextBlock();
                t.Text = mod.args[i].name;
                t.VerticalAlignment = VerticalAlignment.Center;
                main.Children.Add(t);
                Grid.SetColumn(t, 0);
                Grid.SetRow(t, i);

                // addCtlr returns null for type numbers it has no branch for, such as 7 or
                // anything above 29; such rows show only the two labels.
                FrameworkElement el = addCtlr(mod.args[i].type);
                if (el != null)
                {
                    el.Margin = new Thickness(10, 7, 10, 7);
                    main.Children.Add(el);
                    Grid.SetColumn(el, 1);
                    Grid.SetRow(el, i);
                    ctlrs.Add(i, el);
                    // The value slot is shifted by one because args[0] holds the event key, so
                    // argument 0 reads data.args[1].
                    setCtlr(el, mod.args[i].type, data.args[i + 1]);
                }

                TextBlock l = new TextBlock();
                l.Text = mod.args[i].lastName;
                l.VerticalAlignment = VerticalAlignment.Center;
                main.Children.Add(l);
                Grid.SetColumn(l, 2);
                Grid.SetRow(l, i);

            }
        }


        /// <summary>
        /// Returns the module's own default when it is non-empty, otherwise a per-type fallback.
        /// Numeric and selection types fall back to "0" or "1", text and file-name types to "",
        /// colour to white as "255,255,255", and the map selector to the current map id followed by
        /// ",0,0", e.g. map 3 gives "3,0,0". Types outside 0 to 29 get "".
        /// </summary>
        private string defValue(int type, string df)
        {
            if (df.Length > 0) { return df; }
            // The current map is taken from whichever main plane exists; if both are non-null the
            // ARPG plane wins because its check runs last. Only the type 5 branch uses it.
            dynamic cmap = null;
            if (RV.MainWindow.mainPlane != null) cmap = RV.MainWindow.mainPlane.mapPlane.map;
            if (RV.MainWindow.mainPlaneARPG != null) cmap = RV.MainWindow.mainPlaneARPG.mapPlane.map;
            if (type == 0) // 单行文本
            {
                return "";
            }
            else if (type == 1) // "多行文本"
            {
                return "";
            }
            else if (type == 2)//数值"
            {
                return "0";
            }
            else if (type == 3) // 开关
            {
                return "0";
            }
            else if (type == 4) //颜色
            {
                return "255,255,255";
            }
            else if (type == 5) //地图选择
            {
                return cmap.id + ",0,0";
            }
            else if (type == 6) // 工程目录
            {
                return "0";
            }
            else if (type == 7) // 用于显示文本（该控件在编辑器内无任何效果）
            {
                return "";
            }
            else if (type == 8) // "角色/敌人"
            {
                return "-1";
            }
            else if (type == 9) // "道具/武器/盔甲"
            {
                return "1";
            }
            else if (type == 10) // 图像
            {
                return "";
            }
            else if (type == 11) // 背景 @bg
            {
                return "";
            }
            else if (type == 12) // 人图 @face
            {
                return "";
            }
            else if (type == 13) // 角色  dresactor
            {
                return "0";
            }
            else if (type == 14) // 地形  block
            {
                return "0";
            }
            else if (type == 15) // 动画  anim_
            {
                return "0";
            }
            else if (type == 16) // 声音  @media-
            {
                return "";
            }
            else if (type == 17) // 内界变量
            {
                return "0";
            }
            else if (type == 18) // 内界文本
            {
                return "0";
            }
            else if (type == 19) // 内界开关
            {
                return "0";
            }
            else if (type == 20) // 内界道具
            {
                return "0";
            }
            else if (type == 21) // "角色 avtor"
            {
                return "1";
            }
            else if (type == 22) // "道具 item"
            {
                return "1";
            }
            else if (type == 23) // "武器 arms"
            {
                return "1";
            }
            else if (type == 24) // "盔甲 armor"
            {
                return "1";
            }
            else if (type == 25) // "敌人 enemy"
            {
                return "1";
            }
            else if (type == 26) // "状态 state"
            {
                return "1";
            }
            else if (type == 27) // "技能 skill"
            {
                return "1";
            }
            else if (type == 28) // "弹道 bullet"
            {
                return "1";
            }
            else if (type == 29) // "公共事件 event"
            {
                return "1";
            }
            return "";

        }
        /// <summary>
        /// Lenient parse: any text that int.TryParse rejects, including empty, null or out-of-range
        /// input, becomes 0, so a bad stored value shows as 0 instead of throwing.
        /// </summary>
        private int toInt(string v)
        {
            int i = 0;
            if (int.TryParse(v, out i))
            {
                return i;
            }
            return 0;
        }

        /// <summary>
        /// Same as toInt within the short range; "40000" exceeds 32767, fails to parse and yields
        /// 0.
        /// </summary>
        private short toShort(string v)
        {
            short i = 0;
            if (short.TryParse(v, out i))
            {
                return i;
            }
            return 0;
        }

        /// <summary>
        /// Loads a stored string into a control that addCtlr built for the same type; the as-casts
        /// assume that pairing, so type and control must come from the same argument. Each branch
        /// is the inverse of the matching branch in getCtrl. Types with no branch, such as 7, leave
        /// the control untouched.
        /// </summary>
        private void setCtlr(FrameworkElement fe, int type, string value)
        {
            dynamic cmap = null;
            if (RV.MainWindow.mainPlane != null) cmap = RV.MainWindow.mainPlane.mapPlane.map;
            if (RV.MainWindow.mainPlaneARPG != null) cmap = RV.MainWindow.mainPlaneARPG.mapPlane.map;
            if (type == 0) // 单行文本
            {
                TextBox txt = fe as TextBox;
                txt.Text = value;
            }
            else if (type == 1) // "多行文本"
            {
                TextBox txt = fe as TextBox;
                txt.Text = value;
            }
            else if (type == 2)//数值"
            {
                iFNumberBox c = fe as iFNumberBox;
                c.Value = toInt(value);
            }
            else if (type == 3) // 开关
            {
                CheckBox c = fe as CheckBox;
                // Only the exact string "1" checks the box; "0", "" or "true" all leave it
                // unchecked.
                c.IsChecked = value == "1";
            }
            else if (type == 4) //颜色
            {
                Border bd = fe as Border;
                // Colour is stored as "R,G,B", and any other part count paints the swatch red.
                // Each part goes through Byte.Parse, so it must be a whole number from 0 to 255,
                // as in "255,128,0".
                string[] cs = value.Split(',');
                if (cs.Length != 3)
                {
                    bd.Background = Brushes.Red;
                }
                else
                {
                    bd.Background = new SolidColorBrush(
                        System.Windows.Media.Color.FromRgb(Byte.Parse(cs[0]), Byte.Parse(cs[1]), Byte.Parse(cs[2])));
                }
            }
            else if (type == 5) //地图选择
            {
                iFEventLogic con = fe as iFEventLogic;
                // Stored as "map,x,y": "3,10,4" becomes DMapSelect(3, 10, 4), and a string with
                // another part count falls back to map 1 at 0,0. getCtrl reads the selection back
                // from the control's tag.
                string[] ds = value.Split(',');
                if (ds.Length != 3)
                {
                    con.init(new DMapSelect(1, 0, 0));
                }
                else
                {
                    con.init(new DMapSelect(toInt(ds[0]), toInt(ds[1]), toInt(ds[2])));
                }
            }
            else if (type == 6) // 工程目录
            {
                ComboBox c = fe as ComboBox;
                c.SelectedIndex = toInt(value);
            }
            else if (type == 8) // "角色/敌人"
            {
                ComboBox c = fe as ComboBox;
                // The selection is set from the stored id through RV.NowSetting.setForCtrl, and
                // getCtrl uses selelctForCtrl for the reverse; types 9 and 21 to 29 follow the
                // same pair.
                RV.NowSetting.setForCtrl(c, toShort(value));
            }
            else if (type == 9) // "道具/武器/盔甲"
            {
                ComboBox c = fe as ComboBox;
                RV.NowSetting.setForCtrl(c, toShort(value));
            }
            else if (type == 10) // 图像
            {
                iFEventLogic con = fe as iFEventLogic;
                // Image names are kept as plain strings: the tag holds the value getCtrl returns
                // and the text displays it.
                con.tag = value;
                con.text.Text = value;
            }
            else if (type == 11) // 背景 @bg
            {
                iFEventLogic con = fe as iFEventLogic;
                con.tag = value;
                con.text.Text = value;
            }
            else if (type == 12) // 人图 @face
            {
                iFEventLogic con = fe as iFEventLogic;
                con.tag = value;
                con.text.Text = value;
            }
            else if (type == 13) // 角色  dresactor
            {
                iFEventLogic con = fe as iFEventLogic;
                // The tag holds the id as a short, and the click handler for this type casts the
                // tag back to short, so the two must agree. The text shows the resource name only
                // when the id is found; otherwise it stays as created.
                short idx = toShort(value);
                con.tag = idx;
                DResActor dr = RV.NowRes.FindResActor(idx);
                if (dr != null)
                {
                    con.text.Text = dr.name;
                }
            }
            else if (type == 14) // 地形  block@
            {
                iFEventLogic con = fe as iFEventLogic;
                short idx = toShort(value);
                con.tag = idx;
                DResBaseBlock dr = RV.NowRes.FindResBlock(idx);
                if (dr != null)
                {
                    con.text.Text = dr.name;
                }
            }
            else if (type == 15) // 动画  anim_
            {
                iFEventLogic con = fe as iFEventLogic;
                short idx = toShort(value);
                con.tag = idx;
                DResAnimBase @do = RV.NowRes.FindResAnim(idx);
                if (@do != null)
                {
                    con.text.Text = @do.name;
                }
            }
            else if (type == 16) // 声音  @media-
            {
                iFEventLogic con = fe as iFEventLogic;
                con.tag = value;
                con.text.Text = value;
            }
            else if (type == 17) // 内界变量
            {
                iFEventLogic con = fe as iFEventLogic;
                // The id is resolved to a value object through RF.FindValue, and listType selects
                // which list the control belongs to: -1, 0, 1 and 2 for types 17 to 20. getCtrl
                // later reads the id from the DValue in the tag, or returns "0" when the tag is
                // null.
                con.init(RF.FindValue(toInt(value)));
                con.listType = -1;
            }
            else if (type == 18) // 内界文本
            {
                iFEventLogic con = fe as iFEventLogic;
                con.init(RF.FindValue(toInt(value)));
                con.listType = 0;
            }

            else if (type == 19) // 内界开关
            {
                iFEventLogic con = fe as iFEventLogic;
                con.init(RF.FindValue(toInt(value)));
                con.listType = 1;
            }
            else if (type == 20) // 内界道具
            {
                iFEventLogic con = fe as iFEventLogic;
                con.init(RF.FindValue(toInt(value)));
                con.listType = 2;
            }
            else if (type == 21) // "角色 avtor"
            {
                ComboBox con = fe as ComboBox;
                RV.NowSetting.setForCtrl(con, toShort(value));
            }
            else if (type == 22) // "道具 item"
            {
                ComboBox con = fe as ComboBox;
                RV.NowSetting.setForCtrl(con, toShort(value));
            }
            else if (type == 23) // "武器 arms"
            {
                ComboBox con = fe as ComboBox;
                RV.NowSetting.setForCtrl(con, toShort(value));
            }
            else if (type == 24) // "盔甲 armor"
            {
                ComboBox con = fe as ComboBox;
                RV.NowSetting.setForCtrl(con, toShort(value));
            }
            else if (type == 25) // "敌人 enemy"
            {
                ComboBox con = fe as ComboBox;
                RV.NowSetting.setForCtrl(con, toShort(value));
            }
            else if (type == 26) // "状态 state"
            {
                ComboBox con = fe as ComboBox;
                RV.NowSetting.setForCtrl(con, toShort(value));
            }
            else if (type == 27) // "技能 skill"
            {
                ComboBox con = fe as ComboBox;
                RV.NowSetting.setForCtrl(con, toShort(value));
            }
            else if (type == 28) // "弹道 bullet"
            {
                ComboBox con = fe as ComboBox;
                RV.NowSetting.setForCtrl(con, toShort(value));
            }
            else if (type == 29) // "公共事件 event"
            {
                ComboBox con = fe as ComboBox;
                RV.NowSetting.setForCtrl(con, toShort(value));
            }

        }

        /// <summary>
        /// Turns a control's current state back into the string stored in data.args, the inverse of
        /// setCtlr. Branches must stay in step with addCtlr, since each as-cast assumes the control
        /// built for that type. Unknown types, including 7, return "".
        /// </summary>
        private string getCtrl(FrameworkElement fe, int type)
        {
            dynamic cmap = null;
            if (RV.MainWindow.mainPlane != null) cmap = RV.MainWindow.mainPlane.mapPlane.map;
            if (RV.MainWindow.mainPlaneARPG != null) cmap = RV.MainWindow.mainPlaneARPG.mapPlane.map;
            if (type == 0) // 单行文本
            {
                TextBox txt = fe as TextBox;
                return txt.Text;
            }
            else if (type == 1) // "多行文本"
            {
                TextBox txt = fe as TextBox;
                return txt.Text;
            }
            else if (type == 2)//数值"
            {
                iFNumberBox c = fe as iFNumberBox;
                return c.Value.ToString();
            }
            else if (type == 3) // 开关
            {
                CheckBox c = fe as CheckBox;
                // IsChecked is a nullable bool, so only an explicit true yields "1"; unchecked and
                // indeterminate both yield "0".
                return (c.IsChecked == true) ? "1" : "0";
            }
            else if (type == 4) //颜色
            {
                Border bd = fe as Border;
                // Rebuilds "R,G,B" from the swatch brush's colour channels; alpha is not written,
                // so a white swatch reads back as "255,255,255".
                SolidColorBrush ssb = bd.Background as SolidColorBrush;
                return ssb.Color.R + "," + ssb.Color.G + "," + ssb.Color.B;
            }
            else if (type == 5) //地图选择
            {
                iFEventLogic con = fe as iFEventLogic;
                DMapSelect ms = con.tag as DMapSelect;
                return ms.id + "," + ms.x + "," + ms.y;
            }
            else if (type == 6) // 工程目录
            {
                ComboBox c = fe as ComboBox;
                return c.SelectedIndex.ToString();
            }
            else if (type == 8) // "角色/敌人"
            {
                ComboBox c = fe as ComboBox;
                return RV.NowSetting.selelctForCtrl(c).ToString();
            }
            else if (type == 9) // "道具/武器/盔甲"
            {
                ComboBox c = fe as ComboBox;
                return RV.NowSetting.selelctForCtrl(c).ToString();
            }
            else if (type == 10) // 图像
            {
                iFEventLogic con = fe as iFEventLogic;
                // A null tag, as left after a delete in the animation, block or actor pickers,
                // yields "" instead of throwing.
                return con.tag?.ToString() ?? "";
            }
            else if (type == 11) // 背景 @bg
            {
                iFEventLogic con = fe as iFEventLogic;
                return con.tag?.ToString() ?? "";
            }
            else if (type == 12) // 人图 @face
            {
                iFEventLogic con = fe as iFEventLogic;
                return con.tag?.ToString() ?? "";
            }
            else if (type == 13) // 角色  dresactor
            {
                iFEventLogic con = fe as iFEventLogic;
                return con.tag?.ToString() ?? "";
            }
            else if (type == 14) // 地形  block
            {
                iFEventLogic con = fe as iFEventLogic;
                return con.tag?.ToString() ?? "";
            }
            else if (type == 15) // 动画  anim_
            {
                iFEventLogic con = fe as iFEventLogic;
                return con.tag?.ToString() ?? "";
            }
            else if (type == 16) // 声音  @media-
            {
                iFEventLogic con = fe as iFEventLogic;
                return con.tag?.ToString() ?? "";
            }
            else if (type == 17) // 内界变量
            {
                iFEventLogic con = fe as iFEventLogic;

                // Without a tag the variable id defaults to "0".
                if (con.tag != null)
                {
                    DValue dV = con.tag as DValue;
                    return dV.id.ToString();
                }
                else { return "0"; }
            }
            else if (type == 18) // 内界文本
            {
                iFEventLogic con = fe as iFEventLogic;
                if (con.tag != null)
                {
                    DValue dV = con.tag as DValue;
                    return dV.id.ToString();
                }
                else { return "0"; }
            }
            else if (type == 19) // 内界开关
            {
                iFEventLogic con = fe as iFEventLogic;
                if (con.tag != null)
                {
                    DValue dV = con.tag as DValue;
                    return dV.id.ToString();
                }
                else { return "0"; }
            }
            else if (type == 20) // 内界道具
            {
                iFEventLogic con = fe as iFEventLogic;
                if (con.tag != null)
                {
                    DValue dV = con.tag as DValue;
                    return dV.id.ToString();
                }
                else { return "0"; }
            }
            else if (type == 21) // "角色 avtor"
            {
                ComboBox con = fe as ComboBox;
                return RV.NowSetting.selelctForCtrl(con).ToString();
            }
            else if (type == 22) // "道具 item"
            {
                ComboBox con = fe as ComboBox;
                return RV.NowSetting.selelctForCtrl(con).ToString();
            }
            else if (type == 23) // "武器 arms"
            {
                ComboBox con = fe as ComboBox;
                return RV.NowSetting.selelctForCtrl(con).ToString();
            }
            else if (type == 24) // "盔甲 armor"
            {
                ComboBox con = fe as ComboBox;
                return RV.NowSetting.selelctForCtrl(con).ToString();
            }
            else if (type == 25) // "敌人 enemy"
            {
                ComboBox con = fe as ComboBox;
                return RV.NowSetting.selelctForCtrl(con).ToString();
            }
            else if (type == 26) // "状态 state"
            {
                ComboBox con = fe as ComboBox;
                return RV.NowSetting.selelctForCtrl(con).ToString();
            }
            else if (type == 27) // "技能 skill"
            {
                ComboBox con = fe as ComboBox;
                return RV.NowSetting.selelctForCtrl(con).ToString();
            }
            else if (type == 28) // "弹道 bullet"
            {
                ComboBox con = fe as ComboBox;
                return RV.NowSetting.selelctForCtrl(con).ToString();
            }
            else if (type == 29) // "公共事件 event"
            {
                ComboBox con = fe as ComboBox;
                return RV.NowSetting.selelctForCtrl(con).ToString();
            }

            return "";
        }

        /// <summary>
        /// Creates an unset input control for an argument type, which setCtlr fills afterwards.
        /// Controls that open a picker get their click handler wired here, one handler per resource
        /// kind. Types with no editor, such as 7, return null.
        /// </summary>
        private FrameworkElement addCtlr(int type)
        {
            dynamic cmap = null;
            if (RV.MainWindow.mainPlane != null) cmap = RV.MainWindow.mainPlane.mapPlane.map;
            if (RV.MainWindow.mainPlaneARPG != null) cmap = RV.MainWindow.mainPlaneARPG.mapPlane.map;
            if (type == 0) // 单行文本
            {
                TextBox txt = new TextBox();
                txt.Style = this.FindResource("RoundTextBox") as Style;
                return txt;
            }
            else if (type == 1) // "多行文本"
            {
                TextBox txt = new TextBox();
                txt.Style = this.FindResource("RoundTextBox") as Style;
                txt.Height = 70;
                txt.TextWrapping = TextWrapping.Wrap;
                txt.AcceptsReturn = true;
                return txt;
            }
            else if (type == 2)//数值"
            {
                iFNumberBox c = new iFNumberBox();
                return c;
            }
            else if (type == 3) // 开关
            {
                CheckBox c = new CheckBox();
                c.HorizontalAlignment = HorizontalAlignment.Left;
                return c;
            }
            else if (type == 4) //颜色
            {
                Border el = new Border();
                el.Width = 80;
                el.Height = 30;
                el.HorizontalAlignment = HorizontalAlignment.Left;
                el.BorderBrush = System.Windows.Media.Brushes.Black;
                el.Background = System.Windows.Media.Brushes.Red;
                el.BorderThickness = new Thickness(1);
                // Clicking the swatch opens the colour picker in B_MouseDown; red is only the
                // starting fill until setCtlr applies the stored colour.
                el.MouseDown += B_MouseDown;
                return el;
            }
            else if (type == 5) //地图选择
            {
                iFEventLogic el = new iFEventLogic();
                // Starts at map 1, position 0,0, matching the fallback setCtlr uses for a
                // malformed map string.
                el.init(new DMapSelect(1, 0, 0));
                return el;
            }
            else if (type == 6) // 工程目录
            {
                // 将固定类型放集合
                ComboBox c = new ComboBox();
                List<string> items = new List<string>();
                // The directory list depends on the project's game type, and a gameType other than
                // 0 or 1 leaves it empty. The stored value is the list index, not the item text.
                if (RV.NowProject.gameType == 0)
                {
                    items.AddRange(RI.GAME_DIR_ACT);
                }
                else if (RV.NowProject.gameType == 1)
                {
                    items.AddRange(RI.GAME_DIR_RPG);
                }
                for (int i = 0; i < items.Count; i++)
                {
                    ComboBoxItem cb = new ComboBoxItem();
                    cb.Content = items[i];
                    c.Items.Add(cb);
                }
                c.SelectedIndex = 0;
                // IsEditable with IsReadOnly lets the box display the selected text while blocking
                // typed input, so only listed entries can be chosen.
                c.IsReadOnly = true;
                c.IsEditable = true;
                return c;
            }
            else if (type == 8) // "角色/敌人"
            {
                ComboBox c = new ComboBox();
                // Types 8 and 9 take their entries from the current map through the dynamic cmap,
                // so a map plane must be open for these rows; both are filled by the same call.
                cmap.SONG.setForCtrl(c);
                c.SelectedIndex = 0;
                c.IsReadOnly = true;
                c.IsEditable = true;
                return c;
            }
            else if (type == 9) // "道具/武器/盔甲"
            {
                ComboBox c = new ComboBox();
                cmap.SONG.setForCtrl(c);
                c.SelectedIndex = 0;
                c.IsReadOnly = true;
                c.IsEditable = true;
                return c;
            }
            else if (type == 10) // 图像
            {
                iFEventLogic con = new iFEventLogic();
                con.onClick2 += El_onClick2;
                return con;
            }
            else if (type == 11) // 背景 @bg
            {
                iFEventLogic con = new iFEventLogic();
                con.onClick2 += El_onClick21;
                return con;
            }
            else if (type == 12) // 人图 @face
            {
                iFEventLogic con = new iFEventLogic();
                con.onClick2 += El_onClick22;
                return con;
            }
            else if (type == 13) // 角色  dresactor
            {
                iFEventLogic con = new iFEventLogic();
                con.onClick2 += El_onClick23;
                return con;
            }
            else if (type == 14) // 地形  block@
            {
                iFEventLogic con = new iFEventLogic();
                con.onClick2 += El_onClick24;
                return con;
            }
            else if (type == 15) // 动画  anim_
            {
                iFEventLogic con = new iFEventLogic();
                con.onClick2 += El_onClick25;
                return con;
            }
            else if (type == 16) // 声音  @media-
            {
                iFEventLogic con = new iFEventLogic();
                con.onClick2 += El_onClick26;
                return con;
            }
            else if (type == 17) // 内界变量
            {
                iFEventLogic con = new iFEventLogic();
                // These controls carry only a listType here; their value is supplied later by
                // setCtlr through init.
                con.listType = -1;
                return con;
            }
            else if (type == 18) // 内界文本
            {
                iFEventLogic con = new iFEventLogic();
                con.listType = 0;
                return con;
            }

            else if (type == 19) // 内界开关
            {
                iFEventLogic con = new iFEventLogic();
                con.listType = 1;
                return con;
            }
            else if (type == 20) // 内界道具
            {
                iFEventLogic con = new iFEventLogic();
                con.listType = 2;
                return con;
            }
            else if (type == 21) // "角色 avtor"
            {
                ComboBox con = new ComboBox();
                // Each of types 21 to 29 fills its list through its own RV.NowSetting method,
                // while setCtlr and getCtrl use the shared setForCtrl and selelctForCtrl for all
                // of them.
                RV.NowSetting.actorForCtlr(con);
                con.SelectedIndex = 0;
                con.IsReadOnly = true;
                con.IsEditable = true;
                return con;
            }
            else if (type == 22) // "道具 item"
            {
                ComboBox con = new ComboBox();
                RV.NowSetting.itemForCtrl(con);
                con.SelectedIndex = 0;
                con.IsReadOnly = true;
                con.IsEditable = true;
                return con;
            }
            else if (type == 23) // "武器 arms"
            {
                ComboBox con = new ComboBox();
                RV.NowSetting.ArmsForCtrl(con);
                con.SelectedIndex = 0;
                con.IsReadOnly = true;
                con.IsEditable = true;
                return con;
            }
            else if (type == 24) // "盔甲 armor"
            {
                ComboBox con = new ComboBox();
                RV.NowSetting.ArmorForCtlr(con);
                con.SelectedIndex = 0;
                con.IsReadOnly = true;
                con.IsEditable = true;
                return con;
            }
            else if (type == 25) // "敌人 enemy"
            {
                ComboBox con = new ComboBox();
                RV.NowSetting.enemyForCtlr(con);
                con.SelectedIndex = 0;
                con.IsReadOnly = true;
                con.IsEditable = true;
                return con;
            }
            else if (type == 26) // "状态 state"
            {
                ComboBox con = new ComboBox();
                RV.NowSetting.stateForCtlr(con);
                con.SelectedIndex = 0;
                con.IsReadOnly = true;
                con.IsEditable = true;
                return con;
            }
            else if (type == 27) // "技能 skill"
            {
                ComboBox con = new ComboBox();
                RV.NowSetting.skillForCtlr(con);
                con.SelectedIndex = 0;
                con.IsReadOnly = true;
                con.IsEditable = true;
                return con;
            }
            else if (type == 28) // "弹道 bullet"
            {
                ComboBox con = new ComboBox();
                RV.NowSetting.bulletForCtlr(con);
                con.SelectedIndex = 0;
                con.IsReadOnly = true;
                con.IsEditable = true;
                return con;
            }
            else if (type == 29) // "公共事件 event"
            {
                ComboBox con = new ComboBox();
                RV.NowSetting.eventForCtlr(con);
                con.SelectedIndex = 0;
                con.IsReadOnly = true;
                con.IsEditable = true;
                return con;
            }
            return null;
        }

        /// <summary>
        /// Picks an audio file for type 16. The current value is passed to WResSelect. On OK, the
        /// work-path prefix ending in \curr\audio\ is stripped, so a relative name is stored in
        /// both text and tag, e.g. a.wav in that folder becomes "a.wav". A cancel with isDel set
        /// clears both to "", and a plain cancel keeps the old value.
        /// </summary>
        private void El_onClick26(iFEventLogic self, object obj)
        {
            string val = "";
            if (self.tag != null)
            {
                val = self.tag.ToString();
            }
            WResSelect w = new WResSelect(3, self.text.Text != "", -1, val);
            w.Owner = this;
            var bR = w.ShowDialog();
            if (bR == true)
            {
                self.text.Text = (w.SelectItem as string).Replace(RV.WorkPath + @"\curr\audio\", "");
                self.tag = self.text.Text;
            }
            else
            {
                if (w.isDel)
                {
                    self.text.Text = "";
                    self.tag = "";
                }
            }
        }

        /// <summary>
        /// Picks an animation for type 15. The tag is cast straight to short, relying on setCtlr
        /// having stored a short there; -1 is passed when there is no tag. On OK the chosen id is
        /// looked up again, and nothing changes if it is not found. A delete sets the tag to null,
        /// which getCtrl reports as "".
        /// </summary>
        private void El_onClick25(iFEventLogic self, object obj)
        {
            short val = -1;
            if (self.tag != null)
            {
                val = (short)self.tag;
            }
            WAnimSelect w = new WAnimSelect(val, self.text.Text != "");
            w.Owner = this;
            var bR = w.ShowDialog();
            if (bR == true)
            {
                DResAnimBase dr = RV.NowRes.FindResAnim(w.SelectId);
                if (dr != null)
                {
                    self.text.Text = dr.name;
                    self.tag = dr.id;
                }
            }
            else
            {
                if (w.isDel)
                {
                    self.text.Text = "";
                    self.tag = null;
                }
            }
        }

        /// <summary>
        /// Picks a block resource for type 14 through WResSelect, passing the current id, or -1,
        /// and no path. A selection that is not a DResBaseBlock is ignored, and a delete clears the
        /// text and nulls the tag.
        /// </summary>
        private void El_onClick24(iFEventLogic self, object obj)
        {
            short val = -1;
            if (self.tag != null)
            {
                val = (short)self.tag;
            }
            WResSelect w = new WResSelect(0, self.text.Text != "", val, "");
            w.Owner = this;
            var bR = w.ShowDialog();
            if (bR == true)
            {
                DResBaseBlock dr = w.SelectItem as DResBaseBlock;
                if (dr != null)
                {
                    self.text.Text = dr.name;
                    self.tag = dr.id;
                }
            }
            else
            {
                if (w.isDel)
                {
                    self.text.Text = "";
                    self.tag = null;
                }
            }
        }

        /// <summary>
        /// Same flow as El_onClick24 for actor resources of type 13: the dialog returns a DResActor
        /// whose name is shown and whose id becomes the tag.
        /// </summary>
        private void El_onClick23(iFEventLogic self, object obj)
        {
            short val = -1;
            if (self.tag != null)
            {
                val = (short)self.tag;
            }
            WResSelect w = new WResSelect(1, self.text.Text != "", val, "");
            w.Owner = this;
            var bR = w.ShowDialog();
            if (bR == true)
            {
                DResActor dr = w.SelectItem as DResActor;
                if (dr != null)
                {
                    self.text.Text = dr.name;
                    self.tag = dr.id;
                }
            }
            else
            {
                if (w.isDel)
                {
                    self.text.Text = "";
                    self.tag = null;
                }
            }
        }

        private void El_onClick22(iFEventLogic self, object obj)
        {
            string val = "";
            if (self.tag != null)
            {
                val = self.tag.ToString();
            }
            WResSelect w = new WResSelect(8, self.text.Text != "", -1, val);
            w.Owner = this;
            var bR = w.ShowDialog();
            if (bR == true)
            {
                self.text.Text = (w.SelectItem as string).Replace(RV.WorkPath + @"\curr\graphics\@faces", "");
                self.tag = self.text.Text;
            }
            else
            {
                if (w.isDel)
                {
                    self.text.Text = "";
                    self.tag = "";
                }
            }
        }

        private void El_onClick21(iFEventLogic self, object obj)
        {
            string val = "";
            if (self.tag != null)
            {
                val = self.tag.ToString();
            }
            WResSelect w = new WResSelect(9, self.text.Text != "", -1, val);
            w.Owner = this;
            var bR = w.ShowDialog();
            if (bR == true)
            {
                self.text.Text = (w.SelectItem as string).Replace(RV.WorkPath + @"\curr\graphics\@battlebacks", "");
                self.tag = self.text.Text;
            }
            else
            {
                if (w.isDel)
                {
                    self.text.Text = "";
                    self.tag = "";
                }
            }
        }

        /// <summary>
        /// Image picker for type 10. WBlockSelect receives the current map, from the ARPG plane
        /// when both planes exist, not the current value. On OK its tag becomes both the control's
        /// tag and its displayed text. A cancel leaves the value unchanged, and this picker has no
        /// delete path.
        /// </summary>
        private void El_onClick2(iFEventLogic self, object obj)
        {
            dynamic cmap = null;
            if (RV.MainWindow.mainPlane != null) cmap = RV.MainWindow.mainPlane.mapPlane.map;
            if (RV.MainWindow.mainPlaneARPG != null) cmap = RV.MainWindow.mainPlaneARPG.mapPlane.map;
            WBlockSelect w = new WBlockSelect(cmap);
            w.Owner = this;
            var bR = w.ShowDialog();
            if (bR == true)
            {
                self.tag = w.tag;
                self.setText(w.tag);
            }
        }

        /// <summary>
        /// Opens the colour picker seeded with the swatch's current colour and replaces the
        /// background only on OK. The as-cast to SolidColorBrush assumes the background is a solid
        /// brush, which getCtrl also relies on when reading it back.
        /// </summary>
        private void B_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Border bd = sender as Border;
            WColor w = new WColor((bd.Background as SolidColorBrush).Color);
            w.Owner = this;
            var bR = w.ShowDialog();
            if (bR == true)
            {
                bd.Background = w.sColor;
            }
        }

        /// <summary>
        /// Rebuilds data.args from scratch with exactly one slot per argument plus the key, so
        /// stale or extra values from the incoming event are dropped, and rows without a control
        /// store "". Setting DialogResult closes the modal window and makes ShowDialog return true,
        /// after which the caller reads data.
        /// </summary>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args = new string[mod.args.Count + 1];
            data.args[0] = eventKey;
            for (int i = 0; i < mod.args.Count; i++)
            {
                if (ctlrs.ContainsKey(i))
                {
                    data.args[i + 1] = getCtrl(ctlrs[i], mod.args[i].type);
                }
                else
                {
                    data.args[i + 1] = "";
                }
            }
            DialogResult = true;
        }

        /// <summary>
        /// Closes with a false result without reading the controls, so data keeps what the
        /// constructor prepared.
        /// </summary>
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
