/*
 * Maps each row of a DataTable to a new instance of T by copying cell values into T's public
 * properties through reflection. One overload matches columns to properties by identical name. The
 * other takes a dictionary from property name to column name and fills only the properties listed
 * in it. Both read T's property list once per table and pass it to a per-row builder, so the
 * result keeps the table's row order.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace FuncLib
{
    public static class FLibDataTableExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IList<T> ToList<T>(this DataTable table) where T : new()
        {
            // GetProperties returns public static properties as well as instance ones, and
            // read-only ones too; a read-only property that meets a matching non-null cell makes
            // SetValue throw.
            IList<PropertyInfo> properties = typeof(T).GetProperties().ToList();
            IList<T> result = new List<T>();

            foreach (DataRow row in table.Rows)
            {
                var item = CreateItemFromRow<T>(row, properties);
                result.Add(item);
            }

            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IList<T> ToList<T>(this DataTable table, Dictionary<string, string> mappings) where T : new()
        {
            IList<PropertyInfo> properties = typeof(T).GetProperties().ToList();
            IList<T> result = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                var item = CreateItemFromRow<T>(row, properties, mappings);
                result.Add(item);
            }

            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static T CreateItemFromRow<T>(DataRow row, IList<PropertyInfo> properties) where T : new()
        {
            T item = new T();
            foreach (var property in properties)
            {
                // Properties with no same-named column, and DBNull cells, are skipped and keep the
                // value set by new T(). Columns.Contains ignores case, so a column "id" fills a
                // property Id.
                if (row.Table.Columns.Contains(property.Name) && row[property.Name] != System.DBNull.Value)
                {
                    // The boxed cell must be assignable to the property type, so a string cell
                    // cannot fill an int property. The resulting exception is not caught and ends
                    // the whole conversion.
                    property.SetValue(item, row[property.Name], null);
                }
            }
            return item;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static T CreateItemFromRow<T>(DataRow row, IList<PropertyInfo> properties, Dictionary<string, string> mappings) where T : new()
        {
            T item = new T();
            foreach (var property in properties)
            {
              // Only properties named as keys in mappings are filled. The mapped column must exist
              // in the table, because the row indexer throws for an unknown column instead of
              // skipping it.
              if(mappings.ContainsKey(property.Name) && row[mappings[property.Name]] != System.DBNull.Value) property.SetValue(item, row[mappings[property.Name]], null);
            }

            return item;
        }
    }
}
