/*
 * Code-behind that only loads this control's XAML markup and adds no behaviour of its own.
 */
using System.Windows.Controls;
using WTwitter.Model.Framework.TextSplitter;

namespace WTwitter.View
{
    public partial class TextComponentsView : UserControl
    {
        public TextComponentsView()
        {
            this.InitializeComponent();
        }
    }
}
