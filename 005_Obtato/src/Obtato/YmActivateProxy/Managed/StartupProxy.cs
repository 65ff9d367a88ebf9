/*
 * Exposes the proxy features as static methods that forward to the delegates of the shared
 * ProxyManager instance and adapt their results. The methods join module paths with semicolons,
 * turn integer settings into flags and cast the download status to CenterDownloadStatus. They
 * throw a plain Exception when a bound call reports failure by returning false. Every forwarding
 * method needs ProxyManager's delegates bound first, or it throws NullReferenceException, and the
 * operation-log methods at the end do nothing.
 */
namespace Obtato.YmActivateProxy.Managed
{
    using std;
    using System;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Security.Permissions;
    using System.Text;

    public partial class StartupProxy
    {
        public static void SetMainWindow(nint handle)
        {
            ProxyManager.Instance.SetMainWindowHandle(handle);
        }

        public static ActivateInfo DoLicenseAuth()
        {
            // Passes an empty string, not null, to the one-argument overload.
            return DoLicenseAuth(string.Empty);
        }

        public static string GetObtatoRegNo()
        {
            string s = null;
            // Starts from an empty string so that the ref argument is never null going in. A false
            // return throws an Exception with no message and discards s.
            s = string.Empty;
            if (!ProxyManager.Instance.GetObtatoRegNo(ref s))
            {
                throw new Exception();
            }
            return s;
        }

        public static string GetProductCaption()
        {
            return ProxyManager.Instance.GetProductCaption();
        }

        public static void ShowVersionInfoWindow(string[] modulesPath)
        {
            int num;
            StringBuilder builder = new StringBuilder();
            // For example, {"a","b","c"} gives "a;b;c". A null or empty array gives "", and a null
            // element adds nothing between its separators.
            if (modulesPath != null)
            {
                if (modulesPath.Length > 0)
                {
                    builder.Append(modulesPath[0]);
                }
                for (num = 1; num < modulesPath.Length; num++)
                {
                    builder.Append(";");
                    builder.Append(modulesPath[num]);
                }
            }
            ProxyManager.Instance.ShowVersionInfoWindow(builder.ToString());
        }

        public static void ExecuteOnlineUpdateFromMenu()
        {
            // /USEREXEC is used for a run started from the menu and /AUTOEXEC for a run when the
            // product quits. Both options go after the quoted executable path.
            ProxyManager.Instance.ExecuteOnlineUpdate("/USEREXEC");
        }

        public static void ExecuteOnlineUpdateOnProductQuit()
        {
            ProxyManager.Instance.ExecuteOnlineUpdate("/AUTOEXEC");
        }

        public static void ShowRegistUserDialog()
        {
            ProxyManager.Instance.ShowRegistUserDialog();
        }

        public static void ViewNetworkSettingDialog(string helpPath, uint contextID)
        {
            ProxyManager.Instance.ViewNetworkSettingDialog(helpPath, contextID);
        }

        public static OnlineSetting GetOnlineSetting()
        {
            OnlineSetting setting = new OnlineSetting();
            // Each integer setting counts as true when it is non-zero, so 1, 2 and -1 all set the
            // flag.
            setting.IsReloadCenterAuto = ProxyManager.Instance.GetCenterAutoReload() != 0;
            setting.IsExecOnlineUpdate = ProxyManager.Instance.GetOnlineUpdateExec() != 0;
            setting.IsExecOnlineModule = ProxyManager.Instance.GetOnlineModuleExec() != 0;
            setting.IsShiwakeAdvisorMode = ProxyManager.Instance.GetShiwakeAdvisorMode() != 0;
            setting.TimeOutSec = ProxyManager.Instance.GetTimeOutSec();
            return setting;
        }

        public static QuickNavigatorSetting GetQuickNavigatorSetting()
        {
            QuickNavigatorSetting setting = new QuickNavigatorSetting();
            setting.IsShowObtatoInfo = ProxyManager.Instance.GetShowObtatoInfo();
            setting.IsShowAllInfo = ProxyManager.Instance.GetShowAllInfo();
            setting.IsShowFAQ = ProxyManager.Instance.GetShowFAQ();
            return setting;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool GetQuickNavigatorClassicalModeSetting()
        {
            return ProxyManager.Instance.GetQuickNavigatorClassicalModeSetting();
        }

        public static void StartCenterDownload(string faqUrl, string newsUrl, string faqFilePath, string newsFilePath, [MarshalAs(UnmanagedType.U1)] bool isNeedRefreshCustomerNo, int customerNoAlternative, Action<int> callback)
        {
            // Always uses the callback variant and passes callback through as given. A false
            // result throws an Exception with no message.
            if (!ProxyManager.Instance.StartCenterDownloadWithCallback(faqUrl, newsUrl, faqFilePath, newsFilePath, isNeedRefreshCustomerNo, customerNoAlternative, callback))
            {
                throw new Exception();
            }
        }

        public static void CancelCenterDownload()
        {
            ProxyManager.Instance.CancelCenterDownload();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsCenterDownloadExecuting()
        {
            return ProxyManager.Instance.IsCenterDownloadExecuting();
        }

        public static CenterDownloadStatus GetLastStatusOnCenterDownload()
        {
            // A value that matches no CenterDownloadStatus member is still cast without error.
            return (CenterDownloadStatus)ProxyManager.Instance.GetLastStatusOnCenterDownload();
        }

        public static string GetLastErrorUrl()
        {
            return ProxyManager.Instance.GetLastErrorUrl();
        }

        public static IWebProxy GetWebProxy([MarshalAs(UnmanagedType.U1)] bool isUseHttpSetting, [MarshalAs(UnmanagedType.U1)] bool isUseSystemSetting)
        {
            // Both flags go through unchanged, and the returned IWebProxy comes straight from
            // ProxyConfig.GetProxy.
            return ProxyManager.Instance.GetWebProxy(isUseHttpSetting, isUseSystemSetting);
        }

        /// <summary>
        /// These methods accept log values and discard them; nothing is written or buffered.
        /// </summary>
        public static void WriteOpeLogString(string key, string value)
        {
        }

        public static void WriteOpeLogDouble(string key, double value)
        {
        }

        public static void WriteOpeLogStringArray(string key, string[] values)
        {
        }

        public static void WriteOpeLogDoubleArray(string key, double[] values)
        {
        }

        public static void WriteOpeLogFlush()
        {
        }
    }
}
