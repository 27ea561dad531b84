/*
 * Turns a search-result JSON stream into timeline items by deserializing one SearchResult and
 * wrapping each Results entry in a SearchTwitterItem.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using WTwitter.Model.Framework;

namespace WTwitter.Model.SearchTwitter
{
    class SearchTwitterItemsReader : IItemsReader
    {
        /// <summary>
        /// As an iterator, this reads the stream only when enumeration starts, so the stream must
        /// stay open until then.
        /// </summary>
        public IEnumerable<ITimelineItem> Read(Stream source)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(SearchResult));
            var result = serializer.ReadObject(source) as SearchResult;
            foreach (var item in result.Results)
            {
                yield return new SearchTwitterItem(item);
            }
        }
    }
}
