/*
 * Pairs a size value with its ItemSizeType unit, and a NaN value means no size. Empty is a NaN
 * pixel size.
 */
namespace Infragistics.Windows.DataPresenter
{
	internal struct FieldSize : System.IEquatable<FieldSize>
	{
		public double Value;
		public ItemSizeType Type;

		public FieldSize(double value)
			: this(value, ItemSizeType.Pixels)
		{
		}
		public FieldSize(double value, ItemSizeType type)
		{
			this.Value = value;
			this.Type = type;
		}

		public override int GetHashCode()
		{
			// Equal sizes produce equal hashes. Because Double.Equals treats NaN as equal to NaN,
			// two Empty sizes compare equal.
			return this.Value.GetHashCode() | this.Type.GetHashCode();
		}
		public override bool Equals(object obj)
		{
			return obj is FieldSize && this.Equals((FieldSize)obj);
		}
		public override string ToString()
		{
			return string.Format("{0}: {1}", Type, Value);
		}

		/// <summary>
		/// Both Has properties are false for a NaN value. IsAuto looks only at the type, so it can
		/// be true with no value.
		/// </summary>
		public bool HasAutoModeSize { get { return Type == ItemSizeType.AutoMode && !double.IsNaN(Value); } }
		public bool HasExplicitSize { get { return Type != ItemSizeType.AutoMode && !double.IsNaN(Value); } }
		public bool IsAuto { get { return Type == ItemSizeType.AutoMode || Type == ItemSizeType.ExplicitAutoSize; } }

		public static FieldSize Empty { get { return new FieldSize(double.NaN); } }

		#region IEquatable<FieldSize> Members

		public bool Equals(FieldSize other)
		{
			return this.Type == other.Type && this.Value.Equals(other.Value);
		}

		#endregion
	}
}
