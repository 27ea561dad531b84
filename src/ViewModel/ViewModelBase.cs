/*
 * Base of the view models. It carries a display name and raises PropertyChanged with a property
 * name so bindings refresh; DisplayName raises only on an actual change.
 */
using System.ComponentModel;

namespace WTwitter.ViewModel
{
	/// <summary>
	/// すべてのViewModelの基底クラス。Viewのバインディングのために変更を通知する
	/// </summary>
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		protected ViewModelBase(string displayName)
		{
			_displayName = displayName;
		}

		/// <summary>
		/// 表示名
		/// </summary>
		public string DisplayName
		{
			get { return _displayName; }
			set
			{
				if (_displayName != value)
				{
					_displayName = value;
					OnPropertyChanged("DisplayName");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			// Copying the handler first stops a subscriber leaving on another thread from making
			// it null between the check and the call.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#region Private Fields

		private string _displayName;

		#endregion
	}
}
