using System;

namespace WTwitter.Model.Framework
{
    /// <summary>
    /// タイムラインのアイテムを表示するかどうかを決めるフィルタ
    /// </summary>
    public abstract class Filter
    {
        /// <summary>
        /// 条件が追加されたときに発生する。senderはこのフィルタ
        /// </summary>
        public event EventHandler FilterAdded;

        /// <summary>
        /// 条件が削除されたときに発生する。senderはこのフィルタ
        /// </summary>
        public event EventHandler FilterRemoved;

        /// <summary>
        /// アイテムを表示してよいかどうか
        /// </summary>
        /// <param name="item">対象のアイテム</param>
        /// <returns>表示してよいならtrue</returns>
        public abstract bool Judge(ITimelineItem item);

        protected void OnFilterAdded()
        {
            var handler = FilterAdded;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
