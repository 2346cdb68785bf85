using GarneLix.pack;
using System.Windows;
using System.Windows.Controls;
using static GarneLix.Root.RF;

namespace GarneLix.window
{
    /// <summary>
    /// WPack 的功能页：说明文字与打开对应窗口的按钮
    /// </summary>
    public class PageBase : UserControl
    {
        protected StackPanel panel;

        public PageBase(string text)
        {
            panel = new StackPanel() { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock() { Text = text, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 12) });
            Content = panel;
        }

        protected void AddButton(string text, System.Func<Window> win)
        {
            Button b = new Button() { Content = text, Width = 160, Margin = new Thickness(0, 4, 0, 4), HorizontalAlignment = HorizontalAlignment.Left };
            b.Click += (s, e) =>
            {
                Window w = win();
                if (w == null) return;
                w.Owner = Window.GetWindow(this);
                w.ShowDialog();
            };
            panel.Children.Add(b);
        }
    }

    /// <summary>导出资源包</summary>
    public class Page1 : PageBase
    {
        public Page1() : base(T("将当前工程的资源导出为资源包"))
        {
            AddButton(T("导出资源包"), () =>
            {
                if (NoSelfProject())
                {
                    MessageBox.Show(T("无法导出该工程的资源"));
                    return null;
                }
                if (Root.RV.NowProject.gameType == 1) return new WOutResARPG();
                if (Root.RV.NowProject.gameType == 2) return new WOutResAVG();
                return new WOutRes();
            });
        }
    }

    /// <summary>导出直接运行</summary>
    public class Page2 : PageBase
    {
        public Page2() : base(T("发布为可直接运行的游戏"))
        {
            AddButton(T("pc发布"), () => new PWindows(0));
            AddButton(T("H5发布"), () => new PWindows(1));
        }
    }

    /// <summary>创建项目APP</summary>
    public class Page3 : PageBase
    {
        public Page3() : base(T("打包为安卓APP"))
        {
            AddButton(T("安卓发布"), () => new PAndroid());
        }
    }

    /// <summary>未开放的功能</summary>
    public class PageNone : PageBase
    {
        public PageNone() : base(T("该功能暂未开放"))
        {
        }
    }
}
