/*
 * Unit tests of the model and view-model code: splitting a status's text into link parts, muting a
 * user through the view model's command, saving and reloading settings files, and the retry
 * helper. Test items come from Item, which fills a Status with a creation time in the service's
 * date format. Settings tests write to fresh temp paths from TempFile. Test parallelization is
 * turned off for the assembly, so tests that touch shared static state, such as
 * NgFilterById.Common and the API_SERVER variable set by StandIn, never run at the same time.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using OAuthLib;
using WTwitter.Model.Filters;
using WTwitter.Model.Framework.TextSplitter;
using WTwitter.Model.Twitter;
using WTwitter.Model.Twitter.Json;
using WTwitter.Model.UserData;
using WTwitter.ViewModel;
using WebUtility = WTwitter.Model.Utility.WebUtility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Client.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Builds an item whose CreatedAtString is the current UTC time minus age. It is formatted
        /// with the invariant culture, so day and month names stay in English on any machine. The
        /// user's id is id + 1, so Item(1, ...) gets user id 2. The default age of zero means the
        /// item was created now.
        /// </summary>
        internal static TwitterItem Item(long id, string screenName, string text, TimeSpan age = default(TimeSpan))
        {
            return new TwitterItem(new Status
            {
                Id = id,
                Text = text,
                CreatedAtString = DateTime.UtcNow.Subtract(age).ToString("ddd MMM dd HH:mm:ss +0000 yyyy", System.Globalization.CultureInfo.InvariantCulture),
                User = new User { Id = id + 1, ScreenName = screenName }
            });
        }

        /// <summary>
        /// A new GUID gives each call its own path in the temp folder, so no test loads a settings
        /// file written by another test or run.
        /// </summary>
        static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
        }

        [Fact]
        public void TextIsSplitIntoLinksForUsersUrlsAndTags()
        {
            // Six parts are expected: plain text, then a user name, a URL that keeps its query
            // string and a tag, each after a plain part.
            var parts = Item(1, "al", "@bob see http://example.com/x?a=1 #tag").TextComponents;

            Assert.Equal(new[] { TextComponentType.Plain, TextComponentType.UserName, TextComponentType.Plain, TextComponentType.Url, TextComponentType.Plain, TextComponentType.Tag },
                parts.Select(p => p.Type).ToArray());
            Assert.Equal("http://twitter.com/bob", ((UserName)parts[1]).WebUrl);
            Assert.Equal("http://example.com/x?a=1", parts[3].Text);
            // The tag's link encodes the '#' as %23 in the search query.
            Assert.Equal("http://twitter.com/search?q=%23tag", ((Tag)parts[5]).WebUrl);
        }

        [Fact]
        public void MutingAUserSavesItAndHidesTheirItems()
        {
            object raisedBy = null;
            // Records the sender so the test can check that the event comes from the shared common
            // filter.
            NgFilterById.Common.FilterAdded += (sender, e) => raisedBy = sender;

            // Runs the mute command as the signed-in user "zed" on an item by "spammer". The
            // asserts below expect the name to be written to Setting.xml in the working directory.
            new TimelineItemViewModel(Item(1, "spammer", "buy"), StandIn.SignIn("zed")).SetNgUserCommand.Execute(null);

            // The reloaded settings must hold exactly one filter whose target is Id, and that
            // filter's list must contain the muted name.
            Assert.Contains("spammer", Option.Load("Setting.xml").Filters.Single(f => f.Target == FilterTargetType.Id).ngList);
            Assert.Same(NgFilterById.Common, raisedBy);
            // Judge returns false for an item to hide and true for an item to keep.
            Assert.False(NgFilterById.Common.Judge(Item(1, "spammer", "buy")));
            Assert.True(NgFilterById.Common.Judge(Item(2, "friend", "hi")));
        }

        [Fact]
        public void SettingsAreSavedAndLoaded()
        {
            var file = TempFile();
            // Loading a path that has no file gives the defaults: the Home and Mentions timelines.
            var option = Option.Load(file);
            Assert.Equal(new[] { "Home", "Mentions" }, option.TimelineSettings.Select(s => s.Name));

            option.AddTimeline(TimelineSettingTemplate.Search);
            ((SearchTimelineSetting)option.TimelineSettings[2]).SearchText = "kiwi";
            option.AddTimeline(TimelineSettingTemplate.Messages);
            // Only AccessTokenTmp is set here, yet after reloading the secret is read through
            // UserInfo.AccessToken.
            option.AccessTokenTmp = new AccessToken { TokenValue = "token", TokenSecret = "secret" };
            option.Save();
            var loaded = Option.Load(file);

            // The runtime type of each setting must survive the save and load, so subclasses of
            // TimelineSetting must not be read back as the base type.
            Assert.Equal(new[] { typeof(TimelineSetting), typeof(TimelineSetting), typeof(SearchTimelineSetting), typeof(DirectMessageSetting) },
                loaded.TimelineSettings.Select(s => s.GetType()));
            Assert.Equal(TimelineSettingTemplate.Home.Generator().Url, loaded.TimelineSettings[0].Url);
            Assert.True(loaded.TimelineSettings[1].IsAuthRequired);
            Assert.Equal("kiwi", ((SearchTimelineSetting)loaded.TimelineSettings[2]).SearchText);
            Assert.Equal("token", loaded.AccessTokenTmp.TokenValue);
            Assert.Equal("secret", loaded.UserInfo.AccessToken.TokenSecret);

            // An older file with no UserInfo section still loads, with an empty account.
            File.WriteAllText(file, "<Option />");
            Assert.Null(Option.Load(file).UserInfo.AccessToken);
        }

        [Fact]
        public void TryMultipleRetriesOnWebExceptionUntilTheConditionHolds()
        {
            int calls = 0;
            // The action throws WebException on its first two calls. With five tries allowed, the
            // third call succeeds and the condition holds, so the result is true after 3 calls.
            Assert.True(WebUtility.TryMultiple(() => { if (++calls < 3) throw new WebException("down"); }, () => true, 5, TimeSpan.FromMilliseconds(1)));
            Assert.Equal(3, calls);

            calls = 0;
            // The condition never holds, so every try is used: 3 tries give 3 calls and a false
            // result.
            Assert.False(WebUtility.TryMultiple(() => calls++, () => false, 3, TimeSpan.FromMilliseconds(1)));
            Assert.Equal(3, calls);
        }
    }
}
