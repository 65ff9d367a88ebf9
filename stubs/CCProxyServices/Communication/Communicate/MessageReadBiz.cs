// Stand-in for the maker's common client library (CCProxy): the "message read" report to the portal,
// for the logged-in user.
namespace Obtato.CommonApp.CCProxy.Communication.Communicate
{
    using System.Web.Script.Serialization;

    public class MessageReadBiz
    {
        /// <summary>
        /// 既読にした配信メッセージと個人宛メッセージの ID を送ります。失敗した場合は例外。
        /// </summary>
        public void Execute(int[] ids, string[] personalIds)
        {
            string response;
            var status = WebApiClient.Post("messageread", new JavaScriptSerializer().Serialize(new { AppModel.Singleton.LoginInfo?.UserId, Ids = ids, PersonalIds = personalIds }), out response);
            if (status != WAStatusCode.Success)
            {
                throw new System.Net.WebException(status.ToString());
            }
        }
    }
}
