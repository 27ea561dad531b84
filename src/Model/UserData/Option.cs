/*
 * Holds the application settings as a process-wide singleton that is read from an XML file on
 * first use and written back with XmlSerializer. Load returns built-in defaults when the file is
 * missing; otherwise it fills any property the file left out. Both paths remember the filename, so
 * the parameterless Save writes back to the same place. The access token lives in a separate
 * unserialized property: Load copies it out of UserInfo, and Save copies it back before
 * serializing. The other methods edit the filter and timeline lists, and only AddNg saves at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using OAuthLib;

namespace WTwitter.Model.UserData
{
    public class Option
    {
        private static Option _instance;
        public static Option Instance
        {
            get
            {
                // The first access loads Setting.xml relative to the working directory, and later
                // accesses return that same object.
                if (_instance == null)
                {
                    _instance = Load("Setting.xml");
                }
                return _instance;
            }
        }

        #region fields

        private string _filename;

        #endregion

        #region Constructor&Initializer

        private Option() { }

        #endregion

        #region Properties

        /// <summary>ユーザー情報</summary>
        public AuthInfo UserInfo { get; set; }

        /// <summary>bitlyへのログインに利用するBitlyApiKey</summary>
        public BitlySetting Bitly { get; set; }

        /// <summary>タイムラインフィルタ</summary>
        public List<FilterSetting> Filters { get; set; }

        /// <summary>ユーザーインターフェースのスキン</summary>
        public string Skin { get; set; }

        /// <summary>シリアライズ用のAccessToken。このプロパティとUserInfo.AccessTokenは一致しなければいけない</summary>
        [XmlIgnore]
        public AccessToken AccessTokenTmp { get; set; }

        /// <summary>タイムラインの設定</summary>
        [XmlArrayItem(typeof(TimelineSetting))]
        [XmlArrayItem(typeof(DirectMessageSetting))]
        [XmlArrayItem(typeof(SearchTimelineSetting))]
        public ObservableCollection<TimelineSetting> TimelineSettings { get; set; }

        #endregion

        #region Save&Load

        /// <summary>
        /// Starts with the Home and Mentions timelines and a single id filter with an empty list.
        /// </summary>
        private static Option LoadDefault()
        {
            Option option = new Option();
            option.UserInfo = new AuthInfo();
            option.Bitly = new BitlySetting
            {
                LoginName = "sample_user",
                Version = "2.0.1",
                APIKey = "YOUR_BITLY_API_KEY"
            };
            option.Filters = new List<FilterSetting> { new FilterSetting { Target = FilterTargetType.Id, ngList = new List<string> { } } };
            option.TimelineSettings = new ObservableCollection<TimelineSetting>();

            foreach (var temp in new[] { TimelineSettingTemplate.Home.Generator(), TimelineSettingTemplate.Mentions.Generator() })
                option.TimelineSettings.Add(temp);
            option.Skin = "Default";
            return option;
        }

        /// <summary>
        /// Runs after deserialization and gives each property the file left null its default.
        /// Unlike LoadDefault, a missing TimelineSettings becomes an empty collection rather than
        /// Home and Mentions. An empty Skin string is replaced too.
        /// </summary>
        private void LoadDefaultForNullProperty()
        {
            if (UserInfo == null) UserInfo = new AuthInfo();
            if (Bitly == null) Bitly = new BitlySetting
            {
                LoginName = "sample_user",
                Version = "2.0.1",
                APIKey = "YOUR_BITLY_API_KEY"
            };
            if (Filters == null) Filters = new List<FilterSetting> { new FilterSetting { Target = FilterTargetType.Id, ngList = new List<string> { } } };
            if (TimelineSettings == null) TimelineSettings = new ObservableCollection<TimelineSetting>();
            if (string.IsNullOrEmpty(Skin)) Skin = "Default";
        }

        public void Save(string filename)
        {
            // The working token is copied back into UserInfo first, because AccessTokenTmp itself
            // is excluded from the XML.
            UserInfo.AccessToken = AccessTokenTmp;

            var serializer = new XmlSerializer(this.GetType());
            // FileMode.Create truncates an existing file, so the whole settings file is rewritten
            // on every save.
            using (var stream = new FileStream(filename, FileMode.Create))
            {
                serializer.Serialize(stream, this);
            }
        }

        public void Save() { Save(_filename); }

        public static Option Load(string filename)
        {
            if (File.Exists(filename) == false)
            {
                var res = LoadDefault();
                res._filename = filename;
                return res;
            }
            var mySerializer = new XmlSerializer(typeof(Option));
            Option option;
            using (FileStream fs = new FileStream(filename, FileMode.Open))
            {
                option = mySerializer.Deserialize(fs) as Option;
            }
            option._filename = filename;
            option.LoadDefaultForNullProperty();
            // This must follow LoadDefaultForNullProperty, which ensures UserInfo is not null.
            option.AccessTokenTmp = option.UserInfo.AccessToken;
            return option;
        }

        #endregion

        #region Add&Remove

        public void AddTimeline(TimelineSettingTemplate template)
        {
            TimelineSettings.Add(template.Generator());
        }

        public void AddNg(FilterTargetType targetType, string ngText)
        {
            // SingleOrDefault throws if two filters share a target type, so each type must appear
            // at most once in Filters.
            var item = Filters.SingleOrDefault(filter => filter.Target == targetType);
            if (item == null)
            {
                this.Filters.Add(new FilterSetting { Target = targetType, ngList = new List<string> { ngText } });
            }
            else
            {
                item.ngList.Add(ngText);
            }
            // The change is written to the remembered file immediately.
            Save();
        }

        public void RemoveTimeline(TimelineSetting target)
        {
            TimelineSettings.Remove(target);
        }

        public void UpTimelineOrder(TimelineSetting target)
        {
            int index = TimelineSettings.IndexOf(target);
            // The first entry cannot move further up. Move shifts the target one place, and the
            // neighbour takes its old slot.
            if (index == 0) return;
            TimelineSettings.Move(index, index - 1);
            return;
        }

        public void DownTimelineOrder(TimelineSetting target)
        {
            int index = TimelineSettings.IndexOf(target);
            // Mirrors UpTimelineOrder: the last entry stays where it is.
            if (index == TimelineSettings.Count-1) return;
            TimelineSettings.Move(index, index + 1);
        }

        #endregion
    }
}
