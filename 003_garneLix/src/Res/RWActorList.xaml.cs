/*
 * Shows an actor's animation strips as a grid of animation controls and passes edits on to the
 * RActro view. The Loaded handler fills each strip from the DResActor frame list and a bitmap
 * under res/actors, then subscribes to every control's events. A changed bitmap goes to
 * ChangeAnimItem with a fixed strip key, which the RActro applies. A frame selection in any
 * control goes through ChanegSelect, which clears selection on every other control in ctrls before
 * telling the RActro. ctrls is only set at the end of Loaded, so selection routing depends on
 * Loaded having run.
 */
using GarneLix;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using System.Drawing;
using System.Windows;

namespace GarneLix.Res
{
    public partial class RWActorList : window.WToolsBase
    {
        /// <summary>
        /// 回调的数据 ，需要在父窗口处理它
        /// </summary>
        public DResActor nowData;
        public RActro ractor;//模型的视图

        /// <summary>
        /// Set true on the first Closing event and never reset here, so later Closing events return
        /// at once.
        /// </summary>
        public bool closed;

        public RWActorList(DResActor data, RActro ractor)
        {
            InitializeComponent();
            nowData = data;
            this.ractor = ractor;
            closed = false;
        }

        private void WToolsBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (closed) return;
            else closed = true;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Shifts the window horizontally by the X that RF.Point2Size returns for the point
            // (-500, 0).
            Left = Left + RF.Point2Size(new System.Windows.Point(-500, 0)).X;
            // Each bitmap path is the work path, then res/actors/, then nowData.file, then the
            // strip key; for file "hero" this gives res/actors/herostandA. The three attack strips
            // pass isEff true, and standA, walkA, runA and the attack strips pass isShowSound
            // true.
            initAnimBitmap(anim1, nowData.standA, RF.LoadBitmap(RV.WorkPath + "res/actors/" + nowData.file + "standA"), "standA界面", false, true);
            initAnimBitmap(anim2, nowData.jumpA, RF.LoadBitmap(RV.WorkPath + "res/actors/" + nowData.file + "jumpA"), "jumpA界面", false);
            initAnimBitmap(anim3, nowData.fallA, RF.LoadBitmap(RV.WorkPath + "res/actors/" + nowData.file + "fallA"), "fallA界面", false);
            initAnimBitmap(anim4, nowData.walkA, RF.LoadBitmap(RV.WorkPath + "res/actors/" + nowData.file + "walkA"), "walkA界面", false, true);
            initAnimBitmap(anim5, nowData.runA, RF.LoadBitmap(RV.WorkPath + "res/actors/" + nowData.file + "runA"), "runA界面", false, true);
            initAnimBitmap(anim6, nowData.squatA, RF.LoadBitmap(RV.WorkPath + "res/actors/" + nowData.file + "squatA"), "squatA界面", false);
            initAnimBitmap(anim7, nowData.attackA, RF.LoadBitmap(RV.WorkPath + "res/actors/" + nowData.file + "attackerA"), "attackA界面", true, true);
            initAnimBitmap(anim8, nowData.attackJumpA, RF.LoadBitmap(RV.WorkPath + "res/actors/" + nowData.file + "attackJumpA"), "attackJumpA界面", true, true);
            initAnimBitmap(anim9, nowData.attackSquatA, RF.LoadBitmap(RV.WorkPath + "res/actors/" + nowData.file + "attackSquatA"), "attackSquatA界面", true, true);
            // Each control has its own onChangeAnim handler because each carries a different key,
            // but all eighteen share one onChangeSelect handler, which gets the sending control as
            // an argument.
            anim1.onChangeAnim += Anim1_onChangeAnim;
            anim1.onChangeSelect += Anim1_onChangeSelect;
            anim2.onChangeAnim += Anim2_onChangeAnim;
            anim2.onChangeSelect += Anim1_onChangeSelect;
            anim3.onChangeAnim += Anim3_onChangeAnim;
            anim3.onChangeSelect += Anim1_onChangeSelect;
            anim4.onChangeAnim += Anim4_onChangeAnim;
            anim4.onChangeSelect += Anim1_onChangeSelect;
            anim5.onChangeAnim += Anim5_onChangeAnim;
            anim5.onChangeSelect += Anim1_onChangeSelect;
            anim6.onChangeAnim += Anim6_onChangeAnim;
            anim6.onChangeSelect += Anim1_onChangeSelect;
            anim7.onChangeAnim += Anim7_onChangeAnim;
            anim7.onChangeSelect += Anim1_onChangeSelect;
            anim8.onChangeAnim += Anim8_onChangeAnim;
            anim8.onChangeSelect += Anim1_onChangeSelect;
            anim9.onChangeAnim += Anim9_onChangeAnim;
            anim9.onChangeSelect += Anim1_onChangeSelect;
            anim10.onChangeAnim += Anim10_onChangeAnim;
            anim10.onChangeSelect += Anim1_onChangeSelect;
            anim11.onChangeAnim += Anim11_onChangeAnim;
            anim11.onChangeSelect += Anim1_onChangeSelect;
            anim12.onChangeAnim += Anim12_onChangeAnim;
            anim12.onChangeSelect += Anim1_onChangeSelect;
            anim13.onChangeAnim += Anim13_onChangeAnim;
            anim13.onChangeSelect += Anim1_onChangeSelect;
            anim14.onChangeAnim += Anim14_onChangeAnim;
            anim14.onChangeSelect += Anim1_onChangeSelect;
            anim15.onChangeAnim += Anim15_onChangeAnim;
            anim15.onChangeSelect += Anim1_onChangeSelect;
            anim16.onChangeAnim += Anim16_onChangeAnim;
            anim16.onChangeSelect += Anim1_onChangeSelect;
            anim17.onChangeAnim += Anim17_onChangeAnim;
            anim17.onChangeSelect += Anim1_onChangeSelect;
            anim18.onChangeAnim += Anim18_onChangeAnim;
            anim18.onChangeSelect += Anim1_onChangeSelect;

            // Listed in rows of three, pairing anim1 to anim6 with anim7 to anim12 and anim13 to
            // anim18. ChanegSelect reads this array, so a selection needs this assignment to have
            // happened.
            ctrls = new iFAnimContrl[] {
                anim1,  anim7 ,anim13,
                anim2,  anim8,anim14,
                anim3,  anim9,anim15,
                anim4,  anim10,anim16,
                 anim5, anim11,anim17,
                  anim6, anim12,anim18
            };
        }


        /// <summary>
        /// Each AnimN_onChangeAnim handler only forwards the new bitmap under the strip key written
        /// in it.
        /// </summary>
        private void Anim18_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "attackSquatF");
        }

        private void Anim17_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "attackSquatE");
        }



        private void Anim16_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "attackSquatD");
        }

        private void Anim15_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "attackSquatC");
        }

        private void Anim14_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "attackSquatB");
        }

        private void Anim13_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "attackSquatA");
        }

        private void Anim12_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "squatF");
        }

        private void Anim11_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "squatE");
        }

        private void Anim10_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "squatD");
        }

        private void Anim9_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "attackSquatA");
        }

        private void Anim8_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "attackJumpA");
        }

        private void Anim7_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "attackerA");
        }

        private void Anim6_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "squatA");
        }

        private void Anim5_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "runA");
        }

        private void Anim4_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "walkA");
        }

        private void Anim3_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "fallA");
        }

        private void Anim2_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "jumpA");
        }

        private void Anim1_onChangeAnim(Bitmap bmp)
        {
            ChangeAnimItem(bmp, "standA");
        }
        /// <summary>
        /// 当点击选择某帧时做的行为
        /// </summary>
        /// <param name="ac"></param>
        /// <param name="aniim"></param>
        /// <param name="index"></param>
        private void Anim1_onChangeSelect(iFAnimContrl ac, DAnimRect aniim, int index)
        {
            // The ac argument identifies which control raised the event, so ChanegSelect knows
            // which selection to keep.
            ChanegSelect(ac, aniim, index);
        }
        /// <summary>
        /// 初始化动画界面与animconctrl行为
        /// </summary>
        /// <param name="ctrl"></param>
        public void initAnimBitmap(iFAnimContrl ctrl, System.Collections.Generic.List<DAnimRect> list, Bitmap bmp, string name, bool isEff = false, bool isShowSound = false)
        {
            // val is true only when the list has frames and a bitmap loaded. The bitmap is passed
            // only for a non-empty list, so with no frames the control gets null even if the file
            // loaded.
            bool val = list.Count > 0 && bmp != null;
            ctrl.init(list,
                list.Count > 0 ? bmp : null, 0,
                name,
                val, isEff, isShowSound, true);
        }

        //当实际数据发生改变的处理
        public void ChangeAnimItem(Bitmap bmp, string file)
        {
            // The RActro owns the data update; this window only supplies the bitmap and key.
            ractor.ChangeAnimItem(bmp, file);
        }
        /// <summary>
        /// Null until the Loaded handler assigns it.
        /// </summary>
        iFAnimContrl[] ctrls;
        //某某动作改变时联动改变的动作
        public void ChanegSelect(iFAnimContrl ac, DAnimRect aniim, int index)
        {
            // Uses reference comparison, so only the sender keeps its selection. Every other
            // control is cleared before the RActro is notified.
            for (int i = 0; i < ctrls.Length; i++)
            {
                if (ctrls[i] != ac)
                {
                    ctrls[i].cancelSelect();
                }
            }
            ractor.ChanegSelect(ac, aniim, index);
        }
    }
}
