/*
 * Small static helpers for the schedule code: lazily creating and filling a dictionary, fetching
 * resource strings, and filtering nulls out of an argument array.
 */
using System.Collections.Generic;
using System.Text;

namespace Infragistics.Windows.DataPresenter
{
    #region ScheduleUtilities Class

    internal class ScheduleUtilities
    {

        #region AddEntryHelper

#pragma warning disable 1591

        /// <summary>
        /// A null value leaves the map untouched and returns it, still null if it was null, so
        /// callers must keep the returned map. Otherwise a missing map is created and the key is
        /// set, overwriting any existing entry.
        /// </summary>
        internal static Dictionary<TKey, TValue> AddEntryHelper<TKey, TValue>(Dictionary<TKey, TValue> map, TKey key, TValue value)
        {
            if (null != value)
            {
                if (map == null)
                    map = new Dictionary<TKey, TValue>();

                map[key] = value;
            }

            return map;
        }

#pragma warning restore 1591

        #endregion //AddEntryHelper

        #region GetString

		/// <summary>
		/// Forwards to the global SR resource lookup; the overload below also passes format
		/// arguments along.
		/// </summary>
		internal static string GetString(string name)
        {
            return global::SR.GetString(name);
        }

        internal static string GetString(string name, params object[] args)
        {
            return global::SR.GetString(name, args);
        }

        #endregion //GetString

        #region GetNonNullValues

        /// <summary>
        /// Returns a new array containing all of the non-null reference items.
        /// </summary>
        /// <typeparam name="T">Reference type</typeparam>
        /// <param name="values">Variable number of items</param>
        /// <returns>An array containing all of the non-null items</returns>
        /// <remarks>
        /// <para class="body">If none of the values are non-null then an empty array is returned.</para>
        /// </remarks>
        internal static T[] GetNonNullValues<T>(params T[] values)
            where T : class
        {
            // Order is preserved: (a, null, b) gives [a, b], and all nulls give an empty array.
            List<T> list = new List<T>();

            for (int i = 0; i < values.Length; i++)
            {
                T item = values[i];

                if (null != item)
                    list.Add(item);
            }

            return list.ToArray();
        }
        #endregion // GetNonNullValues
    }
    #endregion // ScheduleUtilities
}
