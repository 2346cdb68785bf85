/*
 * Looks up the user's listing state in the background and fills the main panel with the matching
 * step view. The request sends the current user token through Root.RN.FindRName on a
 * BackgroundWorker, and the completion handler reads code, ramStr, self_fb and name from the
 * returned JSON. Codes 0, 1, 2 and 10 each choose one control; any other code leaves the panel
 * empty, and a null result shows an error text instead. Both the code 0 and code 2 views lead to
 * SRNUp, whose own toNext moves on to the SRNWait view.
 */
using GarneLix;
using GarneLix.Data;
using GarneLix.Data;
using GarneLix.shop.data;
using GarneLix.shop.updateLoad;
using GarneLix.window;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Windows;

namespace GarneLix.shop
{
    /// <summary>
    /// SWOutRes.xaml 的交互逻辑
    /// </summary>
    public partial class SWOutRes : WToolsBase
    {
        /// <summary>
        /// Set from the response's self_fb and name fields when loading ends; public so other code
        /// holding this window can read them.
        /// </summary>
        public float self_fb = 0;
        public string name = "?";
        public SWOutRes()
        {
            InitializeComponent();
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += Work_DoWork;
            // The completion handler runs on the thread that started the worker, which is why it
            // can touch main directly.
            bw.RunWorkerCompleted += Work_RunWorkerCompleted;
            bw.RunWorkerAsync();
        }

        private void Work_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A null result stands for a failed lookup; the error text is shown and the panel is
            // left as it was.
            if (e.Result!=null)
            {
                DJo dres = e.Result as DJo;
                int code = dres.json.Value<int>("code");
                string reStr = dres.json.Value<string>("ramStr");
                self_fb = dres.json.Value<float>("self_fb");
                name = dres.json.Value<string>("name");
                main.Children.Clear();
                if (code == 0)
                {
                    //需要刷新
                    SNoRN n = new SNoRN();
                    // Moving on from this view clears main and shows SRNUp.
                    n.toNext += Temp_toNext;
                    main.Children.Add(n);
                }
                else if (code == 1)
                {
                    //等待刷新
                    SRNWait nw = new SRNWait();
                    main.Children.Add(nw);
                }
                else if (code == 2)
                {
                    //自己修改错误
                    SRError nw = new SRError(reStr);
                    nw.toNext += Temp_toNext1;
                    main.Children.Add(nw);
                }
                else if (code == 10)
                {
                    //已上架
                    SUMain n = new SUMain(this);
                    main.Children.Add(n);
                }
                

            }
            else
            {
                text.Text = "获取资源如信息失败,可能网络不可用,请稍后再试!";
            }

        }

        /// <summary>
        /// Builds a two-level tree under tb: each object in the key array becomes a child named by
        /// its name field, and each string in that object's other array becomes a grandchild; for
        /// example, one entry with two strings in other adds one child holding two children.
        /// </summary>
        private void addTree(DJo json, string key, DTreeBase tb)
        {
            JArray c = json.json.Value<JArray>(key);
            for (int i = 0; i < c.Count; i++)
            {
                DTreeBase tbc = new DTreeBase(c[i].Value<string>("name"));
                tb.children.Add(tbc);
                JArray c2 = c[i].Value<JArray>("other");
                for (int j = 0; j < c2.Count; j++)
                {
                    DTreeBase tbc2 = new DTreeBase(c2[j].ToObject<string>());
                    tbc.children.Add(tbc2);
                }
            }
        }

        private void Temp_toNext1()
        {
            main.Children.Clear();
            SRNUp s = new SRNUp();
            s.toNext += Up_toNext;
            main.Children.Add(s);
        }

        private void Work_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread; whatever FindRName returns is passed unchanged to the
            // completion handler as e.Result.
            e.Result = Root.RN.FindRName(Root.RV.TUser.token);
        }

        private void Temp_toNext()
        {
            main.Children.Clear();
            SRNUp s = new SRNUp();
            s.toNext += Up_toNext;
            main.Children.Add(s);
        }

        /// <summary>
        /// Reached only from SRNUp, and ends on the same waiting view that code 1 shows.
        /// </summary>
        private void Up_toNext()
        {
            main.Children.Clear();

            SRNWait nw = new SRNWait();
            main.Children.Add(nw);
        }
    }
}
