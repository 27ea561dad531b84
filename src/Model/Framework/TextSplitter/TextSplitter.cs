/*
 * Breaks a message into a flat sequence of typed parts: plain text, user names, URLs and tags.
 * Split runs three regex passes in a fixed order: user names first, then URLs, then tags. Each
 * pass cuts up only the parts still marked Plain, so text claimed by an earlier pass is not
 * matched again. The passes are lazy iterators chained together, and they run only when ToList
 * walks them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using WTwitter.Model.Utility;

namespace WTwitter.Model.Framework.TextSplitter
{
    #region Text Parts

    internal sealed class PlainText : TextComponent
    {
        public PlainText(string text)
        {
            Text = text;
        }

        public override TextComponentType Type
        {
            get { return TextComponentType.Plain; }
        }
    }
    #endregion

    internal sealed class Splitter
    {
        /// <summary>
        /// The steps are shared static instances built once in the static constructor, and their
        /// compiled regexes are reused on every call.
        /// </summary>
        static SplitStep _userNameSplitter;
        static SplitStep _urlSplitter;
        static SplitStep _tagSplitter;

        static Splitter()
        {
            _userNameSplitter =  new SplitStep(RegexPatterns.UserName, (text)=>new UserName(text));
            _urlSplitter = new SplitStep(RegexPatterns.UrlPattern, (text) => new Url(text));
            _tagSplitter = new SplitStep(RegexPatterns.TagPattern, (text) => new Tag(text));
        }

        public static List<TextComponent> Split(string text)
        {
            return _tagSplitter.Split(
                 _urlSplitter.Split(
                 _userNameSplitter.Split(
                 new[] { new PlainText(text) })))
                 .ToList();
        }

        private class SplitStep
        {
            Regex _regex;
            string _pattern;
            Func<string, TextComponent> _generator;

            public SplitStep(string pattern,Func<string,TextComponent> generator)
            {
                this._pattern = pattern;
                this._regex = new Regex(pattern,RegexOptions.Compiled);
                this._generator = generator;
            }

            /// <summary>
            /// Take a Plain part "hi XY ok" whose pattern matches "XY" at index 3 with length 2.
            /// The step yields PlainText "hi ", then the generated part for "XY", sets index to 5,
            /// and yields PlainText " ok". Empty gaps are skipped. A Plain part with no match
            /// passes through unchanged.
            /// </summary>
            public IEnumerable<TextComponent> Split(IEnumerable<TextComponent> source)
            {
                foreach (var item in source)
                {
                    if (item.Type != TextComponentType.Plain)
                    {
                        yield return item;
                        continue;
                    }
                    var matches = _regex.Matches(item.Text);
                    if (matches.Count > 0)
                    {
                        int index = 0;
                        foreach (var match in matches.Cast<Match>())
                        {
                            if (index < match.Index) yield return new PlainText(item.Text.Substring(index, match.Index - index));
                            yield return _generator(match.Value);
                            index = match.Index + match.Length;
                        }
                        if(index<item.Text.Length)yield return new PlainText(item.Text.Substring(index));
                    }
                    else yield return item;
                }
            }
        }
    }
}
