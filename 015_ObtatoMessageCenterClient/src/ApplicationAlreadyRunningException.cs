/*
 * An exception with no message or extra data, named for a second running instance.
 */
using System;
namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// 多重起動防止
    /// </summary>
    class ApplicationAlreadyRunningException : Exception
    {
        public ApplicationAlreadyRunningException()
            : base()
        { }
    }
}
