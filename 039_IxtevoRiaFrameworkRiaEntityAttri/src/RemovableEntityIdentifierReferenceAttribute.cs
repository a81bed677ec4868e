/*
 * Marks a property that holds identifiers of another entity type, with an optional sub type name,
 * a flag for several identifiers and a flag for removal on delete. The three constructors converge
 * on the string form; the wrapper-type form stores the wrapper's full name, or null if no wrapper
 * is given.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class RemovableEntityIdentifierReferenceAttribute : Attribute
    {
        /// <summary>
        /// default(string) picks the string overload and leaves SubTypeFullName null; a bare null
        /// would be ambiguous between the Type and string overloads.
        /// </summary>
        public RemovableEntityIdentifierReferenceAttribute(Type referencedEntityType, bool containsMultipleIdentifiers = false, bool removableOnDelete = false)
            : this(referencedEntityType, default(string), containsMultipleIdentifiers, removableOnDelete)
        { }

        public RemovableEntityIdentifierReferenceAttribute(Type referencedEntityType, Type referencedWrapperType, bool containsMultipleIdentifiers = false, bool removableOnDelete = false)
            : this(referencedEntityType, referencedWrapperType?.FullName, containsMultipleIdentifiers, removableOnDelete)
        { }

        public RemovableEntityIdentifierReferenceAttribute(Type referencedEntityType, string subTypeFullName, bool containsMultipleIdentifiers = false, bool removableOnDelete = false)
        {
            ReferencedEntityType = referencedEntityType;
            SubTypeFullName = subTypeFullName;
            ContainsMultipleIdentifiers = containsMultipleIdentifiers;
            RemovableOnDelete = removableOnDelete;
        }

        public static RemovableEntityIdentifierReferenceAttribute GetFromProperty(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentNullException(nameof(propertyInfo));
            }

            // Filters all the property's own attributes with OfType rather than asking for one
            // type; inherit false still limits it to the property's own declaration.
            return propertyInfo.GetCustomAttributes(false)
                .OfType<RemovableEntityIdentifierReferenceAttribute>()
                .FirstOrDefault();
        }

        public Type ReferencedEntityType { get; }

        public string SubTypeFullName { get; }

        public bool ContainsMultipleIdentifiers { get; }

        public bool RemovableOnDelete { get; }
    }
}
