/*
 * Configures log4net once per process from an embedded log.config resource. The first derived
 * instance creates a Hierarchy repository keyed to the calling assembly and applies the resource
 * XML to it, then sets a static flag so later instances skip the work. A failure is swallowed and
 * leaves the flag false, so the next construction tries again.
 */
namespace Obtato.MessageCenter.Client.Log
{
	using System.IO;
	using System.Reflection;
	using log4net;
	using log4net.Config;
	using log4net.Repository;
	using log4net.Repository.Hierarchy;

	/// <summary>
	/// 設定済みのロガー。
	/// </summary>
	public abstract class ConfiguredLogger
	{
		/// <summary>
		/// ログ設定。
		/// </summary>
		private const string LogConfig = "Obtato.MessageCenter.Client.Log.log.config";

		/// <summary>
		/// スタティック初期化。
		/// </summary>
		static ConfiguredLogger()
		{
			IsConfigLoaded = false;
		}

		/// <summary>
		/// インスタンスを生成。
		/// </summary>
		protected ConfiguredLogger()
		{
			LoadConfig();
		}

		/// <summary>
		/// 設定済みかどうか。
		/// </summary>
		protected static bool IsConfigLoaded
		{
			get;
			private set;
		}

		/// <summary>
		/// ログ設定のロード。
		/// </summary>
		private void LoadConfig()
		{
			try
			{
				if (IsConfigLoaded == true) { return; }

				var repository = LogManager.CreateRepository(Assembly.GetCallingAssembly(), typeof(Hierarchy));
				using (Stream xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(LogConfig))
				{
					XmlConfigurator.Configure(repository, xmlStream);
				}

				IsConfigLoaded = true;
			}
			catch
			{ 
			}
		}
	}
}
