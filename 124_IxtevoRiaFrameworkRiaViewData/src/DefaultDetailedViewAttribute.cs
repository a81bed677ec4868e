#region Using

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Ixtevo.RiaFramework.RiaViewData
{
    /// <summary>
    /// Attribute that is used to connect view types with a default view for creating and editing an entity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultDetailedViewAttribute : Attribute
    {
        /// <summary>
        /// Maps each looked-up type to its attribute. A null value is stored for types without one,
        /// so the miss is cached too.
        /// </summary>
        private static Dictionary<Type, DefaultDetailedViewAttribute>  _defaultDetailedViewAttribute =
	        new Dictionary<Type, DefaultDetailedViewAttribute>();

        /// <summary>
        /// Serializes access to the cache, because a plain Dictionary is not safe for concurrent
        /// reads and writes.
        /// </summary>
        private static readonly object _cacheLockObject = new object();

        /// <summary>
        /// Entity type full name, for which this view serves as the default ent.
        /// </summary>
        public string EntityTypeFullName { get; private set; }

        /// <summary>
        /// Creates an instance of DefaultDetailedViewAttribute.
        /// </summary>
        /// <param name="entityTypeFullName">Entity type full name, for which this view is the default ent.</param>
        public DefaultDetailedViewAttribute(string entityTypeFullName)
        {
            // Empty names throw ArgumentNullException as well.
            if (string.IsNullOrEmpty(entityTypeFullName))
            {
                throw new ArgumentNullException("entityTypeFullName");
            }

            EntityTypeFullName = entityTypeFullName;
        }


        /// <summary>
        /// Takes a type object and gets the attribute that is connected to this type. 
        /// If no attribute can be found, null is returned,
        /// </summary>
        /// <param name="type">Type containing the default view information.</param>
        /// <returns>Attribute containing the information. Returns null if no attribute is found.</returns>
        public static DefaultDetailedViewAttribute GetFromType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            lock (_cacheLockObject)
            {
                if (_defaultDetailedViewAttribute.ContainsKey(type))
                {
                    return _defaultDetailedViewAttribute[type];
                }

                // Attributes on base classes are ignored, and AllowMultiple is false, so at most
                // one attribute is found.
                var defaultViewAttribute =
                    (DefaultDetailedViewAttribute)
                        type.GetCustomAttributes(typeof(DefaultDetailedViewAttribute), false).FirstOrDefault();
                _defaultDetailedViewAttribute.Add(type, defaultViewAttribute);

                return defaultViewAttribute;
            }
        }
    }
}
