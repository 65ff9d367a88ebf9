/*
 * Exposes a remote WCF service (IOLRenkeiService) as static methods. Each method builds a request
 * DTO and serializes it into a container's Parameter, opens a new channel factory over HTTPS with
 * MTOM streaming, invokes one operation and deserializes the reply. Transport failures on that
 * call are rethrown as OLRenkeiClientException with a communication-error code, and the data
 * methods then pass the reply's ResultInfo to Common.CheckObtatoDriveApiResult before returning
 * it. Methods that receive a file body copy it into memory before the factory is disposed.
 * GetDataList stores the reply's session id in static state that the comment methods read, so it
 * must succeed before any of them is called.
 */
using Obtato.CommonApp.CCProxy.Communication;
using Obtato.CommonApp.CCProxy.Communication.Communicate.WebHttp;
using Obtato.CommonApp.CCProxy.Communication.Util;
using Obtato.Drive.OLRenkei.Interface;
using Obtato.Drive.OLRenkei.Interface.Container;
using Obtato.Drive.OLRenkei.Interface.DTO;
using Obtato.MessageCenter.Client.OLRenkei.Model;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace Obtato.MessageCenter.Client.OLRenkei
{
	/// <summary>
	/// All members are static and there is no instance state. The only mutable shared value is
	/// CommentSessionId, which is read and written without locking.
	/// </summary>
	public class ObtatoDriveApi
	{
		#region Fields
		/// <summary>
		/// This one registry accessor is shared by every call and is used only by ServiceUrl to
		/// look up the endpoint address.
		/// </summary>
		private static readonly IRegistryManager registry = new RegistryManager();

		/// <summary>
		/// This equals long.MaxValue, and the buffer and string limits below equal int.MaxValue, so
		/// WCF's size quotas do not reject large message bodies.
		/// </summary>
		private const long MAX_RECEIVED_MESSAGE_SIZE = 9223372036854775807L;
		private const long MAX_BUFFER_POOL_SIZE = 9223372036854775807L;
		private const int MAX_BUFFER_SIZE = 2147483647;
		private const int MAX_STRING_CONTENT_LENGTH = 2147483647;

		/// <summary>
		/// These values are seconds and are converted with TimeSpan.FromSeconds, so each timeout is
		/// 7200 s, which is 2 hours.
		/// </summary>
		private const int SEND_TIMEOUT = 7200;
		private const int RECEIVED_TIMEOUT = 7200;
		private const int OPEN_TIMEOUT = 7200;
		private const int COLSE_TIMEOUT = 7200;

		/// <summary>
		/// Holds the session id returned by the last successful GetDataList and is null until then.
		/// GetDataList sends it back on its next call, and the comment methods read it through
		/// .Value, which throws InvalidOperationException while it is null.
		/// </summary>
		private static Guid? CommentSessionId = null;
		#endregion Fields

		#region Method-Private
		/// <summary>
		/// Returns the non-generic ChannelFactory base type, so each caller casts it back to
		/// ChannelFactory&lt;IOLRenkeiService&gt; and disposes it in its own using block. A new
		/// factory is built for every API call, so the registry URL and the proxy settings are read
		/// again each time.
		/// </summary>
		private static ChannelFactory ChannelFactory<T>() 
		{
			// ServiceUrl reads the registry at this point, on every factory creation.
			var endPointAddress = new EndpointAddress(ObtatoDriveApi.ServiceUrl);

			// Transport security means the address must use https; message-level security is not
			// used.
			var bind = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
			// MTOM with streamed transfer lets the binary Buffer of a StreamContainer travel
			// without buffering the whole body. Because of this, a received stream can only be
			// read while the channel is alive, which is why CopyToMemory runs inside the callers'
			// using blocks.
			bind.MessageEncoding = WSMessageEncoding.Mtom;
			bind.TransferMode = TransferMode.Streamed;

			bind.MaxReceivedMessageSize = MAX_RECEIVED_MESSAGE_SIZE;
			bind.MaxBufferPoolSize = MAX_BUFFER_POOL_SIZE;
			bind.MaxBufferSize = MAX_BUFFER_SIZE;
			bind.ReaderQuotas.MaxStringContentLength = MAX_STRING_CONTENT_LENGTH;
			// All four timeouts come from the 7200-second constants, so a single slow transfer can
			// hold the calling thread for up to two hours per phase.
			bind.SendTimeout = TimeSpan.FromSeconds(SEND_TIMEOUT);
			bind.ReceiveTimeout = TimeSpan.FromSeconds(RECEIVED_TIMEOUT);
			bind.OpenTimeout = TimeSpan.FromSeconds(OPEN_TIMEOUT);
			bind.CloseTimeout = TimeSpan.FromSeconds(COLSE_TIMEOUT);

			// Proxy settings are applied to this factory, and SetTLS12 is invoked before the
			// factory is returned. Callers only call CreateChannel after this method returns, so
			// every channel is created after both have run.
			var factory = new ChannelFactory<T>(bind, endPointAddress);
			WebProxyUtility.ApplyProxyServerSettings<T>(factory);
			WebProxyUtility.SetTLS12();

			return factory;
		}

		/// <summary>
		/// Drains a received stream into a new MemoryStream and disposes the source, so the caller
		/// gets a seekable copy that does not depend on the connection. A null source yields null,
		/// so the out stream of a download method can be null when the reply carries no body.
		/// </summary>
		private static Stream CopyToMemory(Stream source)
		{
			if (source == null)
			{
				return null;
			}

			var copy = new MemoryStream();
			// The using disposes the network stream even if CopyTo throws; in that case the partly
			// filled MemoryStream is abandoned and the exception propagates.
			using (source)
			{
				source.CopyTo(copy);
			}
			// The copy is rewound after writing; without this the caller's first read would return
			// 0 bytes, because the position would still sit at the end.
			copy.Position = 0;
			return copy;
		}

		#endregion Method-Private

		#region Method-Public

		/// <summary>
		/// F100, the call that establishes the session. Unlike the other methods it sends the
		/// stored session id and the MP version, passes null instead of OLYDData to the result
		/// check, and saves the returned session id for later calls.
		/// </summary>
		public static ResponseCollection<OLYDDataList> GetDataList(int funcCode, string dtVersion , string accessToken)
		{
			// funcCode only tags the log entry; none of the methods send it to the service.
			Common.OutputLog(funcCode, (int)PROCESS_INFORMATION.START_TIME, "Server API F100 データ一覧の取得");

			RequestBase parameter = new RequestBase();
			MessageContainer container = new MessageContainer();

			parameter.DtVersion = dtVersion;
			parameter.AccessToken = accessToken;
			// This is null on the first call in the process; after that it is the id stored by the
			// previous successful GetDataList.
			parameter.SessionId = CommentSessionId;
			parameter.MpVersion = Common.GetMpVersion();
			// Serialization happens here, before the channel opens, so every parameter property
			// must be set above this line; later changes to parameter are not sent.
			container.Parameter = Common.Serialize<RequestBase>(parameter);
			
			// Disposing the factory at the end of this block closes its channels, so everything
			// that needs the reply, including any returned stream, must be done inside the block.
			using (var svc = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				MessageContainer resultContainer;
				// Only the service call is wrapped. Any exception it raises (timeout, unreachable
				// endpoint, fault) becomes OLRenkeiClientException with the communication-error
				// code and carries the original exception. Exceptions from deserialization or the
				// result check below propagate unwrapped.
				try
				{
				resultContainer = svc.CreateChannel().GetDataList(container);
				}
				catch(Exception e)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, e);
				}

				var result = Common.Deserialize<ResponseCollection<OLYDDataList>>(resultContainer.Parameter);

                Common.CheckObtatoDriveApiResult(result.ResultInfo, null);
                // This is overwritten on every call that passes the check, even with null if the
                // reply has no session id; the comment methods would then throw on .Value.
                ObtatoDriveApi.CommentSessionId = result.SessionId;

                return result;
			}
		}

		/// <remarks>
		/// データ一覧の取得で取得したドライブAPIバージョンを指定すること
		/// </remarks>
		public static ResponseCollection<OlResponsePeriod> GetAuditPeriod(int funcCode, string dtVersion, string accessToken, string serviceContractId)
		{
			// F200 uses the same request and response pattern, adding only ServiceContractId. From
			// here on, the second argument to the result check is the reply's OLYDData rather than
			// null.
			Common.OutputLog(funcCode, (int)PROCESS_INFORMATION.START_TIME, "Server API F200 監査期間の取得");

			RequestBase parameter = new RequestBase();
			MessageContainer container = new MessageContainer();

			parameter.DtVersion = dtVersion;
			parameter.AccessToken = accessToken;
			parameter.ServiceContractId = serviceContractId;
			container.Parameter = Common.Serialize<RequestBase>(parameter);

			using (var svc = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				MessageContainer resultContainer;
				try
				{
				resultContainer = svc.CreateChannel().GetAuditPeriod(container);
				}
				catch (Exception e)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, e);
				}
				var result = Common.Deserialize<ResponseCollection<OlResponsePeriod>>(resultContainer.Parameter);

				Common.CheckObtatoDriveApiResult(result.ResultInfo, result.OLYDData);

				return result;
			}        
		}

		/// <remarks>
		/// データ一覧の取得で取得したドライブAPIバージョンを指定すること
		/// </remarks>
		public static ResponseStream GetAuditDataBegin(int funcCode, string dtVersion, string accessToken, string serviceContractId, int year, byte monthIndex, out Stream outStream)
		{
			// F300 adds the fiscal year and a byte month index to the request. The reply carries
			// the serialized result in Parameter and the data body in StreamContainer.Buffer.
			Common.OutputLog(funcCode, (int)PROCESS_INFORMATION.START_TIME, "Server API F300 監査データの取得（監査開始）");

			RequestBase parameter = new RequestBase();
			MessageContainer container = new MessageContainer();

			parameter.DtVersion = dtVersion;
			parameter.AccessToken = accessToken;
			parameter.ServiceContractId = serviceContractId;
			parameter.FiscalYear = year;
			parameter.MonthIndex = monthIndex;
			container.Parameter = Common.Serialize<RequestBase>(parameter);

			using (var svc = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				StreamContainer resultContainer;
				try
				{
				resultContainer = svc.CreateChannel().GetAuditDataBegin(container);
				}
				catch (Exception e)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, e);
				}
				var result = Common.Deserialize<ResponseStream>(resultContainer.Parameter);

				// This must run inside the using block while the channel is open. It runs before
				// the result check, so the body is drained from the connection before any
				// exception from the check leaves the block.
				outStream = CopyToMemory(resultContainer.Buffer);

				Common.CheckObtatoDriveApiResult(result.ResultInfo, result.OLYDData);

				return result;
			}
		}

		/// <remarks>
		/// データ一覧の取得で取得したドライブAPIバージョンを指定すること
		/// </remarks>
		public static ResponseBase ResumeEdit(int funcCode, string dtVersion, string accessToken, string serviceContractId, string exclusiveKey)
		{
			// F400 sends ExclusiveKey together with the contract id. ReleaseExclusion below sends
			// the same fields except ExclusiveKey.
			Common.OutputLog(funcCode, (int)PROCESS_INFORMATION.START_TIME, "Server API F400 編集再開");

			RequestBase parameter = new RequestBase();
			MessageContainer container = new MessageContainer();

			parameter.DtVersion = dtVersion;
			parameter.AccessToken = accessToken;
			parameter.ServiceContractId = serviceContractId;
			parameter.ExclusiveKey = exclusiveKey;
			container.Parameter = Common.Serialize<RequestBase>(parameter);

			using (var svc = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				MessageContainer resultContainer;
				try
				{
				resultContainer = svc.CreateChannel().ResumeEdit(container);
				}
				catch (Exception e)
				{					
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, e);
				}
				var result = Common.Deserialize<ResponseBase>(resultContainer.Parameter);

				Common.CheckObtatoDriveApiResult(result.ResultInfo, result.OLYDData);

				return result;
			}
		}

		/// <remarks>
		/// データ一覧の取得で取得したドライブAPIバージョンを指定すること
		/// </remarks>
		public static ResponseBase ReleaseExclusion(int funcCode, string dtVersion, string accessToken, string serviceContractId)
		{
			Common.OutputLog(funcCode, (int)PROCESS_INFORMATION.START_TIME, "Server API F500 排他解除");

			RequestBase parameter = new RequestBase();
			MessageContainer container = new MessageContainer();

			parameter.DtVersion = dtVersion;
			parameter.AccessToken = accessToken;
			parameter.ServiceContractId = serviceContractId;
			container.Parameter = Common.Serialize<RequestBase>(parameter);

			using (var svc = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				MessageContainer resultContainer;
				try
				{
					resultContainer = svc.CreateChannel().ReleaseExclusion(container);
				}
				catch (Exception e)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, e);
				}
				var result = Common.Deserialize<ResponseBase>(resultContainer.Parameter);

				Common.CheckObtatoDriveApiResult(result.ResultInfo, result.OLYDData);

				return result;
			}
		}

		/// <remarks>
		/// データ一覧の取得で取得したドライブAPIバージョンを指定すること
		/// </remarks>
		public static ResponseStream GetAuditDataIntercept(int funcCode, string dtVersion, string accessToken, string serviceContractId, out Stream outStream)
		{
			// F600 takes no year, month or exclusive key; otherwise it follows GetAuditDataBegin,
			// including the in-memory copy of the body.
			Common.OutputLog(funcCode, (int)PROCESS_INFORMATION.START_TIME, "Server API F600 監査データの取得（排他横取り）");

			RequestBase parameter = new RequestBase();
			MessageContainer container = new MessageContainer();

			parameter.DtVersion = dtVersion;
			parameter.AccessToken = accessToken;
			parameter.ServiceContractId = serviceContractId;
			container.Parameter = Common.Serialize<RequestBase>(parameter);

			using (var svc = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				StreamContainer resultContainer;
				try
				{
				resultContainer = svc.CreateChannel().GetAuditDataIntercept(container);
				}
				catch (Exception e)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, e);
				}
				var result = Common.Deserialize<ResponseStream>(resultContainer.Parameter);

				outStream = CopyToMemory(resultContainer.Buffer);

				Common.CheckObtatoDriveApiResult(result.ResultInfo, result.OLYDData);

				return result;
			}
		}

		/// <remarks>
		/// データ一覧の取得で取得したドライブAPIバージョンを指定すること
		/// </remarks>
		public static ResponseCollection<ChoiceList> GetHistolyList(int funcCode, string dtVersion, string accessToken, string serviceContractId, string exclusiveKey)
		{
			// F700 returns a ChoiceList collection and sends the same ExclusiveKey field as
			// ResumeEdit and the F800 download.
			Common.OutputLog(funcCode, (int)PROCESS_INFORMATION.START_TIME, "Server API F700 一時保存データ一覧の取得");

			RequestBase parameter = new RequestBase();
			MessageContainer container = new MessageContainer();

			parameter.DtVersion = dtVersion;
			parameter.AccessToken = accessToken;
			parameter.ServiceContractId = serviceContractId;
			parameter.ExclusiveKey = exclusiveKey;
			container.Parameter = Common.Serialize<RequestBase>(parameter);

			using (var svc = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				MessageContainer resultContainer;
				try
				{
				resultContainer = svc.CreateChannel().GetHistolyList(container);
				}
				catch (Exception e)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, e);
				}
				var result = Common.Deserialize<ResponseCollection<ChoiceList>>(resultContainer.Parameter);

				Common.CheckObtatoDriveApiResult(result.ResultInfo, result.OLYDData);

				return result;
			}
		}

		/// <remarks>
		/// データ一覧の取得で取得したドライブAPIバージョンを指定すること
		/// </remarks>
		public static ResponseStream GetAuditDataHistoly(int funcCode, string dtVersion, string accessToken, string serviceContractId, string exclusiveKey, int sequenceNo, out Stream stream)
		{
			// F800 combines ExclusiveKey with SequenceNo. Its out parameter is named stream but is
			// filled by the same CopyToMemory step as the other downloads.
			Common.OutputLog(funcCode, (int)PROCESS_INFORMATION.START_TIME, "Server API F800 監査データの取得（一時保存データ）");

			RequestBase parameter = new RequestBase();
			MessageContainer container = new MessageContainer();

			parameter.DtVersion = dtVersion;
			parameter.AccessToken = accessToken;
			parameter.ServiceContractId = serviceContractId;
			parameter.ExclusiveKey = exclusiveKey;
			parameter.SequenceNo = sequenceNo;
			container.Parameter = Common.Serialize<RequestBase>(parameter);

			using (var svc = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				StreamContainer resultContainer;
				try
				{
				resultContainer = svc.CreateChannel().GetAuditDataHistoly(container);
				}
				catch (Exception e)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, e);
				}
				var result = Common.Deserialize<ResponseStream>(resultContainer.Parameter);

				stream = CopyToMemory(resultContainer.Buffer);

				Common.CheckObtatoDriveApiResult(result.ResultInfo, result.OLYDData);

				return result;
			}
		}

		/// <remarks>
		/// データ一覧の取得で取得したドライブAPIバージョンを指定すること
		/// </remarks>
		public static ResponseBase SaveHistory(int funcCode, string dtVersion, string accessToken, string serviceContractId, string exclusiveKey, List<StreamInfo> streamInfoList, Stream inStream)
		{
			// F900 is an upload. The StreamInfo list goes into the serialized RequestStream, and
			// inStream is attached unchanged as container.Buffer, so it must be positioned at the
			// start of the data and stay readable until the call returns.
			Common.OutputLog(funcCode, (int)PROCESS_INFORMATION.START_TIME, "Server API F900 一時保存");

			RequestStream parameter = new RequestStream();
			StreamContainer container = new StreamContainer();

			parameter.DtVersion = dtVersion;
			parameter.AccessToken = accessToken;
			parameter.ServiceContractId = serviceContractId;
			parameter.ExclusiveKey = exclusiveKey;
			parameter.StreamInfo = streamInfoList;
			container.Parameter = Common.Serialize<RequestStream>(parameter);
			// The caller's stream is passed through as the MTOM body; it is not copied, rewound or
			// disposed here.
			container.Buffer = inStream;
			parameter.ServiceContractId = serviceContractId;

			using (var svc = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				MessageContainer resultContainer;
				try
				{
				resultContainer = svc.CreateChannel().SaveHistory(container);
				}
				catch (Exception e)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, e);
				}
				var result = Common.Deserialize<ResponseBase>(resultContainer.Parameter);

				Common.CheckObtatoDriveApiResult(result.ResultInfo, result.OLYDData);

				return result;
			}
		}

		/// <remarks>
		/// データ一覧の取得で取得したドライブAPIバージョンを指定すること
		/// </remarks>
		public static ResponseBase Reflect(int funcCode, string dtVersion, string accessToken, string serviceContractId, string exclusiveKey, List<StreamInfo> streamInfoList, Stream inStream)
		{
			// F1000 has the same request shape as SaveHistory (metadata list plus raw body stream)
			// but is sent to the Reflect operation.
			Common.OutputLog(funcCode, (int)PROCESS_INFORMATION.START_TIME, "Server API F1000 反映");

			RequestStream parameter = new RequestStream();
			StreamContainer container = new StreamContainer();

			parameter.DtVersion = dtVersion;
			parameter.AccessToken = accessToken;
			parameter.ServiceContractId = serviceContractId;
			parameter.ExclusiveKey = exclusiveKey;
			parameter.StreamInfo = streamInfoList;
			container.Parameter = Common.Serialize<RequestStream>(parameter);
			container.Buffer = inStream;

			using (var svc = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				MessageContainer resultContainer;
				try
				{
				resultContainer = svc.CreateChannel().Reflect(container);
				}
				catch (Exception e)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, e);
				}
				var result = Common.Deserialize<ResponseBase>(resultContainer.Parameter);

				Common.CheckObtatoDriveApiResult(result.ResultInfo, result.OLYDData);

				return result;
			}
		}

		/// <remarks>
		/// データ一覧の取得で取得したドライブAPIバージョンを指定すること
		/// </remarks>
		public static ResponseCollection<ChoiceList> GetAchieveList(int funcCode, string dtVersion, string accessToken, string serviceContractId)
		{
			// F1100 sends only the contract id and returns a ChoiceList collection, like F700 but
			// without an exclusive key.
			Common.OutputLog(funcCode, (int)PROCESS_INFORMATION.START_TIME, "Server API F1100 反映データ・過去データ一覧の取得");

			RequestBase parameter = new RequestBase();
			MessageContainer container = new MessageContainer();

			parameter.DtVersion = dtVersion;
			parameter.AccessToken = accessToken;
			parameter.ServiceContractId = serviceContractId;
			container.Parameter = Common.Serialize<RequestBase>(parameter);

			using (var svc = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				MessageContainer resultContainer;
				try
				{
				resultContainer = svc.CreateChannel().GetAchieveList(container);
				}
				catch (Exception e)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, e);
				}
				var result = Common.Deserialize<ResponseCollection<ChoiceList>>(resultContainer.Parameter);

				Common.CheckObtatoDriveApiResult(result.ResultInfo, result.OLYDData);

				return result;
			}
		}

		public static ResponseStream DownloadAchieveData(int funcCode, string dtVersion, string accessToken, string serviceContractId, int sequenceNo, out Stream outStream)
		{
			// F1200 sends SequenceNo without an ExclusiveKey; its body is handled like the other
			// downloads, copied into memory before the result check.
			Common.OutputLog(funcCode, (int)PROCESS_INFORMATION.START_TIME, "Server API F1200 反映データ・過去データのダウンロード");

			RequestBase parameter = new RequestBase();
			MessageContainer container = new MessageContainer();

			parameter.DtVersion = dtVersion;
			parameter.AccessToken = accessToken;
			parameter.ServiceContractId = serviceContractId;
			parameter.SequenceNo = sequenceNo;
			container.Parameter = Common.Serialize<RequestBase>(parameter);

			using (var svc = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				StreamContainer resultContainer;
				try
				{
				resultContainer = svc.CreateChannel().DownloadAchieveData(container);
				}
				catch (Exception e)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, e);
				}
				var result = Common.Deserialize<ResponseStream>(resultContainer.Parameter);

				outStream = CopyToMemory(resultContainer.Buffer);

				Common.CheckObtatoDriveApiResult(result.ResultInfo, result.OLYDData);

				return result;
			}
		}

		/// <remarks>
		/// データ一覧の取得で取得したドライブAPIバージョンを指定すること
		/// </remarks>
		public static ResponseBase SetSettlementDate(int funcCode, string dtVersion, string accessToken, string serviceContractId, int month, int day)
		{
			// F1800 sends month and day as given; this method applies no range check to either
			// value.
			Common.OutputLog(funcCode, (int)PROCESS_INFORMATION.START_TIME, "Server API F1800 決算日の登録");

			RequestBase parameter = new RequestBase();
			MessageContainer container = new MessageContainer();

			parameter.DtVersion = dtVersion;
			parameter.AccessToken = accessToken;
			parameter.ServiceContractId = serviceContractId;
			parameter.SettlementMonth = month;
			parameter.SettlementDay = day;
			container.Parameter = Common.Serialize<RequestBase>(parameter);

			using (var svc = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				MessageContainer resultContainer;
				try
				{
				resultContainer = svc.CreateChannel().SetSettlementDate(container);
				}
				catch (Exception e)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, e);
				}
				var result = Common.Deserialize<ResponseBase>(resultContainer.Parameter);

				Common.CheckObtatoDriveApiResult(result.ResultInfo, result.OLYDData);

				return result;
			}
		}

		#endregion Method-Public

		#region プロパティ
		/// <summary>
		/// The value is read from HKLM on every access and not cached, so a change to the registry
		/// value takes effect on the next API call. The key path, value name and third argument all
		/// come from the Communication library's resources.
		/// </summary>
		private static string ServiceUrl
		{
			get
			{
				return ObtatoDriveApi.registry.GetFromHKLM<string>(
						Obtato.CommonApp.CCProxy.Communication.Properties.Resources.RegistryKey_DebugOLRenkeiSvcUrl,
						Obtato.CommonApp.CCProxy.Communication.Properties.Resources.Registry_DebugOLRenkeiSvcUrlKey,
						Obtato.CommonApp.CCProxy.Communication.Properties.Resources.OLRenkeiSvcUrlRoot);
			}
		}

		#endregion プロパティ

		#region　鬼コンサイト用新規追加

		/// <summary>
		/// The comment methods skip OutputLog and CheckObtatoDriveApiResult, so the caller gets the
		/// raw ResponseInfo and must inspect its result itself. Each needs a prior successful
		/// GetDataList because of the .Value read of CommentSessionId.
		/// </summary>
		public static ResponseInfo GetAllComment(string accessToken)
		{
			CommentInfoDto commentInfoDto = new CommentInfoDto();
			CommentMessageContainer container = new CommentMessageContainer();
			commentInfoDto.AccessToken = accessToken;
			// Throws InvalidOperationException before any network call if no session id has been
			// stored yet.
			commentInfoDto.SessionId = CommentSessionId.Value;
			// GetMode is the only difference between this method and GetSabunComment; both go
			// through the GetCommentInfo operation.
			commentInfoDto.GetMode = CommentSearchCondition.ALL;
			container.Parameter = Common.Serialize<CommentInfoDto>(commentInfoDto);
			using (ChannelFactory<IOLRenkeiService> channelFactory = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				CommentMessageContainer resposeMessageContainer;
				try
				{
					resposeMessageContainer = channelFactory.CreateChannel().GetCommentInfo(container);
				}
				catch (Exception ex)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, ex);
				}

				return Common.Deserialize<ResponseInfo>(resposeMessageContainer.Parameter);
			}
		}

		public static ResponseInfo GetSabunComment(string accessToken)
		{
			CommentInfoDto commentInfoDto = new CommentInfoDto();
			CommentMessageContainer container = new CommentMessageContainer();
			commentInfoDto.AccessToken = accessToken;
			commentInfoDto.SessionId = CommentSessionId.Value;
			// SABUN mode is sent with the same fields as ALL mode; the filtering it implies
			// happens on the service side of GetCommentInfo.
			commentInfoDto.GetMode = CommentSearchCondition.SABUN;
			container.Parameter = Common.Serialize<CommentInfoDto>(commentInfoDto);
			using (ChannelFactory<IOLRenkeiService> channelFactory = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				CommentMessageContainer resposeMessageContainer;
				try
				{
					resposeMessageContainer = channelFactory.CreateChannel().GetCommentInfo(container);
				}
				catch (Exception ex)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, ex);
				}

				return Common.Deserialize<ResponseInfo>(resposeMessageContainer.Parameter);
			}
		}

		/// <summary>
		/// THREAD mode narrows the query with ServiceType and ServiceKey, which the other two
		/// retrieval methods leave unset.
		/// </summary>
		public static ResponseInfo GetThreadComment(string accessToken, string serviceType, string serviceKey)
		{
			CommentInfoDto commentInfoDto = new CommentInfoDto();
			CommentMessageContainer container = new CommentMessageContainer();
			commentInfoDto.AccessToken = accessToken;
			commentInfoDto.SessionId = CommentSessionId.Value;
			commentInfoDto.ServiceKey = serviceKey;
			commentInfoDto.ServiceType = serviceType;
			commentInfoDto.GetMode = CommentSearchCondition.THREAD;

			container.Parameter = Common.Serialize<CommentInfoDto>(commentInfoDto);
			using (ChannelFactory<IOLRenkeiService> channelFactory = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				CommentMessageContainer resposeMessageContainer;
				try
				{
					resposeMessageContainer = channelFactory.CreateChannel().GetCommentInfo(container);
				}
				catch (Exception ex)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, ex);
				}
				return Common.Deserialize<ResponseInfo>(resposeMessageContainer.Parameter);
			}
		}

		/// <summary>
		/// Posts a comment through EntryCommentInfo. GetMode is not set because this is a write,
		/// not a query.
		/// </summary>
		public static ResponseInfo SendComment(string accessToken, string serviceType, string serviceKey, string commentText)
		{
			CommentInfoDto commentInfoDto = new CommentInfoDto();
			CommentMessageContainer container = new CommentMessageContainer();
			commentInfoDto.AccessToken = accessToken;
			commentInfoDto.SessionId = CommentSessionId.Value;
			commentInfoDto.CommentText = commentText;
			commentInfoDto.ServiceKey = serviceKey;
			commentInfoDto.ServiceType = serviceType;

			container.Parameter = Common.Serialize<CommentInfoDto>(commentInfoDto);
			using (ChannelFactory<IOLRenkeiService> channelFactory = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				CommentMessageContainer resposeMessageContainer;
				try
				{
					resposeMessageContainer = channelFactory.CreateChannel().EntryCommentInfo(container);
				}
				catch (Exception ex)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, ex);
				}
				return Common.Deserialize<ResponseInfo>(resposeMessageContainer.Parameter);
			}
		}

		/// <summary>
		/// Sends the given timestamp as LastAlreadyReadDatetime through EntryKidokuInfo, and always
		/// sets LaterLookFlg to CommentLookUpCondition.NOT.
		/// </summary>
		public static ResponseInfo SendKidoku(string accessToken, string serviceType, string serviceKey, DateTime lastCommentDateTime)
		{
			CommentInfoDto commentInfoDto = new CommentInfoDto();
			CommentMessageContainer container = new CommentMessageContainer();
			commentInfoDto.AccessToken = accessToken;
			commentInfoDto.SessionId = CommentSessionId.Value;
			commentInfoDto.ServiceType = serviceType;
			commentInfoDto.ServiceKey = serviceKey;
			commentInfoDto.LastAlreadyReadDatetime = lastCommentDateTime;
			commentInfoDto.LaterLookFlg = CommentLookUpCondition.NOT;
			container.Parameter = Common.Serialize<CommentInfoDto>(commentInfoDto);
			using (ChannelFactory<IOLRenkeiService> channelFactory = (ChannelFactory<IOLRenkeiService>)ChannelFactory<IOLRenkeiService>())
			{
				CommentMessageContainer resposeMessageContainer;
				try
				{
					resposeMessageContainer = channelFactory.CreateChannel().EntryKidokuInfo(container);
				}
				catch (Exception ex)
				{
					// 05:通信系エラー
					throw new OLRenkeiClientException(RESULT_CODE.SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED, ex);
				}
				// As with the other comment calls, no result check is applied here, so a
				// service-side rejection comes back as an ordinary ResponseInfo rather than an
				// exception.
				return Common.Deserialize<ResponseInfo>(resposeMessageContainer.Parameter);
			}
		}
		#endregion 鬼コンサイト用新規追加
	}
}
