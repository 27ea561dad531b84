/*
 * Describes the outcome of one timeline read for TimelineRead handlers, built from either the new
 * items or the exception that ended the read. Each constructor sets ResultType from its input plus
 * one of NewItems or Error, leaving the other null.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace WTwitter.Model.Framework {
    /// <summary>
    /// TimelineReadイベントのイベントデータを表すクラス。
    /// </summary>
    public sealed class ReadTimelineEventArgs : EventArgs {
        /// <summary>
        /// 「新規アイテムが読み込まれた」という結果から初期化する
        /// </summary>
        /// <param name="newItems">読み込んだ新規アイテム</param>
        public ReadTimelineEventArgs(List<ITimelineItem> newItems) {
            // An empty list still counts as a successful read and gives NoNewItems; a null list
            // throws here because Count is read.
            if (newItems.Count > 0) {
                ResultType = TimelineReadResult.ReadNewItems;
            } else {
                ResultType = TimelineReadResult.NoNewItems;
            }
            NewItems = newItems;
        }
        /// <summary>
        /// 「読み込みに失敗した」という結果から初期化する
        /// </summary>
        /// <param name="e">Webリクエスト例外</param>
        public ReadTimelineEventArgs(Exception e) {
            // A WebException or any subclass of it is a web error; every other exception is
            // reported as unexpected.
            if (e is WebException) {
                ResultType = TimelineReadResult.WebErrorOccurred;
            } else {
                ResultType = TimelineReadResult.UnexpectedErrorOccurred;
            }
            Error = e;

        }

        /// <summary>
        /// Timelineを読んだ結果のタイプ
        /// </summary>
        public TimelineReadResult ResultType { get; private set; }
        /// <summary>
        /// 読み込んだ新規アイテム
        /// </summary>
        public List<ITimelineItem> NewItems { get; private set; }
        /// <summary>
        /// 読み込みに失敗した場合の例外
        /// </summary>
        public Exception Error { get; private set; }


    }
}
