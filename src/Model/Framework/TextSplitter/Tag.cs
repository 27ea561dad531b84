/*
 * Represents a tag piece of split text, whose WebUrl is a Twitter search for the URL-encoded text;
 * e.g. Text "#wpf" gives ...search?q=%23wpf.
 */
using System.Web;

namespace WTwitter.Model.Framework.TextSplitter
{
    internal sealed class Tag : TextComponent
    {
        public Tag(string name)
        {
            Text = name;
        }

        public string WebUrl
        {
            get
            {
                return "http://twitter.com/search?q=" + HttpUtility.UrlEncode(Text);
            }
        }

        public override TextComponentType Type
        {
            get
            {
                return TextComponentType.Tag;
            }
        }
    }
}
