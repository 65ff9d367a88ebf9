/*
 * Defines value types that carry licence and settings results back to callers of StartupProxy.
 * ActivateInfo groups activation status, grade, licence count and product ID. OnlineSetting holds
 * four flags and a timeout, and QuickNavigatorSetting holds three display flags. Every bool
 * accessor is marked to marshal as a single byte, so unmanaged callers see 0 or 1 in one byte.
 */
using System.Runtime.InteropServices;

namespace Obtato.YmActivateProxy.Managed
{
    /// <summary>
    /// ライセンス認証 クライアントDll のエクスポートメソッド用構造体です。
    /// </summary>
    public struct ActivateInfo
    {
        ActivateStatus status;

        public ActivateStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        ProductGrade grade;

        public ProductGrade Grade
        {
            get { return grade; }
            set { grade = value; }
        }

        int licenseCount;

        public int LicenseCount
        {
            get { return licenseCount; }
            set { licenseCount = value; }
        }

        int productID;

        public int ProductID
        {
            get { return productID; }
            set { productID = value; }
        }
    }


    /// <summary>
    /// ライセンス認証 クライアントDll のエクスポートメソッド用構造体です。
    /// </summary>
    public struct OnlineSetting
    {
        /// <summary>
        /// A new OnlineSetting starts with every flag false and TimeOutSec at 0.
        /// StartupProxy.GetOnlineSetting sets each flag to true for any non-zero source value, so 2
        /// and -1 both become true.
        /// </summary>
        bool isReloadCenterAuto;

        public bool IsReloadCenterAuto
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return isReloadCenterAuto; }
            [param:MarshalAs(UnmanagedType.U1)]
            set { isReloadCenterAuto = value; }
        }

        bool isExecOnlineUpdate;

        public bool IsExecOnlineUpdate
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return isExecOnlineUpdate; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { isExecOnlineUpdate = value; ; }
        }

        bool isExecOnlineModule;

        public bool IsExecOnlineModule
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return isExecOnlineModule; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { isExecOnlineModule = value; }
        }

        bool isShiwakeAdvisorMode;

        public bool IsShiwakeAdvisorMode
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return isShiwakeAdvisorMode; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { isShiwakeAdvisorMode = value; }
        }

        /// <summary>
        /// Copied from GetTimeOutSec without a range check, so zero or negative values arrive
        /// unchanged.
        /// </summary>
        int timeOutSec;

        public int TimeOutSec
        {
            get { return timeOutSec; }
            set { timeOutSec = value; }
        }
    }

    /// <summary>
    /// StartupProxy.GetQuickNavigatorSetting fills this from three bool delegates. The
    /// classical-mode setting is fetched by its own method and is not stored here.
    /// </summary>
    public struct QuickNavigatorSetting
    {
        bool isShowObtatoInfo;

        public bool IsShowObtatoInfo
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return isShowObtatoInfo; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { isShowObtatoInfo = value; }
        }

        bool isShowAllInfo;

       public bool IsShowAllInfo
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return isShowAllInfo; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { isShowAllInfo = value; }
        }

        bool isShowFAQ;

        public bool IsShowFAQ
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return isShowFAQ; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { isShowFAQ = value; }
        }
    }

}
