// Stand-in for the maker's portal and collector web API that WebApiClient (stubs/CCProxyServices)
// posts JSON to as <BaseUrl>/<api>. It listens on http://localhost:<port>/ only and answers each API
// from its folder: mypage.json holds the My Page messages (each for everyone, or only for the user
// "UserId" or for the holders of the service contract "SvcId"), delivery.json the centre's messages
// (the client's JSON names), read/<user id>.json the read marks kept per user, collector.log the
// collector uploads, one line each. An API is one entry of the table in the constructor: its name
// and a method from the request body to the reply.
namespace Obtato.CommonApp.WebApi.StandIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Runtime.Serialization.Json;
    using System.Threading;
    using Obtato.CommonApp.CCProxy.Communication.Communicate;
    using Obtato.CommonApp.CCProxy.Communication.DataDef;

    public sealed class WebApiServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        private readonly Dictionary<string, Func<string, object>> apis;

        private readonly string folder;

        public WebApiServer(string folder, int port)
        {
            this.folder = folder;
            this.apis = new Dictionary<string, Func<string, object>>
            {
                { "uinfomyportal", this.MyPortal },
                { "deliverymessage", this.DeliveryMessages },
                { "messageread", this.MessageRead },
                { "collector", this.Collector },
            };
            this.listener.Prefixes.Add("http://localhost:" + port + "/");
            this.listener.Start();
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            this.listener.Close();
        }

        /// <summary>
        /// マイページのメッセージ: 利用者に宛てたものを、既読かどうかを付けて返します。
        /// </summary>
        private object MyPortal(string body)
        {
            var user = Read<LoginInfo>(body);
            var info = user.UserInfo ?? new UInfoAR();
            var contracts = (info.ContractInfoList ?? new ContractInfoListMyportal())
                .Concat((info.UserBnsDataList ?? new List<UserBnsData>()).SelectMany(b => b.ContractInfoList ?? new ContractInfoListMyportal()))
                .Select(c => c.SvcId).ToList();
            var read = this.ReadMarksOf(user.UserId);
            return new MyPortalMessageList
            {
                Messages = this.Load<List<Message>>("mypage.json")
                    .Where(m => (m.UserId == null || m.UserId == user.UserId) && (m.SvcId == null || contracts.Contains(m.SvcId)))
                    .Select(m => new MyPortalMessage { Id = m.Id, Title = m.Title, Url = m.Url, IsRead = read.PersonalIds.Contains(m.Id) })
                    .ToList(),
            };
        }

        /// <summary>
        /// 配信メッセージ: 利用者が既読にしたかどうかを付けて返します。
        /// </summary>
        private object DeliveryMessages(string body)
        {
            var read = this.ReadMarksOf(Read<LoginInfo>(body).UserId);
            var messages = this.Load<List<Delivery>>("delivery.json");
            messages.ForEach(m => m.IsAlreadyRead = read.Ids.Contains(m.id));
            return messages;
        }

        /// <summary>
        /// 既読: 利用者の既読に加えて保存します。
        /// </summary>
        private object MessageRead(string body)
        {
            var marks = Read<ReadMarks>(body);
            var kept = this.ReadMarksOf(marks.UserId);
            marks.Ids = kept.Ids.Union(marks.Ids).ToList();
            marks.PersonalIds = kept.PersonalIds.Union(marks.PersonalIds).ToList();
            Directory.CreateDirectory(Path.Combine(this.folder, "read"));
            File.WriteAllText(Path.Combine(this.folder, ReadMarksName(marks.UserId)), Write(marks));
            return new object();
        }

        /// <summary>
        /// 操作ログの収集: 1 回分を 1 行として保存します。
        /// </summary>
        private object Collector(string body)
        {
            File.AppendAllText(Path.Combine(this.folder, "collector.log"), body + Environment.NewLine);
            return new object();
        }

        private ReadMarks ReadMarksOf(string userId)
        {
            return this.Load<ReadMarks>(ReadMarksName(userId));
        }

        private static string ReadMarksName(string userId)
        {
            return Path.Combine("read", Uri.EscapeDataString(userId ?? string.Empty) + ".json");
        }

        private T Load<T>(string name) where T : new()
        {
            var path = Path.Combine(this.folder, name);
            return File.Exists(path) ? Read<T>(File.ReadAllText(path)) : new T();
        }

        private static T Read<T>(string json)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
            }
        }

        private static string Write(object value)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(value.GetType()).WriteObject(stream, value);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    var context = this.listener.GetContext();
                    using (var response = context.Response)
                    {
                        Func<string, object> api;
                        if (!this.apis.TryGetValue(context.Request.Url.AbsolutePath.Trim('/'), out api))
                        {
                            response.StatusCode = 404;
                            continue;
                        }

                        try
                        {
                            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                            {
                                var bytes = Encoding.UTF8.GetBytes(Write(api(reader.ReadToEnd())));
                                response.ContentType = "application/json; charset=utf-8";
                                response.OutputStream.Write(bytes, 0, bytes.Length);
                            }
                        }
                        catch (Exception ex) when (!(ex is HttpListenerException))
                        {
                            response.StatusCode = 500;
                        }
                    }
                }
            }
            catch (HttpListenerException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// マイページのメッセージ（フォルダに置くもの）
        /// </summary>
        public class Message
        {
            public string Id { get; set; }

            public string Title { get; set; }

            public string Url { get; set; }

            /// <summary>宛先の利用者（null: 全員）</summary>
            public string UserId { get; set; }

            /// <summary>宛先のサービス契約（null: 全員）</summary>
            public string SvcId { get; set; }
        }

        /// <summary>
        /// 配信メッセージ（フォルダに置くもの、クライアントの JSON の項目名）
        /// </summary>
        public class Delivery
        {
            public int id { get; set; }

            public string title { get; set; }

            public string body { get; set; }

            public string url_link { get; set; }

            public List<int?> product_id { get; set; }

            public List<DeliveryProduct> delivery_message_product { get; set; }

            public int MessageType { get; set; }

            public bool IsAlreadyRead { get; set; }
        }

        public class DeliveryProduct
        {
            public int id { get; set; }
        }

        /// <summary>
        /// 利用者の既読（既読の要求と保存の形）
        /// </summary>
        public class ReadMarks
        {
            public string UserId { get; set; }

            public List<int> Ids { get; set; } = new List<int>();

            public List<string> PersonalIds { get; set; } = new List<string>();
        }
    }
}
