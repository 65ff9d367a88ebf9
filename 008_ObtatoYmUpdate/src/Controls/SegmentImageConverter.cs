namespace Obtato.YmUpdate.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Data;
	using Obtato.IxroTo.BizLogic.OnlineUpdate;
	using Obtato.IxroTo.Def;

	/// <summary>
	/// セグメント画像コンバータ
	/// </summary>
	[ValueConversion(typeof(Segment), typeof(System.Windows.Media.Imaging.BitmapImage))]
	public class SegmentImageConverter : IValueConverter
	{
		// ========================================================================
		// フィールド
		// ========================================================================

		/// <summary>
		/// セグメント情報と画像のペアを保持する変数
		/// </summary>
		private static readonly Dictionary<Segment, System.Windows.Media.Imaging.BitmapImage> images =
			new Dictionary<Segment, System.Windows.Media.Imaging.BitmapImage>();

		// ========================================================================
		// static constructor
		// ========================================================================

		/// <summary>
		/// Initializes static members of the <see cref="SegmentImageConverter"/> class. 
		/// </summary>
		static SegmentImageConverter()
		{
			// 個人版無償
			images.Add(
				Segment.A,
				new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/seg_yusho.png", UriKind.Absolute)));

			// 個人版
			images.Add(
				Segment.B,
				new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/seg_musho.png", UriKind.Absolute)));

			// 法人
			images.Add(
				Segment.C,
				new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/seg_touroku.png", UriKind.Absolute)));

			// パッケージ
			images.Add(
				Segment.E,
				new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/seg_papgold.png", UriKind.Absolute)));

			// バージョンロック
			images.Add(
				Segment.M,
				new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/seg_verup.png", UriKind.Absolute)));
		}

		/// <summary>
		/// incetance to used when converting
		/// </summary>
		public SegmentImageConverter()
		{
		}

		#region IValueConverter メンバ

		/// <summary>
		/// with convert
		/// </summary>
		/// <param name="value">value.</param>
		/// <param name="targetType">targetType.</param>
		/// <param name="parameter">parameter.</param>
		/// <param name="culture">culture.</param>
		/// <returns>return value</returns>
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				Segment segment = value as Segment;

				// not null
				if (null != segment)
				{
					if (images.ContainsKey(segment))
					{
						return images[segment];
					}
				}

				return null;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// with convertBack
		/// </summary>
		/// <param name="value">value.</param>
		/// <param name="targetType">targetType.</param>
		/// <param name="parameter">parameter.</param>
		/// <param name="culture">culture.</param>
		/// <returns>return value</returns>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}

		#endregion
	}

	/// <summary>
	/// セグメント画像コンバータ
	/// </summary>
	[ValueConversion(typeof(UserSegment), typeof(System.Windows.Media.Imaging.BitmapImage))]
	public class UserSegmentImageConverter : IValueConverter
	{
		// ========================================================================
		// フィールド
		// ========================================================================

		/// <summary>
		/// セグメント情報と画像のペアを保持する変数
		/// </summary>
		private static readonly Dictionary<UserSegment, System.Windows.Media.Imaging.BitmapImage> images =
			new Dictionary<UserSegment, System.Windows.Media.Imaging.BitmapImage>();

		// ========================================================================
		// static constructor
		// ========================================================================

		/// <summary>
		/// Initializes static members of the <see cref="UserSegmentImageConverter"/> class. 
		/// </summary>
		static UserSegmentImageConverter()
		{
			// 個人版無償
			images.Add(
				UserSegment.YusyoShohi,
				new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/seg_yusho.png", UriKind.Absolute)));

			// 個人版
			images.Add(
				UserSegment.MushoShohi,
				new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/seg_musho.png", UriKind.Absolute)));

			// 法人
			images.Add(
				UserSegment.Touroku,
				new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/seg_touroku.png", UriKind.Absolute)));

			// パッケージ
			images.Add(
				UserSegment.Package,
				new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/seg_papgold.png", UriKind.Absolute)));

			// バージョンロック
			images.Add(
				UserSegment.VerLock,
				new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/seg_verup.png", UriKind.Absolute)));
		}

		/// <summary>
		/// incetance to used when converting
		/// </summary>
		public UserSegmentImageConverter()
		{
		}

		#region IValueConverter メンバ

		/// <summary>
		/// with convert
		/// </summary>
		/// <param name="value">value.</param>
		/// <param name="targetType">targetType.</param>
		/// <param name="parameter">parameter.</param>
		/// <param name="culture">culture.</param>
		/// <returns>return value</returns>
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				UserSegment segment = (UserSegment)value;

				if (images.ContainsKey(segment))
				{
					return images[segment];
				}

				return null;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// with convertBack
		/// </summary>
		/// <param name="value">value.</param>
		/// <param name="targetType">targetType.</param>
		/// <param name="parameter">parameter.</param>
		/// <param name="culture">culture.</param>
		/// <returns>return value</returns>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}

		#endregion
	}
}
