/*
 * Holds one product module's definition as read from its registry key. The constructor fixes the
 * identity (module ID, key text, gathering categories) and starts an empty grade list.
 * LoadDefinition then fills the remaining properties from the key's values and appends to that
 * list, so calling it twice would list each grade twice. The button image is decoded only when
 * ButtonImageFrames is first read, and the result is cached for the life of the instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Obtato.IxroTo.Def;

namespace Obtato.IxroTo.BizLogic.ProductApp
{
    /// <summary>
    /// 製品のモジュール定義情報です。製品モジュールのレジストリキーの値から読み込みます。
    /// Grades は "グレードID:製品番号[:センター用ユーザーエージェント]" を ; で区切った値で、
    /// ない場合は ProductID の値をグレードID 0 の製品番号にします。
    /// </summary>
    public class ModuleDefInfo
    {
        /// <summary>
        /// グレードの定義情報です。
        /// </summary>
        public class GradeDefInfo
        {
            /// <summary>
            /// Plain value holder whose three values are fixed at construction. When LoadDefinition
            /// builds it, CenterUserAgent is never null, because a grade entry without a third
            /// field gets a default agent.
            /// </summary>
            public GradeDefInfo(uint id, uint productID, string centerUserAgent)
            {
                ID = id;
                ProductID = productID;
                CenterUserAgent = centerUserAgent;
            }

            /// <summary>グレードID</summary>
            public uint ID { get; private set; }

            /// <summary>製品番号(弥生製品登録番号の先頭4桁)</summary>
            public uint ProductID { get; private set; }

            /// <summary>センター情報取得で名乗るユーザーエージェント</summary>
            public string CenterUserAgent { get; private set; }
        }

        // object, not BitmapFrame[]: a WPF field type would keep the class from loading where WPF is
        // missing (Mono), even for callers that never ask for the image.
        private object _buttonImageFrames;

        public ModuleDefInfo(long id, string applicationRegkey, List<string> gatheringCategory)
        {
            ID = id;
            ApplicationRegkey = applicationRegkey;
            GatheringCategory = gatheringCategory;
            // Starts empty so LoadDefinition can append to it; a caller that reads
            // GradeDefInfoList before LoadDefinition sees no grades.
            GradeDefInfoList = new List<GradeDefInfo>();
        }

        /// <summary>モジュール ID</summary>
        public long ID { get; private set; }

        /// <summary>製品のレジストリキー</summary>
        public string ApplicationRegkey { get; private set; }

        /// <summary>インストール済みモジュールを収集するカテゴリ</summary>
        public List<string> GatheringCategory { get; private set; }

        /// <summary>製品の種類</summary>
        public Products Product { get; private set; }
        /// <summary>製品の世代</summary>
        public uint Generation { get; private set; }
        /// <summary>メジャーバージョン</summary>
        public uint MajorVersion { get; private set; }
        /// <summary>製品名</summary>
        public string ApplicationName { get; private set; }
        /// <summary>製品が起動中に保持する Mutex 名</summary>
        public string ApplicationMutex { get; private set; }
        /// <summary>製品のグレード一覧</summary>
        public List<GradeDefInfo> GradeDefInfoList { get; private set; }
        /// <summary>システム日付がこれより前なら日付エラー</summary>
        public DateTime? MinimumDate { get; private set; }
        /// <summary>製品ボタン画像のパス</summary>
        public string ButtonImagePath { get; private set; }

        /// <summary>製品ボタン画像(ButtonImage がない場合は空)</summary>
        public BitmapFrame[] ButtonImageFrames
        {
            get
            {
                // The null check passes at most once per successful load. An empty array is cached
                // too, so a missing ButtonImagePath is not looked at again on later reads.
                if (_buttonImageFrames == null)
                {
                    // OnLoad reads every frame fully into memory during Create, so the image file
                    // is not kept open afterwards. An unreadable file, or a relative path that new
                    // Uri rejects, throws on this property read and leaves the field null, so the
                    // next read tries again.
                    _buttonImageFrames = string.IsNullOrEmpty(ButtonImagePath) ? new BitmapFrame[0]
                        : BitmapDecoder.Create(new Uri(ButtonImagePath), BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames.ToArray();
                }
                return (BitmapFrame[])_buttonImageFrames;
            }
        }

        /// <summary>製品モジュールのレジストリキーから製品の定義を読み込みます。</summary>
        internal void LoadDefinition(RegistryKey key)
        {
            ApplicationName = key.GetValue("Name") as string;
            ApplicationMutex = key.GetValue("Mutex") as string;
            ButtonImagePath = key.GetValue("ButtonImage") as string;
            // Parsed before the grades because the default user agent built below uses Product.
            // When the value is missing, Product keeps its default, the first enum member.
            // Enum.Parse is case-sensitive here and throws on a name that is not a member.
            string product = key.GetValue("Product") as string;
            if (!string.IsNullOrEmpty(product))
                Product = (Products)Enum.Parse(typeof(Products), product);
            // GetValue's default of 0 covers a missing value, and a stored numeric string such as
            // "3" converts as well. A non-numeric string throws FormatException, and a negative
            // number throws OverflowException.
            Generation = Convert.ToUInt32(key.GetValue("Generation", 0), CultureInfo.InvariantCulture);
            MajorVersion = Convert.ToUInt32(key.GetValue("MajorVersion", 0), CultureInfo.InvariantCulture);
            string grades = key.GetValue("Grades") as string;
            // Without Grades, the single ProductID value becomes grade 0. For example, ProductID
            // 1234 gives "0:1234", and a missing ProductID gives "0:0".
            if (string.IsNullOrEmpty(grades))
                grades = "0:" + Convert.ToString(key.GetValue("ProductID", 0), CultureInfo.InvariantCulture);
            // Empty entries are dropped, so a trailing ';' adds nothing. For example,
            // "0:1234;1:1235:Agent" gives grade 0 with product 1234 and the default agent, and
            // grade 1 with product 1235 and agent "Agent". An entry without ':' has no part[1] and
            // throws, and so does a non-numeric ID.
            foreach (string grade in grades.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] part = grade.Split(':');
                GradeDefInfoList.Add(new GradeDefInfo(uint.Parse(part[0], CultureInfo.InvariantCulture), uint.Parse(part[1], CultureInfo.InvariantCulture),
                    part.Length > 2 ? part[2] : "Obtato-" + Product));
            }
            string minimum = key.GetValue("MinimumDate") as string;
            // Only the exact yyyy-MM-dd layout is accepted, and any other layout throws
            // FormatException. A missing value leaves MinimumDate null, which means there is no
            // date check.
            if (!string.IsNullOrEmpty(minimum))
                MinimumDate = DateTime.ParseExact(minimum, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
