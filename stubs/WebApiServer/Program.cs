// Stand-in for the maker's portal and collector web API: runs WebApiServer on
// http://localhost:<port>/ with its folder (WebApiServer.exe <port> <folder>). The client reaches it
// when its BaseUrl (HKCU\Software\Obtato\CommonApp\WebApi) is that address.
namespace Obtato.CommonApp.WebApi.StandIn
{
    using System;
    using System.IO;
    using System.Threading;

    internal static class Program
    {
        private static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("WebApiServer <port> <folder>");
                return;
            }

            Directory.CreateDirectory(args[1]);
            new WebApiServer(args[1], int.Parse(args[0]));
            Console.WriteLine("listening at http://localhost:" + args[0] + "/ on " + args[1] + "; Ctrl+C ends");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
