/*
 * Reports that an update could not start, always with the same message. IsAbort tells the catcher
 * whether the application must also end; it is false unless the two-argument constructor sets it
 * to true.
 */
using System;

namespace Obtato.YmUpdate
{
	/// <summary>
	/// アップデートを開始できなかったことを通知する例外です。
	/// </summary>
	internal class UnexecutableException : Exception
	{
		private const string DefaultMessage = "アップデートを開始できません。";

		public UnexecutableException()
			: base(DefaultMessage)
		{
		}

		public UnexecutableException(Exception innerException)
			: this(innerException, false)
		{
		}

		public UnexecutableException(Exception innerException, bool abort)
			: base(DefaultMessage, innerException)
		{
			this.IsAbort = abort;
		}

		/// <summary>
		/// アプリケーションを終了する必要があるかどうかを取得します。
		/// </summary>
		public bool IsAbort { get; private set; }
	}
}
