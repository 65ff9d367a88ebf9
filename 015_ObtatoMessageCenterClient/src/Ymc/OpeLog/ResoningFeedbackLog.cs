/*
 * Holds one API-call feedback record as string properties, stamped with the time and the customer
 * numbers when constructed and filled with the call's outcome by SetAPIExecuteResult. Because
 * every value is a string, each property can be logged directly as a string field.
 */
using System;
using System.Linq;

namespace Obtato.MessageCenter.Client.Ymc.OpeLog
{
    /// <summary>
    /// リーズニングフィードバックログ
    /// </summary>
    public class ResoningFeedbackLog
    {
        #region Property

        /// <summary>
        /// 処理日時
        /// </summary>
        public string DateTime { get; set; }

        /// <summary>
        /// お客様番号
        /// </summary>
        public string CustomerNumber { get; set; }

        /// <summary>
        /// そのお客様が利用している事業所トークン
        /// </summary>
        public string JigyoshoToken { get; set; }

        /// <summary>
        /// 実行したAPI
        /// </summary>
        public string ExecuteAPI { get; set; }

        /// <summary>
        /// 実行結果
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// HTTPステータスコード
        /// </summary>
        public string StatusCode { get; set; }

        /// <summary>
        /// 失敗したAPI
        /// </summary>
        public string FailedAPI { get; set; }

        /// <summary>
        /// エラー詳細
        /// </summary>
        public string ErrorDetail { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// ログ情報初期化
        /// </summary>
        public ResoningFeedbackLog()
        {
            // The "o" format keeps the local offset and full precision in a round-trip ISO 8601
            // string.
            this.DateTime = System.DateTimeOffset.Now.ToString("o");
            using (var _operation = new global::Obtato.MessageCenter.Client.ProductInfoHelper.ProductListHelper())
            {
                // All customer numbers are joined into one string with ":", so two numbers 100 and 200
                // become "100:200"; an empty list gives an empty string.
                this.CustomerNumber = string.Join(":", _operation.GetCustomerNumberList());
            }
        }

        #endregion

        #region Function

        /// <summary>
        /// restAPIの実行結果を取得する
        /// </summary>
        /// <param name="executeAPI">実行したAPIの種別</param>
        /// <param name="hasError">エラーを含んでいるかどうか</param>
        /// <param name="statusCode">HTTPステータスコード</param>
        /// <param name="failedAPI">失敗したAPIの種別</param>
        /// <param name="errorDetail">エラー詳細</param>
        public void SetAPIExecuteResult(string executeAPI, bool hasError, string statusCode, string failedAPI, string errorDetail)
        {
            ExecuteAPI = executeAPI;
            // On success FailedAPI is forced to "-" whatever failedAPI holds, while StatusCode and
            // ErrorDetail are kept as given in both cases.
            Result = hasError ? "Failed" : "Success";
            StatusCode = statusCode;
            FailedAPI = hasError ? failedAPI : "-";
            ErrorDetail = errorDetail;
        }

        #endregion
    }
}
