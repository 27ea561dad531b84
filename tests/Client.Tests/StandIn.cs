/*
 * Starts one StandInServer for the whole test run and gives tests helpers to sign in, read a
 * timeline and poll for a condition. The static constructor runs before the first member of
 * StandIn is used, so the server is started and API_SERVER is set before that first use. Read adds
 * a handler to TimelineRead, calls UpdateAsync, polls with WaitUntil and then removes the handler,
 * so the test thread is blocked until the event fires.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TwitterStandIn;
using WTwitter.Model.Framework;
using WTwitter.Model.Twitter;
using WTwitter.Model.UserData;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The service's stand-in, started once on a free loopback port, with API_SERVER pointing the
    /// program at it. Each test signs in with accounts of its own.
    /// </summary>
    internal static class StandIn
    {
        static readonly StandInServer Server;

        static StandIn()
        {
            // Listening on port 0 lets the operating system pick a free loopback port. The probe
            // reads that port number, then stops, and the number is passed to the server.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Entries of the form "name:password" create accounts, each with the password "secret"
            // that SignIn uses. Entries of the form "a>b" set follow relations, which the tests
            // treat as a following b.
            var server = new StandInServer(port, new[]
            {
                "ann:secret", "ben:secret", "cat:secret", "dan:secret", "eve:secret", "tom:secret", "jim:secret", "kim:secret",
                "mia:secret", "leo:secret", "sue:secret", "gus:secret", "pat:secret", "quin:secret", "rob:secret", "sam:secret",
                "uma:secret", "vic:secret", "oli:secret", "zed:secret",
                "ann>ben", "ben>ann", "ann>cat", "dan>ann", "tom>jim", "rob>quin",
            });
            server.Start();
            // Set only after Start, so anything reading the address finds the server already
            // running.
            Environment.SetEnvironmentVariable("API_SERVER", server.BaseUrl);
            Server = server;
        }

        public static string BaseUrl
        {
            get { return Server.BaseUrl; }
        }

        /// <summary>Signs in as MainWindowViewModel does: verify, then load the follow ids.</summary>
        public static AuthInfo SignIn(string name)
        {
            // Every account uses the password "secret". If verification fails, the assert fails
            // the test at this point.
            var info = new AuthInfo { UserName = name, Password = "secret" };
            Assert.True(info.VerifyCredential());
            // Loads both id lists, which ServiceTests relies on when UserViewModel works out
            // friend types.
            info.User.LoadFollowersIds(info);
            info.User.LoadFollowingIds(info);
            return info;
        }

        /// <summary>
        /// Returns the first TimelineRead result after UpdateAsync and asserts it has no error, so
        /// reads that are expected to fail must wait for the event themselves.
        /// </summary>
        public static ReadTimelineEventArgs Read(ITimeline timeline)
        {
            ReadTimelineEventArgs result = null;
            EventHandler<ReadTimelineEventArgs> handler = (sender, e) => result = e;
            timeline.TimelineRead += handler;
            timeline.UpdateAsync();
            WaitUntil(() => result != null);
            // Removing the handler keeps it from overwriting result on later reads of the same
            // timeline.
            timeline.TimelineRead -= handler;
            Assert.Null(result.Error);
            return result;
        }

        public static List<ITimelineItem> Read(TimelineSettingTemplate template, AuthInfo info)
        {
            // A new TwitterTimeline is built on each call, so the result is what the first read of
            // that template returns, not only items that are new since an earlier call.
            return Read(new TwitterTimeline(template.Generator(), new TwitterItemsReader(), info)).NewItems;
        }

        /// <summary>
        /// Checks the condition every 20 ms and fails with "timed out" once 60 seconds have passed.
        /// </summary>
        public static void WaitUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "timed out");
                Thread.Sleep(20);
            }
        }
    }
}
