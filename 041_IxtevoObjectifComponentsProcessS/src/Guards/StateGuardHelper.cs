using System;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards
{
    /// <summary>
    /// Helper class for state guards
    /// </summary>
    public static class StateGuardHelper
    {
        /// <summary>
        /// Verifies that the <paramref name="contextElement"/> is compatible to the <paramref name="filterStereoType"/>.
        /// </summary>
        /// <param name="contextElement">Context element should be transparent to stereotypes and metamodel.</param>
        /// <param name="filterStereoType">Filter stereotype for verification.</param>
        /// <returns>Verification result, where the default result is true in case the <paramref name="filterStereoType"/> is undefined, i.e. null.</returns>
        public static bool IsValidInContext(IElement contextElement, IStereoType filterStereoType)
        {
            // The hierarchical id works as a prefix: a sub-stereotype's id begins with its
            // ancestor's, so descendants pass the check. A null filter accepts every non-null
            // element.
            return contextElement != null &&
                   (filterStereoType == null ||
                    contextElement.StereoType.HierarchicalSuperStereotypeId.StartsWith(filterStereoType.HierarchicalSuperStereotypeId));
        }

        /// <summary>
        /// Returns navigation property name by concatenating <paramref name="navigationStereoType"/> name + '(' + navigation path + ')'.
        /// <para>Note: navigationStereoType may be null.</para>
        /// </summary>
        /// <param name="navigationPath">Navigation path.</param>
        /// <param name="navigationStereoType">Nullable navigation stereotype.</param>
        /// <returns>Navigation property name as string.</returns>
        public static string GetNavigationPropertyName(string navigationPath, IStereoType navigationStereoType)
        {
            // A blank path gives an empty name even when a stereotype is given.
            if (string.IsNullOrWhiteSpace(navigationPath))
            {
                return string.Empty;
            }

            // For example, stereotype "Task" with path "Owner" gives "Task (Owner)"; without a
            // stereotype the result is just "Owner".
            return navigationStereoType == null
                ? navigationPath
                : $"{navigationStereoType.Name} ({navigationPath})";
        }

        /// <summary>
        /// Returns navigation localization key by concatenating <paramref name="navigationStereoType"/> name + '.' + metamodel name + '.' + type option + '.' + property name.
        /// <para>In case the <paramref name="contextPropertyOrMethod"/> is not PropertyInfo it returns <see cref="GetNavigationPropertyName"/></para>
        /// <para>Note: navigationStereoType and contextPropertyOrMethod may be null.</para>
        /// </summary>
        /// <param name="contextPropertyOrMethod">Context PropertyInfo.</param>
        /// <param name="navigationStereoType">Nullable navigation stereotype.</param>
        /// <param name="navigationPath">Navigation path, (required) in case <paramref name="navigationStereoType"/> is equal to null.</param>
        /// <returns>Navigation property name as string.</returns>
        public static string ToLocalizationKey(object contextPropertyOrMethod, string navigationPath, IStereoType navigationStereoType)
        {
            // A blank path gives an empty key even when a property or method is supplied.
            if (string.IsNullOrWhiteSpace(navigationPath))
            {
                return string.Empty;
            }

            // The prefix is null when there is no stereotype, and it is passed on as null.
            string prefix = (navigationStereoType?.Name);

            if (contextPropertyOrMethod is PropertyInfo)
            {
                return (contextPropertyOrMethod as PropertyInfo).ToLocalizationKeyWithPrefix(prefix);

            }
            else if (contextPropertyOrMethod is MethodInfo)
            {
                return (contextPropertyOrMethod as MethodInfo).ToLocalizationKeyWithPrefix(prefix);
            }

            // Neither a property nor a method, so the display name serves as the key.
            return GetNavigationPropertyName(navigationPath, navigationStereoType);
        }

        /// <summary>
        /// Returns context type for navigation property.
        /// </summary>
        /// <param name="contextPropertyOrObject">Context navigation property.</param>
        /// <returns>Type of <paramref name="contextPropertyOrObject"/>.</returns>
        public static Type GetNavigationPropertyOrMethodContextType(object contextPropertyOrObject)
        {
            PropertyInfo propertyInfo = contextPropertyOrObject as PropertyInfo;
            MethodInfo methodInfo = contextPropertyOrObject as MethodInfo;
            Type toBaseType = null;

            // A non-generic property type is the target itself; a generic one, such as a
            // collection, is unwrapped to its first type argument.
            if (propertyInfo != null)
            {
                if (!propertyInfo.PropertyType.IsGenericType)
                {
                    return propertyInfo.PropertyType;
                }
                else
                {
                    toBaseType = propertyInfo.PropertyType;
                }
            }
            else if (methodInfo != null)
            {
                if (!methodInfo.ReturnType.IsGenericType)
                {
                    return methodInfo.ReturnType;
                }

                toBaseType = methodInfo.ReturnType;
            }

            if (toBaseType == null)
            {
                return null;
            }

            // Only the first generic argument is used, so for a type with several arguments the
            // later ones are ignored.
            Type baseType = toBaseType.GetGenericArguments().First();

            // A bare wrapper interface is narrowed by the property's Subsets attribute, when it
            // names a known wrapper type. For a method, propertyInfo is null here.
            if (baseType == typeof(IDomainEntityWrapper))
            {
                SubsetsAttribute subsetsAttribute = SubsetsAttribute.GetFromType(propertyInfo);

                if (subsetsAttribute != null &&
                    EntityService.TryGetKnownEntityWrapperTypeByFullName(subsetsAttribute.SubTypeName, out Type knownEntityWrapperType))
                {
                    baseType = knownEntityWrapperType;
                }
            }

            return baseType;
        }

        /// <summary>
        /// Returns navigation property descriptor by <paramref name="contextType"/> and <paramref name="propertyOrMethodName"/>.
        /// </summary>
        /// <param name="contextType">Context navigation property.</param>
        /// <param name="propertyOrMethodName">Property Or Method name.</param>
        /// <returns>PropertyInfo or MethodInfo object that identifies a property or method in Entity repository.</returns>
        public static object GetNavigationPropertyOrMethod(Type contextType, string propertyOrMethodName)
        {
            if (contextType == null || string.IsNullOrWhiteSpace(propertyOrMethodName))
            {
                return null;
            }

            // The lookup order is: public property on the type, then a property on the wrapped
            // entity type, then an extension method.
            PropertyInfo propertyInfo = contextType.GetProperty(propertyOrMethodName);

            if (propertyInfo != null)
            {
                return propertyInfo;
            }

            // A wrapper type without a DomainEntityWrapper attribute skips the entity lookup and
            // goes straight to extension methods.
            if (typeof(AbstractDomainEntityWrapper).IsAssignableFrom(contextType))
            {
                Type entityType = DomainEntityWrapperAttribute.GetFromType(contextType)?.EntityType;

                if (entityType != null)
                {
                    propertyInfo = entityType.GetProperty(propertyOrMethodName);

                    if (propertyInfo != null)
                    {
                        return propertyInfo;
                    }
                }
            }

            return EntityHelper.TryGetExtensionMethod(contextType, propertyOrMethodName);
        }
    }
}
