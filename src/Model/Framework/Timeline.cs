/*
 * Fetches a feed of timeline items from the setting's URL on a BackgroundWorker, parses the
 * response with an IItemsReader, and keeps every item it has delivered in AllItems. UpdateAsync
 * starts at most one worker at a time. getItemsAsync runs on that worker and leaves either a
 * List<ITimelineItem> or an Exception in e.Result. getItemsCompleted reads that value, drops items
 * AllItems already contains and passes the rest to OnReadItems, which appends them and raises
 * TimelineRead. TwitterTimeline overrides both worker handlers to change the request while keeping
 * this flow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WTwitter.Model.Utility;
using WTwitter.Model.UserData;

namespace WTwitter.Model.Framework
{
    public class Timeline : ITimeline
    {
        private IItemsReader _itemsReader;
        private AuthInfo _authInfo;
        /// <summary>
        /// Copied from the setting at construction, so later changes to setting.IsAuthRequired are
        /// not seen here.
        /// </summary>
        private bool _isAuthRequired;
        private BackgroundWorker _backgroundWorker;
        /// <summary>
        /// AllItems returns this same list, so callers share it and can change it directly.
        /// </summary>
        private List<ITimelineItem> _allItems = new List<ITimelineItem>();

        private TimelineSetting _setting;

        public Timeline(TimelineSetting setting, IItemsReader reader)
            : this(setting, reader, null)
        {
        }

        //認証情報の登録が随時行われる可能性あり
        public Timeline(TimelineSetting setting, IItemsReader reader, AuthInfo info)
        {
            // An empty handler keeps TimelineRead non-null, so OnReadItems can raise it without a
            // null check even when nobody has subscribed.
            TimelineRead += delegate { return; };
            _setting = setting;
            _itemsReader = reader;
            _isAuthRequired = setting.IsAuthRequired;
            // info may be null, because the two-argument constructor passes null.
            _authInfo = info;
        }

        #region ITimeline Members

        protected string Name
        {
            get { return _setting.Name; }
        }

        protected string Url
        {
            get { return _setting.Url; }
        }

        public List<ITimelineItem> AllItems
        {
            get { return _allItems; }
        }

        /// <summary>
        /// タイムライン情報を取得可能かどうか
        /// 
        /// 認証が必要ならば、認証が有効かどうかによって可否を判断する
        /// </summary>
        public bool IsUpdatable
        {
            get
            {
                if (!_isAuthRequired)
                {
                    //匿名ユーザだったら、常に取得可能
                    return true;
                }
                else
                {
                    switch (_authInfo.AuthState)
                    {
                        case AuthState.Verified:
                            return true;
                        case AuthState.FailedToVerify:
                            return false;
                        case AuthState.NeverVerified:
                            // A credential that has never been checked is verified now, inside
                            // this getter, and the answer from VerifyCredential becomes the
                            // result.
                            return _authInfo.VerifyCredential();
                        default:
                            // Any AuthState other than the three above is rejected.
                            throw new InvalidOperationException();
                    }
                }
            }
        }

        private bool _isUpdating;
        /// <summary>
        /// Guards only the check-and-set of _isUpdating; the worker itself runs outside the lock.
        /// </summary>
        private object _stateUpdateLock = new object();
        public bool IsUpdating
        {
            get { return _isUpdating; }
        }

        public AuthInfo AuthInfo
        {
            get { return _authInfo; }
        }

        public virtual void UpdateAsync()
        {
            // The test and the set happen under one lock, so two concurrent calls cannot both
            // start a worker; the second returns at once, and its request is dropped, not queued.
            lock (_stateUpdateLock)
            {
                if (_isUpdating) return;
                _isUpdating = true;
            }
            // A fresh worker is created for each update, and the field then refers only to the
            // newest one.
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.DoWork += getItemsAsync;
            _backgroundWorker.RunWorkerCompleted += getItemsCompleted;
            // Subscribed after getItemsCompleted, so the flag is cleared only after results are
            // merged and TimelineRead handlers have run; an UpdateAsync call made from inside a
            // TimelineRead handler is therefore ignored.
            _backgroundWorker.RunWorkerCompleted +=
                delegate
                {
                    lock (_stateUpdateLock)
                    {
                        _isUpdating = false;
                    }
                };
            _backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// timelineの情報を取得する
        /// 強制的に更新する
        /// </summary>
        public virtual void ForceUpdate()
        {
            // Goes through the same _isUpdating check, so it does nothing while an update is
            // already running.
            UpdateAsync();
        }

        /// <summary>
        /// timelineの情報を取得する
        /// 通常の状態で取得する
        /// </summary>
        protected virtual void getItemsAsync(object sender, DoWorkEventArgs e)
        {
            // Credentials are sent only for timelines whose setting requires authentication.
            AuthInfo info = _isAuthRequired ? _authInfo : null;
            try
            {
                // TryMultiple receives the request, a success test (e.Result not null), the number
                // 5 and a 500 ms interval.
                WebUtility.TryMultiple(delegate
                {
                    using (var result = WebUtility.GetResponse(this.Url, "GET", new RequestParameter[0], info))
                    using (var stream = result.GetResponseStream())
                    {
                        // ToList makes the reader consume the whole stream before the using blocks
                        // dispose it.
                        e.Result = _itemsReader.Read(stream).ToList();
                    }
                }, () => e.Result != null, 5, TimeSpan.FromMilliseconds(500));
            }
            catch (Exception ex)
            {
                // Failures are stored as the result rather than thrown, so getItemsCompleted can
                // report them through TimelineRead.
                e.Result = ex;
            }

            //タイムアウトの場合、ネットエラーと同じ扱い
            if (e.Result == null)
            {
                e.Result = new Exception("（おそらくタイムアウトしました）");
            }
        }

        /// <summary>
        /// タイムラインの情報を取得し終わったときに呼ばれる
        /// </summary>
        protected virtual void getItemsCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Result holds either the Exception or the item list set by getItemsAsync.
            Exception ex = e.Result as Exception;
            if (ex != null) { OnReadItems(new ReadTimelineEventArgs(ex)); return; }

            List<ITimelineItem> items = e.Result as List<ITimelineItem>;

            //すでに読み込んである投稿はすくい取る
            List<ITimelineItem> newItems = new List<ITimelineItem>();
            foreach (ITimelineItem item in items)
            {
                // Membership is decided by List.Contains with the default equality comparer for
                // ITimelineItem.
                if (!this.AllItems.Contains(item))
                {
                    newItems.Add(item);
                }
            }

            OnReadItems(new ReadTimelineEventArgs(newItems));
        }

        protected void OnReadItems(ReadTimelineEventArgs e)
        {
            if (e.ResultType == TimelineReadResult.ReadNewItems)
            {
                // Only a successful read changes AllItems; an error result leaves it unchanged.
                AllItems.AddRange(e.NewItems);
            }
            TimelineRead(this, e);
        }

        public event EventHandler<ReadTimelineEventArgs> TimelineRead;

        #endregion

    }
}
