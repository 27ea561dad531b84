/*
 * Integration tests that run the program's service classes against the server started by StandIn.
 * They cover sign-in and follow relations, the home, message and search timelines, the all tab,
 * favourites, rate limits and OAuth sign-in with a PIN. Each test signs in its own accounts with
 * StandIn.SignIn and posts with StatusMethods or DirectMessageMethod. It then reads a timeline
 * through StandIn.Read, which starts the timeline's asynchronous update and waits for its
 * TimelineRead event. The follow relations checked here come from the pairs that StandIn passes to
 * the server, so changing those pairs changes what these tests expect.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using WTwitter.Model.Framework;
using WTwitter.Model.SearchTwitter;
using WTwitter.Model.Twitter;
using WTwitter.Model.Twitter.Json;
using WTwitter.Model.Twitter.Utility;
using WTwitter.Model.UserData;
using WTwitter.ViewModel;
using Xunit;

namespace Client.Tests
{
    /// <summary>The jobs that talk to the service, through the program's classes and the stand-in.</summary>
    public class ServiceTests
    {
        [Fact]
        public void SignInLoadsTheUserAndTheFollowRelations()
        {
            // The server gets the pairs ann>ben, ben>ann, ann>cat and dan>ann. So from ann's side,
            // ben is a Friend, cat is Following, dan is Followed, and eve has no relation (None).
            var ann = StandIn.SignIn("ann");
            Assert.Equal(AuthState.Verified, ann.AuthState);
            Assert.Equal("ann", ann.User.ScreenName);
            Assert.Equal(FriendType.Friend, new UserViewModel(StandIn.SignIn("ben").User, ann.User).FriendType);
            Assert.Equal(FriendType.Following, new UserViewModel(StandIn.SignIn("cat").User, ann.User).FriendType);
            Assert.Equal(FriendType.Followed, new UserViewModel(StandIn.SignIn("dan").User, ann.User).FriendType);
            Assert.Equal(FriendType.None, new UserViewModel(StandIn.SignIn("eve").User, ann.User).FriendType);

            // A wrong password makes verification return false and sets AuthState to
            // FailedToVerify.
            var wrong = new AuthInfo { UserName = "ann", Password = "wrong" };
            Assert.False(wrong.VerifyCredential());
            Assert.Equal(AuthState.FailedToVerify, wrong.AuthState);

            // The service's cursors are 64-bit numbers.
            var page = (IdList)new DataContractJsonSerializer(typeof(IdList)).ReadObject(new MemoryStream(
                Encoding.UTF8.GetBytes("{\"ids\":[2],\"next_cursor\":1374004777531007833,\"previous_cursor\":-1}")));
            Assert.Equal(1374004777531007833, page.NextCursor);
        }

        [Fact]
        public void HomeTimelineReadsOwnAndFollowedStatusesThenOnlyNewOnes()
        {
            // The pair tom>jim makes tom follow jim but not kim, so kim's post must not reach
            // tom's home timeline.
            var tom = StandIn.SignIn("tom");
            var jim = StandIn.SignIn("jim");
            StatusMethods.Update("jim 1", jim);
            StatusMethods.Update("kim 1", StandIn.SignIn("kim"));
            StatusMethods.Update("tom 1", tom);
            var timeline = new TwitterTimeline(TimelineSettingTemplate.Home.Generator(), new TwitterItemsReader(), tom);

            // Newest first: "tom 1" comes before "jim 1", and "kim 1" is left out.
            Assert.Equal(new[] { "tom 1", "jim 1" }, StandIn.Read(timeline).NewItems.Select(i => i.Text).ToArray());
            StatusMethods.Update("jim 2", jim);
            // A second read returns only what arrived since the first one. A third read with
            // nothing new reports NoNewItems.
            Assert.Equal(new[] { "jim 2" }, StandIn.Read(timeline).NewItems.Select(i => i.Text).ToArray());
            Assert.Equal(TimelineReadResult.NoNewItems, StandIn.Read(timeline).ResultType);
        }

        [Fact]
        public void DirectMessagesAreReadByTheMessagesTimeline()
        {
            var leo = StandIn.SignIn("leo");
            // The text contains angle brackets, so the check below shows the message comes back
            // exactly as sent.
            DirectMessageMethod.New("leo", "hi <leo>", StandIn.SignIn("mia"));

            var read = StandIn.Read(new TwitterTimeline(TimelineSettingTemplate.Messages.Generator(), new DirectMessageReader(), leo));
            var item = Assert.Single(read.NewItems);
            Assert.Equal(ItemType.DirectMessage, item.Type);
            Assert.Equal("hi <leo>", item.Text);
            Assert.Equal("mia", item.User.ScreenName);
            // Sending to an account the server does not know ends in a WebException.
            Assert.Throws<WebException>(() => DirectMessageMethod.New("nobody", "hi", leo));
        }

        [Fact]
        public void SearchFindsMatchingStatusesWithoutSignIn()
        {
            var sue = StandIn.SignIn("sue");
            StatusMethods.Update("Kiwi & <b>lime</b>", sue);
            StatusMethods.Update("apple", sue);
            var setting = (SearchTimelineSetting)TimelineSettingTemplate.Search.Generator();
            // The terms differ in case and order from the post, so matching must ignore case and
            // take the words separately. "apple" contains neither term and is not returned.
            setting.SearchText = "LIME kiwi";

            // A plain Timeline with null auth info reads the search results without signing in.
            var item = Assert.Single(StandIn.Read(new Timeline(setting, new SearchTwitterItemsReader(), null)).NewItems);
            Assert.Equal("Kiwi & <b>lime</b>", item.Text);
            Assert.Equal("sue", item.User.ScreenName);
            // CreatedAt is compared with local time, allowing a minute either way.
            Assert.InRange(item.CreatedAt, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ASearchReadWhoseEveryTryFailsIsReportedAsFailed()
        {
            // The server does not serve this path, so every try of the read fails.
            var timeline = new Timeline(new TimelineSetting { Url = StandIn.BaseUrl + "/missing.json" }, new SearchTwitterItemsReader(), null);
            ReadTimelineEventArgs read = null;
            timeline.TimelineRead += (sender, e) => read = e;

            // UpdateAsync returns before the read ends, so the test waits for the event itself.
            // StandIn.Read is not used because it asserts there is no error.
            timeline.UpdateAsync();
            StandIn.WaitUntil(() => read != null);
            // The failure is reported through the result type, and no items are added to the
            // timeline.
            Assert.Equal(TimelineReadResult.UnexpectedErrorOccurred, read.ResultType);
            Assert.Empty(timeline.AllItems);
        }

        [Fact]
        public void AllTabPassesOnEachSourcesRead()
        {
            var gus = StandIn.SignIn("gus");
            StatusMethods.Update("gus 1", gus);
            // The source is read by itself. That read must raise the all tab's TimelineRead with
            // the all tab as sender and put the source's item into the all tab's AllItems.
            var source = new TwitterTimeline(TimelineSettingTemplate.User.Generator(), new TwitterItemsReader(), gus);
            var all = new MultiSourceTimeline(gus);
            all.AddTimeline(source);
            object sender = null;
            all.TimelineRead += (s, e) => sender = s;

            StandIn.Read(source);
            Assert.Same(all, sender);
            Assert.Equal("gus 1", Assert.Single(all.AllItems).Text);
        }

        [Fact]
        public void FavouriteIsSetAndClearedOnTheService()
        {
            var uma = StandIn.SignIn("uma");
            StatusMethods.Update("like me", uma);
            // Reads uma's own timeline to get her single post as an item.
            var item = new TimelineItemViewModel(StandIn.Read(TimelineSettingTemplate.User, uma).Single(), uma);

            // The first toggle marks the post as favourite on the service, and a new read of the
            // Favorites timeline shows it.
            item.ToggleFavoriteCommand.Execute(null);
            Assert.True(item.Favorited);
            Assert.True(Assert.Single(StandIn.Read(TimelineSettingTemplate.Favorites, uma)).Favorited);
            // Asking again to set the favourite returns true, and Favorites still holds a single
            // item.
            Assert.True(((TwitterItem)item.Item).RequestToChangeFavoritedValue(true, uma));
            Assert.Single(StandIn.Read(TimelineSettingTemplate.Favorites, uma));
            // The second toggle clears the favourite, and Favorites is empty afterwards.
            item.ToggleFavoriteCommand.Execute(null);
            Assert.False(item.Favorited);
            Assert.Empty(StandIn.Read(TimelineSettingTemplate.Favorites, uma));
        }

        [Fact]
        public void RateLimitStatusCountsDown()
        {
            var vic = StandIn.SignIn("vic");
            // Nothing runs between the two queries, so the one-hit drop checked below comes from
            // the first query itself. The hourly limit is expected to be 150.
            var first = AccountMethod.RateLimitStatus(vic);
            var second = AccountMethod.RateLimitStatus(vic);
            Assert.Equal(150, first.HourlyLimit);
            Assert.Equal(first.RemainingHits - 1, second.RemainingHits);
        }

        [Fact]
        public void OAuthSignInWithAPinIsSavedAndUsed()
        {
            // Also makes sure StandIn's static constructor has run, so the server is listening and
            // API_SERVER is set before the option view model is built.
            StandIn.SignIn("oli");
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            var settings = Option.Load(file);
            var option = new OptionViewModel(settings);
            // Changes go through BeginEdit and CommitEdit. With IsUseOAuth on, each commit below
            // is expected to exchange the current Verifier for an access token.
            option.BeginEdit();
            option.UserInfo.IsUseOAuth = true;
            // No browser opens on this machine: the test plays its part with the page's URL.
            var opening = Record.Exception(() => option.OpenAuthorizePageCommand.Execute(null));
            Assert.True(opening == null || opening is Win32Exception);
            // Fetches the authorize page with basic credentials for oli and takes the PIN from the
            // element with id "pin".
            var page = WebRequest.Create(option.AuthorizeUrl);
            page.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("oli:secret"));
            string pin;
            using (var reader = new StreamReader(page.GetResponse().GetResponseStream()))
            {
                pin = Regex.Match(reader.ReadToEnd(), "id=\"pin\">(\\d+)<").Groups[1].Value;
            }

            MessageInfo refused = null;
            // Keeps the last message raised, so a refused verifier can be seen as an Error
            // message.
            Message.MessageAdded += (sender, e) => refused = e.Item;
            // The verifier "0" is refused: an Error message is raised and AccessTokenTmp stays
            // null.
            option.Verifier = "0";
            option.CommitEdit();
            Assert.Equal(EventType.Error, refused.Type);
            Assert.Null(settings.AccessTokenTmp);
            // Committing the PIN from the page stores the token, and Save writes it. After a
            // reload, OAuth is still on and the credential verifies as oli.
            option.Verifier = pin;
            option.CommitEdit();
            option.Save();
            var info = Option.Load(file).UserInfo;
            Assert.True(info.IsUseOAuth);
            Assert.True(info.VerifyCredential());
            Assert.Equal("oli", info.User.ScreenName);
        }
    }
}
