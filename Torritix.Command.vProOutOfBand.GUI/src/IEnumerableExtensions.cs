/*
 * Flattens a sequence of objects into a DataTable of string columns for grids and exports. The
 * caller's columnInfo picks which properties become columns and supplies their labels, which may
 * instead be resolved from resources. Optional IValueConverters format individual properties
 * before each value is turned into text. Properties are read by reflection from the runtime type
 * of the first element, and each element becomes one row. Any exception is reported through
 * MainViewModel rather than thrown, and whatever table was built up to that point is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Globalization;

using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI
{
    /// <summary>
    /// The ToDataTable extensions enables WPF components to natively handle IEnumerable.
    /// This is handy for WPF DataGrid components.
    /// </summary>
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Converts an IEnumerable to a DataTable and returns the DataTable.
        /// </summary>
        /// <typeparam name="T">An IEnumerable type</typeparam>
        /// <param name="objects">The IEnumerable source</param>
        /// <param name="columnInfo">A dictionary (object -> string) the maps IEnumerable properties to new labels</param>
        public static DataTable ToDataTable<T>(this IEnumerable<T> objects, Dictionary<string, string> columnInfo, Dictionary<string, IValueConverter> converters = null, ToDataTableOptions options = ToDataTableOptions.None)
        {
            // The table is also returned on the error path, so an empty source or a failure yields
            // an empty or partly filled table.
            DataTable table = new DataTable();
            try
            {
                if (objects.Count() > 0)
                {
                    T obj = objects.ElementAt(0);
                    Type objType = obj.GetType();
                    // Columns come from the first element's runtime type, and later elements are
                    // read with these same PropertyInfo objects. Properties without a key in
                    // columnInfo are ignored.
                    IEnumerable<PropertyInfo> objInfo = objType.GetProperties().Where(property => columnInfo.ContainsKey(property.Name));
                    
                    Log.Write(LogLevelEnum.TRACE, "GUI-IEE1", "object {0} ({1} properties)", objType.Name, objInfo.Count());

                    // The keys are copied to a list because the loop writes resolved labels back
                    // into columnInfo, and changing a dictionary while enumerating its Keys
                    // throws. The caller's dictionary is updated in place, which lets the row loop
                    // find each column through columnInfo[property.Name].
                    List<string> keys = new List<string>(columnInfo.Keys);
                    foreach(string key in keys)
                    {
                        string label = columnInfo[key];
                        if (string.IsNullOrEmpty(label))
                        {
                            label = key;
                            columnInfo[key] = label;
                        }
                        else if (options.HasFlag(ToDataTableOptions.LoadColumnNameFromResource))
                        {
                            // With the resource option, the stored label is treated as a resource
                            // id. If it resolves to nothing, the property name is used instead.
                            string resourceLabel = App.TryLoadResource<string>(label);
                            if (!string.IsNullOrEmpty(resourceLabel))
                            {
                                label = resourceLabel;
                            }
                            else
                            {
                                label = key;
                            }
                            columnInfo[key] = label;
                        }
                        Log.Write(LogLevelEnum.TRACE, "GUI-IEE2", "Adding column to table (property {0}, column = {1})", key, label);
                        // Every key gets a column even when no property matches it, and such cells
                        // stay empty. Two keys that end up with the same label make Columns.Add
                        // throw, which lands in the catch below.
                        table.Columns.Add(new DataColumn(label, typeof(string)));
                    }

                    if (null == converters)
                    {
                        converters = new Dictionary<string, IValueConverter>();
                    }

                    foreach (T item in objects)
                    {
                        DataRow dr = table.NewRow();

                        foreach (PropertyInfo property in objInfo)
                        {
                            object value = property.GetValue(item, null);

                            // Null property values become DBNull rather than an empty string.
                            if (null == value)
                            {
                                dr[columnInfo[property.Name]] = DBNull.Value;
                            }
                            else
                            {
                                // A converter is looked up by property name and called with the
                                // property type as target, no parameter and the current UI
                                // culture. Its result is then stringified like any other value.
                                if (converters.ContainsKey(property.Name))
                                {
                                    IValueConverter converter = converters[property.Name];
                                    value = converter.Convert(value, property.PropertyType, null, CultureInfo.CurrentUICulture);
                                }
                                dr[columnInfo[property.Name]] = value.ToString();
                            }
                        }
                        table.Rows.Add(dr);
                    }
                }
            }
            catch (Exception e)
            {
                MainViewModel.ApplicationError(e, "GUI-IEE1", ApplicationErrorType.Error, false);
            }
            return table;
        }
    }
}
