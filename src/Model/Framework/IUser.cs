using System;
using System.Collections.Generic;
using WTwitter.Model.UserData;

namespace WTwitter.Model.Framework {
    /// <summary>
    /// ユーザを表すインターフェイス
    /// </summary>
    public interface IUser : IEquatable<IUser> {

        /// <summary>
        /// ユーザのID
        /// </summary>
        long? Id { get; }

        /// <summary>
        /// ユーザのスクリーンネーム
        /// </summary>
        string ScreenName { get; }

        /// <summary>
        /// ユーザの名前
        /// </summary>
        string Name { get; }

        /// <summary>
        /// ユーザが入力したURL。
        /// 「http://」を含まない短いURL。
        /// </summary>
        string UserUrl { get; }

        /// <summary>
        /// 自己紹介
        /// </summary>
        string Description { get; }

        /// <summary>
        /// プロフィール画像のURL
        /// </summary>
        string ProfileImageUrl { get; }

        /// <summary>
        /// フォローしているユーザのIDたち
        /// </summary>
        List<long> FollowingIds { get; }

        /// <summary>
        /// フォローしているユーザのIDたちを読み込む
        /// </summary>
        /// <param name="info">認証情報</param>
        void LoadFollowingIds(AuthInfo info);

        /// <summary>
        /// フォローされているユーザのIDたち
        /// </summary>
        List<long> FollowersIds { get; }

        /// <summary>
        /// フォローされているユーザのIDたちを読み込む
        /// </summary>
        /// <param name="info">認証情報</param>
        void LoadFollowersIds(AuthInfo info);

        /// <summary>
        /// フレンドかどうか
        /// </summary>
        bool IsFriend { get; }

        /// <summary>
        /// フォローしているかどうか
        /// </summary>
        bool IsFollowing { get; }

        /// <summary>
        /// フォローされているかどうか
        /// </summary>
        bool IsFollowed { get; }
    }
}
