/*
 * Tests drive the view models against accounts from StandIn: status-bar history, the submit
 * panel's posting, reply, retweet, direct message and URL shortening, the timeline-item cache's
 * conversation and per-user lookups, relative time strings, and the option dialog's
 * edit-and-cancel. Message and TimelineItemVMCache.Instance are static and shared by every test,
 * so tests find their items by text or user name rather than assuming an empty cache. Most tests
 * call the panel through Submit below, which waits until the post either closes the panel or
 * fails.
 */
using System;
using System.IO;
using System.Linq;
using WTwitter.Model.Framework;
using WTwitter.Model.Twitter.Utility;
using WTwitter.Model.UserData;
using WTwitter.ViewModel;
using Xunit;

namespace Client.Tests
{
    public class ViewModelTests
    {
        /// <summary>
        /// Returns true only if the panel raised RequestClose. The handler is attached before
        /// Submit so a close raised during the call is not missed. The wait also ends on the status
        /// message this helper treats as failure, so a refused post returns false instead of
        /// waiting on a close that never comes.
        /// </summary>
        static bool Submit(SubmitPanelViewModel panel)
        {
            var closed = false;
            panel.RequestClose += (sender, e) => closed = true;
            panel.Submit();
            StandIn.WaitUntil(() => closed || panel.StatusMessage == "投稿に失敗しました");
            return closed;
        }

        [Fact]
        public void StatusBarShowsTheLatestMessageAndTheLastTen()
        {
            var bar = new StatusBarViewModel(null);
            // Eleven messages are one more than the history keeps, so the oldest must drop out.
            for (int i = 1; i <= 11; i++) Message.Add(EventType.Progress, "message " + i);

            // Text carries a bracketed prefix before the message, so only the tail is compared.
            Assert.EndsWith("] message 11", bar.Text);
            var lines = bar.RecentMassages.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(10, lines.Length);
            // With ten kept out of eleven, the oldest remaining line is message 2; message 1 was
            // discarded.
            Assert.EndsWith("] message 2", lines.First());
        }

        [Fact]
        public void PostingClosesThePanelAndARefusedPostFails()
        {
            var pat = StandIn.SignIn("pat");
            var panel = new SubmitPanelViewModel(pat);
            // An empty text keeps the submit command disabled.
            Assert.False(panel.SubmitCommand.CanExecute(null));
            panel.EditingText = "first post";
            // "first post" is 10 characters, so 140 - 10 = 130 remain.
            Assert.Equal(130, panel.TextLimitRemain);

            Assert.True(Submit(panel));
            Assert.Equal("first post", Assert.Single(StandIn.Read(TimelineSettingTemplate.User, pat)).Text);
            // 141 characters is one over the limit, so the post fails and the panel stays open.
            Assert.False(Submit(new SubmitPanelViewModel(pat) { EditingText = new string('x', 141) }));
        }

        [Fact]
        public void ReplyCarriesTheReplyIdAndShowsTheConversation()
        {
            var rob = StandIn.SignIn("rob");
            StatusMethods.Update("question?", StandIn.SignIn("quin"));
            // The item is taken from rob's Home timeline and located by its text.
            var original = new TimelineItemViewModel(StandIn.Read(TimelineSettingTemplate.Home, rob).Single(i => i.Text == "question?"), rob);
            TimelineItemVMCache.Instance.Add(original);
            var panel = new SubmitPanelViewModel(rob, original.Item, null);

            panel.SetTextToReply();
            // The mention ends with a space, so the appended "answer" yields "@quin answer".
            Assert.Equal("@quin ", panel.EditingText);
            panel.EditingText += "answer";
            Assert.True(Submit(panel));
            var reply = new TimelineItemViewModel(StandIn.Read(TimelineSettingTemplate.User, rob).Single(i => i.Text == "@quin answer"), rob);
            Assert.Equal(original.Id, reply.InReplyTo);
            TimelineItemVMCache.Instance.Add(reply);
            // Both items must be in the cache for the walk to run from the reply back to the post
            // it answers, newest first.
            Assert.Equal(new[] { reply, original }, TimelineItemVMCache.Instance.GetSequenceOfConversation(reply).ToArray());
        }

        [Fact]
        public void UsersItemsComeFromTheCache()
        {
            var ann = StandIn.SignIn("ann");
            StatusMethods.Update("ben's own", StandIn.SignIn("ben"));
            StatusMethods.Update("ann's own", ann);
            var items = StandIn.Read(TimelineSettingTemplate.Home, ann).Select(i => new TimelineItemViewModel(i, ann)).ToList();
            items.ForEach(TimelineItemVMCache.Instance.Add);

            // Other tests also fill the cache, so only the author filter and the presence of ben's
            // post are checked.
            var bens = TimelineItemVMCache.Instance.GetAllItemsOf("ben").ToList();
            Assert.All(bens, item => Assert.Equal("ben", item.Name));
            Assert.Contains(bens, item => item.Text == "ben's own");
            Assert.DoesNotContain(bens, item => item.Text == "ann's own");
        }

        [Fact]
        public void RetweetPostsTheQuotedText()
        {
            var rob = StandIn.SignIn("rob");
            StatusMethods.Update("worth sharing", StandIn.SignIn("quin"));
            var panel = new SubmitPanelViewModel(rob, StandIn.Read(TimelineSettingTemplate.Home, rob).Single(i => i.Text == "worth sharing"), null);

            panel.SetTextToReTweet();
            Assert.True(Submit(panel));
            // The retweet is posted as new text in the form "RT @author: text".
            Assert.Contains(StandIn.Read(TimelineSettingTemplate.User, rob), i => i.Text == "RT @quin: worth sharing");
        }

        [Fact]
        public void DirectMessageGoesToTheItemsAuthor()
        {
            var sam = StandIn.SignIn("sam");
            StatusMethods.Update("dm me", sam);
            var zed = StandIn.SignIn("zed");
            // The item is read from the Public timeline with no account.
            var panel = new SubmitPanelViewModel(zed, StandIn.Read(TimelineSettingTemplate.Public, null).First(i => i.Text == "dm me"), null);

            panel.SetTextToMail();
            panel.EditingText = "private hello";
            Assert.True(Submit(panel));
            // Reads sam's message timeline; exactly one new message must be there, sent by zed.
            var mail = Assert.Single(StandIn.Read(new WTwitter.Model.Twitter.TwitterTimeline(TimelineSettingTemplate.Messages.Generator(), new WTwitter.Model.Twitter.Json.DirectMessageReader(), sam)).NewItems);
            Assert.Equal("private hello", mail.Text);
            Assert.Equal("zed", mail.User.ScreenName);
        }

        [Fact]
        public void ShorteningReplacesEachUrl()
        {
            var panel = new SubmitPanelViewModel(StandIn.SignIn("sam")) { EditingText = "see http://example.com/a and http://example.com/b" };
            panel.ShortenUrl();
            StandIn.WaitUntil(() => panel.StatusMessage == "URL短縮が完了しました");

            // Splitting on spaces works because a shortened URL contains no space.
            var urls = panel.EditingText.Split(' ').Where(word => word.StartsWith("http")).ToArray();
            // Two distinct results show each URL got its own short form.
            Assert.Equal(2, urls.Distinct().Count());
            Assert.All(urls, url => Assert.StartsWith(StandIn.BaseUrl + "/", url));
        }

        [Fact]
        public void RelativeTimeUsesTheLargestUnit()
        {
            var zed = StandIn.SignIn("zed");
            Func<TimeSpan, string> relative = age => new TimelineItemViewModel(ModelTests.Item(1, "zed", "x", age), zed).RelativeTimeString;

            // The count is truncated, not rounded: 3.5 days gives 3, 90 minutes gives 1, and 330
            // seconds (5.5 minutes) gives 5.
            Assert.Equal("3日前", relative(TimeSpan.FromDays(3.5)));
            Assert.Equal("1時間前", relative(TimeSpan.FromMinutes(90)));
            Assert.Equal("5分前", relative(TimeSpan.FromSeconds(330)));
            // A creation time five minutes in the future gives a zero count.
            Assert.Equal("0秒前", relative(TimeSpan.FromMinutes(-5)));
        }

        [Fact]
        public void OptionDialogEditsTimelinesAndCancelRestoresThem()
        {
            // A new GUID file name means no file from an earlier run is loaded.
            var option = new OptionViewModel(Option.Load(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml")));
            var before = option.TimelineSettings.ToArray();
            option.BeginEdit();

            option.SelectedTemplate = TimelineSettingTemplate.Search;
            option.AddTimelineCommand.Execute(null);
            // Index 2 is the Search timeline just appended after Home and Mentions.
            option.SelectedTimeline = option.TimelineSettings[2];
            option.UpTimelineCommand.Execute(null);
            Assert.Equal(new[] { "Home", "Search", "Mentions" }, option.TimelineSettings.Select(s => s.Name).ToArray());
            option.SelectedTimeline = option.TimelineSettings[0];
            // Home moves to index 1 and stays selected, so it is the one renamed and removed.
            option.DownTimelineCommand.Execute(null);
            option.SelectedTimeline.Name = "Renamed";
            option.RemoveTimelineCommand.Execute(null);
            Assert.Equal(new[] { "Search", "Mentions" }, option.TimelineSettings.Select(s => s.Name).ToArray());
            option.UserInfo.UserName = "changed";

            option.CancelEdit();
            // before holds the same instances, so this checks that the list order, the removal and
            // the addition are all undone.
            Assert.Equal(before, option.TimelineSettings.ToArray());
            // before[0] is the Home object that was renamed, so this shows CancelEdit also reverts
            // its Name.
            Assert.Equal("Home", before[0].Name);
            Assert.Null(option.UserInfo.UserName);
        }
    }
}
