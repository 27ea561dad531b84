/*
 * Timeline setting for direct messages, with a fixed Japanese display name and a timeline type
 * that is excluded from XML serialization because the subclass fixes it.
 */
using System.Xml.Serialization;

namespace WTwitter.Model.UserData
{
    public class DirectMessageSetting : TimelineSetting
    {
        public override string TimelineTypeName
        {
            get
            {
                return "ダイレクトメッセージ";
            }
        }

        [XmlIgnore]
        public override Type TimelineType
        {
            get
            {
                return Type.DirectMessage;
            }
        }
    }
}
