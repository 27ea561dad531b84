/*
 * Value converter that turns a list of text components into a wrapping TextBlock. Plain text is
 * added as runs, while user names, URLs and tags become hyperlinks that open in the browser on
 * click. Styles come from application resources, looked up by key on first use and shared across
 * every converter instance. The conversion runs one way only.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using WTwitter.Model.Framework.TextSplitter;

namespace WTwitter.View
{
    [ValueConversion(typeof(List<TextComponent>), typeof(TextBlock))]
    class TextComponentsConverter : System.Windows.Data.IValueConverter
    {
        #region static members
        /// <summary>
        /// Static, so the style is found once per process; a resource change after the first lookup
        /// is not picked up.
        /// </summary>
        static Style _textStyle;
        static Style textStyle
        {
            get
            {
                if (_textStyle == null)
                {
                    // FindResource throws if the key is absent, so the active resources must
                    // define DesignedTextBodyStyle before the first conversion.
                    _textStyle = Application.Current.FindResource("DesignedTextBodyStyle") as Style;
                }
                return _textStyle;
            }
        }

        static Style _hyperlinkStyle;
        static Style hyperlinkStyle
        {
            get
            {
                if (_hyperlinkStyle == null)
                {
                    // Same lazy lookup as the text style, for the DesignedHyperlinkStyle key.
                    _hyperlinkStyle = Application.Current.FindResource("DesignedHyperlinkStyle") as Style;
                }
                return _hyperlinkStyle;
            }
        }
        #endregion

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TextBlock tb = new TextBlock();
            tb.Style = textStyle;
            tb.TextWrapping = System.Windows.TextWrapping.Wrap;

            var components = value as List<TextComponent>;
            // A value that isn't a List<TextComponent>, including null, yields null instead of a
            // TextBlock.
            if (components == null)
            {
                return null;
            }

            foreach (var component in components)
            {
                // Components whose Type is not listed here are left out of the output.
                switch (component.Type)
                {
                    case TextComponentType.Plain:
                        tb.Inlines.Add(component.Text);
                        break;
                    case TextComponentType.UserName:
                        var userName = component as UserName;
                        var hyperlinkForUser = new Hyperlink();
                        // Copied into a local so each click handler captures the URL computed for
                        // its own component.
                        string userUrl = userName.WebUrl;
                        hyperlinkForUser.Click += (sender,e)=> OpenByBrowser(userUrl);
                        hyperlinkForUser.Inlines.Add(component.Text);
                        hyperlinkForUser.Style = hyperlinkStyle;
                        tb.Inlines.Add(hyperlinkForUser);
                        break;
                    case TextComponentType.Url:
                        var url = component as Url;
                        var hyperlinkForUrl = new Hyperlink();
                        string urlString = url.Text;
                        hyperlinkForUrl.Click += (sender,e) => OpenByBrowser(urlString);
                        // The link shows the fixed word LINK, while the full address appears as
                        // its tooltip.
                        hyperlinkForUrl.Inlines.Add("LINK");
                        hyperlinkForUrl.ToolTip = urlString;
                        hyperlinkForUrl.Style = hyperlinkStyle;
                        tb.Inlines.Add(hyperlinkForUrl);
                        break;
                    case TextComponentType.Tag:
                        var tag = component as Tag;
                        var hyperlinkForTag = new Hyperlink();
                        string tagUrl = tag.WebUrl;
                        hyperlinkForTag.Click += (sender,e) => OpenByBrowser(tagUrl);
                        hyperlinkForTag.Inlines.Add(tag.Text);
                        hyperlinkForTag.Style = hyperlinkStyle;
                        tb.Inlines.Add(hyperlinkForTag);
                        break;
                }
            }

            return tb;
        }

        void OpenByBrowser(string url)
        {
            // Hands the address to the shell, which opens it with the default handler for its
            // scheme.
            System.Diagnostics.Process.Start(url);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only source-to-target binding is supported.
            throw new NotSupportedException();
        }

    }
}
