/*
 * Edits one DStory in one of two modes, chosen by its isHard flag: a flat event list (eventList)
 * or a list of regions that each hold events (mainList). init hides both lists, then shows and
 * fills only the one for the current mode. The public methods for moving the selection, inserting
 * and refreshing each branch on the same flag and forward to that list. Edits record an undo
 * snapshot through the main plane's RevokeSave, and updateLisgBig then rebuilds the list while
 * keeping the selection. toHard turns the regions into one flat event list after the user
 * confirms, then runs init again.
 */
using GarneLix.Data;
using GarneLix.DataAvg;
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.ContrlAVG
{
    /// <summary>
    /// MainEvent.xaml 的互動邏輯
    /// </summary>
    public partial class MainEvent : UserControl
    {
        public MainEvent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The story being edited. init sets it and every other method reads it, so init must run
        /// before any of them.
        /// </summary>
        DStory data;
        /// <summary>
        /// Last item handled by eventList_onSelect, kept so that repeat notifications for the same
        /// item are skipped.
        /// </summary>
        ListBoxItem lbi;

        public void init(DStory story, bool isSelect0)
        {
            data = story;

            eventList.Visibility = Visibility.Hidden;
            mainList.Visibility = Visibility.Hidden;
            if (story.isHard)
            {
                // A story already in flat mode has no conversion button.
                toHardButton.Visibility = Visibility.Hidden;
                eventList.Visibility = Visibility.Visible;

                eventList.init(null, story.events);
                eventList.SelectedIndex = 0;
            }
            else
            {
                toHardButton.Visibility = Visibility.Visible;
                mainList.Visibility = Visibility.Visible;

                // isSelect0 only reaches the region list; the flat branch above always selects
                // index 0.
                mainList.init(story, story.regions, isSelect0);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Each entry of the dialog's list is read at indexes 0 and 1, so each entry needs at
            // least two strings.
            WindowAVG.WTextIN t = new WindowAVG.WTextIN();
            t.Owner = Window.GetWindow(this);
            if (t.ShowDialog() == true)
            {
                // The snapshot is taken once the dialog is confirmed, before any event or region
                // is added, even when the list turns out to be empty.
                RV.MainWindow.mainPlaneAVG.RevokeSave();
                if (t.list.Count > 0)
                {
                    if (data.isHard)
                    {
                        // Each dialog entry becomes one event with code 110, appended to the end
                        // of the story's events; only its first two args come from the entry and
                        // the rest are fixed.
                        for (int i = 0; i < t.list.Count; i++)
                        {
                            DEvent d = new DEvent();
                            d.code = 110;
                            d.args = new string[]{
                                t.list[i][0] ,t.list[i][1],"#FFFFFF","0","0","1","0",
                                "無","","TriggerKeyDown2","TriggerKeyDown2",
                                "TriggerCustom2","TriggerCustom2","TriggerCustom2","TriggerCustom2"
                            };
                            data.events.Add(d);
                        }
                    }
                    else
                    {
                        // In region mode each entry gets its own new region of type 0 that holds
                        // one such event.
                        for (int i = 0; i < t.list.Count; i++)
                        {
                            DRegion r = new DRegion();
                            r.type = 0;
                            DEvent d = new DEvent();
                            d.code = 110;
                            d.args = new string[]{
                                t.list[i][0] ,t.list[i][1],"#FFFFFF","0","0","1","0",
                                "無","","TriggerKeyDown2","TriggerKeyDown2",
                                "TriggerCustom2","TriggerCustom2","TriggerCustom2","TriggerCustom2"
                            };
                            r.events.Add(d);
                            // The region goes into mainList.map.regions, while the rebuild below
                            // reads data.regions.
                            mainList.map.regions.Add(r);
                        }
                    }

                    // The list is rebuilt once, after all entries are added, not once per entry.
                    updateLisgBig(data);
                }
            }
        }

        #region is-2019-->2021

        //更新AVG任务
        public void updateLisgBig(DStory story)
        {
            // The mode comes from the field data, not from the story argument.
            if (data.isHard)
            {
                //更新EventList
                int lastIndex = eventList.SelectedIndex;
                // Re-initializing the list resets its selection, so the index is read before and
                // put back after.
                eventList.init(null, story.events);

                eventList.SelectedIndex = lastIndex;
            }
            else
            {
                int lastIndex = mainList.SelectedIndex;
                mainList.init(story, story.regions, false);
                // isUpdate is cleared before the selection is restored, just as SelectMoveUp and
                // SelectMoveDown clear it before they change mainList's index.
                mainList.isUpdate = false;
                mainList.updateImage();
                mainList.oldIndex = lastIndex;
                mainList.reSelection();
            }
        }

        //选中上移
        public void SelectMoveUp()
        {
            if (data.isHard)
            {
                // Stops at the first item, so index 0 stays 0.
                if (eventList.SelectedIndex > 0)
                {
                    eventList.SelectedIndex--;
                }
            }
            else
            {
                if (mainList.SelectedIndex > 0)
                {
                    mainList.isUpdate = false;
                    mainList.SelectedIndex--;
                }
            }
        }

        //选中下移
        public void SelectMoveDown()
        {
            if (data.isHard)
            {
                if (eventList.SelectedIndex < eventList.Items.Count)
                {
                    eventList.SelectedIndex++;
                }
            }
            else
            {
                if (mainList.SelectedIndex < mainList.Items.Count)
                {
                    mainList.isUpdate = false;
                    mainList.SelectedIndex++;
                }
            }
        }

        public void updateListNow()
        {
            if (data.isHard)
            {
                // In flat mode the refresh runs at once; in region mode only a flag is set for
                // mainList to act on.
                eventList.updateNowSelect();
            }
            else
            {
                mainList.isUpdateList = true;
            }
        }

        //从StoryWindow调用的中枢
        public void updateNowSelect()
        {
            if (data.isHard)
            {
                eventList.updateNowSelect();
            }
            else
            {
                mainList.updateNowSelect();
            }
        }

        //更新 插入指令
        public void Insert(DEvent evt, int DIndex = 0)
        {
            if (data.isHard)
            {
                // The single event is wrapped in a list because InsertEvent takes a list.
                List<DEvent> evts = new List<DEvent>();
                evts.Add(evt);
                eventList.InsertEvent(evts, DIndex);

                // A nonzero DIndex is added to the selection index as it stands after InsertEvent;
                // with DIndex 0 the selection stays where InsertEvent left it.
                if (DIndex != 0)
                {
                    eventList.SelectedIndex += DIndex;
                }
            }
            else
            {
                // In region mode DIndex is not used.
                mainList.InsertRegion(evt);
            }
        }

        //更新自身
        public void updateSelf(DRegion region)
        {
            mainList.updateImage();
            mainList.makeShowNow(region, true);
        }

        //更新自身
        public void updateSelf(DEvent evt)
        {
            eventList.makeShowNow(evt, true);
        }
        #endregion

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            toHard();
        }
        public void toHard()
        {
            // A story that is already flat returns at once, without asking.
            if (data.isHard) return;
            if(MessageBox.Show(RF.T("1205")
                ,RF.T("1011"),MessageBoxButton.YesNo,MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                // The events are built from the regions; the regions list itself is not cleared
                // here.
                data.events = DRegion.regionsToEvents(data.regions, false);
                data.isHard = true;
                // The flat branch of init ignores the isSelect0 argument.
                init(data, true);
            }
        }

        private void eventList_onChange()
        {
            // Every change reported by eventList records an undo snapshot.
            RV.MainWindow.mainPlaneAVG.RevokeSave();
        }

        private void eventList_onSelect()
        {
            // The check compares references, so selecting the same item again does nothing.
            if(lbi != eventList.SelectedItem)
            {
                lbi = eventList.SelectedItem as ListBoxItem;
                eventList.makeShowNow(lbi.Content as DEvent, true);
            }
        }
    }


}
