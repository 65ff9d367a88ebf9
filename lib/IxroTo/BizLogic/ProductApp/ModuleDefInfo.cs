using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Obtato.IxroTo.Def;

namespace Obtato.IxroTo.BizLogic.ProductApp
{
    /// <summary>
    /// 製品のモジュール定義情報です。製品モジュールのレジストリキーの値から読み込みます。
    /// Product, Generation, MajorVersion, Mutex, Grades("グレードID:製品番号[:センター用ユーザーエージェント]" を ; で区切る) が必須です。
    /// </summary>
    public class ModuleDefInfo
    {
        /// <summary>
        /// グレードの定義情報です。
        /// </summary>
        public class GradeDefInfo
        {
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

        private BitmapFrame[] _buttonImageFrames;

        /// <summary>モジュール定義ID(モジュールID)</summary>
        public string ID { get; private set; }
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

        /// <summary>製品ボタン画像</summary>
        public BitmapFrame[] ButtonImageFrames
        {
            get
            {
                if (_buttonImageFrames == null)
                {
                    var decoder = BitmapDecoder.Create(new Uri(ButtonImagePath), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    _buttonImageFrames = new BitmapFrame[decoder.Frames.Count];
                    decoder.Frames.CopyTo(_buttonImageFrames, 0);
                }
                return _buttonImageFrames;
            }
        }

        /// <summary>
        /// モジュールのレジストリキーから定義を読み込みます。
        /// </summary>
        /// <exception cref="InvalidDataException">必須の値がないか形式が正しくない場合</exception>
        public static ModuleDefInfo Load(RegistryKey key)
        {
            var info = new ModuleDefInfo();
            info.ID = Convert.ToString(key.GetValue("ModuleID"));
            info.ApplicationName = key.GetValue("Name") as string;
            info.ApplicationMutex = key.GetValue("Mutex") as string;
            info.ButtonImagePath = key.GetValue("ButtonImage") as string;
            try
            {
                info.Product = (Products)Enum.Parse(typeof(Products), (string)key.GetValue("Product"));
                info.Generation = Convert.ToUInt32(key.GetValue("Generation"), CultureInfo.InvariantCulture);
                info.MajorVersion = Convert.ToUInt32(key.GetValue("MajorVersion"), CultureInfo.InvariantCulture);
                info.GradeDefInfoList = new List<GradeDefInfo>();
                foreach (string grade in ((string)key.GetValue("Grades")).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] pair = grade.Split(':');
                    info.GradeDefInfoList.Add(new GradeDefInfo(uint.Parse(pair[0], CultureInfo.InvariantCulture), uint.Parse(pair[1], CultureInfo.InvariantCulture),
                        pair.Length > 2 ? pair[2] : "Obtato-" + info.Product));
                }
                string minimum = key.GetValue("MinimumDate") as string;
                if (!string.IsNullOrEmpty(minimum))
                    info.MinimumDate = DateTime.ParseExact(minimum, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new InvalidDataException("モジュール定義情報が正しくありません。" + key.Name, ex);
            }
            if (string.IsNullOrEmpty(info.ID) || string.IsNullOrEmpty(info.ApplicationMutex) || info.GradeDefInfoList.Count == 0)
                throw new InvalidDataException("モジュール定義情報が不足しています。" + key.Name);
            return info;
        }
    }
}
