/*
 * Contract for controlling the host of IKyuyoService: set it up, query its state and hand it the
 * year and the first declaration view.
 */
using global::Obtato.Kyuyo.DataContract;

namespace Nencho.Ver2014.Obtato.Kyuyo.ServiceContract
{
    /// <summary>
    /// 給与側サービス (IKyuyoService) のホストを管理する
    /// </summary>
    public interface IKyuyoHostController
    {
        void Initialize();

        bool IsRunnning();

        bool IsEstablished();

        void SetServiceCurrentYear(int nYear);

        void SetInitialShinkokushoView(long employeeId, NenchoViewKind viewKind);
    }
}
