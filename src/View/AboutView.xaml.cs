/*
 * Code-behind that only loads this control's XAML markup.
 */
using System.Windows.Controls;
using WTwitter.ViewModel;

namespace WTwitter.View
{
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            this.InitializeComponent();
        }
    }
}
