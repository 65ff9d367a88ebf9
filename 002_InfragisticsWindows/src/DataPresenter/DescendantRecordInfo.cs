/*
 * Maps each record to its children, starting from a fixed set of tracked records and growing as
 * descendants are added below them. A record's entry is its child list, a shared empty read-only
 * list while it has no children, or null once it is known not to descend from a tracked record.
 * Expandable fields are worked out per field layout and cached.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Infragistics.Windows.DataPresenter;

namespace Infragistics.Windows.DataPresenter
{
	internal class DescendantRecordInfo
	{
		private Dictionary<Record, IList<Record>> _ancestorToDescendants;
		private List<DataRecord> _records;
		private Dictionary<FieldLayout, List<Field>> _expandableFields;
        private static readonly IList<Record> ListPlaceholder = new ReadOnlyCollection<Record>(new Record[0]);

		internal DescendantRecordInfo( DataRecord[] recordsToTrack ) 
		{
    		_expandableFields = new Dictionary<FieldLayout, List<Field>>();

			_records = new List<DataRecord>(recordsToTrack);
			_ancestorToDescendants = new Dictionary<Record, IList<Record>>(); 
			foreach ( DataRecord dr in recordsToTrack )
			{
				_ancestorToDescendants[dr] = ListPlaceholder;
			}
		}

		internal bool AddRecord( Record record )
		{
			return AddRecord( record, null );
		}

		/// <summary>
		/// Walks up the ancestry the first time a record is seen, registering each ancestor with
		/// its child. For tracked A with child B and grandchild C, AddRecord(C) gives A to [B], B
		/// to [C] and C to the empty list, and returns true; a chain ending at a null parent stores
		/// null and returns false.
		/// </summary>
		private bool AddRecord( Record record, Record child )
		{
			if ( record == null )
				return false;
			IList<Record> childRecords;
			if( !_ancestorToDescendants.TryGetValue( record, out childRecords ) )
			{
				var parent = record is ExpandableFieldRecord ? record.ParentRecord : record.RecordManager.ParentRecord;
				if ( AddRecord( parent, record ) )
				{
					childRecords = ListPlaceholder;
				}
				
				_ancestorToDescendants.Add( record, childRecords );
			}
			
			if( null != childRecords && null != child)
			{
				// The shared placeholder is read-only, so a private list replaces it before the
				// first add.
				if (childRecords == ListPlaceholder)
				{
					childRecords = new List<Record>(3);
					_ancestorToDescendants[record] = childRecords;
				}
				childRecords.Add( child );
			}
            
            return ! (null == childRecords);
		}

		internal IList<Record> GetChildren( Record record )
		{
			IList<Record> childRecords;
			_ancestorToDescendants.TryGetValue( record, out childRecords );
			
			return childRecords;
		}

		internal IList<Field> GetExpandableFields( FieldLayout fl )
		{
			List<Field> expandableFields;
			
			if ( ! _expandableFields.TryGetValue( fl, out expandableFields ) )
			{
				expandableFields = GetExpandableFieldsImpl( fl );
				_expandableFields[fl] = expandableFields;
			}
			return expandableFields;
		}

		private static List<Field> GetExpandableFieldsImpl( FieldLayout fl )
		{
			var expandableFields = new List<Field>();
			foreach ( Field field in fl.Fields )
			{
				if ( field.IsExpandableResolved )
					expandableFields.Add( field );
			}

			return expandableFields;
		}
	}
}
