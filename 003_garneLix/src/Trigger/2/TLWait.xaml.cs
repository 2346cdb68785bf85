/*
 * A dialog that edits an event with code 201 whose single argument is a time value, "1000" by
 * default. The event is built fresh or taken from copy() of the one passed in. Loading puts the
 * value into the time control, OK writes it back as a string, and cancel sets data to null.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._2
{
    /// <summary>
    /// TLWait.xaml 的交互逻辑
    /// </summary>
    public partial class TLWait : WToolsBase
    {

        public DEvent data;

        private DMapBase map;

        public TLWait(DMapBase map, DEvent data=null)
        {
            InitializeComponent();
            this.map = map;


            if (data == null)
            {

                this.data = new DEvent();
                this.data.code = 201;
                this.data.args = new string[] { "1000"};
            }
            else
            {
                this.data = data.copy();
            }

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }

        private void init()
        {
            // args[0] must parse as a decimal, or loading throws.
            time.Value = decimal.Parse( data.args[0]);

        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {

            data = null;
            this.DialogResult = false;

        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = time.Value + "";
            this.DialogResult = true;

        }
    }
}
