/*
 * Dialog that edits a two-option choice event. With no event given, it builds a code-105 event
 * with an empty prompt and two translated default options; otherwise it works on data.copy().
 * After OK, data holds the edited event, and after Cancel it is null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarneLix.window;
using GarneLix.Data;

namespace GarneLix.Trigger._1
{
    public partial class TMBox : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TMBox(DMapBase map = null, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent(null, false);
                this.data.code = 105;
                this.data.args = new string[3] { "", Root.RF.T("是"), Root.RF.T("否") };
                this.data.events = new List<DEvent>();
            }
            else this.data = data.copy();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }
        private void init()
        {
            // t1 shows args[2] and t2 shows args[1], and okBtn_Click writes them back with the
            // same crossing, so the mapping must be changed in both places together.
            main.Text = data.args[0];
            t1.Text = data.args[2];
            t2.Text = data.args[1];
        }





        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = main.Text;
            data.args[1] = t2.Text;
            data.args[2] = t1.Text;
            // Runs for i = 0 and 1, pairing child event i with option args[i + 1]; an existing
            // child gets its single arg rebuilt as translated prefix + option text + translated
            // suffix.
            for (int i = 0; i < 2; i++)
            {
                if (data.events.Count - 1 < i)
                {
                    DEvent ev = new DEvent(data, true);
                    ev.code = 1051;
                    ev.args = new string[] { Root.RF.T("选择了") + data.args[i + 1] + Root.RF.T("班") };
                    ev.events = new List<DEvent>();
                }
                else
                {
                    data.events[i].args = new string[] { Root.RF.T("选择了") + data.args[i + 1] + Root.RF.T("班") };
                }
            }
            // An empty t1, which holds option args[2], drops the second child event.
            if (t1.Text == "")
            {
                data.events.RemoveAt(1);
            }
            DialogResult = true;
        }
    }
}
