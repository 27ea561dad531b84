using System.Collections.Generic;
using System.IO;

namespace WTwitter.Model.Framework {
    /// <summary>
    /// タイムラインの要素を読むのに必要なメソッドの宣言
    /// </summary>
    public interface IItemsReader {

        /// <summary>
        /// ストリームから読み込む
        /// </summary>
        /// <param name="source">ストリーム</param>
        /// <returns>タイムラインの要素の列挙可能型</returns>
        IEnumerable<ITimelineItem> Read(Stream source);
    }
}
