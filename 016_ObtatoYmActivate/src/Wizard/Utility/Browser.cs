/*
 * Opens web addresses in the system's default handler and logs failures without rethrowing them.
 */
using System.Diagnostics;

namespace Obtato.YmActivate.Wizard.Utility
{
  /// <summary>
  /// ブラウザコントローラー
  /// </summary>
  internal static class Browser
  {
		#region Public Methods

		/// <summary>
		/// URL で指定されたサイトをブラウザで開く
		/// </summary>
		/// <param name="url">開くサイトのURL</param>
		public static void Open(string url)
    {
      // Null or empty addresses are ignored.
      if (string.IsNullOrEmpty(url)) { return; }

      try
      {
        // With the .NET Framework default of shell execution, a URL string is opened by its
        // associated program, normally the default browser.
        Process.Start(url);
      }
      catch (System.Exception ex)
      {
        //メッセージ要求が通らないので、ログ出力のみにとどめておく
        new YmUtil.Logger().Fatal(new IxroTo.Log.MaintenanceCode(30000), "システムエラーが発生しました。", ex);
      }
    }

		#endregion
	}
}
