/*
 * Code-behind for this user control; the constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using WTwitter.ViewModel;
using WTwitter.Model.Twitter;
using WTwitter.Model.Framework;
using WTwitter.Model.Utility;
using WTwitter.Model.Twitter.Utility;

namespace WTwitter.View.Parts
{
    /// <summary>
    /// MessageItemCommandsView.xaml の相互作用ロジック
    /// </summary>
    public partial class MessageItemCommandsView : UserControl
    {
        public MessageItemCommandsView()
        {
            InitializeComponent();
        }
    }
}
