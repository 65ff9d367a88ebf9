/*
 * Pairs a record and a field as one hash key. It can hold both through weak references so the key
 * does not keep them alive. Equality and hashing use whatever targets are current when they are
 * called.
 */
using System;
namespace Infragistics.Windows.DataPresenter
{
	// Used to provide a HashMap key of a record and field.
	//
	internal class RecordAndField
	{
		private object _record;
		private object _field;

		internal RecordAndField(Record record, Field field, bool useWeakReferences)
		{
			GridUtilities.ValidateNotNull(record);
			GridUtilities.ValidateNotNull(field);

			if (useWeakReferences)
			{
				_record = new WeakReference(record);
				_field = new WeakReference(field);
			}
			else
			{
				_record = record;
				_field = field;
			}
		}

		public Record Record 
		{ 
			get 
			{
				WeakReference wr = _record as WeakReference;

				if (wr != null)
					return (Record)Infragistics.CoreUtilities.GetWeakReferenceTargetSafe(wr);

				return (Record)_record;
			} 
		}

		public Field Field
		{ 
			get 
			{
				WeakReference wr = _field as WeakReference;

				if (wr != null)
					return (Field)Infragistics.CoreUtilities.GetWeakReferenceTargetSafe(wr);

				return (Field)_field;
			} 
		}

		public override int GetHashCode()
		{
			Record r = this.Record;
			Field f = this.Field;

			// Collected targets hash as the constants 1 and 2, so the hash stays defined. Two keys
			// whose targets are both gone compare equal.
			int hashR = null != r ? r.GetHashCode() : 1;
			int hashF = null != f ? f.GetHashCode() : 2;

			// XOR combines the two hashes, so swapping record and field hashes between keys gives
			// the same result.
			return hashR ^ hashF;
		}

		public override bool Equals(object obj)
		{
			if (obj is RecordAndField)
			{
				RecordAndField rf = (RecordAndField)obj;
				return rf.Record == this.Record && rf.Field == this.Field;
			}

			return false;
		}
	}
}
