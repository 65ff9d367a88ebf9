/*
 * Exposes the hosted Kyuyo service to the rest of the program through MEF, under the
 * IKyuyoHostController contract, using the _service and _serviceHost fields inherited from
 * HostController. Some calls forward settings into the service instance, such as the working year
 * and the employee and view to open first. The others read the host's WCF CommunicationState to
 * report whether it is up, with two different levels of strictness.
 */
using System.ComponentModel.Composition;
using System.ServiceModel;
using Nencho.Ver2014.Obtato.Kyuyo.ServiceContract;
using Obtato.Kyuyo.Common;
using Obtato.Kyuyo.DataContract;
using Obtato.Kyuyo.MainUnit.BizService;

namespace Nencho.Ver2014.Obtato.Kyuyo.BizService.Communication
{
    [Export(typeof(IKyuyoHostController))]
    public class KyuyoHostController : HostController<IKyuyoService>, IKyuyoHostController
    {
        /// <summary>
        /// MEF builds this controller through this constructor and supplies the available
        /// IKyuyoService export, which KyuyoService provides in this program.
        /// </summary>
        [ImportingConstructor]
        public KyuyoHostController(IKyuyoService service)
            : base(service)
        {
        }

        public void Initialize()
        {
            _service.Initialize();
        }

        /// <summary>
        /// A missing host, or a Closed, Closing or Faulted state, gives false. Created, Opening and
        /// Opened all give true, so an Opening host counts as running here but not as established.
        /// </summary>
        public bool IsRunnning()
        {
            if (_serviceHost == null)
            {
                Logger.Instance.Debug("[false][_serviceHost == null]");
                return false;
            }
            else if (_serviceHost.State == CommunicationState.Closed)
            {
                Logger.Instance.Debug("[false][_serviceHost.State == System.ServiceModel.CommunicationState.Closed]");

                return false;
            }
            else if (_serviceHost.State == CommunicationState.Closing)
            {
                Logger.Instance.Debug("[false][_serviceHost.State == System.ServiceModel.CommunicationState.Closing]");

                return false;
            }
            else if (_serviceHost.State == CommunicationState.Faulted)
            {
                Logger.Instance.Debug("[false][_serviceHost.State == System.ServiceModel.CommunicationState.Faulted]");

                return false;
            }

            Logger.Instance.Debug("[true][_serviceHost.State = " + _serviceHost.State + "]");

            return true;
        }

        /// <summary>
        /// 年調と疎通ができるか確認
        /// </summary>
        /// <returns>true:疎通確立, false:疎通確立できず</returns>
        public bool IsEstablished()
        {
            // Stricter than IsRunnning: only the Opened state gives true, so a Created or Opening
            // host returns false here.
            if (_serviceHost == null)
            {
                return false;
            }
            else if (_serviceHost.State != CommunicationState.Opened)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 年調の現在年度を保持する。
        /// </summary>
        /// <param name="nYear"></param>
        public void SetServiceCurrentYear(int nYear)
        {
            // KyuyoService passes this year to its year-dependent adapters on every call, so set
            // it before those calls.
            _service.CurrentServiceYear = nYear;
        }

        /// <summary>
        /// 新改画面が開く前に新改モジュールを開いていた従業員とその画面の種類を保存しておき
        /// 
        /// 一連処理の中で、新改画面を開く時にその情報を取得して新改画面を表示する
        /// </summary>
        /// <param name="employeeId"></param>
        public void SetInitialShinkokushoView(long employeeId, NenchoViewKind viewKind)
        {
            // Replaces any earlier saved view. The service's Initialize clears it to null, and
            // GetShinkokushoView hands it back.
            _service.ShinkokushoView = new ShinkokushoView(employeeId, viewKind);
        }
    }
}
