namespace WTwitter.Model.Framework.TextSplitter {
    /// <summary>
    /// テキスト構成員の種類
    /// </summary>
    public enum TextComponentType {
        /// <summary>
        /// プレーンテキスト
        /// </summary>
        Plain,

        /// <summary>
        /// ユーザ名
        /// </summary>
        UserName,

        /// <summary>
        /// URL
        /// </summary>
        Url,

        /// <summary>
        /// タグ
        /// </summary>
        Tag
    }
}
