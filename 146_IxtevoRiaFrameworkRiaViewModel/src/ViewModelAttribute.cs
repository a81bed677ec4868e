/*
 * Records on a view model class which view data type it represents, and looks that record up per
 * type through a cache shared by the whole process. The constructor rejects null and any type that
 * does not derive from ViewData. GetFromType reflects over a type only on its first lookup and
 * answers later calls from the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewModelAttribute : Attribute
    {
        /// <summary>
        /// Keyed by the type's full name. A type without the attribute is stored as null, so later
        /// lookups for it return null without reflecting again.
        /// </summary>
        private static Dictionary<string, ViewModelAttribute> _viewModelAttributeCache = new Dictionary<string, ViewModelAttribute>();
        private static readonly object _viewModelAttributeCacheLockObject = new object();

        public ViewModelAttribute(Type viewDataTypeId)
        {
            if (viewDataTypeId == null) { throw new ArgumentNullException(); }
            if (!(typeof(RiaViewData.ViewData)).IsAssignableFrom(viewDataTypeId)) { throw new ArgumentException("The ViewData type does not derive from ViewData."); }
            ViewDataType = viewDataTypeId;
        }

        public Type ViewDataType
        {
            get;
            private set;
        }

        public static ViewModelAttribute GetFromType(Type type)
        {
            if (type == null) { throw new ArgumentNullException(nameof(type)); }

            // The lock covers both the lookup and the Add. Two concurrent first calls for one type
            // therefore cannot both reach Add, which would throw on the duplicate key.
            lock (_viewModelAttributeCacheLockObject)
            {
                ViewModelAttribute viewModelAttribute;
                if (_viewModelAttributeCache.TryGetValue(type.FullName, out viewModelAttribute))
                {
                    return viewModelAttribute;
                }
                // Passing false means an attribute declared on a base class is not found for a
                // derived type.
                viewModelAttribute = type.GetCustomAttributes(typeof(ViewModelAttribute), false).Cast<ViewModelAttribute>().FirstOrDefault();
                _viewModelAttributeCache.Add(type.FullName, viewModelAttribute);
                return viewModelAttribute;
            }
        }
    }
}
