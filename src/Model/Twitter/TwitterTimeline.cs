/*
 * A Timeline that asks only for posts newer than the highest Id it has seen. The first request
 * sends count from the setting; once a new item has arrived, later requests send since_id instead.
 * getItemsCompleted updates sinceId from the new items, and getItemsAsync reads it on the next
 * worker run, so the two overrides share that field across updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WTwitter.Model.Utility;
using WTwitter.Model.UserData;
using WTwitter.Model.Framework;

namespace WTwitter.Model.Twitter
{
    /// <summary>
    /// since_idを用いて新しい投稿を取得するタイムライン
    /// </summary>
    internal class TwitterTimeline : Timeline
    {
        /// <summary>
        /// Holds the same reader that is passed to the base constructor.
        /// </summary>
        private IItemsReader _itemsReader;
        private long? sinceId;

        /// <summary>
        /// The 80 is replaced in the constructor by setting.StartupReadCount.
        /// </summary>
        private readonly int _startupReadCount = 80;

        public TwitterTimeline(TimelineSetting setting, IItemsReader reader, AuthInfo info)
            : base ( setting, reader, info)
        {
            _itemsReader = reader;
            _startupReadCount = setting.StartupReadCount;
        }

        public TwitterTimeline(TimelineSetting setting, IItemsReader reader)
            : this(setting, reader, null)
        {
        }

        protected override void getItemsAsync(object sender, DoWorkEventArgs e)
        {
            //最初はsince_idは指定しない
            RequestParameter[] parameters;
            // Example: with StartupReadCount 80 and no sinceId yet, the request carries count=80.
            if (sinceId == null)
            {
                parameters = new[]{new RequestParameter{
                    Name  = "count",
                    Value = _startupReadCount.ToString()}};
            }
            else
            {
                parameters = new[]{new RequestParameter
                {
                    Name  = "since_id",
                    Value = sinceId.Value.ToString()
                }};
            }

            try
            {
                WebUtility.TryMultiple(delegate
                 {
                     // Uses the AuthInfo property whatever IsAuthRequired says, whereas the base
                     // class sends null when authentication is not required.
                     using (var result = WebUtility.GetResponse(this.Url, "GET", parameters, AuthInfo))
                     using (var dataStream = result.GetResponseStream())
                     {
                         e.Result = _itemsReader.Read(dataStream).ToList();
                     }
                 }, () => e.Result != null, 5, TimeSpan.FromMilliseconds(500));
            }
            catch (Exception ex)
            {
                e.Result = ex;
            }

            //タイムアウトの場合、ネットエラーと同じ扱い
            if (e.Result == null)
            {
                e.Result = new Exception("（おそらくタイムアウトしました）");
            }
        }

        protected override void getItemsCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Exception ex = e.Result as Exception;
            if (ex != null) { OnReadItems(new ReadTimelineEventArgs(ex)); return; }

            List<ITimelineItem> items = e.Result as List<ITimelineItem>;

            //すでに読み込んである投稿はすくい取る
            List<ITimelineItem> newItems = new List<ITimelineItem>();
            foreach (ITimelineItem item in items)
            {
                if (!this.AllItems.Contains(item))
                {
                    newItems.Add(item);

                    //Twitterの場合、API呼び出しによるsinceIdの更新
                    if (sinceId != null && item.Id <= sinceId) { continue; }
                    sinceId = item.Id;
                }                
            }

            OnReadItems(new ReadTimelineEventArgs(newItems));
        }
    }
}
