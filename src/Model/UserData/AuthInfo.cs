using System.Xml.Serialization;
using OAuthLib;
using WTwitter.Model.Framework;
using WTwitter.Model.Twitter;
using WTwitter.Model.Twitter.Utility;
using WTwitter.Model.Utility;

namespace WTwitter.Model.UserData
{
    /// <summary>
    /// 認証情報。UserName, Password, IsUseOAuth and AccessToken are saved in Setting.xml; the
    /// verification state and the signed-in user are not.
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
        /// 認証が有効かどうかを確認する。A failed sign-in is reported through Message and gives
        /// false; a WebException passes out to the caller.
        /// </summary>
        public bool VerifyCredential()
        {
            try
            {
                User = new TwitterUser(AccountMethod.VerifyCredential(this));
                AuthState = AuthState.Verified;
                return true;
            }
            catch (AuthorizationFailedException e)
            {
                AuthState = AuthState.FailedToVerify;
                Message.Add(EventType.Error, e.Message);
                return false;
            }
        }

        #endregion
    }
}
