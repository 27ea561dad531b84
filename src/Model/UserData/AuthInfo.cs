/*
 * Holds the account's credentials and sign-in mode and checks them against the API.
 * VerifyCredential hands this whole object to AccountMethod.VerifyCredential and wraps the answer
 * in a TwitterUser. AuthState leaves NeverVerified only through that call, because its setter is
 * private.
 */
using System.Xml.Serialization;
using OAuthLib;
using WTwitter.Model.Framework;
using WTwitter.Model.Twitter;
using WTwitter.Model.Twitter.Utility;
using WTwitter.Model.Utility;

namespace WTwitter.Model.UserData
{
    /// <summary>
    /// 認証情報。UserName, Password, IsUseOAuth, AccessTokenはSetting.xmlに保存され、
    /// 認証状態と認証されたユーザは保存されない
    /// </summary>
    public class AuthInfo
    {
        #region Properties

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>trueならOAuth認証、falseならBasic認証を使う</summary>
        public bool IsUseOAuth { get; set; }

        public AccessToken AccessToken { get; set; }

        private AuthState _authState = AuthState.NeverVerified;
        /// <summary>認証状態</summary>
        [XmlIgnore]
        public AuthState AuthState
        {
            get { return _authState; }
            private set { _authState = value; }
        }

        /// <summary>認証されたユーザ</summary>
        [XmlIgnore]
        public IUser User { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// 認証が有効かどうかを確認する。認証に失敗したらMessageで知らせてfalseを返す。
        /// WebExceptionは呼び出し元に渡す
        /// </summary>
        public bool VerifyCredential()
        {
            try
            {
                // User is assigned before AuthState, so once AuthState reads Verified the new user
                // is already in place. If the call or the wrapping throws, both keep their earlier
                // values.
                User = new TwitterUser(AccountMethod.VerifyCredential(this));
                AuthState = AuthState.Verified;
                return true;
            }
            catch (AuthorizationFailedException e)
            {
                // Only AuthorizationFailedException turns into false. A failed check leaves User
                // as it was, which may be the user from an earlier successful check. Any other
                // exception leaves AuthState untouched and reaches the caller.
                AuthState = AuthState.FailedToVerify;
                Message.Add(EventType.Error, e.Message);
                return false;
            }
        }

        #endregion
    }
}
