/*
 * Writes Type/Target/SubTarget operation-log records, or one field per public property of an
 * object, through one shared OperationLogger18. The product overloads all funnel into the private
 * int overload, which looks up the product's grade in the main window's view model and appends it
 * to the code. A null license info, launcher info or code falls back to a record with no
 * SubTarget. Every write is wrapped so that logging exceptions never reach the caller.
 */
using System;

namespace Obtato.MessageCenter.Client.Ymc.OpeLog
{
    /// <summary>
    /// 操作ログ記録クラス
    /// </summary>
    internal sealed class OpeLogger18
    {
        #region Variables

        private static OpeLogger18 instance;
        private global::Obtato.IxroTo.OpeLog.OperationLogger18 opeLogger;

        #endregion

        #region Property

        /// <summary>
        /// MCコンストラクタ
        /// </summary>
        public static OpeLogger18 Instance
        {
            get
            {
                // Created once on first access and shared by all callers afterwards.
                if (instance == null)
                {
                    instance = new OpeLogger18();
                }
                return instance;
            }
        }

        private OpeLogger18()
        {
            opeLogger = new global::Obtato.IxroTo.OpeLog.OperationLogger18();
            opeLogger.SetProductType(8u, 1);
        }

        #endregion

        #region Function

        /// <summary>
        /// 製品コードを用いて、ログを記録する
        /// </summary>
        /// <param name="target"></param>
        /// <param name="info"></param>
        public void WriteProductOperationLog(string target, ProductLicenseInfo info)
        {
            // A null info logs the target with no SubTarget instead of failing.
            if (info != null)
            {
                WriteProductOperationLog(target, info.Code);
            }
            else
            {
                WriteOperationLog(target);
            }
        }

        /// <summary>
        /// 製品コードを用いて、ログを記録する
        /// </summary>
        /// <param name="target"></param>
        /// <param name="info"></param>
        public void WriteProductOperationLog(string target, global::Obtato.MessageCenter.Client.Model.Launcher.LauncherInfo info)
        {
            if (info != null)
            {
                WriteProductOperationLog(target, info.Code);
            }
            else
            {
                WriteOperationLog(target);
            }
        }

        /// <summary>
        /// 製品コードを用いて、ログを記録する
        /// </summary>
        /// <param name="target"></param>
        /// <param name="code"></param>
        public void WriteProductOperationLog(string target, Nullable<int> code)
        {
            // A null code takes the same fallback as a null info.
            if (code != null)
            {
                WriteProductOperationLog(target, (int)code);
            }
            else
            {
                WriteOperationLog(target);
            }
        }

        /// <summary>
        /// 製品コードを用いて、ログを記録する
        /// </summary>
        /// <param name="target"></param>
        /// <param name="code"></param>
        private void WriteProductOperationLog(string target, int code)
        {

            Model.CustomProductGrade un;
            try
            {
                un = GetProduct(code);
            }
            catch
            {
                un = Model.CustomProductGrade.ErrorGrade;
            }

            // The grade is appended only when found: code 12 with grade 3 gives "12_3", while
            // ErrorGrade leaves just "12".
            var list = (un == Model.CustomProductGrade.ErrorGrade) ? "" : "_" + ((int)un).ToString();

            this.WriteLog("Operation", target, code.ToString() + list);
        }

        /// <summary>
        /// 操作ログを記録する
        /// </summary>
        /// <param name="target"></param>
        public void WriteOperationLog(string target, string subTarget = null)
        {
            // Type is always "Operation" for these calls; a null subTarget is passed through
            // unchanged.
            this.WriteLog("Operation", target, subTarget);
        }

        /// <summary>
        /// 操作ログを記録する（型指定）
        /// </summary>
        /// <param name="target"></param>
        public void WriteOperationLog<T>(string target, T item)
        {
            this.WriteLog<T>("Operation", target, item);
        }

        /// <summary>
        /// 文字列ログを記録する
        /// </summary>
        /// <param name="target"></param>
        public void WriteLog(string type, string target, string subTarget = null)
        {
            // Any exception from the logger is swallowed, so a failed write never interrupts the
            // calling operation.
            try
            {
                opeLogger.WriteOpeLogString("Type", type);
                opeLogger.WriteOpeLogString("Target", target);
                opeLogger.WriteOpeLogString("SubTarget", subTarget);
                opeLogger.FlushOpeLog();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 型指定したログを記録する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <param name="target"></param>
        /// <param name="item"></param>
        public void WriteLog<T>(string type, string target, T item)
        {
            try
            {
                opeLogger.WriteOpeLogString("Type", type);
                opeLogger.WriteOpeLogString("Target", target);

                // Properties of the runtime type, not of T, are read; a null item throws here and
                // the catch makes the call return without flushing.
                var properties = item.GetType().GetProperties();

                foreach (var info in properties)
                {
                    // Each property becomes its own field named after the property; null values
                    // are written as an empty string so every field is present.
                    var value = (info.GetValue(item, null) != null) ? info.GetValue(item, null).ToString() : string.Empty;
                    opeLogger.WriteOpeLogString(info.Name, value);
                }
                opeLogger.FlushOpeLog();
            }
            catch
            {
            }
        }

        #endregion

        #region Privete

        /// <summary>
        /// 製品グレードを判定する
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private Model.CustomProductGrade GetProduct(int code)
        {

            // The grade comes from the product dictionary of the InformationWindowViewModel behind
            // the main window; any other DataContext gives ErrorGrade.
            var data = (System.Windows.Application.Current.MainWindow).DataContext as InformationWindowViewModel;

            if (data == null) return Model.CustomProductGrade.ErrorGrade;

            ProductInfoHelper.IProductInfoHepler info;
            bool rtn = data.ProductTabData.ProductInformationDictionary.TryGetValue(code, out info);

            // Codes missing from the dictionary also give ErrorGrade, which drops the grade suffix
            // from the logged code.
            if (rtn == false)
            {
                return Model.CustomProductGrade.ErrorGrade;
            }

            return info.ProductGrade;
        }
        #endregion
    }
}
