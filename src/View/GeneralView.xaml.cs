/*
 * Shows a closable view model in its own window, bound as the DataContext, and closes the window
 * when the view model raises RequestClose.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using WTwitter.ViewModel;

namespace WTwitter.View
{
    /// <summary>
    /// GeneralView.xaml の相互作用ロジック
    /// </summary>
    public partial class GeneralView : Window
    {
        ClosableViewModelBase _vm;
        public GeneralView(ClosableViewModelBase target)
        {
            _vm = target;
            target.RequestClose += new EventHandler(OnCloseRequested);
            this.DataContext = target;
            InitializeComponent();
        }

        private void OnCloseRequested(object sender, EventArgs e)
        {
            // Unsubscribing first stops the view model from keeping a reference to the closed
            // window.
            _vm.RequestClose -= OnCloseRequested;
            Close();
        }
    }
}
