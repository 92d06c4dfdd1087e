using System;
using System.Text;

namespace Plugin.App.Extensions
{
    public static class ObjectExtension
    {
        public static string BytesToString(this object value)
        {
            var myDate = value as byte[];
            if (myDate != null) return Encoding.UTF8.GetString(myDate);
            return String.Empty;
        }
    }
}
