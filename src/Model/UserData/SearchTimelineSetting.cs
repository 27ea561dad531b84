/*
 * Search timeline setting that builds its request URL from SearchText and IsJapaneseOnly.
 */
using System;
using System.Xml.Serialization;

namespace WTwitter.Model.UserData
{
    public class SearchTimelineSetting : TimelineSetting
    {
        string _searchUrl;

        public override string TimelineTypeName
        {
            get
            {
                return "タイムライン(Search API)";
            }
        }

        [XmlIgnore]
        public override Type TimelineType
        {
            get
            {
                return TimelineSetting.Type.Search;
            }
        }

        public override string Url
        {
            get
            {
                string lang = (IsJapaneseOnly) ? "&lang=ja" : "";
                // Rebuilt on every read; e.g. SearchText "a b" with IsJapaneseOnly true gives
                // ...search.json?q=a+b&lang=ja.
                _searchUrl = "http://search.twitter.com/search.json?q=" + System.Web.HttpUtility.UrlEncode(SearchText) + lang;
                return _searchUrl;
            }
            // Assignments are discarded, so Url always reflects SearchText and IsJapaneseOnly.
            set
            {
            }
        }

        public string SearchText { get; set; }
        public Boolean IsJapaneseOnly { get; set; }
    }
}
