/*
 * Hosts one resource panel at a time in bMain, picked by radio buttons r1 to r4. Each handler
 * clears bMain, builds the matching panel, passes the map where the panel needs it, and records
 * the panel in nowUserControl. init, mustUpdate and clearSelect use whichever button is checked to
 * rebuild the panel or clear its selection.
 */
using GarneLix.Data;
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;


namespace GarneLix.Contrl
{
	public partial class CResList : UserControl
	{
		public DMap data;
		private bool isInit;

		/// <summary>
		/// Panel currently shown; its concrete type follows the checked button, and clearSelect
		/// casts based on that pairing.
		/// </summary>
		public UserControl nowUserControl;

		public CResList()
		{
			isInit = false;
			InitializeComponent();
		}
		
		public void init(DMap map)
		{
			data = map;
			if (!isInit)
			{
				// The first call only sets r1 checked; later calls run the handler directly,
				// because setting IsChecked to a value it already has raises no Checked event.
				r1.IsChecked = true;
				
				isInit = true;
			}
			else
			{
				// Only r1 and r4 are rebuilt here, since only their panels receive the map.
				if (r1.IsChecked == true)
				{
					r1_Checked(null, null);
				}
				else if (r4.IsChecked == true)
				{
					r4_Checked(null, null);
				}
			}
		}
		
		// 刷新当前选择
		public void mustUpdate()
		{
			if (r1.IsChecked == true)
			{
				r1_Checked(null, null);
			}
			else if (r4.IsChecked == true)
			{
				r4_Checked(null, null);
			}
			else if (r3.IsChecked == true)
			{
				r3_Checked(null, null);
			}
		}
		
		// 定义区域中去除选择,,不更新当前窗体
		public void clearSelect()
		{
			if (r1.IsChecked == true)
			{
				// Deselects the panel's current radio button without rebuilding the panel.
				CResType1 c1 = nowUserControl as CResType1;
				if (c1.nowRadio != null)
					c1.nowRadio.IsChecked = false;
			}
			else if (r4.IsChecked == true)
			{
				CResType4 c4 = nowUserControl as CResType4;
				if (c4.nowRadio != null)
					c4.nowRadio.IsChecked = false;
			}
			else if (r3.IsChecked == true)
			{
				CResType3 c4 = nowUserControl as CResType3;
				if (c4.nowRadio != null)
					c4.nowRadio.IsChecked = false;
			}
		}
		
		
		private void r1_Checked(object sender, RoutedEventArgs e)
		{
			bMain.Children.Clear();
			CResType1 c1 = new CResType1();
			bMain.Children.Add(c1);
			c1.init(data);
			nowUserControl = c1;
		}
		
		private void r2_Checked(object sender, RoutedEventArgs e)
		{
			bMain.Children.Clear();
			CResType2 c1 = new CResType2();
			bMain.Children.Add(c1);
			c1.init();
			nowUserControl = c1;
		}

		private void r3_Checked(object sender, RoutedEventArgs e)
		{
			bMain.Children.Clear();
			CResType3 c1 = new CResType3();
			bMain.Children.Add(c1);
			c1.init();
			nowUserControl = c1;
		}
		
		private void r4_Checked(object sender, RoutedEventArgs e)
		{
			bMain.Children.Clear();
			CResType4 c4 = new CResType4();
			bMain.Children.Add(c4);
			c4.init(data);
			nowUserControl = c4;
		}

	}
}
