// Stand-in for the maker's portal and collector web API: runs WebApiServer on
// http://localhost:<port>/ with its folder, both from the command line (WebApiServer.exe <port>
// <folder>) or else from HKCU\Software\Obtato\WebApiStandIn (values "Port" and "Folder"). The
// client reaches it when its BaseUrl (HKCU\Software\Obtato\CommonApp\WebApi) is that address.
namespace Obtato.CommonApp.WebApi.StandIn
{
    using System;
    using System.IO;
    using System.Threading;
    using Microsoft.Win32;

    internal static class Program
    {
        private static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : null;
            string folder = args.Length > 1 ? args[1] : null;
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Obtato\WebApiStandIn"))
            {
                port = port ?? (key == null ? null : key.GetValue("Port")?.ToString());
                folder = folder ?? (key == null ? null : key.GetValue("Folder") as string);
            }

            if (port == null || folder == null)
            {
                Console.WriteLine("WebApiServer <port> <folder>");
                return;
            }

            Directory.CreateDirectory(folder);
            new WebApiServer(folder, int.Parse(port));
            Console.WriteLine("listening at http://localhost:" + port + "/ on " + folder + "; Ctrl+C ends");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
