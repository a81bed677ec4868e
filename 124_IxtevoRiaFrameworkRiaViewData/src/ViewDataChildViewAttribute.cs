/*
 * Marker attribute with no data, applicable only to properties and at most once on each.
 */
using System;

namespace Ixtevo.RiaFramework.RiaViewData
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ViewDataChildViewAttribute : Attribute
    {
        public ViewDataChildViewAttribute()
        {
        }
    }
}
