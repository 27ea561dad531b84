/*
 * Merges several timelines into one. Each added source's TimelineRead events go to a single
 * handler, which keeps a combined item list without duplicates and raises again only the items not
 * seen before. Sources are kept in a list so that ForceUpdate can reach each of them and
 * IsUpdatable can ask whether any of them can update. The merged list only grows from read events.
 * Removing a source unsubscribes it but leaves the items it already added. AuthInfo is stored as
 * given and only handed back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WTwitter.Model.UserData;

namespace WTwitter.Model.Framework
{
    internal class MultiSourceTimeline:ITimeline
    {
        #region Constructors&Intializers

        /// <summary>
        /// Sources are attached through AddTimeline, so each one is subscribed exactly as a later
        /// addition would be.
        /// </summary>
        public MultiSourceTimeline(IEnumerable<ITimeline> sources,AuthInfo info) {
            _info = info;
            foreach (var source in sources)
                this.AddTimeline(source);

            // Subscribing an empty handler keeps _timelineRead non-null, so OnItemsAdded can
            // invoke it directly even when no outside listener has subscribed.
            _timelineRead+=(sender, e) => {  };
        }

        public MultiSourceTimeline(AuthInfo info)
            : this(Enumerable.Empty<ITimeline>(), info)
        {
        }

        #endregion

        #region Commands

        public void AddTimeline(ITimeline target)
        {
            this._sourceTimelines.Add(target);
            // Source events pass through OnItemsAdded, which merges the new items and raises them
            // as this timeline's own.
            target.TimelineRead += OnItemsAdded;
        }

        /// <summary>
        /// Unsubscribing means later reads from this source no longer reach the merged list, but
        /// the items it already contributed stay in AllItems.
        /// </summary>
        public void RemoveTimeline(ITimeline target)
        {
            this._sourceTimelines.Remove(target);
            target.TimelineRead -= OnItemsAdded;
        }

        #endregion

        #region Events

        private void OnItemsAdded(object sender, ReadTimelineEventArgs e)
        {
            // Only ReadNewItems results are merged. Other result types are dropped and nothing is
            // raised for them.
            if (e.ResultType != TimelineReadResult.ReadNewItems) return;

            // Except uses the items' equality and also removes duplicates within the new batch
            // itself. The items are listed once, before AddRange, so the same list is added and
            // passed on.
            var filteredNewItems = e.NewItems.Except(AllItems).ToList();
            _allItems.AddRange(filteredNewItems);
            _timelineRead(this, new ReadTimelineEventArgs(filteredNewItems));
        }

        #endregion

        #region Implementation of ITimeline

        private List<ITimelineItem> _allItems = new List<ITimelineItem>();
        private List<ITimeline> _sourceTimelines = new List<ITimeline>();

        public void UpdateAsync()
        {
        }
        public void ForceUpdate()
        {
            // The merged timeline learns of the results only through the TimelineRead events that
            // the sources raise afterwards.
            foreach (var timeline in _sourceTimelines)
                timeline.ForceUpdate();
        }

        private EventHandler<ReadTimelineEventArgs> _timelineRead;

        // Events
        public event EventHandler<ReadTimelineEventArgs> TimelineRead
        {
            // スレッドセーフ化
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this._timelineRead += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this._timelineRead -= value; }
        }

        /// <summary>タイムラインのリストを返すことを依頼する。ForceUpdateを呼ぶ必要はない</summary>
        public List<ITimelineItem> AllItems
        {
            get { return _allItems; }
        }

        /// <summary>片方が更新可能ならtrueを返す</summary>
        public bool IsUpdatable
        {
            // With no sources, Any returns false.
            get { return _sourceTimelines.Any(timeline => timeline.IsUpdatable); }
        }

        private AuthInfo _info;
        public AuthInfo AuthInfo
        {
            get { return _info; }
        }

        #endregion
    }
}
