/*
 * Builds a modal picker for adding one trigger command and hands the chosen command back as a
 * DEvent in RData. The constructor fills one panel per loaded mod that declares triggers, then
 * shows or hides groups of buttons according to RV.NowProject.gameType and PlaneDoBase.haveUI.
 * Each button either fills in a fixed DEvent with a numeric code and no arguments, or opens a
 * child editor modally and copies its data out. Either way the window closes by setting
 * DialogResult to true, so the caller must open it with ShowDialog and read RData only when that
 * returns true. The static oldSelect keeps the last chosen tab from one opening of the picker to
 * the next.
 */
using GarneLix.Trigger;
using GarneLix.Trigger._1;
using GarneLix.Trigger._2;
using GarneLix.Trigger._3;
using GarneLix.Trigger._4;
using GarneLix.Trigger._5;
using GarneLix.Trigger._6;
using GarneLix.Trigger._7;
using GarneLix.Trigger.avg;
using System;
using System.Collections.Generic;
using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger
{
    public partial class TEventSelect : Window
    {
        /// <summary>
        /// Event handed in by the caller, or null. It is passed unchanged into most child editors
        /// so they can start from it; this window never edits it itself.
        /// </summary>
        DEvent data;
        /// <summary>
        /// Map context passed to the child editors whose constructors take a map. Some handlers
        /// pass null or nothing in its place.
        /// </summary>
        DMapBase map = null;
        /// <summary>
        /// Result read by the caller. It is written just before DialogResult is set to true, so it
        /// stays null whenever the window is closed any other way.
        /// </summary>
        public DEvent RData;
        /// <summary>
        /// Shared by every instance of this window: it holds the index (0 to 7) of the last checked
        /// tab t1..t8. Window_Loaded reads it and the Checked handlers write it.
        /// </summary>
        static int oldSelect = 0;

        /// <summary>
        /// The map is required, but data may be omitted. Both are stored for the button handlers
        /// after the mod panels and visibility rules are set up.
        /// </summary>
        public TEventSelect(DMapBase map, DEvent data = null)
        {
            // Must run first: the loop and the visibility code below use controls that are created
            // here.
            InitializeComponent();
            // Stays true unless at least one mod has triggers. When RV.Mods is null it stays true,
            // so the placeholder below is shown.
            bool isNoMod = true;
            if(Root.RV.Mods != null)
            {
                // Mods with an empty triggers list get no panel. For example, with three mods
                // where only the second has triggers, exactly one TModPlane is added and isNoMod
                // turns false.
                for(int i=0;i< Root.RV.Mods.mods.Count; i++)
                {
                    if (Root.RV.Mods.mods[i].project.triggers.Count > 0)
                    {
                        isNoMod = false;
                        TModPlane m = new TModPlane(Root.RV.Mods.mods[i]);
                        // A mod panel closes this window directly through Mpl_onSelelct, skipping
                        // the per-button handlers below.
                        m.onSelelct += Mpl_onSelelct;
                        mods.Children.Add(m);

                    }
                }
            }
            // The placeholder and the mod panels depend on the same check, so the placeholder is
            // only visible when the loop added no panels.
            noMod.Visibility = isNoMod ? Visibility.Visible : Visibility.Collapsed;
            this.map = map;
            this.data = data;
            // Each gameType value hides its own set of buttons. Values other than 0, 1 and 2 leave
            // every button at its XAML default.
            if (RV.NowProject.gameType == 1)
            {
                b1.Visibility = Visibility.Collapsed;
                b2.Visibility = Visibility.Collapsed;
                b3.Visibility = Visibility.Collapsed;
            }
            else if (RV.NowProject.gameType == 0)
            {
                b4.Visibility = Visibility.Collapsed;
            }
            else if (RV.NowProject.gameType == 2)
            {
                // For gameType 2, tab t4 and the buttons avg_b1..avg_b11 are hidden, and
                // avg_a1..avg_a7 and avg_b12 are made visible. Their click handlers further down
                // open editors that take no arguments.
                t4.Visibility = Visibility.Collapsed;

                avg_b1.Visibility = Visibility.Collapsed;
                avg_b2.Visibility = Visibility.Collapsed;
                avg_b3.Visibility = Visibility.Collapsed;
                avg_b4.Visibility = Visibility.Collapsed;
                avg_b5.Visibility = Visibility.Collapsed;
                avg_b6.Visibility = Visibility.Collapsed;
                avg_b7.Visibility = Visibility.Collapsed;
                avg_b8.Visibility = Visibility.Collapsed;
                avg_b9.Visibility = Visibility.Collapsed;
                avg_b10.Visibility = Visibility.Collapsed;
                avg_b11.Visibility = Visibility.Collapsed;

                avg_a1.Visibility = Visibility.Visible;
                avg_a2.Visibility = Visibility.Visible;
                avg_a3.Visibility = Visibility.Visible;
                avg_a4.Visibility = Visibility.Visible;
                avg_a5.Visibility = Visibility.Visible;
                avg_a6.Visibility = Visibility.Visible;
                avg_a7.Visibility = Visibility.Visible;
                avg_b12.Visibility = Visibility.Visible;
            }
            // Tab t8 is only offered when PlaneDoBase.haveUI is true. Otherwise it is collapsed.
            if (GarneLix.SelfUI.ctrl.PlaneDoBase.haveUI)
            {
                t8.Visibility = Visibility.Visible;
            }
            else
            {
                t8.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Callback from a TModPlane. A null event is ignored and the window stays open; any other
        /// event becomes the result and closes the window.
        /// </summary>
        private void Mpl_onSelelct(DEvent evt)
        {
            if (evt != null)
            {
                RData = evt;
                // In WPF, setting DialogResult on a window shown with ShowDialog closes it and
                // makes ShowDialog return this value.
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Sets the header text, then checks the tab saved in oldSelect. Setting IsChecked raises
        /// that tab's Checked handler, which shows the matching panel and writes the same index
        /// back to oldSelect. A value outside 0..7 checks no tab.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The header text goes through RF.T, the same call used for every label in this
            // window.
            top.title.Text = Root.RF.T("选项判断");
            top.setCloseDef();
            if (oldSelect == 0)
                t1.IsChecked = true;
            else if (oldSelect == 1)
                t2.IsChecked = true;
            else if (oldSelect == 2)
                t3.IsChecked = true;
            else if (oldSelect == 3)
                t4.IsChecked = true;
            else if (oldSelect == 4)
                t5.IsChecked = true;
            else if (oldSelect == 5)
                t6.IsChecked = true;
            else if (oldSelect == 6)
                t7.IsChecked = true;
            else if (oldSelect == 7)
                t8.IsChecked = true;
        }

        /// <summary>
        /// The tab handlers t1..t8 all follow the same three steps: hide every panel, show panel
        /// pN, and store N-1 in oldSelect so the next opening of the window restores this tab.
        /// </summary>
        private void t1_Checked(object sender, RoutedEventArgs e)
        {
            HidePlane();
            p1.Visibility = Visibility.Visible;
            oldSelect = 0;
        }

        private void t2_Checked(object sender, RoutedEventArgs e)
        {
            HidePlane();
            p2.Visibility = Visibility.Visible;
            oldSelect = 1;
        }

        private void t3_Checked(object sender, RoutedEventArgs e)
        {
            HidePlane();
            p3.Visibility = Visibility.Visible;
            oldSelect = 2;
        }

        private void t4_Checked(object sender, RoutedEventArgs e)
        {
            HidePlane();
            p4.Visibility = Visibility.Visible;
            oldSelect = 3;
        }

        private void t5_Checked(object sender, RoutedEventArgs e)
        {
            HidePlane();
            p5.Visibility = Visibility.Visible;
            oldSelect = 4;
        }

        private void t6_Checked(object sender, RoutedEventArgs e)
        {
            HidePlane();
            p6.Visibility = Visibility.Visible;
            oldSelect = 5;
        }

        private void t7_Checked(object sender, RoutedEventArgs e)
        {
            HidePlane();
            p7.Visibility = Visibility.Visible;
            oldSelect = 6;
        }

        private void t8_Checked(object sender, RoutedEventArgs e)
        {
            HidePlane();
            p8.Visibility = Visibility.Visible;
            oldSelect = 7;
        }

        /// <summary>
        /// Collapses all eight panels so that the tab handler calling it leaves exactly one panel
        /// visible.
        /// </summary>
        void HidePlane()
        {
            p1.Visibility = Visibility.Collapsed;
            p2.Visibility = Visibility.Collapsed;
            p3.Visibility = Visibility.Collapsed;
            p4.Visibility = Visibility.Collapsed;
            p5.Visibility = Visibility.Collapsed;
            p6.Visibility = Visibility.Collapsed;
            p7.Visibility = Visibility.Collapsed;
            p8.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Most of the following handlers share this shape. They open a child editor owned by this
        /// window, seeded with map and/or data. Only an explicit true from ShowDialog copies the
        /// editor's data into RData and closes this window; false or null leaves the picker open
        /// with RData unchanged.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var select = new TMTalk(map, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Picks the editor from gameType. With gameType 2, TAMMsg is given null in the map
        /// position. Any other value uses TMMsg with the stored map. Both paths copy select.data
        /// the same way.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (RV.NowProject.gameType == 2)
            {
                var select = new TAMMsg(null, data);
                select.Owner = this;
                var result = select.ShowDialog();
                if (result == true)
                {
                    RData = select.data;
                    this.DialogResult = true;
                }
            }
            else
            {
                var select = new TMMsg(map, data);
                select.Owner = this;
                var result = select.ShowDialog();
                if (result == true)
                {
                    RData = select.data;
                    this.DialogResult = true;
                }
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            var select = new TMDif(map, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            var select = new TMTip(map, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            var select = new TMBox(map, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Needs no editor: the command is complete with code 106 and an empty argument array, and
        /// is returned at once. The later handlers that build a DEvent by hand work the same way
        /// with their own codes.
        /// </summary>
        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            DEvent eve = new DEvent();
            eve.code = 106;
            eve.args = new string[] { };
            RData = eve;
            this.DialogResult = true;
        }


        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            DEvent eve = new DEvent();
            eve.code = 107;
            eve.args = new string[] { };
            RData = eve;
            this.DialogResult = true;
        }

        private void Button_Click_7(object sender, RoutedEventArgs e)
        {
            var select = new TLWait(map, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_8(object sender, RoutedEventArgs e)
        {
            var select = new TLValue(map, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// TIf is built with a null event, so the stored data is never passed to it. Its result is
        /// not a DEvent, so TIf.DIf2DEvent converts win.data, with null as the second argument,
        /// before it is stored in RData.
        /// </summary>
        private void Button_Click_9(object sender, RoutedEventArgs e)
        {
            var win = new TIf((DEvent)null, map);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                this.RData = TIf.DIf2DEvent(win.data, null);
                this.DialogResult = true;
            }
        }


        /// <summary>
        /// The only fixed command here that also gets an empty events list. Every other hand-built
        /// DEvent in this window leaves events unset.
        /// </summary>
        private void Button_Click_10(object sender, RoutedEventArgs e)
        {
            DEvent eve = new DEvent();
            eve.code = 204;
            eve.args = new string[] { };
            eve.events = new List<DEvent>();
            RData = eve;
            this.DialogResult = true;
        }

        private void Button_Click_11(object sender, RoutedEventArgs e)
        {
            DEvent eve = new DEvent();
            eve.code = 205;
            eve.args = new string[] { };
            RData = eve;
            this.DialogResult = true;
        }

        private void Button_Click_12(object sender, RoutedEventArgs e)
        {
            var select = new TLEvent(map, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_13(object sender, RoutedEventArgs e)
        {
            var select = new TLMapMove(map, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_14(object sender, RoutedEventArgs e)
        {
            DEvent eve = new DEvent();
            eve.code = 208;
            eve.args = new string[] { };
            RData = eve;
            this.DialogResult = true;
        }

        private void Button_Click_15(object sender, RoutedEventArgs e)
        {
            DEvent eve = new DEvent();
            eve.code = 209;
            eve.args = new string[] { };
            RData = eve;
            this.DialogResult = true;
        }

        private void Button_Click_55(object sender, RoutedEventArgs e)
        {
            var select = new TLTriggerMove(map, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_58(object sender, RoutedEventArgs e)
        {
            var select = new TLSwitch(map, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// From here the effect editors TEFlash through TEViewMove take only data and no map. The
        /// result handling is the same as above.
        /// </summary>
        private void Button_Click_16(object sender, RoutedEventArgs e)
        {
            var select = new TEFlash(data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_17(object sender, RoutedEventArgs e)
        {
            var select = new TEShock(data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_18(object sender, RoutedEventArgs e)
        {
            var select = new TEInColor(data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_19(object sender, RoutedEventArgs e)
        {
            var select = new TEOutColor(data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_20(object sender, RoutedEventArgs e)
        {
            var select = new TEWeather(data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_21(object sender, RoutedEventArgs e)
        {
            var select = new TEPicShow(data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_22(object sender, RoutedEventArgs e)
        {
            var select = new TEPicMove(data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_23(object sender, RoutedEventArgs e)
        {
            var select = new TEPicDel(data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_24(object sender, RoutedEventArgs e)
        {
            var select = new TEViewMove(data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_25(object sender, RoutedEventArgs e)
        {
            DEvent eve = new DEvent();
            eve.code = 310;
            eve.args = new string[] { };
            RData = eve;
            this.DialogResult = true;
        }

        /// <summary>
        /// Like Button_Click_1, this checks gameType: 2 opens TAAnim with null in the map position,
        /// and any other value opens TEAnim with the stored map.
        /// </summary>
        private void Button_Click_56(object sender, RoutedEventArgs e)
        {
            if (RV.NowProject.gameType == 2)
            {
                var select = new TAAnim(null, data);
                select.Owner = this;
                var result = select.ShowDialog();
                if (result == true)
                {
                    RData = select.data;
                    this.DialogResult = true;
                }
            }
            else
            {
                var select = new TEAnim(map, data);
                select.Owner = this;
                var result = select.ShowDialog();
                if (result == true)
                {
                    RData = select.data;
                    this.DialogResult = true;
                }
            }
        }

        private void Button_Click_57(object sender, RoutedEventArgs e)
        {
            var win = new TEAnimDel(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_26(object sender, RoutedEventArgs e)
        {
            var win = new TEMove(map, data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_48(object sender, RoutedEventArgs e)
        {
            var win = new TEBlock(map, data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_27(object sender, RoutedEventArgs e)
        {
            var win = new TEValue(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_28(object sender, RoutedEventArgs e)
        {
            var select = new TEHPMP(map, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_29(object sender, RoutedEventArgs e)
        {
            var select = new TESkill(data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_30(object sender, RoutedEventArgs e)
        {

            var select = new TEState(map, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_31(object sender, RoutedEventArgs e)
        {
            var select = new TEActor(data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_32(object sender, RoutedEventArgs e)
        {
            var select = new TEEquip(data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_33(object sender, RoutedEventArgs e)
        {
            // TENum is reused for several numeric commands. The call passes two translated labels,
            // the numbers -1 and 99, the value 408 and the current setAll.jumpTimes setting,
            // followed by data. The next handlers change only these values, for example 0, 999,
            // 409 and gravityNum.
            var select = new TENum(Root.RF.T("移动速度"), Root.RF.T("修改玩家的移动速度"), -1, 99, 408, RV.NowSetting.setAll.jumpTimes, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_34(object sender, RoutedEventArgs e)
        {
            // Same TENum call as above, with 0 and 999, the value 409 and setAll.gravityNum as the
            // starting value.
            var select = new TENum(Root.RF.T("重力"), Root.RF.T("修改玩家的重力"), 0, 999, 409, RV.NowSetting.setAll.gravityNum, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_35(object sender, RoutedEventArgs e)
        {
            // Same TENum call again, with 0 and 999, the value 410 and setAll.jumpSpeed as the
            // starting value.
            var select = new TENum(Root.RF.T("跳力"), Root.RF.T("修改玩家的跳力"), 0, 999, 410, RV.NowSetting.setAll.jumpSpeed, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_51(object sender, RoutedEventArgs e)
        {
            // TEEnemy, TEBossBar and TEAddEnemy are given null rather than the stored data, so
            // these editors always start empty even when the caller passed an event.
            var select = new TEEnemy(map, null);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_52(object sender, RoutedEventArgs e)
        {
            var select = new TEBossBar(map, null);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_53(object sender, RoutedEventArgs e)
        {
            var select = new TEAddEnemy(map, null);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Handler for b4, which the constructor collapses when gameType is 0. It opens TELevel
        /// with both map and data.
        /// </summary>
        private void b4_Click(object sender, RoutedEventArgs e)
        {
            var select = new TELevel(map, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// The music pickers are all opened with "", 80 and false. Removing RV.WorkPath + "DATA\"
        /// turns the chosen file into a project-relative path; for example, with WorkPath "C:\p\"
        /// the file "C:\p\DATA\Audio\a.ogg" becomes "Audio\a.ogg". string.Replace is case-sensitive
        /// and removes every match, and a path outside that folder is stored unchanged. The volume
        /// is stored as text in the second argument.
        /// </summary>
        private void Button_Click_36(object sender, RoutedEventArgs e)
        {
            var win = new WMusicSelect("", 80, false);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                DEvent eve = new DEvent();
                eve.code = 501;
                eve.args = new string[] { win.SelectItem.Replace(Root.RV.WorkPath + @"DATA\", ""), win.SelectVolume.ToString() };
                this.RData = eve;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Same flow as Button_Click_36; only the event code differs (502).
        /// </summary>
        private void Button_Click_37(object sender, RoutedEventArgs e)
        {
            var win = new WMusicSelect("", 80, false);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                DEvent eve = new DEvent();
                eve.code = 502;
                eve.args = new string[] { win.SelectItem.Replace(Root.RV.WorkPath + @"DATA\", ""), win.SelectVolume.ToString() };
                this.RData = eve;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Same flow as Button_Click_36; only the event code differs (503).
        /// </summary>
        private void Button_Click_38(object sender, RoutedEventArgs e)
        {
            var win = new WMusicSelect("", 80, false);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                DEvent eve = new DEvent();
                eve.code = 503;
                eve.args = new string[] { win.SelectItem.Replace(Root.RV.WorkPath + @"DATA\", ""), win.SelectVolume.ToString() };
                this.RData = eve;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// TEMusicFade is given the event code up front (504 here, 505 in the next handler), so one
        /// editor builds two different commands.
        /// </summary>
        private void Button_Click_39(object sender, RoutedEventArgs e)
        {
            var win = new TEMusicFade(504, data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_40(object sender, RoutedEventArgs e)
        {
            var win = new TEMusicFade(505, data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_41(object sender, RoutedEventArgs e)
        {
            DEvent eve = new DEvent();
            eve.code = 506;
            eve.args = new string[] { };
            RData = eve;
            this.DialogResult = true;
        }

        private void Button_Click_42(object sender, RoutedEventArgs e)
        {
            var win = new TENode(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_43(object sender, RoutedEventArgs e)
        {
            var win = new TEShop(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// With gameType 2, TESelfUI opens with null instead of data, and its owner is found with
        /// Window.GetWindow(this), which resolves to this same window. Any other gameType opens
        /// TEUI seeded with data.
        /// </summary>
        private void Button_Click_44(object sender, RoutedEventArgs e)
        {
            if(RV.NowProject.gameType == 2)
            {
                var win = new TESelfUI(null);
                win.Owner = Window.GetWindow(this);
                var result = win.ShowDialog();
                if (result == true)
                {
                    RData = win.data;
                    this.DialogResult = true;
                }
            }
            else
            {
                var win = new TEUI(data);
                win.Owner = this;
                var result = win.ShowDialog();
                if (result == true)
                {
                    RData = win.data;
                    this.DialogResult = true;
                }
            }
        }

        private void Button_Click_45(object sender, RoutedEventArgs e)
        {
            // TENum again, with wide bounds of -9999999 and 99999999, the value 603 and a fixed
            // starting value of 100 instead of a project setting.
            var select = new TENum(Root.RF.T("金钱"), Root.RF.T("修改玩家当前身上的金钱"), -9999999, 99999999, 603, 100, data);
            select.Owner = this;
            var result = select.ShowDialog();
            if (result == true)
            {
                RData = select.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_46(object sender, RoutedEventArgs e)
        {
            DEvent eve = new DEvent();
            eve.code = 604;
            eve.args = new string[] { };
            RData = eve;
            this.DialogResult = true;
        }

        private void Button_Click_47(object sender, RoutedEventArgs e)
        {
            DEvent eve = new DEvent();
            eve.code = 605;
            eve.args = new string[] { };
            RData = eve;
            this.DialogResult = true;
        }

        private void Button_Click_49(object sender, RoutedEventArgs e)
        {
            var win = new TEScript(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_50(object sender, RoutedEventArgs e)
        {
            var win = new TEAddItem(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_54(object sender, RoutedEventArgs e)
        {
            var win = new TEMainUI(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }
        /// <summary>
        /// The TU* editors, up to Button_Click_70, each take only data and return their result
        /// through the shared copy-and-close flow.
        /// </summary>
        private void Button_Click_60(object sender, RoutedEventArgs e)
        {
            var win = new TUMove(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_61(object sender, RoutedEventArgs e)
        {
            var win = new TUDispose(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_62(object sender, RoutedEventArgs e)
        {
            DEvent eve = new DEvent();
            eve.code = 703;
            eve.args = new string[] { };
            RData = eve;
            this.DialogResult = true;
        }

        private void Button_Click_63(object sender, RoutedEventArgs e)
        {
            var win = new TUCheckIndex(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_64(object sender, RoutedEventArgs e)
        {
            var win = new TUPictrue(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_65(object sender, RoutedEventArgs e)
        {
            var win = new TUSize(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_66(object sender, RoutedEventArgs e)
        {
            var win = new TUText(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_67(object sender, RoutedEventArgs e)
        {
            var win = new TUIf(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_68(object sender, RoutedEventArgs e)
        {
            // This handler always opens TESelfUI seeded with data, unlike the gameType 2 branch of
            // Button_Click_44, which passes null.
            var win = new TESelfUI(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_69(object sender, RoutedEventArgs e)
        {
            DEvent eve = new DEvent();
            eve.code = 709;
            eve.args = new string[] { };
            RData = eve;
            this.DialogResult = true;
        }

        private void Button_Click_70(object sender, RoutedEventArgs e)
        {
            var win = new TUAngle(data);
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// The avg_a* editors are built with no arguments, so neither map nor data reaches them.
        /// Their owner is resolved with Window.GetWindow(this).
        /// </summary>
        private void avg_a1_Click(object sender, RoutedEventArgs e)
        {
            var win = new TAStoryMove();
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void avg_a2_Click(object sender, RoutedEventArgs e)
        {
            var win = new TACG();
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        private void avg_a3_Click(object sender, RoutedEventArgs e)
        {
            var win = new TABGM();
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Fixed command with code 223 and no arguments, returned without an editor.
        /// </summary>
        private void avg_a4_Click(object sender, RoutedEventArgs e)
        {
            DEvent eve = new DEvent();
            eve.code = 223;
            eve.args = new string[] { };
            RData = eve;
            this.DialogResult = true;
        }

        private void avg_a5_Click(object sender, RoutedEventArgs e)
        {
            var win = new TATalkShock();
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Same music-path handling as Button_Click_36, stored under code 507; the picker's owner
        /// is resolved with Window.GetWindow(this).
        /// </summary>
        private void avg_a6_Click(object sender, RoutedEventArgs e)
        {
            var win = new WMusicSelect("", 80, false);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                DEvent eve = new DEvent();
                eve.code = 507;
                eve.args = new string[] { win.SelectItem.Replace(Root.RV.WorkPath + @"DATA\", ""), win.SelectVolume.ToString() };
                this.RData = eve;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Fixed command with code 508 and no arguments, returned without an editor.
        /// </summary>
        private void avg_a7_Click(object sender, RoutedEventArgs e)
        {
            DEvent eve = new DEvent();
            eve.code = 508;
            eve.args = new string[] { };
            RData = eve;
            this.DialogResult = true;
        }

        /// <summary>
        /// avg_b12 is only made visible when gameType is 2. TADif is built without data, and its
        /// owner is set to this window directly.
        /// </summary>
        private void avg_b12_Click(object sender, RoutedEventArgs e)
        {
            var win = new TADif();
            win.Owner = this;
            var result = win.ShowDialog();
            if (result == true)
            {
                RData = win.data;
                this.DialogResult = true;
            }
        }
    }
}
