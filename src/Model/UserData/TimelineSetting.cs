/*
 * Settings of one timeline, read and written as XML through its public read-write properties. The
 * virtual members let a subclass supply its own Url handling, type name and Type. A timeline's
 * kind therefore comes from the class of the object, not from a stored field.
 */
using System.Xml.Serialization;

namespace WTwitter.Model.UserData
{
    /// <summary>
    /// 一つのタイムラインの設定。OptionによってSetting.xmlに保存される
    /// </summary>
    public class TimelineSetting
    {
        /// <summary>
        /// タイムラインの読み込み方の種類
        /// </summary>
        public enum Type
        {
            Normal,
            DirectMessage,
            Search
        }

        #region Properties

        /// <summary>表示名</summary>
        public string Name { get; set; }

        /// <summary>APIのURL</summary>
        public virtual string Url { get; set; }

        /// <summary>認証が必要かどうか</summary>
        public bool IsAuthRequired { get; set; }

        /// <summary>最初の読み込みで取得する件数</summary>
        public int StartupReadCount { get; set; }

        /// <summary>自動更新の間隔(分)</summary>
        public int UpdateInterval { get; set; }

        /// <summary>タイムラインの種類の表示名</summary>
        public virtual string TimelineTypeName
        {
            get { return "タイムライン"; }
        }

        /// <summary>
        /// Computed and read-only, so it is kept out of the XML. A setting read back gets its kind
        /// from the class it is read into, as does the get-only TimelineTypeName.
        /// </summary>
        [XmlIgnore]
        public virtual Type TimelineType
        {
            get { return Type.Normal; }
        }

        #endregion
    }
}
