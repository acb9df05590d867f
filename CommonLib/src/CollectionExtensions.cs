/*
 * Copies any sequence into a new ObservableCollection in enumeration order, and passes a null
 * source through as null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CommonLib
{
    public static class CollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> enumerableList)
        {
            // A null source gives null rather than an empty collection, so callers must check the
            // result.
            if (enumerableList != null)
            {
                ObservableCollection<T> objCol = new ObservableCollection<T>();
                foreach (T obj in enumerableList)
                {
                    objCol.Add(obj);
                }
                return objCol;
            }
            else
            {
                return null;
            }
        }
    }
}
