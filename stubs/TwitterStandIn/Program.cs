// Stand-in for the microblogging service and for bit.ly's shorten call, so that the client can be
// run and tested where neither can be reached. Started as:
//   mono TwitterStandIn.exe PORT alice:secret bob:secret 'alice>bob'
// (accounts as name:password; a>b means a follows b). Point the client at it with API_SERVER.
using System;
using System.Linq;
using System.Threading;

namespace TwitterStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new StandInServer(int.Parse(args[0]), args.Skip(1));
            server.Start();
            Console.WriteLine("Stand-in listening on " + server.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
