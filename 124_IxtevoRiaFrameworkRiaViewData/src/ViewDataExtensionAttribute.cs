#region Using

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Ixtevo.RiaFramework.RiaViewData
{
    /// <summary>
    /// One instance per extension point, so a class may carry the attribute several times to extend
    /// several parents or points.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ViewDataExtensionAttribute : Attribute
    {
        
        /// <summary>
        /// Caches the attributes found per type, so reflection runs only once per type; entries are
        /// never removed.
        /// </summary>
        private static Dictionary<Type, IEnumerable<ViewDataExtensionAttribute>> _viewDataExtensionAttributeCache =
	        new Dictionary<Type, IEnumerable<ViewDataExtensionAttribute>>();

        /// <summary>
        /// Guards every read and write of the cache, because a plain Dictionary must not be read
        /// while another thread adds to it.
        /// </summary>
        private static readonly object _viewDataExtensionAttributeCacheLockObject = new object();
        
        /// <summary>
        ///     Type id of the view data that is extended.
        /// </summary>
        public string ParentViewDataTypeId { get; private set; }

        /// <summary>
        ///     Name of the extension point that this type extends.
        /// </summary>
        public string ExtensionPointName { get; private set; }

        /// <summary>
        ///     Creator.
        /// </summary>
        /// <param name="parentViewDataTypeId">Type id of the view data that is extended.</param>
        /// <param name="extensionPointName">Name of the extension point to which to add this type.</param>
        public ViewDataExtensionAttribute(string parentViewDataTypeId, string extensionPointName)
        {
	        if (string.IsNullOrEmpty(parentViewDataTypeId))
	        {
		        throw new ArgumentException("Parameter 'parentViewDataTypeId' must not be null or empty.",
			        "parentViewDataTypeId");
	        }

	        if (string.IsNullOrEmpty(extensionPointName))
	        {
		        throw new ArgumentException("Parameter 'extensionPointName' must not be null or empty.",
			        "extensionPointName");
	        }

	        ParentViewDataTypeId = parentViewDataTypeId;
	        ExtensionPointName = extensionPointName;
        }

        /// <summary>
        ///     Takes a full type object and gets all instances of ViewDataExtensionAttribute that are attached to this type..
        /// </summary>
        /// <param name="type">Type containing the attributes.</param>
        /// <returns>Enumeration of found attributes.</returns>
        public static IEnumerable<ViewDataExtensionAttribute> GetFromType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            lock (_viewDataExtensionAttributeCacheLockObject)
            {
                // A type whose lookup found no attributes is cached too, so later calls return the
                // same empty sequence.
                if (_viewDataExtensionAttributeCache.ContainsKey(type))
                {
                    return _viewDataExtensionAttributeCache[type];
                }

                // Inherited attributes are not looked up, so a subclass gets only the attributes
                // declared on itself.
                var viewDataExtensionAttributes =
                    type.GetCustomAttributes(typeof(ViewDataExtensionAttribute), false)
                        .Cast<ViewDataExtensionAttribute>();
                // The lazy Cast sequence is what gets stored, so each enumeration of the cached
                // value casts the same array again.
                _viewDataExtensionAttributeCache.Add(type, viewDataExtensionAttributes);

                return viewDataExtensionAttributes;
            }
        }
    }
}
