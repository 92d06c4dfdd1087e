/*
 * Converts any object to text by UTF-8 decoding it when it is a byte array, or returns an empty
 * string otherwise.
 */
using System;
using System.Text;

namespace Plugin.App.Extensions
{
    public static class ObjectExtension
    {
        public static string BytesToString(this object value)
        {
            var bytes = value as byte[];
            if (bytes != null) return Encoding.UTF8.GetString(bytes);
            return String.Empty;
        }
    }
}
