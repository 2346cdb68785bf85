/*
 * Edits the list of DSetCG entries held in win.ESet.setCG, one entry at a time. init must run
 * first, since it binds win and data and rebuilds the list. Choosing a list row loads that entry
 * into `now` and fills the controls. The change handlers then write control values back into
 * `now`, and editor() reports edits through win.edit(). The static oldIndex outlives each
 * instance, so a later init reselects the last chosen row.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneLix.Data;
using GarneLix.DataAvg;
using GarneLix.window;
using GarneLix.Root;
using GarneLix.Contrl;

namespace GarneLix.WindowAVG
{
	/// <summary>
	/// 常驻GUI设置
	/// </summary>
	public partial class SCG : UserControl{
		private WSettingAVG win;
		private System.Collections.Generic.List<DSetCG> data;
		private DSetCG now;
		/// <summary>
		/// Set while initItem fills the controls, so the guarded change handlers do not write
		/// partial values back into `now`.
		/// </summary>
		private bool isInit=false;
		private static int oldIndex;
		public SCG(){
			InitializeComponent();
		}
		//事件容器发生了改变
		private void EventList_onChange()
		{
			editor();
		}
		//属性发生改变
		private void editor()
		{
			win.edit();
		}
		//生成ID
		private int makeID()
		{
			return win.ESet.MakerCGId();
		}
		//初始化数据
		public void init(WSettingAVG win){
			this.win=win;
			data=win.ESet.setCG;
			// Setting SelectedIndex inside listInit raises list_SelectionChanged, which loads the
			// entry into the editor.
			listInit(oldIndex);
			list.ScrollIntoView(list.SelectedItem);
		}
		//初始化显示
		private void initItem(DSetCG data)
		{
			isInit=true;
			now=data;
			name.Text=now.name;
			msg.Text=now.text;
			r1.IsChecked=now.type==0;
			r2.IsChecked=now.type==1;
			story.init(new DMapSelect(now.mapId));
			jumpTimes.Value=now.autoTimes;
			setPic();
			isInit=false;
		}
		//添加按钮
		private void addBtn_Click(object sender, RoutedEventArgs e)
		{
			editor();
			int a=makeID();
			data.Add(new DSetCG(a));
			// Rebuilding with the last index selects the entry just appended.
			listInit(data.Count-1);
		}
		//选中时间改变
		private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// win is null until init runs, so selection changes raised before that are ignored.
			if (list.SelectedItem==null||win==null) {
				return;
			}
			g1.IsEnabled=true;
			ListBoxItem a=list.SelectedItem as ListBoxItem;
			oldIndex=list.SelectedIndex;
			initItem(a.Tag as DSetCG);
		}
		//初始化列表
		public void listInit(int index=0)
		{
			list.Items.Clear();
			for (int a=0; a<data.Count; a++) {
				ListBoxItem item=new ListBoxItem();
				// Label is the id padded to four digits plus the name, e.g. id 7 named "a" shows
				// "0007:a".
				item.Content=data[a].id.ToString("D4")+":"+data[a].name;
				item.Tag=data[a];
				list.Items.Add(item);
			}
			list.SelectedIndex=index;
		}
		//复制事件
		private void list_onCopy(int index)
		{
			if(list.SelectedItem==null) return;
			ListBoxItem a = list.SelectedItem as ListBoxItem;
			DSetCG et=a.Tag as DSetCG;
			RF.SaveToClipboard(et);
		}
		//粘贴事件
		private void list_onPast(int index)
		{
			DSetCG et=RF.LoadForClipboard<DSetCG>("AVG-CG");
			if(et!=null){
				// The pasted copy gets a fresh id so it does not share one with the entry it was
				// copied from.
				et.id=makeID();
				data.Add(et);
				listInit(data.Count-1);
				editor();
			}
		}
		//删除事件
		private void list_onDel(int index)
		{
			if(list.SelectedItem==null) return;
			editor();
			ListBoxItem a = list.SelectedItem as ListBoxItem;
			DSetCG et=a.Tag as DSetCG;
			data.Remove(et);
			// Selection falls back to the first row, and once the list is empty `now` is cleared
			// so the handlers stop writing.
			listInit(0);
			if(data.Count==0) now=null;
		}
		//文本改变触发
		private void name_TextChanged(object sender, TextChangedEventArgs e)
		{
			if(now==null||isInit) return;
			now.name=name.Text;
			ListBoxItem a=list.SelectedItem as ListBoxItem;
			// The row label is rebuilt so the list shows the new name at once.
			a.Content=now.id.ToString("D4")+":"+now.name;
			editor();
		}
		//单选按钮改变
		private void r1_Checked(object sender, RoutedEventArgs e)
		{
			// This handler does not check isInit, so setting the radios in initItem can run it; it
			// then writes back the same type and updates sGB.IsEnabled.
			if(now==null) return;
			RadioButton a=sender as RadioButton;
			if(a==r1){
				sGB.IsEnabled=false;
				now.type=0;
			}else if(a==r2){
				sGB.IsEnabled=true;
				now.type=1;
			}
		}
		//地图改变
		private void story_onSelect(object obj)
		{
			if(now==null) return;
			DMapSelect data=obj as DMapSelect;
			now.mapId=data.id;
		}
		//选择图片按钮
		private void pic_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if(now==null) return;
			WResSelect f=new WResSelect(9,now.pic!="",-1,now.pic);
			f.Owner=Window.GetWindow(this);
			if(f.ShowDialog()==true){
				// The path is stored relative to the project folder; setPic adds
				// RV.WorkPath+"Project/" back before loading.
				now.pic=(f.SelectItem as string).Replace(RV.WorkPath+"Project/",string.Empty);
				setPic();
			}else{
				// Closing the dialog without a choice clears the picture only when isDel is set.
				if(f.isDel){
					now.pic="";
					setPic();
				}
			}
		}
		//设置图片
		private void setPic()
		{
			string project=RV.WorkPath+"Project/";
			pic.initBackground(RF.CacheGet(project+now.pic),10,(int)pic.Width,(int)pic.Height);
		}
		//台词改变
		private void msg_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (now==null||isInit) {
				return;
			}
			now.text=msg.Text;
		}
		private void jumpTimes_OnValueChanged(iFNumberBox sender)
		{
			if (now==null||isInit) {
				return;
			}
			now.autoTimes=(int)jumpTimes.Value;
		}
	}
}
