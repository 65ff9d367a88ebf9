/*
 * Contract for downloading FAQ and news files to given paths, reporting through a callback;
 * implementers are also disposable.
 */
namespace Obtato.MessageCenter.Client.Center.Proxy
{
    using System;

    /// <summary>
    /// 情報配信サーバーからのダウンロード
    /// </summary>
    public interface ICenterDownloader : IDisposable
    {
        int ProductID { get; }

        int CustomerNumber { get; }

        bool Start(string faqFilePath, string newsFilePath, bool isNeedRefreshCustomerNo, int customerNoAlternative, Action<int, string> callback);
    }
}
