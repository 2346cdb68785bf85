/*
 * Turns typed text into a list of [name, text] pairs, one pair per line. The caller reads `list`
 * after the dialog closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using GarneLix.window;
using GarneLix.Root;

namespace GarneLix.WindowAVG
{
	/// <summary>
	/// 文件导入
	/// </summary>
	public partial class WTextIN : WToolsBase {
		public List<string[]> list;
		public WTextIN(){
			list=null;
			InitializeComponent();
			list=new List<string[]>();
		}
		//OK
		private void okBtn_Click(object sender, RoutedEventArgs e)
		{
			// Lines are split only on "\r\n", so text separated by a bare "\n" stays one line, and
			// text ending in "\r\n" adds a final ["",""] pair.
			string[] lines=mainText.Text.Split(new string[]{"\r\n"},StringSplitOptions.None);
			for (int a = 0;a<lines.Length;a++) {
				string[] data={"",""};
				// The "=》" separator is tried first, so a line containing both markers splits
				// there.
				string[] l1=lines[a].Split(new string[]{"=》"},StringSplitOptions.None);//高级分割
				if(l1.Length==1){
					// "abc=hello" gives ["abc","hello"], "=x" gives ["","x"], and in "a=b=c" only
					// "a" and "b" are kept.
					l1=lines[a].Split(new string[]{"="},StringSplitOptions.None);//初级分割
					if(l1.Length==1){//根本没分割到TM这是普通台词
						data[1]=l1[0];
					}else{//普通的名字分割
						data[0]=l1[0];
						data[1]=l1[1];
					}
				}else{//这是特殊名字分割
					data[0]=l1[0];
					data[1]=l1[1];
				}
				list.Add(data);
			}
			DialogResult=true;
		}
		//加载后处理
		private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
		{
			// Sample text is filled in only for language 1 or 2; any other value leaves the box as
			// it is.
			if (RV.TInfo.language==1) {
				mainText.Text="示例:\r\ndalladex=对话内容\r\n归真=并不是所有时间点都可以到达\r\nＡＬＬ＝∑(O_O；)这样写因为读取到＝就会分割所以要给注释区一个＝号才可以确保台词可以正常输出\r\n咿呀咿呀哟=一二三\r\n=一二三\r\n";
			}else if (RV.TInfo.language==2) {
				mainText.Text="Example:\r\nSoldaLix=Conversations\r\nGuiZhen=And not all time points can be achieved\r\nALL=∑(O_O;) This isWrite the very way so as to get readRure=Will be split together so want to give a comment annotation = number can ensure runWork normal carry out\r\nInner a han=One Two Sansy\r\n=One Two Sansy\r\n";
			}
		}
	}
}
