/*
 * Creates or keeps the group and data record synchronizers stored on a record collection, and
 * chooses the Disposable they share with the parent collection. A new synchronizer replaces the
 * stored one only when the source list instance or the group-by field differs, and it is
 * synchronized immediately so the records match the source at once. The remaining helpers resolve
 * the collection view behind a record manager, property names and fields by name.
 */
namespace Infragistics.Windows.DataPresenter
{
    #region Using Directives

    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;

    #endregion // Using Directives

    #region VUtils Class

    internal class VUtils
    {
        /// <summary>
        /// The groupObjects test compares references, so a different list instance with equal
        /// contents still causes a new synchronizer.
        /// </summary>
        internal static void CreateGroupByRecordsSynchronizerHelper(SortedFieldsToCollectionViewSynchronizer collectionViewSynchronizer, RecordCollectionBase groupByRecordsColl, IList<object> groupObjects)
        {
            // We need to provide the ability to synchronize one list with another.
            //
            // if there isn't already one of synchronizers available or its for a different group by then create a new one
            if (groupByRecordsColl._groupsSynchronizer == null ||
                groupObjects != groupByRecordsColl._groupsSynchronizer._source ||
                groupByRecordsColl.GroupByField != groupByRecordsColl._groupsSynchronizer._groupByField)
            {
                // Runs before construction because the GroupsSynchronizer constructor reads
                // GroupByField.
                groupByRecordsColl.InitializeGroupByField();

                Disposable d = GetDisposableHelper(groupByRecordsColl);
                groupByRecordsColl._groupsSynchronizer = new GroupsSynchronizer(collectionViewSynchronizer, groupByRecordsColl, groupObjects, d);

                // always synchronize immediately
                groupByRecordsColl._groupsSynchronizer.Synchronize();
            }
        }

        internal static Disposable GetDisposableHelper(RecordCollectionBase records)
        {
            RecordCollectionBase parentCollection = GridUtilities.GetParentCollection(records);

            // The parent's Disposable is preferred, taking the groups synchronizer's before the
            // records synchronizer's, so one flag covers a parent and the collections beneath it;
            // a collection without a parent, or whose parent has neither, gets a new one.
            Disposable d = parentCollection == null ? null :
                parentCollection._groupsSynchronizer != null ? parentCollection._groupsSynchronizer._disposable :
                parentCollection._recordsSynchronizer != null ? parentCollection._recordsSynchronizer._disposable : null;

            if (d == null)
                d = new Disposable();

            return d;
        }

        #region CreateDataRecordsSynchronizerHelper

        internal static void CreateDataRecordsSynchronizerHelper(RecordCollectionBase dataRecords, IList<object> dataObjects)
        {
            // We need to provide the ability to synchronize one list with another.
            //
            // if there isn't already one of synchronizers available or its for a different source list then create a new one
            if (dataRecords._recordsSynchronizer == null || dataObjects != dataRecords._recordsSynchronizer._source)
            {
                Disposable d = GetDisposableHelper(dataRecords);
                dataRecords._recordsSynchronizer = new DataRecordsSynchronizer(dataRecords, dataObjects, d);

                // always synchronize immediately
                dataRecords._recordsSynchronizer.Synchronize();
            }
        }
        #endregion // CreateDataRecordsSynchronizerHelper

        #region GetCollectionView
        /// <summary>
        /// Returns the internal collectionView that wraps our source enumerable.
        /// </summary>
        /// <returns>The internal collectionView.</returns>
        internal static ICollectionView GetCollectionView(RecordManager rm)
        {
            return rm.DataSource as ICollectionView;
        }
        #endregion //GetCollectionView

        /// <summary>
        /// Returns null when the data source is not an ICollectionView.
        /// </summary>
        internal static IEnumerable GetCollectionViewSourceItems(RecordManager rm)
        {
            var cv = GetCollectionView(rm);

            if (cv == null)
                return null;

            return cv.SourceCollection;
        }

        internal static string GetPropertyName(FieldSortDescription fsd)
        {
            return fsd.FieldName;
        }

        internal static string GetPropertyName(Field field)
        {
            return field.Name;
        }

        /// <summary>
        /// Linear scan comparing each field's name with GridUtilities.AreKeysEqual; a null or empty
        /// name and no match both return null.
        /// </summary>
        internal static Field GetField(FieldLayout fieldLayout, string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                foreach (Field field in fieldLayout.Fields)
                {
                    if (GridUtilities.AreKeysEqual(GetPropertyName(field), propertyName))
                        return field;
                }
            }

            return null;
        }
    }
    #endregion // VUtils Class
}
