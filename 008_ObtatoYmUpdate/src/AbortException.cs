/*
 * Exception used to stop processing; both constructors pass the same fixed message, and the second
 * also wraps a cause.
 */
using System;

namespace Obtato.YmUpdate
{
	internal class AbortException : Exception
	{
		private const string DefaultMessage = "処理を中断します。";

		public AbortException()
			: base("処理を中断します。")
		{
		}

		public AbortException(Exception innerException)
			: base("処理を中断します。", innerException)
		{
		}
	}
}
