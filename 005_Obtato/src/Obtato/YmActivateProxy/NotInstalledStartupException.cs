/*
 * Signals that the startup component could not be located, loaded or instantiated. HasMessageShown
 * is false unless the three-argument constructor sets it. The proxy managers pass true only when
 * constructing the loaded class fails, and their catch blocks rethrow this type unchanged so that
 * the flag survives.
 */
namespace Obtato.YmActivateProxy
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    internal class NotInstalledStartupException : Exception
    {
        private bool hasMessageShown;

        public NotInstalledStartupException(string message, Exception innerException, [MarshalAs(UnmanagedType.U1)] bool hasMessageShown) : base(message, innerException)
        {
            this.HasMessageShown = hasMessageShown;
        }

        public NotInstalledStartupException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public NotInstalledStartupException(string message) : base(message)
        {
        }

        public bool HasMessageShown
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.hasMessageShown;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.hasMessageShown = value;
            }
        }
    }
}
