// Stand-in for the maker's shared-data (OL renkei) service behind IOLRenkeiService. It keeps the
// shared data it is given in memory: a list per business group, a lock (exclusive key) per data,
// temporary saves, reflected versions, the settlement date and the comments with read marks. A
// caller is the user its access token was given for (AddUser): locks, versions and comments are
// kept under that user and answered with the user's ids and name; a token it was not given is
// refused where a user is recorded. The list holds the drive folder's files too (DriveFolder of the
// drive client stand-in). Reflected data is taken in at once, so no item waits to be processed
// (ProcessingState 0). Parameters travel as DataContract XML, comment bodies as JSON, as the
// client's OLRenkei code writes and reads them.
namespace Obtato.Drive.OLRenkei.StandIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.ServiceModel;
    using System.Text;
    using Obtato.CommonApp.CCProxy.Communication.DTYD;
    using Obtato.Drive.OLRenkei.Interface;
    using Obtato.Drive.OLRenkei.Interface.Container;
    using Obtato.Drive.OLRenkei.Interface.DotNet35;
    using Obtato.Drive.OLRenkei.Interface.DTO;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class OLRenkeiServiceStandIn : IOLRenkeiService
    {
        /// <summary>アクセストークンが不明</summary>
        public const int NotLoggedIn = 1010;

        /// <summary>データがない</summary>
        public const int NotFound = 1030;

        /// <summary>排他キーが一致しない</summary>
        public const int KeyMismatch = 1040;

        /// <summary>他の人が監査中</summary>
        public const int Locked = 1050;

        private readonly Dictionary<string, SharedData> data = new Dictionary<string, SharedData>();

        private readonly Dictionary<string, UserInfo> users = new Dictionary<string, UserInfo>();

        private readonly List<resCommentInfo> comments = new List<resCommentInfo>();

        private readonly List<resKidokuInfo> readMarks = new List<resKidokuInfo>();

        private readonly Guid sessionId = Guid.NewGuid();

        /// <summary>
        /// 共有データを登録します（データの持ち主が最初に置くもの）。
        /// </summary>
        public void Add(SharedData item)
        {
            this.data[item.ServiceContractId] = item;
        }

        /// <summary>
        /// アクセストークンを持つ利用者を登録します（ログインの代わり）。
        /// </summary>
        public void AddUser(string accessToken, UserInfo user)
        {
            this.users[accessToken] = user;
        }

        public MessageContainer GetDataList(MessageContainer container)
        {
            var groups = this.data.Values.GroupBy(d => new { d.BusinessGroupId, d.BusinessGroupName })
                .Select(g => new OLYDDataList
                {
                    BusinessGroupId = g.Key.BusinessGroupId,
                    BusinessGroupName = g.Key.BusinessGroupName,
                    Kind = DataKind.Ol,
                    OLYDData = g.Select(ToDto).ToList(),
                }).Concat(DriveFolder.List()).ToList();
            return Message(new ResponseCollection<OLYDDataList> { ResultInfo = Ok(), Collection = groups, SessionId = this.sessionId });
        }

        public MessageContainer GetAuditPeriod(MessageContainer container)
        {
            var request = Read<RequestBase>(container.Parameter);
            SharedData item;
            if (!this.data.TryGetValue(request.ServiceContractId, out item))
            {
                return Message(new ResponseCollection<OlResponsePeriod> { ResultInfo = Error(NotFound) });
            }

            int year = DateTime.Today.Year;
            Func<int, OlResponseYear> fiscal = y => new OlResponseYear
            {
                FisicalYear = y,
                Months = Enumerable.Range(0, 12).Select(i => new OlResponseMonth { Index = (byte)i, Month = (item.SettlementMonth + i) % 12 + 1, IsAudit = i == 0 }).ToList(),
            };
            var period = new OlResponsePeriod { Years = new List<OlResponseYear> { fiscal(year), fiscal(year - 1) } };
            return Message(new ResponseCollection<OlResponsePeriod> { ResultInfo = Ok(), Collection = new List<OlResponsePeriod> { period }, OLYDData = ToDto(item) });
        }

        public StreamContainer GetAuditDataBegin(MessageContainer container)
        {
            var request = Read<RequestBase>(container.Parameter);
            return this.Lock(request, false);
        }

        public StreamContainer GetAuditDataIntercept(MessageContainer container)
        {
            var request = Read<RequestBase>(container.Parameter);
            return this.Lock(request, true);
        }

        public MessageContainer ResumeEdit(MessageContainer container)
        {
            var request = Read<RequestBase>(container.Parameter);
            SharedData item;
            int error = this.CheckLock(request.ServiceContractId, request.ExclusiveKey, out item);
            return Message(new ResponseBase { ResultInfo = error == 0 ? Ok() : Error(error), OLYDData = item == null ? null : ToDto(item) });
        }

        public MessageContainer ReleaseExclusion(MessageContainer container)
        {
            var request = Read<RequestBase>(container.Parameter);
            SharedData item;
            if (!this.data.TryGetValue(request.ServiceContractId, out item))
            {
                return Message(new ResponseBase { ResultInfo = Error(NotFound) });
            }

            item.ExclusiveKey = null;
            item.ExclusiveUser = null;
            item.ExclusiveDateTime = null;
            item.TemporarySaves.Clear();
            return Message(new ResponseBase { ResultInfo = Ok(), OLYDData = ToDto(item) });
        }

        public MessageContainer GetHistolyList(MessageContainer container)
        {
            var request = Read<RequestBase>(container.Parameter);
            SharedData item;
            int error = this.CheckLock(request.ServiceContractId, request.ExclusiveKey, out item);
            if (error != 0)
            {
                return Message(new ResponseCollection<ChoiceList> { ResultInfo = Error(error) });
            }

            return Message(new ResponseCollection<ChoiceList> { ResultInfo = Ok(), Collection = Choices(item, item.TemporarySaves), OLYDData = ToDto(item) });
        }

        public StreamContainer GetAuditDataHistoly(MessageContainer container)
        {
            var request = Read<RequestBase>(container.Parameter);
            SharedData item;
            int error = this.CheckLock(request.ServiceContractId, request.ExclusiveKey, out item);
            var version = error == 0 ? item.TemporarySaves.FirstOrDefault(v => v.SequenceNo == request.SequenceNo) : null;
            return Stream(item, version, error != 0 ? error : (version == null ? NotFound : 0));
        }

        public MessageContainer SaveHistory(StreamContainer container)
        {
            return this.Store(container, false);
        }

        public MessageContainer Reflect(StreamContainer container)
        {
            return this.Store(container, true);
        }

        public MessageContainer GetAchieveList(MessageContainer container)
        {
            var request = Read<RequestBase>(container.Parameter);
            SharedData item;
            if (!this.data.TryGetValue(request.ServiceContractId, out item))
            {
                return Message(new ResponseCollection<ChoiceList> { ResultInfo = Error(NotFound) });
            }

            return Message(new ResponseCollection<ChoiceList> { ResultInfo = Ok(), Collection = Choices(item, item.Reflected), OLYDData = ToDto(item) });
        }

        public StreamContainer DownloadAchieveData(MessageContainer container)
        {
            var request = Read<RequestBase>(container.Parameter);
            SharedData item;
            this.data.TryGetValue(request.ServiceContractId, out item);
            var version = item == null ? null : item.Reflected.FirstOrDefault(v => v.SequenceNo == request.SequenceNo);
            return Stream(item, version, version == null ? NotFound : 0);
        }

        public MessageContainer SetSettlementDate(MessageContainer container)
        {
            var request = Read<RequestBase>(container.Parameter);
            SharedData item;
            if (!this.data.TryGetValue(request.ServiceContractId, out item))
            {
                return Message(new ResponseBase { ResultInfo = Error(NotFound) });
            }

            item.SettlementMonth = request.SettlementMonth;
            item.SettlementDay = request.SettlementDay;
            return Message(new ResponseBase { ResultInfo = Ok(), OLYDData = ToDto(item) });
        }

        public CommentMessageContainer GetCommentInfo(CommentMessageContainer container)
        {
            var request = Read<CommentInfoDto>(container.Parameter);
            var selected = request.GetMode == CommentSearchCondition.THREAD
                ? this.comments.Where(c => c.ServiceType == request.ServiceType && c.ServiceKey == request.ServiceKey)
                : this.comments;
            var marks = request.GetMode == CommentSearchCondition.THREAD
                ? this.readMarks.Where(m => m.ServiceType == request.ServiceType && m.ServiceKey == request.ServiceKey)
                : this.readMarks;
            return Comment(new BodyInfo { CommentInfo = selected.ToList(), KidokuInfo = marks.ToList() });
        }

        public CommentMessageContainer EntryCommentInfo(CommentMessageContainer container)
        {
            var request = Read<CommentInfoDto>(container.Parameter);
            UserInfo user;
            if (!this.users.TryGetValue(request.AccessToken ?? string.Empty, out user))
            {
                return Comment(new BodyInfo(), NotLoggedIn);
            }

            this.comments.Add(new resCommentInfo
            {
                ServiceType = request.ServiceType,
                ServiceKey = request.ServiceKey,
                CommentId = Guid.NewGuid(),
                CommentDateTime = DateTime.Now,
                UserName = user.LastName + " " + user.FirstName,
                ObtatoId = user.ObtatoId,
                CommentText = request.CommentText,
            });
            return Comment(new BodyInfo());
        }

        public CommentMessageContainer EntryKidokuInfo(CommentMessageContainer container)
        {
            var request = Read<CommentInfoDto>(container.Parameter);
            this.readMarks.RemoveAll(m => m.ServiceType == request.ServiceType && m.ServiceKey == request.ServiceKey);
            this.readMarks.Add(new resKidokuInfo { ServiceType = request.ServiceType, ServiceKey = request.ServiceKey, LastReadDateTime = request.LastAlreadyReadDatetime, LaterLookFlg = request.LaterLookFlg });
            return Comment(new BodyInfo());
        }

        private StreamContainer Lock(RequestBase request, bool intercept)
        {
            SharedData item;
            UserInfo user;
            if (!this.data.TryGetValue(request.ServiceContractId, out item))
            {
                return Stream(null, null, NotFound);
            }

            if (!this.users.TryGetValue(request.AccessToken ?? string.Empty, out user))
            {
                return Stream(item, null, NotLoggedIn);
            }

            if (item.ExclusiveKey != null && item.ExclusiveUser.UserId != user.UserId && !intercept)
            {
                return Stream(item, null, Locked);
            }

            item.ExclusiveKey = Guid.NewGuid().ToString();
            item.ExclusiveUser = user;
            item.ExclusiveDateTime = DateTime.Now;
            item.TemporarySaves.Clear();
            return Stream(item, item.Current, 0);
        }

        private int CheckLock(string serviceContractId, string exclusiveKey, out SharedData item)
        {
            if (!this.data.TryGetValue(serviceContractId ?? string.Empty, out item))
            {
                return NotFound;
            }

            return item.ExclusiveKey != null && item.ExclusiveKey == exclusiveKey ? 0 : KeyMismatch;
        }

        private MessageContainer Store(StreamContainer container, bool reflect)
        {
            var request = Read<RequestStream>(container.Parameter);
            SharedData item;
            int error = this.CheckLock(request.ServiceContractId, request.ExclusiveKey, out item);
            if (error != 0)
            {
                return Message(new ResponseBase { ResultInfo = Error(error), OLYDData = item == null ? null : ToDto(item) });
            }

            var bytes = new MemoryStream();
            container.Buffer.CopyTo(bytes);
            var list = reflect ? item.Reflected : item.TemporarySaves;
            var version = new SharedData.Version
            {
                SequenceNo = list.Count + 1,
                SaveDateTime = DateTime.Now,
                User = item.ExclusiveUser,
                Bytes = bytes.ToArray(),
                StreamInfo = request.StreamInfo,
            };
            list.Add(version);
            if (reflect)
            {
                item.Current = version;
                item.ExclusiveKey = null;
                item.ExclusiveUser = null;
                item.ExclusiveDateTime = null;
                item.TemporarySaves.Clear();
            }

            return Message(new ResponseBase { ResultInfo = Ok(), OLYDData = ToDto(item) });
        }

        private static List<ChoiceList> Choices(SharedData item, List<SharedData.Version> versions)
        {
            return versions.Select(v => new ChoiceList { ServiceContractId = item.ServiceContractId, SequenceNo = v.SequenceNo, SaveDateTime = v.SaveDateTime, FileName = item.FileName }).ToList();
        }

        private static OLYDData ToDto(SharedData item)
        {
            var holder = item.ExclusiveUser ?? new UserInfo();
            var committer = (item.Current == null ? null : item.Current.User) ?? new UserInfo();
            return new OLYDData
            {
                FileId = item.ServiceContractId,
                FileName = item.FileName,
                ExclusiveDateTime = item.ExclusiveDateTime,
                ExclusiveUserId = holder.UserId,
                ExclusiveUserObtatoId = holder.ObtatoId,
                ExclusiveUserLastName = holder.LastName,
                ExclusiveUserFirstName = holder.FirstName,
                CommitDateTime = item.Current == null ? (DateTime?)null : item.Current.SaveDateTime,
                CommitUserId = committer.UserId,
                CommitUserObtatoId = committer.ObtatoId,
                CommitUserLastName = committer.LastName,
                CommitUserFirstName = committer.FirstName,
            };
        }

        private static ResultInfo Ok()
        {
            return new ResultInfo { Success = true };
        }

        private static ResultInfo Error(int code)
        {
            return new ResultInfo { Success = false, ResultCode = code, ResultMessage = "error " + code };
        }

        private static StreamContainer Stream(SharedData item, SharedData.Version version, int error)
        {
            var response = new ResponseStream
            {
                ResultInfo = error == 0 ? Ok() : Error(error),
                OLYDData = item == null ? null : ToDto(item),
                ExclusiveKey = item == null ? null : item.ExclusiveKey,
                StreamInfo = version == null ? new List<StreamInfo>() : version.StreamInfo,
            };
            return new StreamContainer { Parameter = Write(response), Buffer = new MemoryStream(version == null ? new byte[0] : version.Bytes) };
        }

        private static MessageContainer Message<T>(T response)
        {
            return new MessageContainer { Parameter = Write(response) };
        }

        private static CommentMessageContainer Comment(BodyInfo body, int error = 0)
        {
            using (var json = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(BodyInfo)).WriteObject(json, body);
                var response = new ResponseInfo
                {
                    HeaderInfo = error == 0 ? new HeaderInfo { StatusCode = 200, ResultInfo = Ok() } : new HeaderInfo { StatusCode = 401, ResultInfo = Error(error) },
                    BodyInfo = Encoding.UTF8.GetString(json.ToArray()),
                };
                return new CommentMessageContainer { Parameter = Write(response) };
            }
        }

        private static string Write<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractSerializer(typeof(T)).WriteObject(stream, value);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static T Read<T>(string xml)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml ?? string.Empty)))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
            }
        }
    }
}
