/*
 * Marker attribute for methods, allowed once per method, carrying no data.
 */
using System;

namespace R.Net
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class PrivateAttribute : Attribute
    {

    }
}
