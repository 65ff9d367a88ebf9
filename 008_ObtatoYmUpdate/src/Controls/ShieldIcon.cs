/*
 * Loads the Windows stock shield icon through the shell, wraps the native handle in a managed Icon
 * and can turn it into a WPF BitmapSource for image controls. The constructor fills a
 * size-initialized SHSTOCKICONINFO and keeps the returned handle only when it is non-zero. Dispose
 * releases the managed Icon, then destroys the native handle and marks the object disposed, so
 * later calls do nothing.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;


namespace Obtato.YmUpdate.Controls
{
    internal class ShieldIcon : IDisposable
    {
        private const uint SHGSI_ICON = 0x000000100;
        private const uint SHGSI_SMALLICON = 0x000000001;
        private const uint SIID_SHIELD = 77;      //盾アイコンのindex

        [DllImport("shell32.dll", EntryPoint = "SHGetStockIconInfo", CharSet = CharSet.Unicode)]
        private extern static void
        SHGetStockIconInfo([In] UInt32 siid, [In] UInt32 flags, ref SHSTOCKICONINFO sii);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        private IntPtr hIcon = IntPtr.Zero;

        /// <summary>シールドアイコンを作成する</summary>
        public ShieldIcon()
        {
            var icoInfo = new SHSTOCKICONINFO();
            // The shell call reads cbSize to learn which struct layout it was given, so it must
            // hold the marshaled size first.
            icoInfo.cbSize = Marshal.SizeOf(typeof(SHSTOCKICONINFO));

            // If the call fails, hIcon stays zero, and Icon and the kept handle stay unset.
            SHGetStockIconInfo(SIID_SHIELD, SHGSI_ICON, ref icoInfo);
            if (icoInfo.hIcon != IntPtr.Zero)
            {
                //マネージドオブジェクトに変換
                Icon = Icon.FromHandle(icoInfo.hIcon);
                // The raw handle is kept because Icon.FromHandle does not take ownership of it;
                // DestroyIcon in Dispose frees it.
                hIcon = icoInfo.hIcon;
            }
            IsDisposed = false;
        }

        /// <summary>解放</summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                Icon.Dispose();
                if (hIcon != IntPtr.Zero)
                {
                    DestroyIcon(hIcon);
                    hIcon = IntPtr.Zero;
                }
                IsDisposed = true;
            }
        }

        /// <summary>アイコン</summary>
        public Icon Icon { get; private set; }

        /// <summary>解放済みかどうか</summary>
        public bool IsDisposed { get; private set; }

        /// <summary>BitmapSourceに変換して返す</summary>
        public BitmapSource ToBitmapSource()
        {
            // Int32Rect.Empty converts the whole icon at its own size.
            return Imaging.CreateBitmapSourceFromHIcon(Icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// The sequential Unicode layout with a 260-character inline path matches the native
        /// struct, so the shell can write into it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHSTOCKICONINFO
        {
            public int cbSize;
            public IntPtr hIcon;
            public int iSysImageIndex;
            public int iIcon;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szPath;
        }
    }
}
