/*
 * Code-behind that only loads the user information control's XAML markup.
 */
using System.Windows.Controls;
using System.Xml.Serialization;
using WTwitter.Model.Framework;
using WTwitter.Model.Twitter.Json;

namespace WTwitter.View
{
    public partial class UserInfoView : UserControl
    {
        public UserInfoView()
        {
            this.InitializeComponent();
        }
    }
}
