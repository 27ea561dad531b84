/*
 * Status bar state fed by Message.MessageAdded. Each message becomes a time-stamped line shown as
 * the current text, and the most recent ten lines are joined into a newline-separated history
 * string. The option command forwards to the main window view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WTwitter.Model.Framework;

namespace WTwitter.ViewModel
{
	public sealed class StatusBarViewModel : ViewModelBase
	{
		public StatusBarViewModel(MainWindowViewModel mainWindow) : base("")
		{
			_mainWindow = mainWindow;
			Message.MessageAdded += OnMessageAdded;
		}

		public ICommand OptionDialogCommand
		{
			get
			{
				if (_optionDialogCommand == null)
				{
					_optionDialogCommand = new RelayCommand(_mainWindow.OpenOptionDialog);
				}

				return _optionDialogCommand;
			}
		}

		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				if (_text != value)
				{
					_text = value;
					OnPropertyChanged("Text");
				}
			}
		}
		public string RecentMassages
		{
			get
			{
				return _recentMessages;
			}
			set
			{
				if (_recentMessages != value)
				{
					_recentMessages = value;
					// The notified name must stay identical to the property name RecentMassages,
					// or bindings to it will not update.
					OnPropertyChanged("RecentMassages");
				}
			}
		}

		private void OnMessageAdded(object sender, MessageAddedEventArgs e)
		{
			// A message whose time is 14:05 after conversion to local time becomes "[14:05] "
			// followed by the message text.
			string message = string.Format("[{0}] {1}", e.Item.Time.ToLocalTime().ToString("HH:mm"), e.Item.Message);
			Text = message;

			_recentMessagesList.Add(message);
			// Adding an eleventh line removes index 0, the oldest line, so at most ten lines are
			// kept.
			if (_recentMessagesList.Count > _recentNumMax)
			{
				_recentMessagesList.RemoveAt(0);
			}

			RecentMassages = string.Join(Environment.NewLine, _recentMessagesList.ToArray());
		}

		#region Private Fields

		private string _text;
		private string _recentMessages;
		private const int _recentNumMax = 10;
		private List<string> _recentMessagesList = new List<string>();
		private MainWindowViewModel _mainWindow;
		private RelayCommand _optionDialogCommand;

		#endregion
	}
}
