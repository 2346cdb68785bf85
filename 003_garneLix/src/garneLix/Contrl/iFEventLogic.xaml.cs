/*
 * A field control that shows one data object as text and opens the editor dialog that fits it.
 * init stores the object in tag and chooses a type code from its runtime class. update casts tag
 * back to that class to build the label. When the button is clicked, an onClick or onClick2
 * handler, if set, takes over. Otherwise the dialog for the current type opens. If the user
 * confirms it, the result usually goes first to onSelect and then back into init, so the label
 * redraws from the new object. tag and type are only kept in step when they are set together
 * through init.
 */
using System.Windows.Controls;
using System.Windows;
using System;
using GarneLix.Res;
using GarneLix.Data;
using GarneLix.Setting;
using GarneLix.window;
using GarneLix.Trigger;
using DIf = GarneLix.Data.DIf;
using DValue = GarneLix.Data.DValue;
using DMapSelect = GarneLix.Data.DMapSelect;
using RWSceneBackground = GarneLix.Res.RWSceneBackground;
using DResScene = GarneLix.Data.DResScene;
using DSActor = GarneLix.Data.DSActor;
using RWAnimPoint = GarneLix.Res.RWAnimPoint;
using DResAnimBase = GarneLix.Data.DResAnimBase;
using DSetSound = GarneLix.Data.DSetSound;
using DSetStateLimit = GarneLix.Data.DSetState.DSetStateLimit;
using WValue = GarneLix.window.WValue;
using WMapSelect = GarneLix.window.WMapSelect;
using WMapSelectAVG = GarneLix.window.WMapSelectAVG;
using WExpValue = GarneLix.window.WExpValue;
using WMusicSelect = GarneLix.window.WMusicSelect;
using RV = GarneLix.Root.RV;
using RF = GarneLix.Root.RF;
using DLString = GarneLix.Data.DLString;
using WSLanguage = GarneLix.window.WSLanguage;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFEventLogic.xaml 的交互逻辑
    /// </summary>
    public partial class iFEventLogic : UserControl
    {
        /// <summary>
        /// 标记
        /// </summary>
        public object tag;
        /// <summary>
        /// 标记类型
        /// </summary>
        int type = 0;
        /// <summary>
        /// 辅助类型
        /// </summary>
        public int listType = -1;


        /// <summary>
        /// Used by both onSelect and onClick. The parameter is the edited result or the current
        /// tag.
        /// </summary>
        public delegate void iFDelegate(object obj);

        public event iFDelegate onSelect;

        public event iFDelegate onClick;

        /// <summary>
        /// Like iFDelegate, but it also passes the control itself, so one handler can serve several
        /// fields.
        /// </summary>
        public delegate void iFDelegate2(iFEventLogic self, object obj);

        public event iFDelegate2 onClick2;

        public iFEventLogic()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the class checks in the order written and stops at the first match.
        /// </summary>
        public void init(object Tag)
        {
            tag = Tag;
            // A null tag shares code 0 with DValue, so clicking still opens the value dialog. A
            // placeholder text from RF.T is shown and update is skipped.
            if(tag == null)
            {
                type = 0;
                text.Text = GarneLix.Root.RF.T(48500);
            }
            else
            {
                if(tag is DIf)
                {
                    type = 1;
                }
                else if (tag is DValue)
                {
                    type = 0;
                }
                else if (tag is DMapSelect)
                {
                    type = 2;
                }
                else if (tag is DResScene.SecenBack)
                {
                    type = 3;
                }
                else if (tag is DSActor)
                {
                    type = 4;
                }
                else if (tag is DResAnimBase.DResAnimPoint)
                {
                    type = 5;
                }
                else if (tag is DSetStateLimit)
                {
                    type = 6;
                }
                else if (tag is DSetSound)
                {
                    type = 7;
                }
                else if (tag is DLString)
                {
                    type = 8;
                }
                // Runs only for a non-null tag. The null branch has already set its own text.
                update();
            }
        }

        /// <summary>
        /// Reads the type code set by init and casts tag to the matching class. Calling it directly
        /// after tag is changed without init uses the old code.
        /// </summary>
        public void update()
        {
            if(type == 1)
            {
                var lData = tag as DIf;
                text.Text = lData.getShowText();
            } else if (type == 0)
            {
                var lData = tag as DValue;
                text.Text = DValue.showText(lData);
            } else if (type == 2)
            {
                var lData = tag as DMapSelect;
                text.Text = lData.ToString();
            } else if (type == 3)
            {
                var lData = tag as DResScene.SecenBack;
                text.Text = lData.ToString();
            } else if (type == 4)
            {
                var lData = tag as DSActor;
                // Shows only the first and last values of exp (indices 0 and 98). Button_Click
                // edits that array as 99 entries.
                text.Text = lData.exp[0].ToString() + "-" + lData.exp[98].ToString();
            }else if (type == 5)
            {
                var lData = tag as DResAnimBase.DResAnimPoint;
                text.Text = lData.ToString();
            }else if (type == 6)
            {
                var lData = tag as DSetStateLimit;
                text.Text = lData.ToString();
            }else if (type == 7)
            {
                var lData = tag as DSetSound;
                text.Text = lData.ToString();
            } else if (type == 8) {
                DLString lData = (tag as DLString);
                text.Text = lData.ToString();
            }
        }
        
        public void setText(string str)
        {
            this.text.Text = str;
        }

        /// <summary>
        /// onClick is checked before onClick2. When either is set, no dialog opens here, and tag
        /// stays the same unless the handler calls init.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if(onClick != null)
            {
                onClick(tag);
            }
            else if (onClick2 != null)
            {
                onClick2(this, tag);
            } 
            else
            {
                var window = Window.GetWindow(this);
                // Each branch below opens a modal dialog owned by the parent window. onSelect is
                // raised before init, so handlers run while the control still shows the old value.
                if (type == 0)
                {
                    WValue lW = new WValue(true, listType);
                    lW.Owner = window;
                    // If the user confirms but the dialog's value is null, the result is dropped
                    // and neither onSelect nor init runs.
                    if ((bool)lW.ShowDialog())
                    {
                        if(lW.value != null)
                        {
                            onSelect?.Invoke(lW.value);
                            init(lW.value);
                        }
                    }
                } else if (type == 1)
                {
                    TIf lW = null;
                    // The condition dialog gets the map from whichever main plane exists. The
                    // normal plane is tried first, then the ARPG plane, and otherwise null.
                    if(RV.MainWindow.mainPlane != null){
                        lW = new TIf(tag as DIf, false, RV.MainWindow.mainPlane.mapPlane.map);
                    }else if(RV.MainWindow.mainPlaneARPG != null){
                        lW = new TIf(tag as DIf, false, RV.MainWindow.mainPlaneARPG.mapPlane.map);
                    }else{
                        lW = new TIf(tag as DIf, false, null);
                    }

                    lW.Owner = window;
                    if ((bool)lW.ShowDialog())
                    {
                        onSelect?.Invoke(lW.data);
                        init(lW.data);
                    }
                } else if (type == 2)
                {
                    // Game type 2 uses the AVG version of the map picker. All other types use
                    // WMapSelect.
                    if(RV.NowProject.gameType == 2)
                    {
                        WMapSelectAVG lW = new WMapSelectAVG(tag as DMapSelect);
                        lW.Owner = window;
                        if ((bool)lW.ShowDialog())
                        {
                            onSelect?.Invoke(lW.data);
                            init(lW.data);
                        }
                    }
                    else
                    {
                        WMapSelect lW = new WMapSelect(tag as DMapSelect);
                        lW.Owner = window;
                        if ((bool)lW.ShowDialog())
                        {
                            // When the dialog reports isNowMap, the result's id is set to -1
                            // before it is passed on.
                            if (lW.isNowMap)
                            {
                                lW.data.id = -1;
                            }
                            onSelect?.Invoke(lW.data);
                            init(lW.data);
                        }
                    }
                } else if (type == 3)
                {
                    RWSceneBackground lW = new RWSceneBackground(tag as DResScene.SecenBack);
                    lW.Owner = window;
                    if ((bool)lW.ShowDialog())
                    {
                        onSelect?.Invoke(lW.data);
                        init(lW.data);
                    }
                }else if (type == 4) 
                {
                    DSActor data = tag as DSActor;
                    WExpValue lW = new WExpValue(data.exp);
                    lW.Owner = window;
                    if ((bool)lW.ShowDialog())
                    {
                        // Copies 99 values into the existing exp array in place, so the caller's
                        // DSActor object is changed directly. onSelect is not raised for this
                        // type.
                        for (int i = 0; i < 99; i++)
                        {
                            data.exp[i] = lW.data[i];
                        }
                        init(data);
                    }
                }else if (type == 5)
                {
                    DResAnimBase.DResAnimPoint data = tag as DResAnimBase.DResAnimPoint;
                    RWAnimPoint lW = new RWAnimPoint(data);
                    lW.Owner = window;
                    if ((bool)lW.ShowDialog())
                    {
                        onSelect?.Invoke(lW.data);
                        init(lW.data);
                    }
                }else if (type == 6)
                {
                    DSetStateLimit data = tag as DSetStateLimit;
                    SWStateWin lW = new SWStateWin(data);
                    lW.Owner = window;
                    if ((bool)lW.ShowDialog())
                    {
                        onSelect?.Invoke(lW.data);
                        init(lW.data);
                    }
                }else if (type == 7)
                {
                    DSetSound data = tag as DSetSound;
                    // The third argument is true when a file name is already set.
                    WMusicSelect lW = new WMusicSelect(data.file, data.volume, data.file.Length > 0);
                    lW.Owner = window;
                    if ((bool)lW.ShowDialog())
                    {
                        DSetSound dd = new DSetSound();
                        // Saves the path relative to the audio folder by removing the RV.WorkPath
                        // + "NextEvent/data/audio/" prefix. For example, WorkPath "W/" and a
                        // selection of "W/NextEvent/data/audio/se/hit.wav" give "se/hit.wav".
                        dd.file = lW.SelectItem.Replace(RV.WorkPath + "NextEvent/data/audio/", "");
                        // The dialog's volume is narrowed to short to fit DSetSound.volume.
                        dd.volume = (short)lW.SelectVolume;
                        onSelect?.Invoke(dd);
                        init(dd);
                    } else
                    {
                        // When the dialog is not confirmed but isDel is set, an empty DSetSound is
                        // sent and shown, replacing the previous sound.
                        if (lW.isDel)
                        {
                            DSetSound dd = new DSetSound();
                            onSelect?.Invoke(dd);
                            init(dd);
                        }
                    }
                } else if (type == 8) {
                    DLString data = (tag as DLString);
                    WSLanguage lW = new WSLanguage(data);
                    lW.Owner = window;
                    if ((bool)lW.ShowDialog()) {
                        // Passes on the same DLString instance that was given to WSLanguage, not
                        // an object taken from the dialog.
                        onSelect?.Invoke(data);
                        init(data);
                    }
                }
            }
        }
    }
}
