/*
 * Edits a particle-animation resource and previews it live. init copies the record's fields into
 * the controls and then starts a background thread that runs one play step on the UI thread about
 * every 17 ms. Each control handler writes its value back into the record, copies the same value
 * onto the preview particle object when one exists, and calls win.editor(). Changes to the image
 * list or the particle count rebuild the preview through CreatParticle, which centres the emitter
 * and its rectangle on the canvas. close aborts the preview thread.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Game;
using GarneLix.window;
using GarneLix.Root;
using GarneLix.Trigger;
using System.Threading;

namespace GarneLix.Res
{
    /// <summary>
    /// RAnimParticle.xaml 的交互逻辑
    /// </summary>
    public partial class RAnimParticle : UserControl
    {
        public RAnimParticle()
        {
            InitializeComponent();
            list.ContextMenu = null;
            // Removals from the image list arrive through its onDel event, which List_onDel
            // handles by index.
            list.onDel += List_onDel;
        }

        /// <summary>
        /// Record being edited; every change handler writes into it.
        /// </summary>
        DResAnimParticle data;
        TTreeData tdata;
        /// <summary>
        /// Owning window; its editor() is called after each accepted change.
        /// </summary>
        RAnim win;
        /// <summary>
        /// True while init fills the controls, so the change events that filling raises do not
        /// write back or call editor().
        /// </summary>
        bool isInit;
        /// <summary>
        /// Preview particle object, replaced by each CreatParticle call that finds at least one
        /// file.
        /// </summary>
        GParticle sp;
        /// <summary>
        /// Preview thread, created at most once per init/close cycle.
        /// </summary>
        Thread m_timer = null;
        /// <summary>
        /// Runs on the background thread: Dispatcher.Invoke blocks until updateGo has run on the UI
        /// thread, then the thread sleeps 17 ms, which gives about 59 frames per second. Abort ends
        /// the loop by raising ThreadAbortException, which is logged.
        /// </summary>
        public void runAnim()
        {
            try
            {
                while (m_timer.ThreadState != System.Threading.ThreadState.Aborted)
                {
                    update up = new update(updateGo);
                    Dispatcher.Invoke(up);
                    Thread.Sleep(17);
                }
            }
            catch (ThreadAbortException e)
            {
                RF.Log(e.Message);
            }
            finally
            {

            }
        }
        /// <summary>
        /// Advances the preview by one frame; does nothing until a particle object exists.
        /// </summary>
        private void updateGo()
        {
            if (sp != null)
            {
                sp.play();
            }
        }
        private delegate void update();
        public void init(DResAnimParticle data, RAnim win,TTreeData td)
        {
            this.data = data;
            this.win = win;
            this.tdata = td;
            isInit = true;
            initMusic(se,data.sound);
            name.Text = data.name;
            msg.Text = data.msg;
            // Launch type 0 checks the first radio button and 1 the second; any other value leaves
            // both unchecked.
            type1.IsChecked = data.launchType == 0;
            type2.IsChecked = data.launchType == 1;
            radius.Value = data.radius;
            isGravity.IsChecked = data.isGravity;

            rWidth.Value = data.width;
            rHeight.Value = data.height;
            distance.Value = data.distance;
            dir.SelectedIndex = data.dir;
            point.init(data.point);
            time.Value = data.time;
            number.Value = data.number;
            // Rebuilds the file list and the preview from the record.
            initList();
            
            // A repeated init reuses a running thread, so only one preview loop runs at a time.
            if (m_timer == null)
            {
                m_timer = new Thread(runAnim);
                m_timer.IsBackground = true;
                m_timer.Start();
            }
            isInit = false;
        }
        public void close()
        {
            if (m_timer != null)
            {
                m_timer.Abort();
                // Clearing the field lets a later init start a new thread.
                m_timer = null;
            }
        }
        /// <summary>
        /// Refills the list from data.files in order, so a list index equals a files index, which
        /// List_onDel relies on.
        /// </summary>
        public void initList()
        {
            canvas.Children.Clear();
            list.Items.Clear();
            for (int i = 0; i < data.files.Count; i++)
            {
                ListBoxItem lbi = new ListBoxItem();
                lbi.Content = data.files[i];
                list.Items.Add(lbi);
            }
            CreatParticle();
        }
        /// <summary>
        /// Launch type 0 uses only the radius, so the rectangle size, distance and direction
        /// controls are disabled.
        /// </summary>
        private void type1_Checked(object sender, RoutedEventArgs e)
        {
            if (type1.IsChecked == true) {
                l1.IsEnabled = true;
                radius.IsEnabled = true;
                l2.IsEnabled = false;
                l3.IsEnabled = false;
                rWidth.IsEnabled = false;
                rHeight.IsEnabled = false;
                l4.IsEnabled = false;
                l5.IsEnabled = false;
                distance.IsEnabled = false;
                dir.IsEnabled = false;

                
         
            }
            // The record changes only after init, so setting the radio button from the record does
            // not mark it edited.
            if (data != null && !isInit)
            {
                data.launchType = 0;
                if(sp!=null)sp.type = data.launchType;
                win.editor();
            }
        }

        /// <summary>
        /// Launch type 1 uses the rectangle, distance and direction, so the radius controls are
        /// disabled.
        /// </summary>
        private void type2_Checked(object sender, RoutedEventArgs e)
        {
            if (type2.IsChecked == true)
            {
                l1.IsEnabled = false;
                radius.IsEnabled = false;
                l2.IsEnabled = true;
                l3.IsEnabled = true;
                rWidth.IsEnabled = true;
                rHeight.IsEnabled = true;
                l4.IsEnabled = true;
                l5.IsEnabled = true;
                distance.IsEnabled = true;
                dir.IsEnabled = true;



            }
            if (data != null && !isInit)
            {
                data.launchType = 1;
                if (sp != null) sp.type = data.launchType;
                win.editor();
            }
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (data != null && !isInit)
            {
                data.name = name.Text;
                // The tree label is rebuilt from a translated prefix and the new name.
                tdata.DisplayName = "("+RF.T("n")+""+data.name;
                win.editor();
            }
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (data != null && !isInit)
            {
                data.msg = msg.Text;
                tdata.Name = data.msg;
                win.editor();
            }
        }

        private void radius_OnValueChanged(iFNumberBox sender)
        {
            if (data != null && !isInit)
            {
                // The cast to short drops any fractional part of the box value.
                data.radius = (short)radius.Value;
                if (sp != null) sp.radii = data.radius;
                win.editor();
            }
        }

        private void isGravity_Click(object sender, RoutedEventArgs e)
        {
            if (data != null && !isInit)
            {
                data.isGravity = isGravity.IsChecked.Value;
                if (sp != null) sp.isG = data.isGravity;
                win.editor();
            }
        }

        private void rWidth_OnValueChanged(iFNumberBox sender)
        {
            if (data != null && !isInit)
            {
                data.width = (short)rWidth.Value;
                if (sp != null)
                {
                    // Centres the rectangle on the canvas; for example a 400 by 300 canvas with
                    // width 100 and height 60 gives x = 150 and y = 120.
                    double x = (canvas.ActualWidth - data.width) / 2;
                    double y = (canvas.ActualHeight - data.height) / 2;
                    sp.rect = new Rect(x, y, data.width, data.height);
                }
                win.editor();
            }
        }

        private void rHeight_OnValueChanged(iFNumberBox sender)
        {
            if (data != null && !isInit)
            {
                data.height = (short)rHeight.Value;
                if (sp != null)
                {
                    double x = (canvas.ActualWidth - data.width) / 2;
                    double y = (canvas.ActualHeight - data.height) / 2;
                    sp.rect = new Rect(x, y, data.width, data.height);
                }
                win.editor();
            }
        }

        private void distance_OnValueChanged(iFNumberBox sender)
        {
            if (data != null && !isInit)
            {
                data.distance = (short)distance.Value;
                if (sp != null) sp.line = data.distance;
                win.editor();
            }
        }

        private void dir_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (data != null && !isInit)
            {
                // A selected index of -1 (nothing selected) is stored as it is.
                data.dir = (short)dir.SelectedIndex;
                if (sp != null) sp.dir = data.dir;
                win.editor();
            }
        }
        
        private void point_onSelect(object obj)
        {
            if (data != null && !isInit)
            {
                // Any object that is not a DResAnimPoint stores null; the preview is not touched.
                data.point = obj as DResAnimBase.DResAnimPoint;
                win.editor();
            }
        }

        private void time_OnValueChanged(iFNumberBox sender)
        {
            if (data != null && !isInit)
            {
                data.time = (short)time.Value;
                if(sp!=null) sp.time = data.time;
                win.editor();
            }
        }

        private void number_OnValueChanged(iFNumberBox sender)
        {
            if (data != null && !isInit)
            {
                data.number = (short)number.Value;
                // The particle count is a constructor argument of GParticle, so the whole preview
                // is rebuilt.
                CreatParticle();
                win.editor();
            }
        }
        

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            WResSelect wss = new WResSelect(6, false, -1, "");
            wss.Owner = Window.GetWindow(this);
            if (wss.ShowDialog() == true)
            {
                // Stores the path relative to the work folder's t directory; a path that is
                // already in the list is ignored.
                string path = (wss.SelectItem as string).Replace(RV.WorkPath + "\\t\\", "");
                if (data.files.IndexOf(path) < 0)
                {
                    data.files.Add(path);
                    initList();
                    CreatParticle();
                }
            }
        }
        private void List_onDel(int index)
        {
            // A negative index means no item was selected.
            if (index < 0) return;
            data.files.RemoveAt(index);
            initList();
            CreatParticle();
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            // Shows gg only while the pointer is over the grid.
            gg.Visibility = Visibility.Visible;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            gg.Visibility = Visibility.Hidden;
        }

        private void color_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The dialog starts from the swatch's current colour, which must be a SolidColorBrush;
            // the chosen brush is applied to both the swatch and gd.
            WColor wss = new WColor((color.Background as SolidColorBrush).Color);
            wss.Owner = Window.GetWindow(this);
            if (wss.ShowDialog() == true)
            {
                this.color.Background = wss.sColor;
                this.gd.Background = wss.sColor;
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

        }
        private void CreatParticle()
        {
            //绘画粒子
            canvas.Children.Clear();
            // With no files, the canvas stays empty and sp keeps its previous object.
            if (data.files.Count <= 0) return;
            BitmapImage[] bs = new BitmapImage[data.files.Count];
            for (int i = 0; i < bs.Length; i++)
            {
                // A file that no longer exists leaves a null slot, so the array length still
                // equals the file count.
                if (System.IO.File.Exists(RV.WorkPath + "\\t\\" + data.files[i]))
                {
                    bs[i] = RF.CacheGet(RV.WorkPath + "\\t\\" + data.files[i], false);
                }
            }
            sp = new GParticle(canvas, bs, data.number, data.time, data.launchType);
            // The emitter sits at the canvas centre; for example a 400 by 300 canvas gives (200,
            // 150). Before layout ActualWidth is 0, so the preview then starts at the corner.
            sp.x = (int)(canvas.ActualWidth / 2);
            sp.y = (int)(canvas.ActualHeight / 2);
            sp.radii = data.radius;
            sp.line = data.distance;
            sp.dir = data.dir;
            sp.isG = data.isGravity;
            double x = (canvas.ActualWidth - data.width) / 2;
            double y = (canvas.ActualHeight - data.height) / 2;
            sp.rect = new Rect(x, y, data.width, data.height);
        }
        //音乐初始化
        public void initMusic(Button bt, DSetSound sound)
        {
            // An empty file name shows a translated placeholder in parentheses.
            bt.Content = sound.file == "" ? "(" + RF.T("一般") + ")" : sound.file;
        }
        //编辑音乐
        public void setMusic(DSetSound sound)
        {
           
            // The third argument tells the dialog whether a sound is already set.
            WMusicSelect wss = new WMusicSelect(sound.file, sound.volume, (sound.file != ""));
            wss.Owner = Window.GetWindow(this);
            //这一段是设置音乐
            if (wss.ShowDialog() == true)
            {
                // On OK the file is stored relative to the work folder's e directory, and the
                // volume is cast to short.
                sound.file = wss.SelectItem.Replace(RV.WorkPath + "\\e\\", "");
                sound.volume = (short)wss.SelectVolume;
            }
            else
            {
                // On cancel the sound is cleared only when the dialog reports a deletion;
                // otherwise it stays unchanged.
                if (wss.isDel)
                {
                    sound.file = "";
                }
            }
        }

        private void se_Click(object sender, RoutedEventArgs e)
        {
            // The button text is refreshed and editor() is called even when the dialog was
            // cancelled.
            setMusic(data.sound);
            initMusic(se, data.sound);
            win.editor();
        }


    }
}
