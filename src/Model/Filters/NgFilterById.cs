/*
 * Hides timeline items by author. Judge passes an item only while its author's screen name is
 * absent from the list. AddNg appends a name and then raises FilterAdded, so subscribers can judge
 * their items again.
 */
using System.Collections.Generic;
using WTwitter.Model.Framework;

namespace WTwitter.Model.Filters
{
    /// <summary>
    /// 指定したユーザ(スクリーンネーム)のアイテムを表示しないフィルタ
    /// </summary>
    public sealed class NgFilterById : Filter
    {
        private static NgFilterById _common = new NgFilterById();
        /// <summary>すべてのタイムラインで共有されるフィルタ</summary>
        public static NgFilterById Common
        {
            get { return _common; }
        }

        private List<string> _ngScreenNames = new List<string>();

        /// <summary>
        /// 表示しないユーザを追加する
        /// </summary>
        /// <param name="screenName">スクリーンネーム</param>
        public void AddNg(string screenName)
        {
            _ngScreenNames.Add(screenName);
            OnFilterAdded();
        }

        public override bool Judge(ITimelineItem item)
        {
            // The match is exact and case-sensitive, because List.Contains uses string equality:
            // after AddNg("abc"), an item by "ABC" still passes.
            return !_ngScreenNames.Contains(item.User.ScreenName);
        }
    }
}
