/*
 * Code-behind for the account info control; it only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using WTwitter.Model.Twitter;
using WTwitter.ViewModel;

namespace WTwitter.View
{
	/// <summary>
	/// AccountInfoView.xaml の相互作用ロジック
	/// </summary>
	public partial class AccountInfoView : UserControl
	{
		public AccountInfoView()
		{
			InitializeComponent();
		}
	}
}
