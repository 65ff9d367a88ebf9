/*
 * Tests StartupProxy against a product that RegisteredProduct registers and removes when it is
 * disposed. One test calls InitializeStartupProxy directly and expects it to fail. The other
 * builds the entry point without its constructor, binds it through ProxyManager's LoadMethodInfo,
 * and then reads the activation info through StartupProxy.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Microsoft.Win32;
using Obtato.YmActivate;
using Obtato.YmActivateProxy.Managed;
using YmActivate.Tests;
using Xunit;

namespace YmStartupProxy.Tests
{
    public class StartupProxyTests
    {
        /// <summary>
        /// Found by full name in StartupProxy's assembly. If the name is wrong this is null, and
        /// every use below throws.
        /// </summary>
        static readonly Type ProxyManagerType = typeof(StartupProxy).Assembly.GetType("Obtato.YmActivateProxy.ProxyManager");

        static object ProxyManagerInstance
        {
            // Reads the static Instance property; the null target marks it as static.
            get { return ProxyManagerType.GetProperty("Instance").GetValue(null, null); }
        }

        [Fact]
        public void WithoutLicenceManagerModule_InitializeEndsInNotInstalledStartupException()
        {
            using (var product = new RegisteredProduct())
            {
                // Record.Exception captures the exception so that its type can be checked by name;
                // the test never names that type.
                Exception ex = Record.Exception(() => StartupProxy.InitializeStartupProxy(product.ExePath));

                Assert.NotNull(ex);
                Assert.Equal("NotInstalledStartupException", ex.GetType().Name);
                // The message is compared in full, text included.
                Assert.Equal("solraria ライセンス認証管理が取得できません。", ex.Message);
            }
        }

        // Under Mono the ProxyEntryPoint constructor cannot run (it names WPF types), so the entry
        // point for the test's product is made without it and handed to the proxy's own binding
        // step, which binds every delegate by name and signature as InitializeStartupProxy does.
        [Fact]
        public void BoundToProxyEntryPoint_ReportsTheProductNotActivated()
        {
            using (var product = new RegisteredProduct())
            {
                // GetUninitializedObject creates the object without running any constructor, so
                // every field keeps its default except productInfo, which is set on the next line.
                var entry = (ProxyEntryPoint)FormatterServices.GetUninitializedObject(typeof(ProxyEntryPoint));
                typeof(ProxyEntryPoint).GetField("productInfo", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(entry, new Obtato.IxroTo.BizLogic.ProductApp.ProductInfo(product.ExePath));
                // The parameter types pick the LoadMethodInfo(object, Type) overload explicitly,
                // so adding another overload does not make the lookup ambiguous.
                ProxyManagerType.GetMethod("LoadMethodInfo", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(Type) }, null)
                    .Invoke(ProxyManagerInstance, new object[] { entry, typeof(ProxyEntryPoint) });

                ActivateInfo info = StartupProxy.GetActivateInfo();

                // An unactivated product reports -1 for both its licence count and its customer
                // number. 1234 is the product id that RegisteredProduct registers.
                Assert.Equal(ActivateStatus.NoActivatedAndNoTrial, info.Status);
                Assert.Equal(-1, info.LicenseCount);
                Assert.Equal(1234, info.ProductID);
                Assert.Equal(-1, StartupProxy.GetCustomerNumber());
            }
        }
    }
}
