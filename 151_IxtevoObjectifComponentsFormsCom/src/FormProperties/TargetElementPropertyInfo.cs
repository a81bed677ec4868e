/*
 * Pairs a property with its required Subsets attribute and works out which element type the
 * property targets: the declared type, or a narrower subtype resolved from the attribute.
 */
using System;
using System.Reflection;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormProperties
{
    public class TargetElementPropertyInfo
    {
        public TargetElementPropertyInfo(PropertyInfo propertyInfo, SubsetsAttribute subsetsAttribute)
        {
            PropertyInfo = propertyInfo ?? throw new ArgumentNullException(nameof(propertyInfo));
            SubsetsAttribute = subsetsAttribute ?? throw new ArgumentNullException(nameof(subsetsAttribute));
        }

        public PropertyInfo PropertyInfo { get; }

        public SubsetsAttribute SubsetsAttribute { get; }

        /// <summary>
        /// An unresolved subtype, or one the declared type is assignable to, keeps the declared
        /// type. Only a type the declared type cannot be assigned to replaces it.
        /// </summary>
        public Type GetTargetType()
        {
            var type = TypeHelper.GetElementType(SubsetsAttribute.SubTypeName);
            if (type == null)
            {
                return PropertyInfo.PropertyType;
            }
            else if (type.IsAssignableFrom(PropertyInfo.PropertyType))
            {
                return PropertyInfo.PropertyType;
            }

            return type;
        }
    }
}
