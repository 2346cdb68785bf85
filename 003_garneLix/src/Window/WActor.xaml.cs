/*
 * Lets the user assemble a character from per-sex part catalogues in RV, preview it as an
 * animation, and on OK export sprite sheets. The parts are hair, face, clothes, trousers, shoes
 * and accessories, plus arms and an optional attack layer. Selection events update now and call
 * updateActor, which resolves each part's DShow for the current action and attack type and sets
 * the layer z-order. A background thread runs updateGo on the UI dispatcher, which steps the
 * shared frame index aIndex through updateImage. makeBitmap repeats the same resolution for every
 * action and hands each layer list to drawAction. drawAction composites the frames with
 * System.Drawing, saves PNGs under basePath and appends frame rectangles to data's lists.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using static GarneLix.Data.DSet;
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Point = System.Windows.Point;
using Image = System.Windows.Controls.Image;

namespace GarneLix.window
{
    /// <summary>
    /// WActor.xaml 的交互逻辑
    /// </summary>
    public partial class WActor : WToolsBase
    {
        /// <summary>
        /// Current selection: sex and the chosen id of each part. init creates it; the event
        /// handlers return early while it is still null.
        /// </summary>
        private DSetActor now;
        /// <summary>
        /// DShow of the base body for the current action. It drives frame count and timing, and
        /// updateGo does nothing while it is null.
        /// </summary>
        private DShow baseShow = null;
        /// <summary>
        /// Per-part DShows for the current action index, reassigned by updateActor. A null field
        /// means that part is not drawn.
        /// </summary>
        private DShow hair1 = null;
        private DShow hair2 = null;
        private DShow face = null;
        private DShow clothes = null;
        private DShow trousers = null;
        private DShow shoes = null;
        private DShow accessories = null;
        private DShow atk = null;
        private DShow arms = null;
        /// <summary>
        /// Background thread that drives the preview animation; it is started on Loaded and aborted
        /// on Closed.
        /// </summary>
        private System.Threading.Thread timer;
        /// <summary>
        /// Frame index shared by the base and every part layer. updateImage uses it and then
        /// increments it, and updateGo wraps it back to 0.
        /// </summary>
        private int aIndex;
        /// <summary>
        /// Selected action slot, 0 to 7, matching the order of the action-name tables in
        /// updateActor and makeBitmap.
        /// </summary>
        private int action;
        /// <summary>
        /// Selected tab index, which Iim_Checked uses to decide which part of now receives the
        /// clicked id.
        /// </summary>
        private int partIndex;
        /// <summary>
        /// Attack effect: 0 none, 1 physical (AtkInfo), 2 projectile (ShootInfo). It also chooses
        /// the names used for action slots 5 to 7.
        /// </summary>
        private int atkType;
        /// <summary>
        /// Folder prefix for exported PNGs; drawAction appends the actor id and a file suffix
        /// directly to it.
        /// </summary>
        private string basePath;
        /// <summary>
        /// Export target. drawAction saves under its id and adds one DAnimRect per frame to its
        /// per-action lists.
        /// </summary>
        public DResActor data;

        public WActor(string path, DResActor ra)
        {
            InitializeComponent();
            aIndex = 0;
            basePath = path;
            data = ra;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // init must run first so that now, baseShow and the Point Tags exist before the first
            // tick reaches updateGo.
            init();
            timer = new System.Threading.Thread(updateDo);
            // Background, so the animation thread does not keep the process alive after the window
            // goes away.
            timer.IsBackground = true;
            timer.Start();
        }

        private void WToolsBase_Closed(object sender, EventArgs e)
        {
            // Aborting raises ThreadAbortException inside updateDo, which is caught and logged
            // there.
            timer.Abort();
            timer = null;
        }

        public void init()
        {
            // Fresh selection with id 0 for every part, so a reopened window starts from the
            // default look.
            now = new DSetActor(0,"");
            aIndex = 0;
            // Every part image needs a Point in Tag, because setIamgeP unboxes Tag as a Point and
            // unboxing null would throw.
            sBase.Tag = new Point(0,0);
            sHair1.Tag = new Point(0, 0);
            sHair2.Tag = new Point(0, 0);
            sFace.Tag = new Point(0, 0);
            sClothes.Tag = new Point(0, 0);
            sTrousers.Tag = new Point(0, 0);
            sShose.Tag = new Point(0, 0);
            sAccessories.Tag = new Point(0, 0);
            sAtk.Tag = new Point(0, 0);
            sArms.Tag = new Point(0, 0);
            // Selects the first action button; the remaining calls then build layers, draw frame 0
            // and fill the part pickers for the current sex.
            rwait.IsChecked = true;
            tabControl.SelectedIndex = 0;
            updateActor();
            updateImage();
            updateButton();
        }

        delegate void update();

        /// <summary>
        /// Runs on the worker thread and only marshals work. Dispatcher.Invoke blocks until
        /// updateGo finishes on the UI thread, then it sleeps 17 ms, giving roughly 60 ticks per
        /// second.
        /// </summary>
        private void updateDo()
        {
            try
            {
                while (timer.ThreadState != System.Threading.ThreadState.Aborted)
                {
                    update up = new update(updateGo);
                    Dispatcher.Invoke(up, new object[] { });
                    System.Threading.Thread.Sleep(17);
                }
            }
            catch (System.Threading.ThreadAbortException tae)
            {
                RF.Log(tae.Message);
            }
        }

        /// <summary>
        /// Ticks elapsed on the current frame. It is compared with the frame's wait value, so wait
        /// counts 17 ms ticks rather than milliseconds.
        /// </summary>
        int wait;
        /// <summary>
        /// Holds each frame for its wait value in ticks. For example, with wait 5 the image changes
        /// on the sixth tick, after the counter has gone 0, 1, 2, 3, 4, 5. aIndex is wrapped here
        /// before it is used because updateImage leaves it one past the last frame.
        /// </summary>
        public void updateGo()
        {
            if (baseShow == null) return;
            if (aIndex >= baseShow.actions.Count)
            {
                aIndex = 0;
            }
            if (wait >= baseShow.actions[aIndex].wait)
            {
                wait = 0;
                updateImage();
            }
            else { wait++; }
        }

        /// <summary>
        /// Draws frame aIndex of the base and of each present part, then advances aIndex. getAction
        /// can return null, and setIamgeP then clears that image.
        /// </summary>
        private void updateImage()
        {
            DShow.OneAction oa = baseShow.actions[aIndex];
            setIamgeP(sBase, oa);
            // The two hair layers are drawn only when both DShows exist.
            if(hair1 != null && hair2 != null)
            {
                DShow.OneAction hair1 = this.hair1.getAction(aIndex);
                DShow.OneAction hair2 = this.hair2.getAction(aIndex);
                setIamgeP(sHair1, hair1);
                setIamgeP(sHair2, hair2);
            }
            if(face != null)
            {
                DShow.OneAction face = this.face.getAction(aIndex);
                setIamgeP(sFace, face);
            }
            if(clothes != null)
            {
                DShow.OneAction clothes = this.clothes.getAction(aIndex);
                setIamgeP(sClothes, clothes);
            }
            if(trousers != null)
            {
                DShow.OneAction trousers = this.trousers.getAction(aIndex);
                setIamgeP(sTrousers, trousers);
            }
            if(shoes != null)
            {
                DShow.OneAction shoes = this.shoes.getAction(aIndex);
                setIamgeP(sShose, shoes);
            }
            if(accessories != null)
            {
                DShow.OneAction accessories = this.accessories.getAction(aIndex);
                setIamgeP(sAccessories, accessories);
            }
            if(atk != null)
            {
                DShow.OneAction atk = this.atk.getAction(aIndex);
                setIamgeP(sAtk, atk);
            }
            if(arms != null)
            {
                DShow.OneAction arms = this.arms.getAction(aIndex);
                setIamgeP(sArms, arms);
            }
            aIndex++;
        }

        /// <summary>
        /// Places one layer. RF.CenterPoint is given the bitmap size and the fixed 100 by 70
        /// values, and the frame's own x and y offsets are added to the result. The new position is
        /// cached in Tag so the canvas is touched only when it moves.
        /// </summary>
        private void setIamgeP(Image img, DShow.OneAction ac)
        {
            if (ac == null)
            {
                img.Source = null;
                return;
            }
            if (ac.Bitmap != null)
            {
                img.Source = ac.Bitmap;
                img.Width = ac.Bitmap.PixelWidth;
                img.Height = ac.Bitmap.PixelHeight;
                Point ct = RF.CenterPoint(ac.Bitmap.PixelWidth, ac.Bitmap.PixelHeight, 100, 70);
                Point endP = new Point(ct.X + ac.x, ct.Y + ac.y);
                Point oldP = (Point)img.Tag;
                if(oldP.X!=endP.X || oldP.Y != endP.Y)
                {
                    img.Tag = endP;
                    // The left edge is shifted a further 20 units on the preview canvas; the top
                    // is used as is.
                    Canvas.SetLeft(img, 20+endP.X);
                    Canvas.SetTop(img, endP.Y);
                }
            }
        }

        /// <summary>
        /// Rebuilds the six part pickers for the current sex (Sex true uses list 0, otherwise list
        /// 1). Buttons are 50 wide and spaced 55 apart from x 5, so they sit at 5, 60, 115, 170,
        /// 225 and 280. The next step reaches 335, which is at least 300, so it wraps to a new row
        /// 55 lower: six buttons per row.
        /// </summary>
        private void updateButton()
        {
            int index = now.Sex?0:1;
            cavHair.Children.Clear();
            int x = 5; int y = 5;
            for (int i=0;i< RV.HairInfo[index].Count; i++)
            {
                cavHair.Children.Add(MakerBlock(x,y, RV.HairInfo[index][i]));
                x += 55;
                if (x >= 300)
                {
                    y += 55;
                    x = 5;
                }
            }
            cavFace.Children.Clear();
            x = 5; y = 5;
            for (int i = 0; i < RV.FaceInfo[index].Count; i++)
            {
                cavFace.Children.Add(MakerBlock(x, y, RV.FaceInfo[index][i]));
                x += 55;
                if (x >= 300)
                {
                    y += 55;
                    x = 5;
                }
            }
            cavClothes.Children.Clear();
            x = 5; y = 5;
            for (int i = 0; i < RV.ClothesInfo[index].Count; i++)
            {
                cavClothes.Children.Add(MakerBlock(x, y, RV.ClothesInfo[index][i]));
                x += 55;
                if (x >= 300)
                {
                    y += 55;
                    x = 5;
                }
            }
            cavTrousers.Children.Clear();
            x = 5; y = 5;
            for (int i = 0; i < RV.TrousersInfo[index].Count; i++)
            {
                cavTrousers.Children.Add(MakerBlock(x, y, RV.TrousersInfo[index][i]));
                x += 55;
                if (x >= 300)
                {
                    y += 55;
                    x = 5;
                }
            }
            cavShose.Children.Clear();
            x = 5; y = 5;
            for (int i = 0; i < RV.ShoesInfo[index].Count; i++)
            {
                cavShose.Children.Add(MakerBlock(x, y, RV.ShoesInfo[index][i]));
                x += 55;
                if (x >= 300)
                {
                    y += 55;
                    x = 5;
                }
            }
            cavAccessories.Children.Clear();
            x = 5; y = 5;
            for (int i = 0; i < RV.AccessoriesInfo[index].Count; i++)
            {
                cavAccessories.Children.Add(MakerBlock(x, y, RV.AccessoriesInfo[index][i]));
                x += 55;
                if (x >= 300)
                {
                    y += 55;
                    x = 5;
                }
            }
        }

        /// <summary>
        /// Builds one picker button whose thumbnail is the first frame of the element's first
        /// DShow, so every catalogue element needs at least one DShow with one action. Tag carries
        /// the element for Iim_Checked.
        /// </summary>
        private iFImageRadio MakerBlock(int x, int y, DShowElement data)
        {
            iFImageRadio iim = new iFImageRadio();
            iim.Image = data.data[0].actions[0].Bitmap;
            Style sty = FindResource("RadioButtonSty_1") as Style;
            iim.Style = sty;
            iim.Width = 50; iim.Height = 50;
            iim.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(101, 51, 15));
            iim.Tag = data;
            iim.Checked += Iim_Checked;
            iim.Rect = new Rect(0,0,1,1);
            Canvas.SetLeft(iim, x);
            Canvas.SetTop(iim, y);
            return iim;
        }

        /// <summary>
        /// Writes the clicked element's id into the part chosen by the active tab: 0 hair, 1 face,
        /// 2 jacket, 3 trousers, 4 shoes, 5 accessories. Other tab indices change nothing but still
        /// rebuild the preview.
        /// </summary>
        private void Iim_Checked(object sender, RoutedEventArgs e)
        {
            DShowElement ds = (sender as iFImageRadio).Tag as DShowElement;
            if(partIndex == 0)
            {
                now.ShowHairstyle.id = ds.id;
            }else if(partIndex==1)
            {
                now.ShowFace.id = ds.id;
            }else if(partIndex==2)
            {
                now.ShowJacket.id = ds.id;
            }else if(partIndex==3)
            {
                now.ShowTrousers.id = ds.id;
            }else if(partIndex==4)
            {
                now.ShowShoes.id = ds.id;
            }else if(partIndex==5)
            {
                now.ShowAccessories.id = ds.id;
            }
            updateActor();
        }
        #region 事件
        /// <summary>
        /// Updates the sex and rebuilds both the layers and the picker lists, since every catalogue
        /// is indexed by sex.
        /// </summary>
        private void sex1_Checked(object sender, RoutedEventArgs e)
        {
            if (now == null) return;
            now.Sex = sex1.IsChecked.Value;
            updateActor();
            updateButton();
        }

        private void sex2_Checked(object sender, RoutedEventArgs e)
        {
            if (now == null) return;
            now.Sex = sex1.IsChecked.Value;
            updateActor();
            updateButton();
        }
        
        /// <summary>
        /// Maps the checked button's label, compared against RF.T of each action name, to an action
        /// slot. The frame counter and frame index are reset so the new animation starts at frame
        /// 0. A label that matches nothing keeps the previous action.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (now == null) return;
            RadioButton rb = sender as RadioButton;
            String name = rb.Content as string;
            
            if (name == RF.T("站立"))
            {
                action = 0;
            }
            else if (name == RF.T("走动"))
            {
                action = 1;
            }
            else if (name == RF.T("跑动"))
            {
                action = 2;
            }
            else if (name == RF.T("跳跃"))
            {
                action = 3;
            }
            else if (name == RF.T("蹲下"))
            {
                action = 4;
            }
            else if (name == RF.T("攻击"))
            {
                action = 5;
            }
            else if (name == RF.T("跳跃攻击"))
            {
                action = 6;
            }
            else if (name == RF.T("蹲下攻击"))
            {
                action = 7;
            }
            wait = 0;
            aIndex = 0;
            updateActor();
        }

        /// <summary>
        /// Chooses the attack effect. Choosing an effect enables the atkc1 to atkc3 buttons and
        /// restarts the preview. Choosing none disables them and checks rwait instead of calling
        /// updateActor; with atkType 0 the names for slots 5 to 7 in updateActor are empty strings.
        /// </summary>
        private void ATKRadionButton_Check(object sender, RoutedEventArgs e)
        {
            if (now == null) return;
            RadioButton rb = sender as RadioButton;
            String name = rb.Content as string;
            if (name == RF.T("无效果"))
            {
                atkc1.IsEnabled = false;
                atkc2.IsEnabled = false;
                atkc3.IsEnabled = false;
                atkType = 0;
                rwait.IsChecked = true;
            }
            else if (name == RF.T("物理攻击"))
            {
                atkc1.IsEnabled = true;
                atkc2.IsEnabled = true;
                atkc3.IsEnabled = true;
                atkType = 1;
                wait = 0;
                aIndex = 0;
                updateActor();
            }
            else if (name == RF.T("投射"))
            {
                atkc1.IsEnabled = true;
                atkc2.IsEnabled = true;
                atkc3.IsEnabled = true;
                atkType = 2;
                wait = 0;
                aIndex = 0;
                updateActor();
            }

        }

        /// <summary>
        /// Resolves the selected element of every part for the current sex and sets z-order. It
        /// stores the DShow for the current action in the part fields and redraws frame 0.
        /// </summary>
        private void updateActor()
        {
            int sex = now.Sex ? 0 : 1;
            DShowElement hair = RF.FindShowElemnt(RV.HairInfo[sex], now.ShowHairstyle.id);
            DShowElement face = RF.FindShowElemnt(RV.FaceInfo[sex], now.ShowFace.id);
            //混合造型-创建
            DShowElement jacket = RF.FindShowElemnt(RV.ClothesInfo[sex], now.ShowJacket.id);
            DShowElement trousers = RF.FindShowElemnt(RV.TrousersInfo[sex], now.ShowTrousers.id);
            DShowElement shoes = RF.FindShowElemnt(RV.ShoesInfo[sex], now.ShowShoes.id);
            DShowElement accessories = RF.FindShowElemnt(RV.AccessoriesInfo[sex], now.ShowAccessories.id);
            // Arms are looked up in ArmsInfo with the jacket id, so they follow the chosen jacket.
            DShowElement arms = RF.FindShowElemnt(RV.ArmsInfo[sex], now.ShowJacket.id);
            //----------
            DShowElement atk = null;
            if (atkType == 1)
            {
                // The attack layer is always element id 1 of AtkInfo or ShootInfo; only atkType
                // picks which list.
                atk = RF.FindShowElemnt(RV.AtkInfo, 1);
            }else
            if (atkType == 2)
            {
                atk = RF.FindShowElemnt(RV.ShootInfo, 1);
            }
            //-准备显示队列
            Panel.SetZIndex(sBase, 100);
            if (hair!=null) Panel.SetZIndex(sHair1, hair.z);
            if (hair != null) Panel.SetZIndex(sHair2, hair.z2);
            if (face != null) Panel.SetZIndex(sFace, face.z);
            if (jacket != null) Panel.SetZIndex(sClothes, jacket.z);
            if (trousers != null) Panel.SetZIndex(sTrousers, trousers.z);
            if (shoes != null) Panel.SetZIndex(sShose, shoes.z);
            if (accessories != null) Panel.SetZIndex(sAccessories, accessories.z);
            if (atk != null) Panel.SetZIndex(sAtk, atk.z);
            if (arms != null) Panel.SetZIndex(sArms, arms.z);
            //基础动画
            string[] indexs = {
                "站立",
                "走动",
                "跑动",
                "跳跃",
                "蹲下",
                "","",""
            };
            if(atkType == 1)
            {
                indexs[5] = "攻击1";
                indexs[6] = "跳跃攻击";
                indexs[7] = "蹲下攻击";
            }else
            if(atkType == 2)
            {
                indexs[5] = "投掷1";
                indexs[6] = "跳跃投掷";
                indexs[7] = "蹲下投掷";
            }
            // Base animations are keyed by name, so the name table decides which base DShow is
            // used for each action slot.
            baseShow = RV.ShowBase[indexs[action]];
            int ai = action;
            // Projectile attacks use part data three slots further on. For example, action 6 with
            // atkType 2 reads index 9 of each element's data and s2 lists, where physical attacks
            // read 6.
            if(atkType == 2&& action>=5)
            {
                ai += 3;
            }
            
            // Cleared first so that a part missing under the new selection does not keep its
            // previous DShow.
            hair1 = null;
            hair2 = null;
            this.face = null;
            clothes = null;
            this.trousers = null;
            this.shoes = null;
            this.accessories = null;
            this.atk = null;
            this.arms = null;

            if (hair != null) hair1 = hair.data[ai];
            if (hair != null) hair2 = hair.s2[ai];
            if (face != null) this.face = face.data[ai];
            if (jacket != null) clothes = jacket.data[ai];
            if (trousers != null) this.trousers = trousers.data[ai];
            if (shoes != null) this.shoes = shoes.data[ai];
            if (accessories != null) this.accessories = accessories.data[ai];
            if (atk != null) this.atk = atk.data[ai];
            if (arms != null) this.arms = arms.data[ai];

            aIndex = 0;
            updateImage();
        }


        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            partIndex = tabControl.SelectedIndex;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Export runs before DialogResult is set; setting it closes the dialog, so the files
            // are written and data is filled before the caller resumes.
            makeBitmap();

            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Builds one sheet per action: eight when an attack type is chosen, five when atkType is
        /// 0. Each action gets a z-sorted layer list like updateActor's, which drawAction renders
        /// and records.
        /// </summary>
        private void makeBitmap()
        {
            int sex = now.Sex ? 0 : 1;
            string[] indexs = {
                "站立",
                "走动",
                "跑动",
                "跳跃",
                "蹲下",
                "","",""
            };
            if(atkType==1)
            {
                indexs[5] = "攻击1";
                indexs[6] = "跳跃攻击";
                indexs[7] = "蹲下攻击";
            }else
            if(atkType==2)
            {
                indexs[5] = "投掷1";
                indexs[6] = "跳跃投掷";
                indexs[7] = "蹲下投掷";
            }else
            if(atkType==0)
            {
                indexs = new string[]
                {
                    "站立",
                    "走动",
                    "跑动",
                    "跳跃",
                    "蹲下",
                };
            }
            // The part lookups do not depend on i and return the same elements on every pass; only
            // the base DShow and ai change.
            for (int i = 0; i < indexs.Length; i++)
            {
                DShowElement hair = RF.FindShowElemnt(RV.HairInfo[sex], now.ShowHairstyle.id);
                DShowElement face = RF.FindShowElemnt(RV.FaceInfo[sex], now.ShowFace.id);
                DShowElement jacket = RF.FindShowElemnt(RV.ClothesInfo[sex], now.ShowJacket.id);
                DShowElement trousers = RF.FindShowElemnt(RV.TrousersInfo[sex], now.ShowTrousers.id);
                DShowElement shoes = RF.FindShowElemnt(RV.ShoesInfo[sex], now.ShowShoes.id);
                DShowElement accessories = RF.FindShowElemnt(RV.AccessoriesInfo[sex], now.ShowAccessories.id);
                DShowElement arms = RF.FindShowElemnt(RV.ArmsInfo[sex], now.ShowJacket.id);
                //混合造型-创建
                DShowElement atk = null;
                if (atkType == 1)
                {
                    atk = RF.FindShowElemnt(RV.AtkInfo, 1);
                }
                else if (atkType == 2)
                {
                    atk = RF.FindShowElemnt(RV.ShootInfo,1);
                }
                //-准备显示队列
                List<TempShow> tsList = new List<TempShow>();
                DShow indexShow = RV.ShowBase[indexs[i]];
                int ai = i;
                // Same three-slot shift for projectile data as in updateActor.
                if (atkType == 2 && i >= 5)
                {
                    ai += 3;
                }

                if (hair != null) tsList.Add(new TempShow(hair.z, hair.data[ai]));
                if (hair != null) tsList.Add(new TempShow(hair.z2, hair.s2[ai]));
                if (face != null) tsList.Add(new TempShow(face.z, face.data[ai]));
                if (jacket != null) tsList.Add(new TempShow(jacket.z, jacket.data[ai]));
                if (trousers != null) tsList.Add(new TempShow(trousers.z, trousers.data[ai]));
                if (shoes != null) tsList.Add(new TempShow(shoes.z, shoes.data[ai]));
                if (accessories != null) tsList.Add(new TempShow(accessories.z, accessories.data[ai]));
                if (atk != null) tsList.Add(new TempShow(atk.z, atk.data[ai]));
                if (arms != null) tsList.Add(new TempShow(arms.z, arms.data[ai]));
                // Sorting ascending by z makes drawAction paint lower layers first, so higher z
                // ends up on top.
                sortListBitmap(tsList);
                drawAction(indexShow, tsList, i);
            }
            
        }

        /// <summary>
        /// Renders every frame of baseShow with its layers at 75% offsets. Each frame's bitmap is
        /// grown to fit any part that sticks out. Jump frames are saved as separate files; every
        /// other action is packed into one horizontal strip.
        /// </summary>
        private void drawAction(DShow baseShow, List<TempShow> list,int index)
        {
            //最大边距
            double addW = 0;
            double addH = 0;
            string[] dictIndex = new string[] 
            {
                "stand.png",
                "walk.png",
                "run.png",
                "jump.png",
                "squat.png",
                "act1.png",
                "jumpact.png",
                "squatact.png"
            };
            // Scale for part offsets and base x/y. Bitmap sizes are not scaled, so images are
            // drawn at full pixel size.
            double bs = 0.75;//大小变化 目前为75%

            Bitmap[] bmps = new Bitmap[baseShow.actions.Count];
            for (int j = 0; j < baseShow.actions.Count; j++)
            {
                DShow.OneAction far = baseShow.actions[j];

                //基础尺寸
                double bW = far.Bitmap.PixelWidth;
                double bH = far.Bitmap.PixelHeight;
                //边框需求
                double addHup = 0;
                double addHdown = 0;
                double addWleft = 0;
                double addWright = 0;
                // Finds how far any part extends past the base frame. For example, a part placed
                // at scaled X -12 gives a left margin of 12. A part 40 wide at scaled X 70 over a
                // base 100 wide gives a right margin of 10.
                for (int k = 0; k < list.Count; k++)
                {
                    DShow.OneAction ac = list[k].show.getAction(j);
                    if (ac == null || ac.Bitmap == null) continue;
                    Point ct = RF.CenterPoint(ac.Bitmap.PixelWidth, ac.Bitmap.PixelHeight, bW / 2, bH / 2);
                    //加上位置修正后的位置
                    Point endP = new Point();
                    endP.X = (ct.X + ac.x) * bs;
                    endP.Y = (ct.Y + ac.y) * bs;
                    double hu = 0;
                    double hd = 0;
                    double wl = 0;
                    double wr = 0;
                    if (endP.Y < 0)
                    {
                        hu = Math.Abs(endP.Y);
                        if (hu > addHup) addHup = hu;
                    }
                    if (endP.Y + ac.Bitmap.PixelHeight > bH)
                    {
                        hd = (endP.Y + ac.Bitmap.PixelHeight) - bH;
                        if (hd > addHdown) addHdown = hd;

                    }
                    if (endP.X < 0)
                    {
                        wl = Math.Abs(endP.X);
                        if (wl > addWleft) addWleft = wl;
                    }
                    if (endP.X + ac.Bitmap.PixelWidth > bW)
                    {
                        wr = (endP.X + ac.Bitmap.PixelWidth) - bW;
                        if (wr > addWright) addWright = wr;
                    }
                }
                //手动修正生成后,偏移的问题
                if (addW < addWleft) addW = addWleft;
                if (addH < addHup) addH = addHup;

                //最大修正页

                bW = Math.Ceiling(bW + addWleft + addWright);//面板显示,小块必须用上
                bH = Math.Ceiling(bH + addHup + addHdown);
                //-设置当局坐标
                far.TempX = far.x - (addWleft / 2) + (addWright / 2);
                far.TempY = far.y - (addHup / 2) + (addHdown / 2);
                //-画图
                Bitmap bmp = new Bitmap((int)bW, (int)bH);
                Graphics g = Graphics.FromImage(bmp);
                // loadBitmap yields a System.Drawing bitmap that is disposed here once drawn. The
                // base is always painted first, beneath every part regardless of z.
                Bitmap bit0 = far.loadBitmap();

                g.DrawImage(bit0, (float)addWleft +
                    (float)(far.x * bs),
                    (float)addHup +
                    (float)(far.y * bs),
                    (float)far.Bitmap.PixelWidth,
                    (float)far.Bitmap.PixelHeight);
                bit0.Dispose();
                for (int k = 0; k < list.Count; k++)
                {
                    DShow.OneAction ss = list[k].show.getAction(j);
                    if (ss == null || ss.Bitmap == null) continue;
                    double bww = far.Bitmap.PixelWidth;
                    double bhh = far.Bitmap.PixelHeight;
                     
                    Point ct = RF.CenterPoint(ss.Bitmap.PixelWidth, ss.Bitmap.PixelHeight, bww / 2, bhh / 2);
                    //加上位置修正后的位置
                    Point endP = new Point();
                    // The same placement as the margin pass, shifted right and down by the left
                    // and top margins so overhanging parts land inside the enlarged canvas.
                    endP.X = (addWleft + (ct.X + ss.x) * bs);
                    endP.Y = (addHup + (ct.Y + ss.y) * bs);
                    Bitmap bit1 = ss.loadBitmap();
                    g.DrawImage(bit1, (float)endP.X, (float)endP.Y,
                        (float)ss.Bitmap.PixelWidth, (float)ss.Bitmap.PixelHeight);
                    bit1.Dispose();
                }
                g.Dispose();
                bmps[j] = bmp;
            }
            // Jump (slot 3) is written as one file per frame. Frame 0 goes to jumpA as id +
            // "jump.png" and later frames to fallA as id + "_fall.png". Each rectangle starts at
            // 0, 0 because each file holds a single frame.
            if (index == 3)
            {
                for(int i=0;i<bmps.Length;i++)
                {
                    List<DAnimRect> lst = null;
                    if (i == 0) { lst = data.jumpA; }
                    else { lst = data.fallA; }
                    DAnimRect ddar = new DAnimRect();
                    ddar.x = 0;
                    ddar.y = 0;
                    ddar.width = bmps[i].Width;
                    ddar.height = bmps[i].Height;
                    ddar.time = baseShow.actions[i].wait;
                    ddar.dx = (int)baseShow.actions[i].TempX;
                    ddar.dy = (int)baseShow.actions[i].TempY;
                    lst.Add(ddar);
                    string[] nn = new string[] { "jump.png", "_fall.png" };
                    bmps[i].Save(basePath + data.id.ToString() + nn[i]);
                }
            }
            else
            {
                // Strip size is the sum of the frame widths and the tallest height. For example,
                // frames 40x60, 52x64 and 48x62 give 140x64, with frames at x 0, 40 and 92.
                int width = 0;
                int height = 0;
                for (int i = 0; i < bmps.Length; i++)
                {
                    width += bmps[i].Width;
                    if (bmps[i].Height > height) height = bmps[i].Height;
                }
                //添加到集合中,标记位置信息
                List<DAnimRect> lista = null;
                if (index == 0) { lista = data.standA; }
                else if (index == 1) { lista = data.walkA; }
                else if (index == 2) { lista = data.runA; }
                else if (index == 4) { lista = data.squatA; }
                else if (index == 5) { lista = data.attackA; }
                else if (index == 6) { lista = data.attackJumpA; }
                else if (index == 7) { lista = data.attackSquatA; }
                Bitmap bmpOld = new Bitmap(width, height);
                Graphics g = Graphics.FromImage(bmpOld);
                int addX = 0;
                for (int i = 0; i < bmps.Length; i++)
                {//注意,-播放速度-和-等待延时-有关
                    g.DrawImage(bmps[i], addX, 0, bmps[i].Width, bmps[i].Height);
                    DAnimRect dar = new DAnimRect();
                    dar.x = addX;
                    dar.y = 0;
                    dar.width = bmps[i].Width;
                    dar.height = bmps[i].Height;
                    // time is the frame's wait value, the same 17 ms tick count the preview uses.
                    dar.time = baseShow.actions[i].wait;
                    dar.dx = (int)baseShow.actions[i].TempX;
                    dar.dy = (int)baseShow.actions[i].TempY;
                    lista.Add(dar);
                    addX += bmps[i].Width;
                    bmps[i].Dispose();//释放图像,重节省内存
                }
                g.Dispose();
                // Saved as basePath + id + the suffix for this slot. For example, id 7 and slot 1
                // give basePath + "7walk.png".
                bmpOld.Save(basePath + data.id.ToString() + dictIndex[index]);
            }
        }
        /// <summary>
        /// 排序显示队列
        /// </summary>
        /// <param name="list"></param>
        private void sortListBitmap(List<TempShow> list)
        {
            // Bubble sort by ascending z. Only strictly greater values swap, so equal z keeps
            // insertion order: hair, hair second layer, face, jacket, trousers, shoes,
            // accessories, attack, arms.
            for (int i = 0; i < list.Count - 1; i++)
            {
                for (int j = 0; j < list.Count - 1 - i; j++)
                {
                    if (list[j].z > list[j + 1].z)
                    {
                        TempShow bt = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = bt;
                    }
                }
            }
        }

        /// <summary>
        /// Pairs one part's DShow with the z used to order it when compositing.
        /// </summary>
        class TempShow
        {
            public int z = 0;
            public DShow show;
            public TempShow(int z, DShow show)
            {
                this.z = z;
                this.show = show;
            }
        }
        #endregion
    }
}
