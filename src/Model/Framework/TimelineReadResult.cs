namespace WTwitter.Model.Framework {
    /// <summary>
    /// Timelineが読み込まれた結果
    /// </summary>
    public enum TimelineReadResult {
        /// <summary>
        /// 新規アイテムが読み込まれた
        /// </summary>
        ReadNewItems,
        /// <summary>
        /// 新規アイテムが読み込まれなかった
        /// </summary>
        NoNewItems,
        /// <summary>
        /// Webリクエスト例外が発生
        /// </summary>
        WebErrorOccurred,
        /// <summary>
        /// そのほかの例外が発生
        /// </summary>
        UnexpectedErrorOccurred
    }
}
