/*
 * Mirrors the five INenchoService calls with the same signatures and adds two more: Initialize,
 * which sets up the channel, and IsEstablished, which reports whether it is connected.
 */
using System;
using global::Obtato.Kyuyo.DataContract;

namespace Nencho.Ver2014.Obtato.Kyuyo.ServiceContract
{
    /// <summary>
    /// 年調側サービスへのチャネルを管理する
    /// </summary>
    public interface INenchoChannelController
    {
        void Initialize();

        void NotifyOfPayrollDataChanging(UpdateKind kind);

        void NotifyOfPayrollDataClosing();

        void OpenSpecificView(Int64 empID, NenchoViewKind viewKind);

        bool IsEstablished();

        void SetShowSystemFusenWarning(bool isShowSystemFusenWarning);

        bool IsNaviFrameLoaded();
    }
}
