using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace WTwitter.Model.Framework {
    /// <summary>
    /// エラーやメッセージなどの種類
    /// </summary>
    enum EventType{
        /// <summary>
        /// 経過通知
        /// </summary>
        Progress,
        /// <summary>
        /// 一般エラー
        /// </summary>
        Error,
        /// <summary>
        /// 深刻なエラー
        /// </summary>
        CriticalError
    }


    /// <summary>
    /// システムからの通知アイテムを表すクラス
    /// </summary>
    sealed class MessageInfo {
        /// <summary>
        /// エラーなどの種類
        /// </summary>
        public EventType Type{get;set;}
        /// <summary>
        /// メッセージ
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 詳細
        /// </summary>
        public string Detail { get; set; }
        /// <summary>
        /// 発生時間
        /// </summary>
        public DateTime Time { get; set; }
    }

    /// <summary>
    /// Event data for MessageAdded, carrying the single item just logged.
    /// </summary>
    sealed class MessageAddedEventArgs : EventArgs {
        public MessageAddedEventArgs(MessageInfo newItem) {
            Item = newItem;
        }
        /// <summary>
        /// 追加されたMessage
        /// </summary>
        public MessageInfo Item { get; private set; }
    }

    /// <summary>
    /// システムからの通知を扱うクラス
    /// </summary>
    static class Message {
        /// <summary>
        /// Upper bound on _messageLog entries; _criticalErrorLog has no limit.
        /// </summary>
        const int _logNum = 200;
        /// <summary>
        /// メッセージが増えたときに発生するイベント
        /// </summary>
        public static event EventHandler<MessageAddedEventArgs> MessageAdded;

        /// <summary>
        /// 初期化
        /// </summary>
        static Message() {
            // An empty handler keeps MessageAdded non-null, so Add can raise it without a null
            // check.
            MessageAdded += (sender, e) => { };
        }

        /// <summary>
        /// Guards both lists, since Add may be called from several threads.
        /// </summary>
        static object lockObj = new object();
        /// <summary>
        /// メッセージ
        /// </summary>
        static List<MessageInfo> _messageLog = new List<MessageInfo>();
        /// <summary>
        /// Critical errors are kept here too, so they survive being dropped from _messageLog.
        /// </summary>
        static List<MessageInfo> _criticalErrorLog = new List<MessageInfo>();

        /// <summary>
        /// メッセージの追加
        /// </summary>
        /// <param name="type">種別</param>
        /// <param name="message">タイトル</param>
        /// <param name="detail">詳細</param>
        public static void Add(EventType type, string message, string detail) {
            var item = new MessageInfo { Type = type, Message = message, Detail = detail, Time = DateTime.Now };
            lock (lockObj) {
                _messageLog.Add(item);
                if (_messageLog.Count > _logNum) {
                    // Drops the oldest entry, so the 201st Add removes the first message and the
                    // count stays at 200.
                    _messageLog.RemoveAt(0);
                }
                if (type == EventType.CriticalError) {
                    _criticalErrorLog.Add(item);
                }
            }
            // Raised after the lock is released, so handlers never run while it is held. Handlers
            // run on the caller's thread.
            MessageAdded(null, new MessageAddedEventArgs(item));
        }
        /// <summary>
        /// メッセージの追加
        /// </summary>
        /// <param name="type">種別</param>
        /// <param name="message">タイトル</param>
        public static void Add(EventType type, string message) {
            // Detail defaults to an empty string, not null.
            Add(type, message, "");
        }
    }
}
