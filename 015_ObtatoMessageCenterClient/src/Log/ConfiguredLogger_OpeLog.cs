/*
 * Sets up a separate log4net configuration for operation logs from the embedded opelog.config
 * resource, using the same load-once flag pattern as the other logger base. It also adds pattern
 * converters the configuration can use to build log paths. They write the Documents folder, the
 * application data folder, the current process name, or a hashed user id, each with a fallback
 * when its first source is unavailable.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Security.Principal;
using log4net;
using log4net.Config;
using log4net.Repository;
using log4net.Repository.Hierarchy;


namespace Obtato.MessageCenter.Client.Log
{
	/// <summary>
	/// 設定済みのロガー。
	/// </summary>
	public abstract class ConfiguredLogger_OpeLog
	{
		/// <summary>
		/// ログ設定。
		/// </summary>
		private const string LogConfig = "Obtato.MessageCenter.Client.Log.opelog.config";

		/// <summary>
		/// スタティック初期化。
		/// </summary>
		static ConfiguredLogger_OpeLog()
		{
			IsConfigLoaded = false;
		}

		/// <summary>
		/// インスタンスを生成。
		/// </summary>
		protected ConfiguredLogger_OpeLog()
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

		/// <summary>
		/// 操作ログを書くファイルを再作成する
		/// </summary>
		protected void ReCreateLogFile()
		{
			// Clearing the flag makes LoadConfig skip its early return and run repository creation
			// and configuration again. Any failure there is swallowed and leaves the flag false.
			ConfiguredLogger_OpeLog.IsConfigLoaded = false;
			this.LoadConfig();				
		}
	}

	public class MyDocumentFolderPatternConverter : log4net.Util.PatternConverter
	{
		protected override void Convert(System.IO.TextWriter writer, object state)
		{
			string path = Environment.GetFolderPath( Environment.SpecialFolder.Personal );
			if ( false == string.IsNullOrEmpty( path ) )
			{
				writer.Write( path );
				return;
			}

			// ドキュメントフォルダが取れなかったとき、LocalSystem のアカウントの場合、特殊な対応を行う
			try
			{
				WindowsIdentity identity = WindowsIdentity.GetCurrent();
				
				// The common application data folder is used only when the process runs as
				// LocalSystem; for other accounts nothing is written. A null User, or any other
				// error, is swallowed and also writes nothing.
				if ( ( null != identity )
					 && identity.User.IsWellKnown(WellKnownSidType.LocalSystemSid) )
				{
					string programDataPath = Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData );
					writer.Write( programDataPath );
				}
			}
			catch
			{
			}
		}
	}

	public class ApplicationDataFolderPatternConverter : log4net.Util.PatternConverter
	{
		protected override void Convert(System.IO.TextWriter writer, object state)
		{
			string path = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData );
			if ( false == string.IsNullOrEmpty( path ) )
			{
				writer.Write( path );
				return;
			}

			// アプリケーションデータフォルダが取れなかったとき、LocalSystem のアカウントの場合、特殊な対応を行う
			try
			{
				WindowsIdentity identity = WindowsIdentity.GetCurrent();
				
				if ( ( null != identity )
					 && identity.User.IsWellKnown(WellKnownSidType.LocalSystemSid) )
				{
					string programDataPath = Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData );
					writer.Write( programDataPath );
				}
			}
			catch
			{
			}
		}
	}

	public class ProcessNamePatternConverter : log4net.Util.PatternConverter
	{
		protected override void Convert(System.IO.TextWriter writer, object state)
		{
			writer.Write( System.Diagnostics.Process.GetCurrentProcess().ProcessName );
		}
	}

	public class UserIDConverter : log4net.Util.PatternConverter
	{
		protected override void Convert(System.IO.TextWriter writer, object state)
		{
			string strUserId = string.Empty;
			try
			{
				Obtato.CommonApp.CCProxy.Communication.Communicate.SharedMemory.IMMFManager mmf =
					new Obtato.CommonApp.CCProxy.Communication.Communicate.SharedMemory.MMFManager
					(Obtato.CommonApp.CCProxy.Communication.Properties.Resources.MMFNameUserID);

				// Reads the UserIDInfo record from the shared memory named by the MMFNameUserID
				// resource.
				mmf.Setup<Obtato.CommonApp.CCProxy.Communication.DataDef.UserIDInfo>();
				mmf.Open();
				var userid = mmf.Read<Obtato.CommonApp.CCProxy.Communication.DataDef.UserIDInfo>();

				if (userid.UserId != string.Empty)
				{
					var hasher = System.Security.Cryptography.MD5.Create();

					var bytes = System.Text.Encoding.UTF8.GetBytes(userid.UserId);

					// MD5 yields 16 bytes, written as 32 lowercase hex characters through the x2
					// format, so the raw id itself is not written.
					var hashVal = hasher.ComputeHash(bytes);

					var builder = new System.Text.StringBuilder();

					foreach (var val in hashVal)
					{
						builder.Append(val.ToString("x2"));
					}

					strUserId = builder.ToString();
				}
			}
			catch
			{
			}

			// An empty id, or any failure reading or hashing it, falls back to the
			// NonLoginUserFolder resource value. For example, a null UserId makes GetBytes throw
			// and takes this path.
			if (strUserId == string.Empty)
			{
				strUserId =  Obtato.CommonApp.CCProxy.Communication.Properties.Resources.NonLoginUserFolder;
			}

			writer.Write(strUserId);
		}
	}

}
