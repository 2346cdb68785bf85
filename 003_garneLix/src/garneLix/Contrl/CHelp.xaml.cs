/*
 * Shows help text by placing the given string in its text block.
 */
using GarneLix.Data;
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;


namespace GarneLix.Contrl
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
