/*
 * A dialog that edits a single event with code 206, whose one argument is a number picked from
 * combobox. The constructor either builds a fresh event or works on the result of copy() of the
 * one passed in. Loading fills and presets combobox through RV.NowSettingAVG when
 * RV.NowProject.gameType is 2, and through RV.NowSetting otherwise. OK writes the chosen value
 * back into args[0] as a string, while cancel sets data to null, so a caller reading data after
 * the dialog gets null on cancel.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._2
{
    /// <summary>
    /// TLEvent.xaml 的交互逻辑
    /// </summary>
    public partial class TLEvent : WToolsBase
    {

        public DEvent data;

        private DMapBase map;

        public TLEvent(DMapBase map,DEvent data=null)
        {

            InitializeComponent();
            this.map = map;


            
            if (data == null)
            {

                this.data = new DEvent();
                this.data.code = 206;
                this.data.args = new string[] { RV.A};
            }
            else
            {
                // Edits happen on the copy, never on the passed instance itself.
                this.data = data.copy();
            }

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }

        private void init()
        {
            if (RV.NowProject.gameType == 2)
            {
                RV.NowSettingAVG.eventForCtlr(combobox);
                // args[0] must parse as a short, or loading throws.
                RV.NowSettingAVG.setForCtrl(combobox, short.Parse(data.args[0]));
            }
            else
            {
                RV.NowSetting.eventForCtlr(combobox);
                RV.NowSetting.setForCtrl(combobox, short.Parse(data.args[0]));
            }

            
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {

            data = null;
            this.DialogResult = false;

        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            
            // With nothing to choose, a message is shown and the dialog stays open with data
            // unchanged.
            if (combobox.Items.Count <= 0)
            {
                MessageBox.Show(Window.GetWindow(this), RF.T("空的公共事件无法选择,请添加后再试"));
            }
            else
            {
                if (RV.NowProject.gameType == 2)
                {
                
                    // Appending "" turns the selected value into the string form stored in args.
                    data.args[0] = RV.NowSettingAVG.selelctForCtrl(combobox) + "";
                }
                else
                {
                    data.args[0] = RV.NowSetting.selelctForCtrl(combobox) + "";
                }
                
                this.DialogResult = true;
            }
        }
    }
}
