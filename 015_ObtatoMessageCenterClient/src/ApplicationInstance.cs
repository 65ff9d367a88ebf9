/*
 * Keeps the message center to one instance per session. The first instance holds a named mutex;
 * a later one finds it held, hands its start over to the first instance and fails with
 * ApplicationAlreadyRunningException. As a first start would (App.OnStartup), a product start
 * passes its product and a data-open start the shared-data tab to TabSelectReciever (file in the
 * user's TEMP, then its event); the window is shown through the show-window event that
 * TaskWindowManager waits on, or by the product page itself.
 */
namespace Obtato.MessageCenter.Client
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Threading;
    using Obtato.CommonApp.CCProxy.Communication.DataDef;
    using Obtato.MessageCenter.Client.Files;

    internal static class ApplicationInstance
    {
        /// <summary>
        /// 起動中であることを示すミューテックスの名前
        /// </summary>
        internal const string MutexName = "Local\\Obtato.MessageCenter";

        /// <summary>
        /// ウィンドウの表示を依頼するイベントの名前
        /// </summary>
        internal const string ShowWindowEventName = "Local\\Obtato.MessageCenter.ShowWindow";

        /// <summary>
        /// タブの選択を渡すファイル（TabSelectReciever が読むユーザーの TEMP）
        /// </summary>
        internal static string TabSelectFilePath
        {
            get { return Path.Combine(Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.User) ?? Path.GetTempPath(), TabSelectReciever.FileName); }
        }

        /// <summary>
        /// 起動中のミューテックスを取得します。既に起動中の場合はその起動に起動要因の動作を依頼して例外を送出します。
        /// </summary>
        public static Mutex Acquire(StartupState startupState)
        {
            bool createdNew;
            var mutex = new Mutex(true, MutexName, out createdNew);
            if (!createdNew)
            {
                mutex.Dispose();
                HandOver(startupState);
                throw new ApplicationAlreadyRunningException();
            }

            return mutex;
        }

        private static void HandOver(StartupState startupState)
        {
            switch (startupState.Reason)
            {
                case StartupReason.Logon:
                case StartupReason.Hidden:
                case StartupReason.Service:
                    return;
                case StartupReason.DataOpen:
                case StartupReason.DataOpen_Local:
                case StartupReason.DataOpen_OLRenkei:
                    SelectTab(new OutPorcessTabSelector { TabID = TabTypeEnums.Data });
                    break;
                case StartupReason.Product:
                    if (!ConfigFile.Instance.ProductStart.ShowWindow)
                    {
                        return;
                    }

                    if (startupState.HasProductCode())
                    {
                        // 製品の画面を開くときにウィンドウを表示する
                        SelectTab(new OutPorcessTabSelector { ProductID = startupState.ProductCode, TabID = TabTypeEnums.MyProduct });
                        return;
                    }

                    break;
            }

            Signal(ShowWindowEventName);
        }

        private static void SelectTab(OutPorcessTabSelector selection)
        {
            using (var stream = new FileStream(TabSelectFilePath, FileMode.Create, FileAccess.Write))
            {
                new DataContractSerializer(typeof(OutPorcessTabSelector)).WriteObject(stream, selection);
            }

            Signal(TabSelectReciever.SignalEventName);
        }

        private static void Signal(string eventName)
        {
            EventWaitHandle handle;
            if (EventWaitHandle.TryOpenExisting(eventName, out handle))
            {
                using (handle)
                {
                    handle.Set();
                }
            }
        }
    }
}
