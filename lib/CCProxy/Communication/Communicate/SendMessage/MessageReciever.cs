/*
 * Turns the lParam of a WM_COPYDATA message into an object of type T. It copies the sender's bytes
 * into managed memory and reads them as DataContract XML.
 */
namespace Obtato.CommonApp.CCProxy.Communication.Communicate.SendMessage
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// WM_COPYDATA で受け取った値（DataContract の XML）の復元
    /// </summary>
    public class MessageReciever
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        /// <summary>
        /// WM_COPYDATA の lParam から値を復元します。
        /// </summary>
        public T Recieve<T>(IntPtr lParam)
        {
            var data = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
            var bytes = new byte[data.cbData];
            // The copy has to happen while the message is being handled, because the sender's
            // buffer is only valid until the message returns.
            Marshal.Copy(data.lpData, bytes, 0, data.cbData);
            using (var stream = new MemoryStream(bytes))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
            }
        }
    }
}
