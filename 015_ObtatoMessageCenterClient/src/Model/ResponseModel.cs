using System;
using System.Collections.Generic;
namespace Obtato.MessageCenter.Client.Model
{
    #region FAQ情報回答 客先指定レスポンスモデル
    /// <summary>
    /// FAQ情報回答 客先指定レスポンスモデルクラス
    /// </summary>
    public class FaqResponseModel
    {
        /// <summary>
        /// 検索回答情報
        /// </summary>
        public search_result search_result { get; set; }

        /// <summary>
        /// 関連キーワード回答情報
        /// </summary>
        public relation_result relation_result { get; set; }
    }

    #region 検索回答情報(search_result)
    /// <summary>
    /// 検索回答情報
    /// </summary>
    /// <remarks>
    ///     検索結果返却（サービスレスポンス情報、検索結果情報）
    /// </remarks>
    public class search_result
    {
        /// <summary>
        /// レスポンス情報
        /// </summary>
        public response_status response_status { get; set; }

        /// <summary>
        /// 検索結果情報
        /// </summary>
        public search_contents_list search_contents {get;set;}
    }

    /// <summary>
    /// サービスレスポンス情報クラス
    /// </summary>
    /// <remarks>
    ///     サービス実行結果
    /// </remarks>
    public class response_status
    {
        /// <summary>
        /// 結果コード
        /// </summary>
        public int? code { get; set; }
        
        /// <summary>
        /// 結果メッセージ
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 明書数
        /// </summary>
        public int? result_num { get; set; }

        /// <summary>
        /// 総ページ数
        /// </summary>
        public int? result_page_num { get; set; }
    }

    /// <summary>
    /// 検索結果情報[検索結果]単一クラス
    /// </summary>
    public class search_contents
    {
        /// <summary>
        /// タイトル
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 本文
        /// </summary>
        public string body { get; set; }

        /// <summary>
        /// url
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// クリック時の行き先
        /// </summary>
        public string click_url { get; set; }

        /// <summary>
        /// 対応バージョン
        /// </summary>
        public string version_code { get; set; }

        /// <summary>
        /// 対応グレード
        /// </summary>
        public string grade_code { get; set; }

        /// <summary>
        /// 公開範囲フラグ
        /// </summary>
        public Boolean publish_scope { get; set; }

        /// <summary>
        /// ページ識別ID
        /// </summary>
        public string page_id { get; set; }

        /// <summary>
        /// 属性ID
        /// </summary>
        public string attribute_id { get; set; }
    }

    /// <summary>
    /// 検索結果情報[検索結果]リストクラス
    /// </summary>
    public class search_contents_list : List<search_contents>
    {
        
    }

    #endregion

    #region 関連キーワード回答情報(relation_result)
    /// <summary>
    /// 関連キーワード回答情報
    /// </summary>
    /// <remarks>
    ///     関連情報提示（サービスレスポンス情報、関連キーワード情報）
    /// </remarks>
    public class relation_result
    {
        /// <summary>
        /// 関連キーワード回答情報リスト
        /// </summary>
        public relation_contents_list relation_contents { get; set; }
    }

    /// <summary>
    /// 関連キーワード回答情報リストクラス
    /// </summary>
    public class relation_contents_list : List<relation_contents>
    {
        
    }

    /// <summary>
    /// 関連キーワード回答情報単一クラス
    /// </summary>
    public class relation_contents
    {
        /// <summary>
        /// コメント
        /// </summary>
        public string comment { get; set; }

        /// <summary>
        /// クリック時の行き先 
        /// </summary>
        public string click_url { get; set; }

        /// <summary>
        /// 画像URL
        /// </summary>
        public string img_url { get; set; }
    }
    #endregion

    #endregion
}
