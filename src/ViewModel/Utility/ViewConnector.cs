/*
 * Lets view models ask for a window without referencing views: Show raises RequestShowWindow
 * carrying the view model, and a subscriber builds the window.
 */
using System;

namespace WTwitter.ViewModel.Utility
{
    sealed class RequestShowViewModelEventArgs : EventArgs
    {
        ClosableViewModelBase _vm;

        public RequestShowViewModelEventArgs(ClosableViewModelBase target)
        {
            _vm = target;
        }

        public ClosableViewModelBase ViewModel
        {
            get
            {
                return _vm;
            }
        }
    }

    /// <summary>
    /// ViewModelとViewの他家通信を取り持つクラス
    /// </summary>
    sealed class ViewConnector
    {
        /// <summary>
        /// Created once per process; every caller shares this instance.
        /// </summary>
        static ViewConnector _viewConnector = new ViewConnector();
        public static ViewConnector Instance
        {
            get
            {
                return _viewConnector;
            }
        }

        public void Show(ClosableViewModelBase target)
        {
            // Requires at least one subscriber; with none, the event is null and invoking it
            // throws NullReferenceException.
            RequestShowWindow(this, new RequestShowViewModelEventArgs(target));
        }

        public event EventHandler<RequestShowViewModelEventArgs> RequestShowWindow;
    }
}
