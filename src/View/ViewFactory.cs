/*
 * Singleton that opens a window for each view model sent through ViewConnector.Show, once
 * Initialize has subscribed it.
 */
using WTwitter.ViewModel;
using WTwitter.ViewModel.Utility;

namespace WTwitter.View
{
    class ViewFactory
    {
        static ViewFactory _instance = new ViewFactory();
        public static ViewFactory Instance
        {
            get
            {
                return _instance;
            }
        }

        public void Initialize()
        {
            // Each call adds another subscription, so calling this twice opens two windows per
            // request.
            ViewConnector.Instance.RequestShowWindow += OnShowWindowRequested;
        }

        void OnShowWindowRequested(object sender, RequestShowViewModelEventArgs e)
        {
            var view = new GeneralView(e.ViewModel);
            view.Icon = AppInfo.AppIcon;
            view.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // Owned by the main window, so it stays above that window and closes with it.
            view.Owner = System.Windows.Application.Current.MainWindow;
            view.Show();
            view.Activate();
        }
    }
}
