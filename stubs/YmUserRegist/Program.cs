// Stand-in for the maker's user-registration and sign-in program YmUserRegist.exe (bin/Suite/mc).
// 016's ユーザー登録 starts it with /S:<serial> or no argument: it only says that a registration was
// asked for. 015's login suggestion starts it with /SUGGEST: it signs in the user ID typed on its
// console, with an access token it issues itself (no server is asked), and hands the login to 015's
// window (title メッセージセンター) with WM_COPYDATA, as 015's MessageReciever reads it.
namespace Obtato.CommonApp.UserRegist.StandIn
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using Obtato.CommonApp.CCProxy.Communication.DataDef;
    using Obtato.IxroTo.Win32;

    internal static class Program
    {
        /// <summary>
        /// 015 のウィンドウのタイトル（015 の Resources.AppCaption）
        /// </summary>
        private const string MessageCenterCaption = "メッセージセンター";

        [StructLayout(LayoutKind.Sequential)]
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        private static int Main(string[] args)
        {
            if (args.Length == 0 || !string.Equals(args[0], "/SUGGEST", StringComparison.OrdinalIgnoreCase))
            {
                bool hasSerial = args.Length > 0 && args[0].StartsWith("/S:", StringComparison.OrdinalIgnoreCase);
                Console.WriteLine(hasSerial ? "ユーザー登録が求められました（シリアル番号 " + args[0].Substring(3) + "）。" : "ユーザー登録が求められました。");
                return 0;
            }

            Console.Write("ユーザーID: ");
            string userId = Console.ReadLine();
            if (string.IsNullOrWhiteSpace(userId))
            {
                Console.WriteLine("ユーザーIDが入力されませんでした。");
                return 1;
            }

            var login = new LoginInfo
            {
                UserId = userId.Trim(),
                ObtatoId = userId.Trim(),
                TokenInfo = new TokenInfo { AccessToken = Guid.NewGuid().ToString("N") },
            };
            Console.WriteLine("アクセストークン: " + login.TokenInfo.AccessToken);

            IntPtr window;
            try
            {
                window = FindWindow(null, MessageCenterCaption);
            }
            catch (TypeLoadException)
            {
                // DllNotFoundException, or EntryPointNotFoundException where Mono maps user32 to another library
                Console.WriteLine("user32 がないため（Windows 以外）、メッセージセンターにログインを渡せません。");
                return 2;
            }

            if (window == IntPtr.Zero)
            {
                Console.WriteLine("メッセージセンターのウィンドウがないため、ログインを渡せません。");
                return 2;
            }

            bool taken = Send(window, new CrossProcessUserInfo { Info = login });
            Console.WriteLine(taken ? "メッセージセンターにログインしました。" : "メッセージセンターはログインを受け付けませんでした。");
            return taken ? 0 : 3;
        }

        /// <summary>
        /// DataContract の XML を WM_COPYDATA で送り、受け取った側が 1 を返したかどうかを返します。
        /// </summary>
        private static bool Send(IntPtr window, CrossProcessUserInfo userInfo)
        {
            byte[] bytes;
            using (var stream = new MemoryStream())
            {
                new DataContractSerializer(typeof(CrossProcessUserInfo)).WriteObject(stream, userInfo);
                bytes = stream.ToArray();
            }

            IntPtr data = Marshal.AllocHGlobal(bytes.Length);
            IntPtr copyData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(COPYDATASTRUCT)));
            try
            {
                Marshal.Copy(bytes, 0, data, bytes.Length);
                Marshal.StructureToPtr(new COPYDATASTRUCT { cbData = bytes.Length, lpData = data }, copyData, false);
                return WindowManagementNativeMathods.SendMessage(window, WindowManagementNativeMathods.WM_COPYDATA, 0, copyData) != IntPtr.Zero;
            }
            finally
            {
                Marshal.FreeHGlobal(copyData);
                Marshal.FreeHGlobal(data);
            }
        }
    }
}
