/*
 * Option dialog that edits an OptionViewModel as a transaction. Loading starts edits on both the
 * view model and the window's BindingGroup. OK commits both and then saves, while Cancel reverts
 * both.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WTwitter.ViewModel;

namespace WTwitter.View
{
	/// <summary>
	/// OptionDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class OptionDialog : Window
	{
		#region Constructor

		public OptionDialog(OptionViewModel target)
		{
			// DataContext is assigned before InitializeComponent, so the XAML bindings already see
			// the view model when they are created.
			DataContext = target;
			_target = target;
			InitializeComponent();
		}

		#endregion

		#region EventHandler

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			_target.BeginEdit();
			this.BindingGroup.BeginEdit();
			// PasswordBox.Password cannot be bound, so the password is copied in here and copied
			// back when OK is pressed.
			PasswordBox.Password = _target.UserInfo.Password;
		}

		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			_target.CommitEdit();
			this.BindingGroup.CommitEdit();
			_target.UserInfo.Password = PasswordBox.Password;
			_target.Save();
			this.DialogResult = true;
			this.Close();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			_target.CancelEdit();
			this.BindingGroup.CancelEdit();
			this.Close();
		}

		#endregion

		#region Private Fields

		private OptionViewModel _target;

		#endregion
	}
}
