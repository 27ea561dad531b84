using System;

namespace WTwitter.ViewModel
{
	/// <summary>
	/// Carries the timeline item view model that was just added.
	/// </summary>
	public sealed class TimelineItemVMAddedEventArgs : EventArgs
	{
		public TimelineItemVMAddedEventArgs(TimelineItemViewModel item)
		{
			Item = item;
		}

		public TimelineItemViewModel Item { get; private set; }
	}
}
