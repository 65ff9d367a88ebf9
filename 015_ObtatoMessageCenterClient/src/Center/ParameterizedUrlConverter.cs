/*
 * Rewrites a FAQ or info URL so it carries exactly one route parameter and one regist_cust_code
 * parameter. Any existing ones are stripped, then route=mc plus the code padded to four digits,
 * and regist_cust_code with the customer number padded to seven digits, are appended. For example,
 * code 12 and number 345 turn "a.aspx?x=1&route=mc0001" into
 * "a.aspx?x=1&route=mc0012&regist_cust_code=0000345".
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Obtato.MessageCenter.Client.Center
{
	/// <summary>
	/// URLのパラメータを変換する
	/// </summary>
	internal class ParameterizedUrlConverter
	{
		// パラメータを除去するための正規表現
		const string RegistCustCodePattern = @"((?<=[?])regist_cust_code=[^&]+(&|$)|&regist_cust_code=[^&]+((?=&)|$))";
		const string RoutePattern = @"((?<=[?])route=[^&]+(&|$)|&route=[^&]+((?=&)|$))";
		
		// クエリつきの状態かをチェックするための正規表現
		const string QueryUrlPattern = @"^[^?]+[?][^?]+$";

		/// <summary>
		/// 新しいパラメータを文字列を返します。(第一引数は、*.aspx?hoge=fuga/*.aspx, 返値は、*.aspx?hoge=fuga&route=mcXXXX&regist_cust_code=XXXXXXX/*.aspx?hoge=fuga&route=mcXXXX&regist_cust_code=XXXXXXXである必要あり。)
		/// </summary>
		/// <param name="rawUrl">生のFAQかInfoのURL</param>
		/// <param name="code">コード番号</param>
		/// <param name="customerNumber">利用者番号</param>
		/// <returns>新しいパラメータ付きURLが戻ります。</returns>
		public static string Conveter( string rawUrl, int code, int customerNumber )
		{
			// パラメータを除去します
			string parameterlessUrl = Regex.Replace( rawUrl, RegistCustCodePattern, string.Empty );
			parameterlessUrl = Regex.Replace( parameterlessUrl, RoutePattern, string.Empty );
			if ( string.IsNullOrEmpty( parameterlessUrl ) )
			{
				return string.Empty;
			}

			// クエリあり/なしで分けてパラメータを付加する
			StringBuilder sb = new StringBuilder( parameterlessUrl );
			// A trailing '?' is left when the stripped parameter was the only one, as
			// "a.aspx?route=old" becomes "a.aspx?". In that case route is appended with no
			// separator.
			if ( '?' == sb[ sb.Length - 1 ] )
			{
				// クエリがない状態
                sb.AppendFormat("route=mc{0:D4}", code);
            }
			else
			{
				if ( Regex.IsMatch( sb.ToString(), QueryUrlPattern ) )
				{
					// クエリあり
					sb.Append( "&" );
				}
				else
				{
					// クエリなし
					sb.Append( "?" );
				}

				sb.AppendFormat( "route=mc{0:D4}", code );
			}

			sb.AppendFormat( "&regist_cust_code={0:D7}", customerNumber );

			return sb.ToString();
		}
	}
}
