/*
 * Reads one per-user registry value once and decides from it whether usage logging is turned off.
 * The first read of Instance builds the only object, and its constructor reads the registry right
 * away. IsSuppress is fixed from then on, so a change to the registry while the process runs is
 * not seen. Any failure while reading counts as "not turned off", so logging stays on by default.
 */
using System;
using Microsoft.Win32;

namespace Obtato.OperationLog.Log.Operation
{
    /// <summary>
    /// Suppressorオブジェクトのシングルトンクラス
    /// </summary>
    internal sealed class Suppressor
    {
        /// <summary>
        /// 抑止設定キーへのパス
        /// </summary>
        private const string KEY_PATH = @"SOFTWARE\Obtato\OperationLog";

        /// <summary>
        /// 抑止設定値の名前
        /// </summary>
        private const string VALUE_NAME = "Mode";

        /// <summary>
        /// 抑止設定値
        /// </summary>
        private const string VALUE_DATA = "No";

        /// <summary>
        /// Suppressorオブジェクトのシングルトンオブジェクト
        /// </summary>
        static Suppressor instance;

        /// <summary>
        /// 操作ログ収集不要プロパティ
        /// </summary>
        public bool IsSuppress { get; private set; }

        /// <summary>
        /// クラスのインスタンスを返します
        /// </summary>
        public static Suppressor Instance
        {
            get
            {
                // The object is created on first access only, so the registry is read at most once
                // per process.
                if (null == instance)
                {
                    instance = new Suppressor();
                }
                return instance;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private Suppressor()
        {
            Initialize();
        }

        /// <summary>
        /// 初期処理行う
        /// </summary>
        private void Initialize()
        {
            RegistryKey key = null;
            try
            {
                // 収集をOFFする設定があるか
                key = Registry.CurrentUser.OpenSubKey(KEY_PATH);
                // When the key does not exist, key is null and this call throws; the catch below
                // then leaves IsSuppress false. A value that is not a string, such as a DWORD,
                // becomes null through the as cast.
                String data = key.GetValue(VALUE_NAME) as String;

                // Equals is called on the constant, so a null data simply gives false. The match
                // is exact and case-sensitive, so only the text No turns logging off.
                if (VALUE_DATA.Equals(data))
                {
                    IsSuppress = true;
                }
                else
                {
                    IsSuppress = false;
                }
            }
            catch
            {
                IsSuppress = false;
            }
            finally
            {
                // The key is closed on every path, including after an exception.
                if (null != key)
                {
                    key.Close();
                    key = null;
                }
            }
        }
    }
}
