/*
 * Marks a method or property as a subset of a property on an element type, optionally narrowed by
 * one or more sub type names. Two constructors check that the element type is given and the
 * property name has visible text; the array form chains into the single-name form with its first
 * entry. SubTypeNames then presents whichever form was used as one array.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class SubsetsAttribute : Attribute
    {
        public SubsetsAttribute(Type elementType, string propertyName)
        {
            if (elementType == null)
            {
                throw new ArgumentNullException(nameof(elementType));
            }
            // IsNullOrWhiteSpace is stricter than the IsNullOrEmpty of the other markers, so a
            // name of only spaces is rejected here.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentException($"{nameof(propertyName)} must not be null, empty or contains only whitespaces.");
            }

            ElementType = elementType;
            PropertyName = propertyName;
        }

        /// <summary>
        /// subTypeName itself is not checked, so null or empty names are kept as given.
        /// </summary>
        public SubsetsAttribute(Type elementType, string propertyName, string subTypeName)
        {
            if (elementType == null)
            {
                throw new ArgumentNullException(nameof(elementType));
            }
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentException($"{nameof(propertyName)} must not be null, empty or contains only whitespaces.");
            }

            ElementType = elementType;
            PropertyName = propertyName;
            SubTypeName = subTypeName;
        }

        /// <summary>
        /// The sub types given as a list, as the generated wrappers write it; all are kept in
        /// SubTypeNames, and the first name is the SubTypeName.
        /// </summary>
        public SubsetsAttribute(Type elementType, string propertyName, string[] subTypeNames)
            : this(elementType, propertyName, subTypeNames?.FirstOrDefault())
        {
            // Stored as given, so an empty array gives a null SubTypeName yet an empty
            // SubTypeNames, and a null array falls back to the SubTypeName path.
            _subTypeNames = subTypeNames;
        }

        public static SubsetsAttribute GetFromType(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentNullException(nameof(propertyInfo));
            }

            return (SubsetsAttribute)propertyInfo.GetCustomAttributes(typeof(SubsetsAttribute), inherit: false)
                                                               .FirstOrDefault();
        }

        public static SubsetsAttribute GetFromType(MethodInfo methodInfo)
        {
            if (methodInfo == null)
            {
                throw new ArgumentNullException(nameof(methodInfo));
            }

            return (SubsetsAttribute)methodInfo.GetCustomAttributes(typeof(SubsetsAttribute), inherit: false)
                                                               .FirstOrDefault();
        }

        public Type ElementType { get; private set; }

        public string PropertyName { get; private set; }

        public string SubTypeName { get; private set; }

        private readonly string[] _subTypeNames;

        /// <summary>
        /// Every sub type the attribute names: the list of the string[] form, else SubTypeName
        /// alone; empty when there is none.
        /// </summary>
        public string[] SubTypeNames
        {
            // Example: built with "A" gives { "A" }; built with { "A", "B" } gives both while
            // SubTypeName is "A". Without a stored array, each call builds a new array.
            get { return _subTypeNames ?? (SubTypeName == null ? new string[0] : new[] { SubTypeName }); }
        }
    }
}
