/*
 * Exposes the shared message texts as static string properties, each read from the embedded
 * resource table by a fixed key. All properties go through one ResourceManager that is created on
 * first use and kept in a static field. Each lookup passes the Culture property, so setting
 * Culture before reading changes the language of every later message. Nothing is cached per
 * message, so every property read does a fresh lookup.
 */
using System.Globalization;
using System.Resources;

namespace Obtato.IxroTo.Properties
{
    /// <summary>
    /// 製品共通のメッセージ(Resources.resx)です。
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Backing store for ResourceManager; null until the first property read, then shared by
        /// every lookup for the life of the process.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>リソースマネージャー</summary>
        public static ResourceManager ResourceManager
        {
            get
            {
                // The base name must match the namespace-qualified name of the embedded resources
                // in this assembly; a wrong name does not fail here, because constructing a
                // ResourceManager loads nothing, but at the first GetString.
                if (resourceManager == null)
                    resourceManager = new ResourceManager("Obtato.IxroTo.Properties.Resources", typeof(Resources).Assembly);
                return resourceManager;
            }
        }

        /// <summary>参照に使うカルチャ</summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>ライセンス認証</summary>
        public static string ActivateCaption
        {
            // When Culture is null, GetString falls back to the current UI culture and then to the
            // neutral resources; a key found nowhere yields null instead of text.
            get { return ResourceManager.GetString("ActivateCaption", Culture); }
        }

        /// <summary>カスタマーセンターにお問い合わせください。</summary>
        public static string CCContact
        {
            get { return ResourceManager.GetString("CCContact", Culture); }
        }

        /// <summary>システム日付が正しくありません。日付を確認してください。</summary>
        public static string M001
        {
            get { return ResourceManager.GetString("M001", Culture); }
        }

        /// <summary>製品のモジュール定義情報を読み込めませんでした。{0}</summary>
        public static string M002
        {
            get { return ResourceManager.GetString("M002", Culture); }
        }

        /// <summary>ライセンス情報がないため、認証解除できません。</summary>
        public static string M003
        {
            get { return ResourceManager.GetString("M003", Culture); }
        }

        /// <summary>契約期間が終了しています。</summary>
        public static string M012
        {
            get { return ResourceManager.GetString("M012", Culture); }
        }

        /// <summary>契約期間は {0} までです。</summary>
        public static string M013
        {
            get { return ResourceManager.GetString("M013", Culture); }
        }

        /// <summary>契約期間を過ぎているため、製品を使用できません。</summary>
        public static string M014
        {
            get { return ResourceManager.GetString("M014", Culture); }
        }

        /// <summary>ライセンス認証されていないため、認証解除できません。</summary>
        public static string M016
        {
            get { return ResourceManager.GetString("M016", Culture); }
        }

        /// <summary>この製品は認証解除の対象外です。</summary>
        public static string M017
        {
            get { return ResourceManager.GetString("M017", Culture); }
        }

        /// <summary>ライセンス認証管理は既に起動しています。</summary>
        public static string M019_1
        {
            get { return ResourceManager.GetString("M019_1", Culture); }
        }

        /// <summary>ライセンス認証管理は他のユーザーが使用中です。</summary>
        public static string M019_2
        {
            get { return ResourceManager.GetString("M019_2", Culture); }
        }

        /// <summary>製品が起動中です。製品を終了してから実行してください。</summary>
        public static string M020
        {
            get { return ResourceManager.GetString("M020", Culture); }
        }

        /// <summary>ライセンス認証管理でエラーが発生しました。</summary>
        public static string M021
        {
            get { return ResourceManager.GetString("M021", Culture); }
        }

        /// <summary>必要なファイルにアクセスできません。</summary>
        public static string M022
        {
            get { return ResourceManager.GetString("M022", Culture); }
        }

        /// <summary>アクセス違反が発生しました。{0}</summary>
        public static string M023
        {
            get { return ResourceManager.GetString("M023", Culture); }
        }

        /// <summary>製品情報を読み込めませんでした。(詳細: {0})</summary>
        public static string M201
        {
            get { return ResourceManager.GetString("M201", Culture); }
        }

        /// <summary>ご契約の期間が終了しているため、{0}を実行できません。</summary>
        public static string M014_2
        {
            // The key string, not the property name, selects the text, so renaming a property is
            // harmless but changing a key string breaks the lookup.
            get { return ResourceManager.GetString("M014_2", Culture); }
        }

        /// <summary>ライセンス認証が解除されているため、オンラインアップデートを実行できません。</summary>
        public static string M328
        {
            get { return ResourceManager.GetString("M328", Culture); }
        }

        /// <summary>アップデートを実行できませんでした。</summary>
        public static string M325
        {
            get { return ResourceManager.GetString("M325", Culture); }
        }
    }
}
