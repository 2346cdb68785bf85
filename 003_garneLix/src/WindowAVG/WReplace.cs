/*
 * Replaces text in events found by WFind.find. Before anything changes it calls RevokeSave, then
 * edits each matching event's args in place. Afterwards it refreshes the event list for the
 * current map.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

using GarneLix;

using GarneLix.WindowAVG;
using GarneLix;

namespace GarneLix.WindowAVG
{
	/// <summary>
	/// 查找替换
	/// </summary>
	public partial class WReplace : WToolsBase {
		private List<WFind.FindData> list;
		public WReplace(){
			list=null;
			InitializeComponent();
			list=new List<WFind.FindData>();
		}
		//替换
		private void all_Click(object sender, RoutedEventArgs e)
		{
			// An empty search string is refused before anything is saved or changed.
			if(text.Text==null||text.Text.Length<=0){
				MessageBox.Show(RF.T("替换的内容为空，无法替换"));
				return;
			}
			RV.MainWindow.mainPlaneAVG.RevokeSave(null);
			string msg=text.Text;
			List<WFind.FindData> dl=WFind.find(msg);
			for (int a=0; a<dl.Count; a++) {
				// A result with a region covers every event in that region, and a result with only
				// evt covers that one event.
				if (dl[a].region!=null) {
					for (int b = 0; b < dl[a].region.events.Count; b++) {
						DEvent et = dl[a].region.events[b];
						replace(et,msg);
					}
				} else if (dl[a].evt!=null) {
					replace(dl[a].evt,msg);
				}
			}
			RV.MainWindow.mainPlaneAVG.eventList.updateLisgBig(RV.MainWindow.mainPlaneAVG.nowMap);
			// The count shown is the number of find results in dl, not the number of strings
			// replaced.
			MessageBox.Show(string.Format(RF.T("一共替换了{0}条文字"),dl.Count));
		}
		//替换
		private void replace(DEvent et,string msg){
			// With onlyText checked, only args 0 and 1 of code-110 events change; otherwise every
			// arg of the event is searched.
			if(onlyText.IsChecked==true){
				if(et.code==110){
					if(et.args[0].IndexOf(msg)>=0){
						et.args[0]=et.args[0].Replace(msg,text2.Text);
					}
					if(et.args[1].IndexOf(msg)>=0){
						et.args[1]=et.args[1].Replace(msg,text2.Text);
					}
				}
			}else{
				for (int j = 0; j < et.args.Length; j++) {
					if (et.args[j].IndexOf(msg)>=0) {
						et.args[j]=et.args[j].Replace(msg,text2.Text);
					}
				}
			}
		}
	}
}
