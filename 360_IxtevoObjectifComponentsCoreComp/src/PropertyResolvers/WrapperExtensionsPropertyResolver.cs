/*
 * Resolves read-only properties of entities and wrappers through registered wrapper extension
 * methods. A property name P maps to a method named GetP whose return type is generic with exactly
 * one type argument; the lookup starts at the owner type's full name and moves up its entity and
 * base types. Reads invoke that method with the owner, or the wrapped raw entity, plus the session
 * given at construction. Writes always throw.
 */
using System;
using System.Linq;
using System.Reflection;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using IDomainEntityWrapper = Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers
{
    public class WrapperExtensionsPropertyResolver : IPropertyResolver
    {
        private readonly RiaSession _session;

        public WrapperExtensionsPropertyResolver(RiaSession session)
        {
            _session = session;
        }

        public bool CanResolveProperty(object propertyOwner, string propertyName)
        {
            // propertyOwner must not be null, since its runtime type is read.
            var extensionMethod = GetWrapperExtensionMethod(propertyOwner.GetType(), propertyName, out _);
            return extensionMethod != null;
        }

        public object GetPropertyValue(object propertyOwner, string propertyName)
        {
            var extensionMethod = GetWrapperExtensionMethod(propertyOwner.GetType(), propertyName, out var declaringType);

            if (extensionMethod == null)
            {
                return null;
            }

            // declaringType is the type where the method was found. When that is the wrapper's
            // entity type rather than a base of the wrapper, the owner itself does not fit and the
            // wrapped entity is passed instead.
            if (declaringType.IsAssignableFrom(propertyOwner.GetType()))
            {
                // The owner and the session are passed as the method's two arguments.
                return extensionMethod.Invoke(propertyOwner, new object[] { propertyOwner, _session });
            }

            if (propertyOwner is AbstractDomainEntityWrapper entityWrapper)
            {
                var rawEntity = entityWrapper.GetInstance();
                if (rawEntity != null && declaringType.IsAssignableFrom(rawEntity.GetType()))
                {
                    return extensionMethod.Invoke(rawEntity, new object[] { rawEntity, _session });
                }
            }

            // Also reached when the owner is not an AbstractDomainEntityWrapper, or its instance
            // is null or of an unrelated type.
            return null;
        }

        public object GetPropertyValue(object propertyOwner, string propertyName, bool getRtfValueAsPlainText)
        {
            return GetPropertyValue(propertyOwner, propertyName);
        }

        public object GetPropertyValue(object propertyOwner, string propertyName, out Type relatedUnitType)
        {
            relatedUnitType = null;

            return GetPropertyValue(propertyOwner, propertyName);
        }

        /// <summary>
        /// getRtfValueAsPlainText has no effect here, and relatedUnitType is always null.
        /// </summary>
        public object GetPropertyValue(object propertyOwner, string propertyName, bool getRtfValueAsPlainText, out Type relatedUnitType)
        {
            return GetPropertyValue(propertyOwner, propertyName, out relatedUnitType);
        }

        public Type GetPropertyType(object propertyOwner, string propertyName)
        {
            var extensionMethod = GetWrapperExtensionMethod(propertyOwner.GetType(), propertyName, out _);
            if (extensionMethod == null)
            {
                return null;
            }

            // Returns the generic return type as declared, not its type argument.
            return extensionMethod.ReturnType;
        }

        public void SetPropertyValue(object propertyOwner, string propertyName, object propertyValue)
        {
            throw new NotSupportedException("Extension methods for setting wrapper references do not exist.");
        }


        /// <summary>
        /// Recursive lookup: after a miss on contextType, it moves to the entity type named by
        /// DomainEntityWrapperAttribute, or else to the base type, and stops with null when no type
        /// is left. Example: for wrapper W of entity E, a method registered for E is found on the
        /// second step and declaringType is E.
        /// </summary>
        private MethodInfo GetWrapperExtensionMethod(Type contextType, string propertyName, out Type declaringType)
        {
            var knownEntityWrapperExtensions = EntityService.GetKnownEntityWrapperExtensions();
            // When no key matches, FirstOrDefault gives a default pair whose null Value skips the
            // search.
            var entityKv = knownEntityWrapperExtensions.FirstOrDefault(kv => kv.Key == contextType.FullName);

            if (entityKv.Value != null)
            {
                foreach (var methodInfo in entityKv.Value)
                {
                    // Name matching is exact and case-sensitive; a GetP method with a non-generic
                    // return type is passed over and the search continues.
                    if (methodInfo.Name.Equals("Get" + propertyName))
                    {
                        var returnType = methodInfo.ReturnType;
                        if (returnType.IsGenericType && returnType.GetGenericArguments().Length == 1)
                        {
                            declaringType = contextType;
                            return methodInfo;
                        }
                    }
                }
            }

            var attribute = DomainEntityWrapperAttribute.GetFromType(contextType);
            Type newContextType;
            if (attribute != null)
            {
                newContextType = attribute.EntityType;
            }
            else
            {
                newContextType = contextType.BaseType;
            }
            if (newContextType != null)
            {
                return GetWrapperExtensionMethod(newContextType, propertyName, out declaringType);
            }
            declaringType = null;
            return null;
        }
    }
}
