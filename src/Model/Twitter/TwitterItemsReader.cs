/*
 * Turns a JSON array read from a stream into timeline items by deserializing it as a list of
 * Status and wrapping each entry in a TwitterItem.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using WTwitter.Model.Utility;
using WTwitter.Model.Twitter.Json;
using WTwitter.Model.Framework;

namespace WTwitter.Model.Twitter {
    /// <summary>
    /// Twitterのステータス一覧を表すクラス
    /// </summary>
    internal class TwitterItemsReader : IItemsReader {

        /// <summary>
        /// ストリームからタイムライン中の項目を読む
        /// </summary>
        /// <param name="source">ストリーム</param>
        /// <returns>ステータスののリスト</returns>
        public IEnumerable<ITimelineItem> Read(Stream source) {
            // Because of yield return, nothing is read from source until enumeration begins, so
            // the stream must stay open until then.
            var serializer = new DataContractJsonSerializer(typeof(List<Status>));
            var result = serializer.ReadObject(source) as List<Status>;
            foreach (var item in result) {
                yield return new TwitterItem(item);
            }

        }
    }
}
