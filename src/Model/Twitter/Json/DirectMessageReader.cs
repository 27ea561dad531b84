/*
 * Reads a JSON array of direct messages from a stream and yields each one wrapped as a
 * DirectMessageItem timeline item.
 */
using System.Collections.Generic;
using System.IO;
using System.Collections.Concurrent;
using System.Runtime.Serialization.Json;
using WTwitter.Model.Framework;


namespace WTwitter.Model.Twitter.Json
{
	/// <summary>
	/// json形式のtwitterダイレクトメッセージを解析し,ITimelineItemに変換するReader
	/// </summary>
	class DirectMessageReader : IItemsReader
	{
		#region IItemsReader メンバ

		public IEnumerable<ITimelineItem> Read(Stream source)
		{
			// This is an iterator, so nothing is read until the result is first enumerated, and
			// the stream has to stay open until then.
			var serializer = new DataContractJsonSerializer(typeof(List<DirectMessage>));
			var result = serializer.ReadObject(source) as List<DirectMessage>;

			foreach (var item in result)
			{
				yield return new DirectMessageItem(item);
			}
		}

		#endregion
	}
}
