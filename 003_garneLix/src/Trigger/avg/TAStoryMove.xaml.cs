/*
 * Edits an event with code 222 whose args[0] picks one of two modes. In mode "0", args[1] is the
 * id of a map selection shown in l1. In mode "C", args[1] is the id of a value shown in v1. Radio
 * buttons r1 and r2 switch the mode and enable either l1 or the g1 group. okBtn_Click validates
 * the choice and writes it back.
 */
using GarneLix.Contrl;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger.avg
{
    /// <summary>
    /// TAStoryMove.xaml 的交互逻辑
    /// </summary>
    public partial class TAStoryMove : window.WToolsBase
    {
        public Data.DEvent data;
        Data.DMapBase map;
        public TAStoryMove(Data.DMapBase map = null, Data.DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new Data.DEvent(null, false);
                this.data.code = 222;
                // Building a default needs at least one story in the current project, because
                // storys[0] is read. args[2] starts empty and is not touched anywhere in this
                // dialog.
                this.data.args = new string[] {"0",Root.RV.NowProject.storys[0].id
                    .ToString(),""};
            }
            else
            {
                this.data = data.copy();
            }

            // listType is set on v1 before Window_Loaded calls v1.init.
            v1.listType = 1;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }

        void init()
        {
            // An args[0] that is neither "0" nor "C" leaves both lists uninitialised and no radio
            // button checked.
            if(data.args[0] == "0")
            {
                // l1 is seeded with a selection built from the stored id, so the previously chosen
                // map shows.
                l1.init(new Data.DMapSelect(int.Parse(data.args[1])));
                r1.IsChecked = true;
            }
            else if(data.args[0] == "C")
            {
                l1.init(new Data.DMapSelect());
                r2.IsChecked = true;
                v1.init(Root.RF.FindValue(int.Parse(data.args[1])));
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            this.DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            
            // The mode comes only from r1, so when r1 is unchecked the mode is "C" even if r2 is
            // also unchecked.
            data.args[0] = r1.IsChecked == true ? "0" : "C";
            if(data.args[0] == "0")
            {
                // This assumes l1.tag holds a DMapSelect; if it holds anything else, t is null and
                // reading t.id throws.
                var t = l1.tag as Data.DMapSelect;
                data.args[1] = t.id.ToString();
            }else if(data.args[0] == "C")
            {
                // Without a chosen value, a message is shown and the method returns without
                // setting DialogResult, so the dialog stays open.
                if(v1.tag == null)
                {
                    Root.RF.ShowTalks(Root.RF.T("请选择 说明动词"));
                    return;
                }
                data.args[1] = (v1.tag as Data.DValue).id.ToString();
            }
            this.DialogResult = true;
        }

        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            // The null checks cover a Checked event that fires before l1 and g1 are assigned,
            // which WPF can do while InitializeComponent is still running.
            if(l1!= null&&g1 != null)
            {
                l1.IsEnabled = true;
                g1.IsEnabled = false;
            }
        }

        private void r2_Checked(object sender, RoutedEventArgs e)
        {

            if (l1 != null && g1 != null)
            {
                l1.IsEnabled = false;
                g1.IsEnabled = true;
            }
        }
    }
}
