using System.Runtime.CompilerServices;

namespace WTwitter.Model.Utility {
    /// <summary>
    /// 正規表現の定義
    /// </summary>
    internal class RegexPatterns {

        /// <summary>
        /// ユーザー名を参照する正規表現
        /// </summary>
        public static readonly string UserName = "(?<=@)([a-zA-Z0-9_]+)";

        /// <summary>
        /// URLを参照する正規表現
        /// </summary>
        public static readonly string UrlPattern = "(https?://[a-zA-Z0-9$-_.+!*',#%:~]+)";

        /// <summary>
        /// ハッシュタグを参照する正規表現
        /// </summary>
        public static readonly string TagPattern = "(#[a-zA-Z0-9_]+)";
    }
}
