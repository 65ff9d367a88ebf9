// Stand-in for the maker's shared-data (OL renkei) service: hosts OLRenkeiServiceStandIn at the
// address the client reads (HKLM\SOFTWARE\Obtato\CommonApp\Debug, OLRenkeiSvcUrl) with the
// client's binding (HTTPS, MTOM, streamed). The HTTPS port needs a certificate bound to it
// (netsh http add sslcert on Windows). "/user:<access token>,<user id>,<Obtato id>,<last name>,<first
// name>" on the command line gives a user; the files given are put in as shared data.
namespace Obtato.Drive.OLRenkei.StandIn
{
    using System;
    using System.IO;
    using System.ServiceModel;
    using Obtato.Drive.OLRenkei.Interface;
    using Obtato.Drive.OLRenkei.Interface.DTO;

    internal static class Program
    {
        private static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("OLRenkeiService <https url> [/user:<access token>,<user id>,<Obtato id>,<last name>,<first name> ...] [data file ...]");
                return;
            }

            var service = new OLRenkeiServiceStandIn();
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i].StartsWith("/user:", StringComparison.Ordinal))
                {
                    var user = args[i].Substring(6).Split(',');
                    service.AddUser(user[0], new UserInfo { UserId = user[1], ObtatoId = user[2], LastName = user[3], FirstName = user[4] });
                    continue;
                }

                byte[] bytes = File.ReadAllBytes(args[i]);
                service.Add(new SharedData
                {
                    ServiceContractId = "SC" + i,
                    BusinessGroupId = "1",
                    BusinessGroupName = "Stand-in",
                    FileName = Path.GetFileName(args[i]),
                    Current = new SharedData.Version
                    {
                        SequenceNo = 0,
                        SaveDateTime = File.GetLastWriteTime(args[i]),
                        Bytes = bytes,
                        StreamInfo = new System.Collections.Generic.List<Interface.DTO.StreamInfo> { new Interface.DTO.StreamInfo(bytes.Length, Path.GetFileName(args[i])) },
                    },
                });
            }

            var binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport)
            {
                MessageEncoding = WSMessageEncoding.Mtom,
                TransferMode = TransferMode.Streamed,
                MaxReceivedMessageSize = long.MaxValue,
            };
            using (var host = new ServiceHost(service))
            {
                host.AddServiceEndpoint(typeof(IOLRenkeiService), binding, args[0]);
                host.Open();
                Console.WriteLine("listening at " + args[0] + "; Enter ends");
                Console.ReadLine();
            }
        }
    }
}
