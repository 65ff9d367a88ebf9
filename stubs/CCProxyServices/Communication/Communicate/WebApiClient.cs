// Stand-in for the maker's common client library (CCProxy): the calls to the maker's web API.
// The base URL is read from HKCU\Software\Obtato\CommonApp\WebApi (value "BaseUrl"); without it no
// call is made and the status is NETWORKERROR. Requests post JSON to <BaseUrl>/<api name>.
namespace Obtato.CommonApp.CCProxy.Communication.Communicate
{
    using System;
    using System.Net;
    using System.Text;
    using Microsoft.Win32;
    using Obtato.CommonApp.CCProxy.Communication.DataDef;

    public static class WebApiClient
    {
        public const string SettingsKey = @"Software\Obtato\CommonApp\WebApi";

        public static WAStatusCode Post(string api, string json, out string response)
        {
            response = null;
            string baseUrl;
            using (var key = Registry.CurrentUser.OpenSubKey(SettingsKey))
            {
                baseUrl = key == null ? null : key.GetValue("BaseUrl") as string;
            }

            if (string.IsNullOrEmpty(baseUrl))
            {
                return WAStatusCode.NETWORKERROR;
            }

            try
            {
                using (var client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    LoginInfo login = AppModel.Singleton.LoginInfo;
                    if (login != null && login.TokenInfo != null)
                    {
                        client.Headers[HttpRequestHeader.Authorization] = "Bearer " + login.TokenInfo.AccessToken;
                    }

                    response = client.UploadString(baseUrl.TrimEnd('/') + "/" + api, json ?? string.Empty);
                    return WAStatusCode.Success;
                }
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    return WAStatusCode.TIMEOUT;
                }

                return ex.Response != null ? WAStatusCode.WebError : WAStatusCode.NETWORKERROR;
            }
        }
    }
}
