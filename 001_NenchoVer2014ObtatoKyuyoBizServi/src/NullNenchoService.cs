/*
 * Implements INenchoService with no behaviour: the void calls ignore their arguments, and
 * IsNaviFrameLoaded always reports false. NenchoChannelController.IsEstablished treats an instance
 * of this class as no connection.
 */
using System;
using Obtato.Kyuyo.DataContract;
using Obtato.Kyuyo.MainUnit.BizService;
using Nencho.Ver2014.Obtato.Kyuyo.ServiceContract;

namespace Nencho.Ver2014.Obtato.Kyuyo.BizService
{
    public class NullNenchoService : INenchoService
    {
        public void NotifyOfPayrollDataChanging(UpdateKind updateKind)
        {
        }

        public void NotifyOfPayrollDataClosing()
        {
        }

        public void OpenSpecificView(Int64 empID, NenchoViewKind viewKind)
        {
        }

        public void SetShowSystemFusenWarning(bool isShowSystemFusenWarning)
        {

        }

        public bool IsNaviFrameLoaded()
        {
            return false;
        }
        
    }
}
