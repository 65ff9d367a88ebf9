/*
 * A contract for reading one product's license state, grade, id and customer number, set up from a
 * path and released through IDisposable.
 */
namespace Obtato.MessageCenter.Client.ProductInfoHelper
{
    using System;
    using Obtato.MessageCenter.Client.Model;

    /// <summary>
    /// 製品のライセンス情報の取得
    /// </summary>
    public interface IProductInfoHepler : IDisposable
    {
        bool Inizialize(string path);

        bool ResetActivateState();

        void ShowVersionInfo(string[] additionalModulePath);

        bool IsActivated { get; }

        bool IsKaikeiAE { get; }

        bool IsUserRegistered { get; }

        CustomProductGrade ProductGrade { get; }

        int ProductId { get; }

        string CustomerNumber { get; }
    }
}
