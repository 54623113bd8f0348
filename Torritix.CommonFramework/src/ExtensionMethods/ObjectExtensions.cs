/*
 * Builds a multi-line "Name = Value" listing of an object's public non-indexed properties,
 * recursing into an InnerException property so nested exception details appear one tab deeper per
 * level.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Torritix.CommonFramework.ExtensionMethods
{
    public static class ObjectExtensions
    {
        private const string InnerException = "InnerException";
        private const string Null = "Null";

        public static string GetObjectDetails(this object obj) {
            var properties = obj.GetType().GetProperties().ToList();

            var propertyMap =
                from property in properties
                where property.GetIndexParameters().Length == 0
                select new { property.Name, Value = property.GetValue(obj, null) };

            // Null values print as Null, and an InnerException's listing starts on a new line with
            // each line tab-prefixed and trailing breaks and tabs trimmed.
            var propertyAndValues = propertyMap.Select(x => string.Format("{0} = {1}",
                x.Name,
                x.Value != null ? x.Name == InnerException ? (Environment.NewLine + GetObjectDetails(x.Value)).Replace(Environment.NewLine, Environment.NewLine + "\t").TrimEnd('\r', '\n', '\t') : x.Value.ToString() : Null));
            return string.Join(Environment.NewLine, propertyAndValues) + Environment.NewLine;
        }
    }
}
