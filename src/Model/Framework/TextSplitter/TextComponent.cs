/*
 * Base for the pieces that text is split into; Type tells consumers which subclass to cast to.
 */
using System.Windows;

namespace WTwitter.Model.Framework.TextSplitter
{
    public abstract partial class TextComponent
    {
        public string Text
        {
            get;
            set;
        }

        public abstract TextComponentType Type
        {
            get;
        }
    }
}
