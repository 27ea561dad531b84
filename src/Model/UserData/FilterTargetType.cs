namespace WTwitter.Model.UserData {
    /// <summary>
    /// フィルターターゲットの種類
    /// </summary>
    public enum FilterTargetType {
        /// <summary>
        /// IDのリストに対するフィルター
        /// </summary>
        Id, 
        /// <summary>
        /// テキストのリストに対するフィルター
        /// </summary>
        Text
    }
}
