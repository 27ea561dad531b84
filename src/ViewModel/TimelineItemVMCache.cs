/*
 * Keeps the item view models handed to Add in one list, shared through Instance. It answers two
 * lookups over that list: the chain of replies leading back from an item, and all items by one
 * screen name.
 */
using System.Collections.Generic;
using System.Linq;
using WTwitter.Model.Framework;

namespace WTwitter.ViewModel
{
	/// <summary>
	/// すべてのタイムラインで読み込まれたアイテムを保持する
	/// </summary>
	public sealed class TimelineItemVMCache
	{
		static TimelineItemVMCache _instance = new TimelineItemVMCache();
		public static TimelineItemVMCache Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// アイテムを追加する。保持済みのアイテムは追加しない
		/// </summary>
		public void Add(TimelineItemViewModel item)
		{
			if (!_items.Contains(item)) _items.Add(item);
		}

		/// <summary>
		/// アイテムと、それが返信している保持済みのアイテムを、返信をたどって順に返す
		/// </summary>
		public IEnumerable<TimelineItemViewModel> GetSequenceOfConversation(TimelineItemViewModel item)
		{
			var current = item;
			while (current != null)
			{
				yield return current;
				if (current.InReplyTo == null) yield break;
				var replyTo = current.InReplyTo.Value;
				// Each step looks up the replied-to id among held items, leaving out direct
				// messages with that id, and the walk ends at the first id not held. Example: C
				// replies to B and B to A, with A not held, so the result is C, B.
				current = _items.FirstOrDefault(i => i.Id == replyTo && i.Item.Type != ItemType.DirectMessage);
			}
		}

		/// <summary>
		/// 指定したユーザの保持済みのアイテムを返す
		/// </summary>
		public IEnumerable<TimelineItemViewModel> GetAllItemsOf(string screenName)
		{
			// ToList takes a copy, so items added later do not appear in a result already
			// returned.
			return _items.Where(i => i.Name == screenName).ToList();
		}

		#region Private Fields

		private List<TimelineItemViewModel> _items = new List<TimelineItemViewModel>();

		#endregion
	}
}
