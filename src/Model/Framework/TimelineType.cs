namespace WTwitter.Model.Framework {
    /// <summary>
    /// タイムラインの種類
    /// </summary>
    public enum TimelineType {
        /// <summary>
        /// 公開タイムライン
        /// </summary>
        Public,
        /// <summary>
        /// 全体タイムライン
        /// </summary>
        Home,
        /// <summary>
        /// フレンドタイムライン
        /// </summary>
        Friends,
        /// <summary>
        /// ユーザータイムライン
        /// </summary>
        User,
        /// <summary>
        /// 言及
        /// </summary>
        Mentions,
        /// <summary>
        /// 受信メッセージ
        /// </summary>
        Messages,
        /// <summary>
        /// 送信メッセージ
        /// </summary>
        MessagesSent,
        /// <summary>
        /// お気に入り
        /// </summary>
        Favorites,
        /// <summary>
        /// 検索結果
        /// </summary>
        Search
    }
}
