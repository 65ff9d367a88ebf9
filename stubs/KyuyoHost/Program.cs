// Stand-in for the payroll host program (a short example): composes the 001 assembly through MEF, opens
// the payroll-side service through IKyuyoHostController and calls it over WCF as the Nencho module would.
using System;
using System.ComponentModel.Composition.Hosting;
using System.ServiceModel;
using Nencho.Ver2014.Obtato.Kyuyo.BizService;
using Nencho.Ver2014.Obtato.Kyuyo.ServiceContract;
using Obtato.Kyuyo.DataContract;

namespace KyuyoHost
{
    internal static class Program
    {
        private static void Main()
        {
            using (var container = new CompositionContainer(new AssemblyCatalog(typeof(KyuyoService).Assembly)))
            {
                var controller = container.GetExportedValue<IKyuyoHostController>();
                controller.Initialize();
                controller.SetServiceCurrentYear(2014);
                Console.WriteLine("IsRunnning: " + controller.IsRunnning());

                var factory = new ChannelFactory<IKyuyoService>("KyuyoService");
                var service = factory.CreateChannel();
                service.NotifyNenchoModuleOpened();
                Console.WriteLine("年調の接続: " + container.GetExportedValue<INenchoChannelController>().IsEstablished());
                Console.WriteLine("年調年度: " + service.GetCurrentNenchoYear());
                service.SetHokenryoKojoShinkokushoContainerData(new HokenryoKojoShinkokushoContainerData { EmployeeID = 1 });
                Console.WriteLine("保険料控除申告書 (従業員 1): " + (service.GetHokenryoKojoShinkokushoContainerData(1) != null ? "あり" : "なし"));
                Console.WriteLine("給与所得控除後の金額 (5,000,000): " + service.CalculateKyuyoShotokuKojogoKingaku(5000000m).ToString("N0"));
                Console.WriteLine("年税額 (3,000,000): " + service.CalculateNenzeigaku(3000000m).ToString("N0"));
                Console.WriteLine("画面を開く: " + service.OpenSpecificView(KyuyoViewKind.GensenChoshuhyo, false));
                ((IClientChannel)service).Close();
                factory.Close();
            }
        }
    }
}
