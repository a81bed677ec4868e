/*
 * Lets a controller class name the view model type it serves, and finds that declaration for a
 * given class through a lock-guarded static cache. The constructor accepts only types assignable
 * to ViewModel. Lookups read only the attribute declared directly on the class, not one inherited
 * from a base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// Definition of a ViewModel for the attributed ViewController
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewModelControllerAttribute : Attribute
    {
        public Type ViewModelType { get; private set; }

        public ViewModelControllerAttribute(Type viewModelTypeId)
        {
            if (viewModelTypeId == null)
            {
                throw new ArgumentNullException();
            }

            // ViewModel itself and any subclass pass; a type such as string throws.
            if (!typeof(ViewModel).IsAssignableFrom(viewModelTypeId))
            {
                throw new ArgumentException("The ViewData type does not derive from ViewData.");
            }
            
            ViewModelType = viewModelTypeId;
        }

        private static Dictionary<Type, ViewModelControllerAttribute> _viewModelControllerAttributeCache = new Dictionary<Type, ViewModelControllerAttribute>();
        private static readonly object __viewModelControllerAttributeCacheLockObject = new object();

        public static bool TryGetFromType(Type type, out ViewModelControllerAttribute attribute)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            lock (__viewModelControllerAttributeCacheLockObject)
            {
                // Only found attributes are ever stored, so a cache hit always returns true.
                if (_viewModelControllerAttributeCache.ContainsKey(type))
                {
                    attribute = _viewModelControllerAttributeCache[type];
                    return attribute != null;
                }

                var attributes = type.GetCustomAttributes(typeof(ViewModelControllerAttribute), false);
                attribute = attributes.FirstOrDefault() as ViewModelControllerAttribute;

                // Misses are not stored, so a class without the attribute is inspected by
                // reflection on every call.
                if (attribute != null)
                {
                    _viewModelControllerAttributeCache.Add(type, attribute);
                }

                return attribute != null;
            }
        }
    }
}
