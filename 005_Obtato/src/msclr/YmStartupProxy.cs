/*
 * Converts a managed string into an unmanaged BSTR and hands its pointer back through a
 * caller-supplied char** slot. The holder object keeps the BSTR handle and frees it when disposed.
 * The rest of the file declares delegate signatures for interop calls, with bool parameters and
 * returns marshaled as single bytes. It also declares enums for activation status, download
 * status, product grade and product type.
 */
using System;
using System.Runtime.InteropServices;
using System.Net;
using System.Windows.Forms;

namespace msclr
{
    namespace interop
    {
        internal class BstrStringHolder : context_node_base, IDisposable
        {
            /// <summary>
            /// BSTR handle returned by Marshal.StringToBSTR; every release path checks it against
            /// IntPtr.Zero before calling FreeBSTR.
            /// </summary>
            private IntPtr _ip;

            /// <summary>
            /// Writes the BSTR address into *_to_object, so the caller reads the same memory this
            /// holder owns and later frees; the caller must not use that pointer after disposal.
            /// </summary>
            public unsafe BstrStringHolder(char **_to_object, String from)
            {
                IntPtr h = Marshal.StringToBSTR(from);
                _ip = h;
                *_to_object = (char*)_ip.ToPointer();
            }
            private void _Dtor()
            {
                if (_ip != IntPtr.Zero)
                {
                    Marshal.FreeBSTR(_ip);
                }
            }
            private void _Finalize()
            {
                if (_ip != IntPtr.Zero)
                {
                    Marshal.FreeBSTR(_ip);
                }
            }
            /// <summary>
            /// Explicit disposal frees the BSTR directly, while the finalizer path goes through
            /// _Finalize, which applies the same zero check.
            /// </summary>
            protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
            {
                if (disposing)
                {
                    if (_ip != IntPtr.Zero)
                    {
                        Marshal.FreeBSTR(_ip);
                    }
                }
                else
                {
                    _Finalize();
                }
            }
            public void Dispose()
            {
                Dispose(true);
                // Called only after the BSTR has been released, so the runtime does not also run
                // finalization for this object.
                System.GC.SuppressFinalize(this);
            }
        }
    }
}
namespace Obtato
{
    namespace YmActivateProxy
    {
        internal delegate Int32 Func1();

        internal delegate void Func10(IntPtr pointer);

        /// <summary>
        /// UnmanagedType.U1 marshals bool as one byte, not the default four-byte Win32 BOOL.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal delegate bool Func11(String text1, String text2, String text3, String text4, [MarshalAs(UnmanagedType.U1)] bool flag, int number, Action<Int32> callback);

        internal delegate Int32 Func2(String text);

        [return: MarshalAs(UnmanagedType.U1)]
        internal delegate bool Func3(ref String text);

        internal delegate Int32 Func4(String text, uint value);

        internal delegate String Func5();

        internal delegate Int32 Func6();

        [return: MarshalAs(UnmanagedType.U1)]
        internal delegate bool Func7();

        internal delegate void Func8();

        [return: MarshalAs(UnmanagedType.U1)]
        internal delegate bool Func9(String text1, String text2, String text3, String text4, [MarshalAs(UnmanagedType.U1)] bool flag, int number1, int number2, int number3);

        /// <summary>
        /// Both flags cross the boundary as single bytes, the same as the bool delegates above.
        /// </summary>
        internal delegate IWebProxy GetWebProxyDelegate([MarshalAs(UnmanagedType.U1)] bool flag1, [MarshalAs(UnmanagedType.U1)] bool flag2);

        internal delegate void LogFunc1_17(Nullable<uint> value1, uint value2);

        internal delegate void LogFunc2_17(Delegate first, Delegate second, Delegate third);

        internal delegate void LogFunc3_17(String text1, String text2);

        internal delegate void LogFunc7_17();

        namespace Managed
        {
            /// <summary>
            /// 0 means activated, positive values are non-activated states, and -1 signals an
            /// error.
            /// </summary>
            public enum ActivateStatus : Int32
            {
                NoActivatedAndNoTrial = 2,
                Trial = 1,
                Activated = 0,
                ErrorStatus = -1,
            }

            /// <summary>
            /// 0 is success, positive values mean not finished or not started, and negative values
            /// are failure or terminal outcomes.
            /// </summary>
            public enum CenterDownloadStatus : Int32
            {
                Cancel = -900,
                Done = -800,
                Error = -400,
                FileError = -300,
                NetworkError = -200,
                OnGoing = 200,
                NotExecuted = 100,
                Success = 0,
                Timeout = -100,
            }

            public enum ProductGrade : Int32
            {
                AE = 6,
                NW = 5,
                Pro5U = 4,
                Pro2U = 3,
                Pro = 2,
                Std = 1,
                Hiragana = 0,
                ErrorGrade = -1,
            }

            /// <summary>
            /// Undefined is 0, so a default-initialized value reads as Undefined.
            /// </summary>
            public enum ProductType : Int32
            {
                YCommu = 8,
                YDrive = 7,
                YLaou = 6,
                Seikyu = 5,
                Kokyaku = 4,
                Kyuyo = 3,
                Hanbai = 2,
                Kaikei = 1,
                Undefined = 0,
            }
        }
    }
}
