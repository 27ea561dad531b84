using System.Runtime.CompilerServices;
using WTwitter.Model.Framework;

namespace WTwitter.Model.UserData {
    /// <summary>
    /// OAuth認証状態
    /// </summary>
    public enum AuthState { 
        /// <summary>
        /// 認証済み
        /// </summary>
        Verified,
        /// <summary>
        /// 認証に失敗
        /// </summary>
        FailedToVerify,
        /// <summary>
        /// 認証の必要がない
        /// </summary>
        NeverVerified
    }
}
