using System;
using WTwitter.Model.Framework.TextSplitter;
using System.Collections.Generic;

namespace WTwitter.Model.Framework {
    /// <summary>
    /// ストーリームアイテムの種類
    /// </summary>
    public enum ItemType { 
        /// <summary>
        /// Twitterのステータスを表す
        /// </summary>
        TwitterStatus,
        /// <summary>
        /// メッセージを表す
        /// </summary>
        DirectMessage,
        /// <summary>
        /// Search APIから得られるタイムラインアイテムを表す
        /// </summary>
        SearchTwitter,
        /// <summary>
        /// その他
        /// </summary>
        Other
    }

    /// <summary>
    /// タイムラインの中身が実装するべきインターフェース
    /// </summary>
    public interface ITimelineItem : IEquatable<ITimelineItem> {

        /// <summary>
        /// タイムライン内アイテムの種類
        /// </summary>
        ItemType Type { get; }

        /// <summary>
        /// ソースのTimelineの種類
        /// </summary>
        string TypeOfSourceTimeline { get; }

        /// <summary>
        /// アイテムのID
        /// </summary>
        long Id { get; }
 
        /// <summary>
        /// 返信相手のアイテムのID
        /// </summary>
        long? InReplyTo { get; }

        /// <summary>
        /// このアイテムを書いたユーザ
        /// </summary>
        IUser User { get; }

        /// <summary>
        /// テキスト
        /// </summary>
        string Text { get; }

        /// <summary>
        /// テキストを分割した構成要素
        /// </summary>
        List<TextSplitter.TextComponent> TextComponents { get; }

        /// <summary>
        /// 詳細説明
        /// </summary>
        string DetailDescription { get; }

        /// <summary>
        /// 作成されてからの時間
        /// </summary>
        DateTime CreatedAt { get; }

        /// <summary>
        /// ログインユーザによってお気に入りにされているかどうか
        /// </summary>
        bool Favorited { get; }
    }

}
