/*
 * WCF contract that the Nencho module hosts for the payroll side to call. No operation is marked
 * one-way, so each is request-reply and the caller waits even on the void ones until the service
 * answers or faults.
 */
using System;
using System.ServiceModel;
using global::Obtato.Kyuyo.DataContract;

namespace Nencho.Ver2014.Obtato.Kyuyo.ServiceContract
{
    /// <summary>
    /// 年調モジュールが公開するサービス (給与側から呼び出す)
    /// </summary>
    [ServiceContract]
    public interface INenchoService
    {
        [OperationContract]
        void NotifyOfPayrollDataChanging(UpdateKind updateKind);

        [OperationContract]
        void NotifyOfPayrollDataClosing();

        [OperationContract]
        void OpenSpecificView(Int64 empID, NenchoViewKind viewKind);

        [OperationContract]
        void SetShowSystemFusenWarning(bool isShowSystemFusenWarning);

        [OperationContract]
        bool IsNaviFrameLoaded();
    }
}
