/*
 * Example caller of YmStartupProxy.dll, as a product or the message-center client uses it:
 *   StartupProxyExample.exe <product.exe>
 *     loads the licence manager registered for this machine for the product and prints the
 *     product's activation status, grade, licence count, product ID and customer number.
 *   StartupProxyExample.exe /register <product.exe> <licence manager folder>
 *     registers the licence manager (the folder holding YmStartupUI.exe and IxroTo.dll) and the
 *     product under HKLM\Software\Obtato\Modules.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Obtato.YmActivateProxy.Managed;

namespace StartupProxyExample
{
    static class Program
    {
        const string ModulesKey = @"Software\Obtato\Modules";

        static int Main(string[] args)
        {
            if (args.Length == 3 && args[0] == "/register")
            {
                Register(Path.GetFullPath(args[1]), Path.GetFullPath(args[2]));
                return 0;
            }
            if (args.Length != 1)
            {
                Console.WriteLine("usage: StartupProxyExample <product.exe> | /register <product.exe> <licence manager folder>");
                return 2;
            }
            try
            {
                StartupProxy.InitializeStartupProxy(Path.GetFullPath(args[0]));
                ActivateInfo info = StartupProxy.GetActivateInfo();
                Console.WriteLine("Status:       {0} ({1})", info.Status, (int)info.Status);
                Console.WriteLine("Grade:        {0}", info.Grade);
                Console.WriteLine("LicenseCount: {0}", info.LicenseCount);
                Console.WriteLine("ProductID:    {0}", info.ProductID);
                Console.WriteLine("CustomerNo:   {0}", StartupProxy.GetCustomerNumber());
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}: {1}", ex.GetType().Name, ex.Message);
                for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
                    Console.WriteLine("  {0}: {1}", inner.GetType().Name, inner.Message);
                return 1;
            }
        }

        static void Register(string productExe, string licenceManagerFolder)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ModulesKey + @"\YmActivate\Module0000000001"))
            {
                key.SetValue("Name", "ライセンス認証管理");
                key.SetValue("StartupPath", licenceManagerFolder);
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ModulesKey + @"\Kyuyo17\Module0000000002"))
            {
                key.SetValue("Name", "サンプル製品");
                key.SetValue("Category", "Kyuyo17");
                key.SetValue("ExePath", productExe);
                key.SetValue("Product", "Kyuyo");
                key.SetValue("Generation", 14);
                key.SetValue("MajorVersion", 1);
                key.SetValue("Mutex", "SampleProduct");
                key.SetValue("Grades", "1:1234");
            }
            Console.WriteLine("registered {0} and the licence manager in {1}", productExe, licenceManagerFolder);
        }
    }
}
