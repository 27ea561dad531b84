/*
 * Turns a JSON array of statuses into timeline items, wrapping each one in a TwitterItem.
 * Deserialization runs when enumeration starts, not when Read is called, so the stream must remain
 * open until then.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using WTwitter.Model.Framework;
using WTwitter.Model.Twitter.Json;

namespace WTwitter.Model.Twitter
{
    sealed class TwitterUserItemsReader : IItemsReader
    {
        public IEnumerable<ITimelineItem> Read(Stream source)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(List<Status>));
            var result = serializer.ReadObject(source) as List<Status>;

            foreach (var item in result)
            {
                yield return new TwitterItem(item);
            }
        }
    }
}
