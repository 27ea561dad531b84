using System;
using System.Linq;
using WTwitter.Model.Framework;
using WTwitter.ViewModel;
using Xunit;

namespace Client.Tests
{
    public class ViewModelTests
    {
        [Fact]
        public void StatusBarShowsTheLatestMessageAndTheLastTen()
        {
            var bar = new StatusBarViewModel(null);
            for (int i = 1; i <= 11; i++) Message.Add(EventType.Progress, "message " + i);

            Assert.EndsWith("] message 11", bar.Text);
            var lines = bar.RecentMassages.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(10, lines.Length);
            Assert.EndsWith("] message 2", lines.First());
        }
    }
}
