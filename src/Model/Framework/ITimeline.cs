using System;
using System.Collections.Generic;
using WTwitter.Model.UserData;

namespace WTwitter.Model.Framework {
    /// <summary>
    /// Timelineが実装するべきメンバの宣言
    /// </summary>
    public interface ITimeline {
        /// <summary>
        /// すべてのタイムライン項目
        /// </summary>
        List<ITimelineItem> AllItems { get; }

        /// <summary>
        /// Timelineの更新が可能かどうか
        /// </summary>
        bool IsUpdatable { get; }

        /// <summary>
        /// 認証情報
        /// </summary>
        AuthInfo AuthInfo { get; }

        /// <summary>
        /// Timelineを非同期で更新する
        /// </summary>
        void UpdateAsync();

        /// <summary>
        /// Timelineを強制更新する
        /// </summary>
        void ForceUpdate();
        
        /// <summary>
        /// Timelineが読み込まれた際の処理
        /// </summary>
        event EventHandler<ReadTimelineEventArgs> TimelineRead;
    }
}
