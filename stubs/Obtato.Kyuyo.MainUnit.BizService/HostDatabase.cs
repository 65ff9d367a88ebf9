// Stand-in for the payroll host's database behind its adapters: keeps in memory what the adapters are
// given, per type, year (0 where the call names none) and id (0 where it names none).
using System;
using System.Collections.Generic;

namespace Obtato.Kyuyo.MainUnit.BizService
{
    internal static class HostDatabase
    {
        private static readonly Dictionary<Tuple<Type, int, long>, object> rows = new Dictionary<Tuple<Type, int, long>, object>();

        public static void Save<T>(T data, int year = 0, long id = 0)
        {
            lock (rows)
            {
                rows[Tuple.Create(typeof(T), year, id)] = data;
            }
        }

        public static T Load<T>(int year = 0, long id = 0) where T : class
        {
            lock (rows)
            {
                object data;
                return rows.TryGetValue(Tuple.Create(typeof(T), year, id), out data) ? (T)data : null;
            }
        }

        public static void Remove<T>(long id)
        {
            lock (rows)
            {
                rows.Remove(Tuple.Create(typeof(T), 0, id));
            }
        }
    }
}
