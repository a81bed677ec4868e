/*
 * Restricts how a class or property may be reached from three channels, queries, forms and
 * extensions, each with its own QueryAccessRestrictionKind. Constructors with fewer arguments fill
 * the missing channels from the query kind, so a single value applies everywhere. Two GetFromType
 * overloads read the marker from a property or from a class, each without inheritance.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    /// <summary>
    /// NoAccess comes first and so equals 0, which makes a default-initialised kind mean no access.
    /// </summary>
    public enum QueryAccessRestrictionKind
    {
        NoAccess,
        ReadOnly,
        ReadWrite,
        ManipulationMethod
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class QueryAccessRestrictionAttribute : Attribute
    {
        /// <summary>
        /// A bare marker allows no access: the element is hidden from queries, forms and
        /// extensions.
        /// </summary>
        public QueryAccessRestrictionAttribute() : this(QueryAccessRestrictionKind.NoAccess)
        {
        }

        /// <summary>
        /// Example: ReadOnly alone gives ReadOnly for queries, forms and extensions alike.
        /// </summary>
        public QueryAccessRestrictionAttribute(QueryAccessRestrictionKind queryAccessRestrictionKind) : 
            this(queryAccessRestrictionKind, queryAccessRestrictionKind, queryAccessRestrictionKind)
        {
            QueryAccessRestrictionKind = queryAccessRestrictionKind;
        }

        /// <summary>
        /// Extensions follow the query kind, not the form kind: (ReadWrite, ReadOnly) gives forms
        /// ReadOnly and extensions ReadWrite.
        /// </summary>
        public QueryAccessRestrictionAttribute(QueryAccessRestrictionKind queryAccessRestrictionKind, QueryAccessRestrictionKind formAccessRestrictionKind) :
            this(queryAccessRestrictionKind, formAccessRestrictionKind, queryAccessRestrictionKind)
        {
        }

        public QueryAccessRestrictionAttribute(QueryAccessRestrictionKind queryAccessRestrictionKind, QueryAccessRestrictionKind formAccessRestrictionKind, QueryAccessRestrictionKind extensionAccessRestrictionKind)
        {
            QueryAccessRestrictionKind = queryAccessRestrictionKind;
            FormAccessRestrictionKind = formAccessRestrictionKind;
            ExtensionAccessRestrictionKind = extensionAccessRestrictionKind;
        }

        public static QueryAccessRestrictionAttribute GetFromType(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentNullException(nameof(propertyInfo));
            }

            return (QueryAccessRestrictionAttribute)propertyInfo.GetCustomAttributes(typeof(QueryAccessRestrictionAttribute), inherit: false)
                                                               .FirstOrDefault();
        }
        /// <summary>
        /// Class overload; a subclass does not see its base class's marker because inherit is false
        /// and the attribute is declared not inherited.
        /// </summary>
        public static QueryAccessRestrictionAttribute GetFromType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            return (QueryAccessRestrictionAttribute)type.GetCustomAttributes(typeof(QueryAccessRestrictionAttribute), inherit: false)
                                                               .FirstOrDefault();
        }

        public QueryAccessRestrictionKind QueryAccessRestrictionKind { get; private set; }
        public QueryAccessRestrictionKind FormAccessRestrictionKind { get; private set; }
        public QueryAccessRestrictionKind ExtensionAccessRestrictionKind { get; private set; }
    }
}
