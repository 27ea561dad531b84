/*
 * Timeline list control that mirrors its view model's read-only flag and can scroll to its first
 * item.
 */
using System.Windows.Controls;
using System.Windows;
using WTwitter.ViewModel;

namespace WTwitter.View
{
    public partial class TimelineContentsView : UserControl
    {
        public bool IsReadOnly
        {
            get;
            set;
        }

        public TimelineContentsView()
        {
            this.InitializeComponent();
            this.DataContextChanged += (sender, e) => 
            {
                // Direct cast, so the data context must be a TimelineViewModel or null, otherwise
                // this throws; null sets IsReadOnly to false.
                TimelineViewModel vm = (TimelineViewModel)e.NewValue;
                IsReadOnly = vm != null && vm.IsReadOnly;
            };
        }

        public void MoveToTopItem()
        {
            // An empty list leaves the scroll position unchanged.
            if ((_timeline.Items.Count > 0) == false)
            {
                return;
            }

            _timeline.ScrollIntoView(_timeline.Items[0]);
        }
    }
}
