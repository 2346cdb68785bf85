using garneLix.Data;
using garneLix.Root;
using System.Windows;
using System.Windows.Controls;


namespace garneLix.Contrl
{
	public partial class CHelp : UserControl
	{
		public CHelp()
		{
			InitializeComponent();
		}

		public void setText(string text)
		{
			textBlock.Text = text;
		}
	}
}
