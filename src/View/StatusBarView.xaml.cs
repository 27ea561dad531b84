/*
 * Code-behind for the status bar control, which only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace WTwitter.View
{
    /// <summary>
    /// StatusBarView.xaml の相互作用ロジック
    /// </summary>
    public partial class StatusBarView : UserControl
    {
        public StatusBarView()
        {
            InitializeComponent();
        }
    }
}
