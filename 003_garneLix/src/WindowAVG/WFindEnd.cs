/*
 * Lists search results in a tool window. The results are copied into an ObservableCollection,
 * which becomes the grid's DataContext once the window has loaded. Selecting a row hands that
 * FindData to WFind.SelectFind.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using GarneLix.Root;
using GarneLix.Data;
using GarneLix.Contrl;
using GarneLix.window;

using GarneLix;

namespace GarneLix.WindowAVG
{
	/// <summary>
	/// 查找结果
	/// </summary>
	public partial class WFindEnd : WToolsBase {
		private System.Collections.ObjectModel.ObservableCollection<WFind.FindData> data;
		public WFindEnd(List<WFind.FindData> list){
			InitializeComponent();
			data=new System.Collections.ObjectModel.ObservableCollection<WFind.FindData>();
			for (int a=0; a<list.Count; a++) {
				data.Add(list[a]);
			}
		}
		//取消
		private void cancelBtn_Click(object sender, RoutedEventArgs e)
		{
			DialogResult=false;
		}
		//生成列表
		private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
		{
			mainData.DataContext=data;
		}
		//改变
		private void mainData_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Clearing the selection gives a null item, which is skipped.
			if (mainData.SelectedItem==null) {
				return;
			}
			WFind.FindData now=mainData.SelectedItem as WFind.FindData;
			if(now!=null){
				WFind.SelectFind(now);
			}
		}
	}
}
