/*
 * Contract rank identified by a letter code; the static instances and Parse both produce objects
 * that compare equal when their codes match, so Parse("a") equals Segment.A. Group maps codes to
 * user groups, Rank orders the maintenance ranks, and data-contract serialization carries only
 * Code.
 */
using System.Runtime.Serialization;

namespace Obtato.IxroTo.BizLogic.OnlineUpdate
{
    /// <summary>
    /// アップデートモジュールの必要契約ランク、または利用者の契約ランクです。コードが同じなら等しいとみなします。
    /// </summary>
    [DataContract]
    public sealed class Segment
    {
        /// <summary>有償保守</summary>
        public static readonly Segment A = new Segment("A");
        /// <summary>無償保守</summary>
        public static readonly Segment B = new Segment("B");
        /// <summary>登録ユーザー</summary>
        public static readonly Segment C = new Segment("C");
        /// <summary>パッケージ(PAP)</summary>
        public static readonly Segment E = new Segment("E");
        /// <summary>バージョンアップ製品</summary>
        public static readonly Segment M = new Segment("M");

        private Segment(string code)
        {
            Code = code;
        }

        /// <summary>区分コード</summary>
        [DataMember]
        public string Code { get; private set; }

        /// <summary>契約ランクのグループ</summary>
        public UserSegmentGroup Group
        {
            get
            {
                // Exact match on the stored code; Parse upper-cases, so parsed lower-case input
                // still matches.
                switch (Code)
                {
                    case "A":
                    case "B":
                    case "C":
                        return UserSegmentGroup.Ippan;
                    case "E":
                        return UserSegmentGroup.Pap;
                    default:
                        return UserSegmentGroup.Other;
                }
            }
        }

        /// <summary>
        /// 契約ランクの高さ(登録 &lt; 無償保守 &lt; 有償保守)。パッケージとバージョンアップ製品は 0 です。
        /// </summary>
        public int Rank
        {
            // Position in "CBA" plus one: C gives 1, B 2, A 3, while E, M or any letter not in
            // "CBA" gives -1 + 1 = 0.
            get { return "CBA".IndexOf(Code ?? "") + 1; }
        }

        /// <summary>区分コードから得ます。空なら null です。</summary>
        public static Segment Parse(string code)
        {
            // Trims and upper-cases, so " b " gives a new object equal to Segment.B; null or ""
            // gives null, while whitespace alone gives a Segment with an empty code.
            return string.IsNullOrEmpty(code) ? null : new Segment(code.Trim().ToUpperInvariant());
        }

        public override bool Equals(object obj)
        {
            var other = obj as Segment;
            // Ordinal comparison of the codes; comparing with a non-Segment or with null gives
            // false.
            return other != null && other.Code == Code;
        }

        public override int GetHashCode()
        {
            // Hashes the same code Equals compares, so equal segments share a hash.
            return (Code ?? "").GetHashCode();
        }

        public static bool operator ==(Segment a, Segment b)
        {
            // ReferenceEquals avoids calling this operator again; two nulls are equal, and null
            // against a Segment is not.
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(Segment a, Segment b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            // Returns the code itself, e.g. "A".
            return Code;
        }
    }
}
