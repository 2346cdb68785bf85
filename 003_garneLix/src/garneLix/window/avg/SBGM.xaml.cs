/*
 * An editor panel for the BGM entries in win.ESet.setBGM. A list box shows each entry as a
 * four-digit id plus its name, and selecting one loads its name, text, cover picture, music and
 * speed into the fields. Changes to those fields write straight into the selected entry, held in
 * now, and most of them also call win.edit(). Add, paste and delete change the list and then
 * rebuild the list box through listInit, whose reselection loads an entry again. oldIndex is
 * static, so the selected position is kept across panel instances and restored by init.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.WindowAVG
{
#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释
    public partial class SBGM : UserControl
#pragma warning restore CS1591 // 缺少对公共可见类型或成员的 XML 注释
    {
        WSettingAVG win;
        List<DataAvg.DSetBGM> data;
        /// <summary>
        /// The entry being edited. It is null before any selection and right after a delete, and
        /// the field handlers return while it is null.
        /// </summary>
        DataAvg.DSetBGM now;
        /// <summary>
        /// True while initItem fills the controls, so their change events do not write the loaded
        /// values back.
        /// </summary>
        bool isInit;
#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释
        public SBGM()
#pragma warning restore CS1591 // 缺少对公共可见类型或成员的 XML 注释
        {
            InitializeComponent();
        }
        private void EventList_onChange()
        {
            editor();
        }

        /// <summary>编辑保存</summary>
        private void editor()
        {
            win.edit();
        }
        private int makeID()
        {
            // New and pasted entries both take their ids from the settings object's MakerBGMId.
            return win.ESet.MakerBGMId();
        }
#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释
        public void init(WSettingAVG win)
#pragma warning restore CS1591 // 缺少对公共可见类型或成员的 XML 注释
        {
            this.win = win;
            data = win.ESet.setBGM;

            listInit(oldIndex);
            list.ScrollIntoView(list.SelectedItem);
        }
        //==========选项操作================

        private static int oldIndex = 0;
        /// <summary>
        /// The music file is wrapped in a temporary DSetSound with volume 100 only so the button
        /// can show it; the entry itself stores just the file.
        /// </summary>
        private void initItem(DataAvg.DSetBGM data)
        {
            isInit = true;
            now = data;
            name.Text = now.name;
            msg.Text = now.text;
            setPic();
            GarneLix.Data.DSetSound sSound = new GarneLix.Data.DSetSound();
            sSound.file = now.music;
            sSound.volume = 100;
            win.initMusic(bgmbutton, sSound);
            speed.Value = now.speed;
            isInit = false;
        }

        /// <summary>
        /// A new entry gets a fresh id and is appended, then the list is rebuilt with the last item
        /// selected, which loads it through list_SelectionChanged.
        /// </summary>
        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            editor();
            int id = makeID();
            data.Add(new DataAvg.DSetBGM(id));
            listInit(data.Count - 1);
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes that happen before init has set win are ignored.
            if (list.SelectedItem == null || win == null)
                return;
            g1.IsEnabled = true;
            ListBoxItem selectedLBI = list.SelectedItem as ListBoxItem;
            oldIndex = list.SelectedIndex;
            initItem(selectedLBI.Tag as DataAvg.DSetBGM);
        }
#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释
        /// <summary>
        /// Each item's Tag references the entry object itself, so a selection maps straight back to
        /// it. For example, id 7 named "Town" is shown as "0007 : Town".
        /// </summary>
        public void listInit(int index = 0)
#pragma warning restore CS1591 // 缺少对公共可见类型或成员的 XML 注释
        {
            list.Items.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                ListBoxItem newLBI = new ListBoxItem();
                newLBI.Content = data[i].id.ToString("0000") + " : " + data[i].name;
                newLBI.Tag = data[i];
                list.Items.Add(newLBI);
            }
            list.SelectedIndex = index;
        }

        private void list_onCopy(int index)
        {
            if (list.SelectedItem == null)
                return;
            ListBoxItem selectedLBI = list.SelectedItem as ListBoxItem;
            var item = selectedLBI.Tag as DataAvg.DSetBGM;
            GarneLix.Root.RF.SaveToClipboard(item);
        }

        private void list_onPast(int index)
        {
            // Nothing happens if the clipboard holds no entry under "AvgVar". A pasted entry gets
            // a new id so it does not share the id of the entry it was copied from.
            DataAvg.DSetBGM newitem = GarneLix.Root.RF.LoadForClipboard<DataAvg.DSetBGM>("AvgVar");
            if (newitem != null)
            {
                newitem.id = makeID();
                data.Add(newitem);
                listInit(data.Count - 1);
                editor();
            }
        }

        private void list_onDel(int index)
        {
            if (list.SelectedItem == null)
                return;
            editor();
            ListBoxItem selectedLBI = list.SelectedItem as ListBoxItem;
            var item = selectedLBI.Tag as DataAvg.DSetBGM;
            // The entry is removed by reference, now is cleared, and the list is rebuilt with
            // index 0 selected.
            data.Remove(item);
            now = null;
            listInit();
        }


        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit)
                return;
            now.name = name.Text;
            ListBoxItem selectedLBI = list.SelectedItem as ListBoxItem;
            // The label of the selected item is updated in place instead of rebuilding the list,
            // so the selection stays put.
            selectedLBI.Content = now.id.ToString("0000") + " : " + now.name;
            editor();
        }

        private void pic_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (now == null)
                return;
            var res = new GarneLix.window.WResSelect(9, now.cover != "", -1, now.cover)
            {
                Owner = Window.GetWindow(this)
            };
            if (res.ShowDialog() == true)
            {
                // The cover is stored relative to the Resource folder by stripping the WorkPath +
                // "/Resource/" prefix, so WorkPath + "/Resource/bg/a.png" becomes "bg/a.png".
                now.cover = (res.SelectItem as string).Replace(GarneLix.Root.RV.WorkPath + "/Resource/", "");
                setPic();
            }
            else
            {
                // A cancelled dialog clears the cover only when the picker reports isDel.
                if (res.isDel)
                {
                    now.cover = "";
                    setPic();
                }
            }
        }

        private void setPic()
        {
            var rootPath = GarneLix.Root.RV.WorkPath + "/Resource/";
            pic.initBackground(GarneLix.Root.RF.CacheGet(rootPath + now.cover, false), 10, (int)pic.Width, (int)pic.Height);
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit)
                return;
            now.text = msg.Text;
        }

        private void bgmbutton_Click(object sender, RoutedEventArgs e)
        {
            if (now == null)
                return;
            GarneLix.Data.DSetSound sSound = new GarneLix.Data.DSetSound();
            sSound.file = now.music;
            sSound.volume = 100;
            // setMusic works on a temporary DSetSound. Only its file is copied back to now.music
            // afterwards, so the volume is never kept.
            win.setMusic(sSound);
            win.initMusic(bgmbutton, sSound);
            now.music = sSound.file;
            win.edit();
        }

        private void speed_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (now == null || isInit)
                return;
            now.speed = (int)speed.Value;
            win.edit();
        }
    }
}
