namespace WTwitter.ViewModel {
    /// <summary>
    /// あるユーザがほかのユーザをどう思うか
    /// </summary>
    public enum FriendType {
        /// <summary>
        /// フレンド(相互フォロー)
        /// </summary>
        Friend,
        /// <summary>
        /// フォロー(一方通行でのフォロー)
        /// </summary>
        Following,
        /// <summary>
        /// フォローされている
        /// </summary>
        Followed,
        /// <summary>
        /// 非フレンド(だれ得情報)
        /// </summary>
        None
    }
}
