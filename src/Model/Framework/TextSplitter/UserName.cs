using System.Web;

namespace WTwitter.Model.Framework.TextSplitter
{
    sealed class UserName : TextComponent
    {
        public UserName(string name)
        {
            Text = name;
        }

        public string WebUrl
        {
            get
            {
                // The name is URL-encoded before it is appended to the path, so reserved
                // characters are percent-encoded.
                return "http://twitter.com/" + HttpUtility.UrlEncode(Text);
            }
        }
        
        public override TextComponentType Type
        {
            get
            {
                return TextComponentType.UserName;
            }
        }
    }
}
