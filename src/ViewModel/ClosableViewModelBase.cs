/*
 * Lets a view model ask its view to close. Close raises RequestClose with this object as sender
 * and does nothing while nobody is subscribed.
 */
using System;

namespace WTwitter.ViewModel
{
	/// <summary>
	/// 閉じることを要求できるViewModel。表示しているViewはRequestCloseで閉じる
	/// </summary>
	public abstract class ClosableViewModelBase : ViewModelBase
	{
		protected ClosableViewModelBase(string displayName)
			: base(displayName)
		{
		}

		/// <summary>
		/// Viewを閉じることを要求する
		/// </summary>
		public event EventHandler RequestClose;

		public void Close()
		{
			var handler = RequestClose;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}
}
