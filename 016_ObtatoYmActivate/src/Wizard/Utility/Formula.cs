/*
 * Builds WPF text blocks with support contact details and a help link, for display beside
 * messages. Each link's navigation request opens the address through Browser.Open. Every call
 * creates new elements, since a WPF element can have only one parent.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using Obtato.YmActivate.Properties;

using Run = System.Windows.Documents.Run;

namespace Obtato.YmActivate.Wizard.Utility
{
	/// <summary>
	/// 共通のユーティリティクラス
	/// </summary>
	public static class Formula
	{
		/// <summary>
		/// CC補足文言のUIElementを取得します
		/// </summary>
		/// <param name="message">判定に使用する文言</param>
		/// <returns>上記の補足文言のUIElement</returns>
		public static UIElement GetCCSupplementalRemarks(string message)
		{
			// The message must not be null. Remarks are added only when the message contains one
			// of the two contact texts from the resources; otherwise null is returned.
			if (!message.Contains(Resources.Info_CCInfo) && !message.Contains(IxroTo.Properties.Resources.CCContact))
			{
				return null;
			}

			return GetCCSupplementalRemarks();
		}
		/// <summary>
		/// CC補足文言のUIElementを取得します
		/// </summary>
		/// <returns>上記の補足文言のUIElement</returns>
		public static UIElement GetCCSupplementalRemarks()
		{
			// The displayed text and the target address are set separately, so changing one does
			// not change the other.
			var ccHp = new Hyperlink(new Run("www.support.example/contact"))
			{
				NavigateUri = new Uri("https://www.support.example/contact/")
			};
			// A Hyperlink inside a TextBlock outside a navigation host does not navigate by
			// itself, so the request is passed to the default browser here.
			ccHp.RequestNavigate += (o, e) =>
			{
				Browser.Open(e.Uri.ToString());
			};

			// The top margin of 10 separates the remarks from the message above them.
			return new TextBlock()
			{
				Inlines =
				{
					"サンプル株式会社\u3000カスタマーセンター",
					new LineBreak(),
					"電話番号および、受付時間等詳細はホームページにてご確認ください。",
					new LineBreak(),
					ccHp
				},
				Margin = new Thickness(0, 10, 0, 0)
			};
		}

		/// <summary>
		/// 購入履歴がない場合の案内リンクのUIElementを取得します
		/// </summary>
		/// <returns>案内リンクのUIElement</returns>
		public static UIElement GetBuyingHistoryNothingLink()
		{
			var link = new Hyperlink(new Run("www.support.example/common/license.html"))
			{
				NavigateUri = new Uri("https://www.support.example/common/license.html")
			};
			link.RequestNavigate += (o, e) =>
			{
				Browser.Open(e.Uri.ToString());
			};

			return new TextBlock()
			{
				Inlines =
				{
					link
				}
			};
		}
	}


}
