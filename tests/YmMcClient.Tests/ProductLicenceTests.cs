using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Obtato.MessageCenter.Client.Model;
using Obtato.MessageCenter.Client.ProductInfoHelper;
using Obtato.YmActivate;
using YmActivate.Tests;
using Xunit;

namespace YmMcClient.Tests
{
    // A product's licence state as the product tab reads it: 015's helper loads YmStartupProxy.dll
    // from the module folder and reads the state through it from 016's ProxyEntryPoint.
    public class ProductLicenceTests
    {
        // Under Mono the ProxyEntryPoint constructor cannot run (it names WPF types), so the entry
        // point for the product is made without it and handed to the proxy's own binding step, the
        // one InitializeStartupProxy ends in, in the copy of YmStartupProxy.dll the helper loads.
        private static void BindProxyTo(RegisteredProduct product)
        {
            Assembly proxy = Assembly.LoadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "YmStartupProxy.dll"));
            Type manager = proxy.GetType("Obtato.YmActivateProxy.ProxyManager");
            var entry = (ProxyEntryPoint)FormatterServices.GetUninitializedObject(typeof(ProxyEntryPoint));
            typeof(ProxyEntryPoint).GetField("productInfo", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(entry, new Obtato.IxroTo.BizLogic.ProductApp.ProductInfo(product.ExePath));
            manager.GetMethod("LoadMethodInfo", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(Type) }, null)
                .Invoke(manager.GetProperty("Instance").GetValue(null, null), new object[] { entry, typeof(ProxyEntryPoint) });
        }

        [Fact]
        public void RegisteredProductWithoutLicenceIsNotActivatedNorRegistered()
        {
            using (var product = new RegisteredProduct())
            using (var helper = new PloductInfoHelperImpl())
            {
                BindProxyTo(product);

                Assert.True(helper.ResetActivateState());

                Assert.False(helper.IsActivated);
                Assert.False(helper.IsUserRegistered);
                Assert.False(helper.IsKaikeiAE);
                Assert.Equal(1234, helper.ProductId);
                Assert.Equal("-1", helper.CustomerNumber);
            }
        }
    }
}
