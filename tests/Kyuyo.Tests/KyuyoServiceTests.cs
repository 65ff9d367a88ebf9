/*
 * Runs the payroll host in-process. The fixture composes it with MEF from the assembly holding
 * KyuyoService, initializes the host controller and opens a WCF client from the "KyuyoService"
 * endpoint configuration. xunit shares one fixture across all tests in KyuyoServiceTests, so state
 * set through the controller, such as the current year or the initial view, carries from one test
 * into the next. Tests change state through the controller and read it back through the service
 * channel. NenchoServiceFake is hosted by one test to stand in for the Nencho side and record the
 * last change notification.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.ServiceModel;
using Nencho.Ver2014.Obtato.Kyuyo.BizService;
using Nencho.Ver2014.Obtato.Kyuyo.ServiceContract;
using Obtato.Kyuyo.DataContract;
using Obtato.Kyuyo.MainUnit.BizService;
using Xunit;

namespace Kyuyo.Tests
{
    /// <summary>The payroll host's side: MEF over the 001 assembly, the host controller, and a WCF client as the Nencho module.</summary>
    public sealed class KyuyoHostFixture : IDisposable
    {
        /// <summary>
        /// Only parts exported from the assembly containing KyuyoService are composed.
        /// </summary>
        public readonly CompositionContainer Container = new CompositionContainer(new AssemblyCatalog(typeof(KyuyoService).Assembly));
        public readonly IKyuyoHostController Controller;
        /// <summary>
        /// Giving an endpoint name makes the factory read its binding and address from the
        /// application configuration.
        /// </summary>
        public readonly ChannelFactory<IKyuyoService> Factory = new ChannelFactory<IKyuyoService>("KyuyoService");
        public readonly IKyuyoService Service;

        public KyuyoHostFixture()
        {
            // Initialize runs before the client channel is created; the first test then asserts
            // that the controller is running and established.
            Controller = Container.GetExportedValue<IKyuyoHostController>();
            Controller.Initialize();
            Service = Factory.CreateChannel();
        }

        public void Dispose()
        {
            // Abort tears the factory and its channels down at once, without a graceful close.
            Factory.Abort();
            Container.Dispose();
        }
    }

    /// <summary>
    /// ServiceHost only accepts a ready-made service instance when the instance mode is Single.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class NenchoServiceFake : INenchoService
    {
        /// <summary>
        /// Stays null until the Nencho channel delivers a notification.
        /// </summary>
        public UpdateKind? Changed;
        public void NotifyOfPayrollDataChanging(UpdateKind updateKind) { Changed = updateKind; }
        public void NotifyOfPayrollDataClosing() { }
        public void OpenSpecificView(long empID, NenchoViewKind viewKind) { }
        public void SetShowSystemFusenWarning(bool isShowSystemFusenWarning) { }
        public bool IsNaviFrameLoaded() { return true; }
    }

    public class KyuyoServiceTests : IClassFixture<KyuyoHostFixture>
    {
        private readonly KyuyoHostFixture host;

        public KyuyoServiceTests(KyuyoHostFixture host)
        {
            this.host = host;
        }

        [Fact]
        public void SetThenGetOverWcfKeepsDataPerServiceYear()
        {
            Assert.True(host.Controller.IsRunnning());
            Assert.True(host.Controller.IsEstablished());

            host.Controller.SetServiceCurrentYear(2014);
            host.Service.SetHokenryoKojoShinkokushoContainerData(new HokenryoKojoShinkokushoContainerData { EmployeeID = 7 });
            Assert.Equal(7, host.Service.GetHokenryoKojoShinkokushoContainerData(7).EmployeeID);

            // Switching the year hides the data set under the previous year, so the same employee
            // id returns null.
            host.Controller.SetServiceCurrentYear(2015);
            Assert.Null(host.Service.GetHokenryoKojoShinkokushoContainerData(7));
        }

        [Fact]
        public void InitialShinkokushoViewIsHandedToNenchoUntilInitialize()
        {
            host.Controller.SetInitialShinkokushoView(12, NenchoViewKind.JutakuLoanShinkokusho);
            var view = host.Service.GetShinkokushoView();
            Assert.Equal(12, view.EmployeeID);
            Assert.Equal(NenchoViewKind.JutakuLoanShinkokusho, view.ViewKind);

            // Initialize clears the initial view, so later reads get null.
            host.Controller.Initialize();
            Assert.Null(host.Service.GetShinkokushoView());
        }

        [Fact]
        public void OpenSpecificViewReachesTheHostWindow()
        {
            Assert.Equal(OpenViewResult.OK, host.Service.OpenSpecificView(KyuyoViewKind.ChinginDaicho, false));
            Assert.Equal(KyuyoViewKind.ChinginDaicho, WindowControllAdapter.ShownView);
        }

        [Fact]
        public void NenchoChannelFallsBackToNullServiceWhenNoNenchoAnswers()
        {
            // With nothing listening on the Nencho endpoint, the channel falls back; the calls
            // below must answer false and not throw.
            host.Service.NotifyNenchoModuleOpened();

            var nencho = host.Container.GetExportedValue<INenchoChannelController>();
            Assert.False(nencho.IsEstablished());
            Assert.False(nencho.IsNaviFrameLoaded());
            nencho.NotifyOfPayrollDataChanging(UpdateKind.Employee);
        }

        [Fact]
        public void NenchoChannelCallsTheNenchoServiceWhenItAnswers()
        {
            var fake = new NenchoServiceFake();
            // No endpoint is added in code, so the host takes its endpoints from configuration.
            var nenchoHost = new ServiceHost(fake);
            nenchoHost.Open();
            try
            {
                // The fake host is opened first, so that this notification finds it answering.
                host.Service.NotifyNenchoModuleOpened();

                var nencho = host.Container.GetExportedValue<INenchoChannelController>();
                Assert.True(nencho.IsEstablished());
                Assert.True(nencho.IsNaviFrameLoaded());
                nencho.NotifyOfPayrollDataChanging(UpdateKind.Employee);
                Assert.Equal(UpdateKind.Employee, fake.Changed);
            }
            finally
            {
                // Runs even when an assertion fails, so the fake endpoint is released for other
                // tests.
                nenchoHost.Abort();
            }
        }
    }
}
