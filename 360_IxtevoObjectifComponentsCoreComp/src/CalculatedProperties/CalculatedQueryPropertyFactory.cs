/*
 * Finds, at first use, every exported non-abstract ICalculatedQueryProperty class in the component
 * directories and records the full name of its context type. GetCalculatedQueryProperties then
 * matches a requested type against these names, followed by the entity and base types behind it,
 * and returns fresh instances of the matching classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties
{
    public static class CalculatedQueryPropertyFactory
    {
        private static readonly object _knownCalculatedQueryPropertiesLockObject = new object();

        private static readonly Dictionary<TypeInfo, string> KnownCalculatedQueryPropertiesByFullName = new Dictionary<TypeInfo, string>();

        static CalculatedQueryPropertyFactory()
        {
            Init();
        }

        /// <summary>
        /// Calling this runs the static constructor if it has not run yet, so the component scan
        /// happens at a time the caller chooses.
        /// </summary>
        public static void ForceInitialize()
        {
        }

        private static void Init()
        {
            foreach (var typeInfo in AssemblyReader.GetExportedNonAbstractClasses(new[] { typeof(ICalculatedQueryProperty) }, new[] { AssemblySearchOption.ComponentsDirectories }))
            {
                // Each candidate is instantiated here only to read its ContextType, so every class
                // needs a usable default constructor; the instance is then dropped.
                var iCalculatedQueryProperty = (ICalculatedQueryProperty)typeInfo.InvokeDefaultConstructor();

                var iCalculatedQueryPropertyTypeName = iCalculatedQueryProperty.ContextType.FullName;
                
                // Classes whose context type has no full name are not registered.
                if (string.IsNullOrEmpty(iCalculatedQueryPropertyTypeName))
                {
                    continue;
                }

                lock (_knownCalculatedQueryPropertiesLockObject)
                {
                    KnownCalculatedQueryPropertiesByFullName[typeInfo] = iCalculatedQueryPropertyTypeName;
                }
            }
        }
		
        public static IEnumerable<ICalculatedQueryProperty> GetCalculatedQueryProperties(Type contextType)
        {
            lock (_knownCalculatedQueryPropertiesLockObject)
            {
                var result = KnownCalculatedQueryPropertiesByFullName.Where(kvp => kvp.Value == contextType.FullName)
                    .Select(kvp => kvp.Key).ToList();

                // For a wrapper marked with DomainEntityWrapperAttribute, the walk continues from
                // the wrapped entity type instead of the wrapper's own base class; otherwise it
                // starts from the base class. Example: wrapper W for entity E, where E derives
                // from B, yields properties registered for W, then E, then B, then object.
                var relevantEntityType = contextType.BaseType;
                var attribute = DomainEntityWrapperAttribute.GetFromType(contextType);
                if (attribute != null)
                {
                    relevantEntityType = attribute.EntityType;
                }

                while (relevantEntityType != null)
                {
                    result.AddRange(KnownCalculatedQueryPropertiesByFullName
                        .Where(kvp => kvp.Value == relevantEntityType.FullName)
                        .Select(kvp => kvp.Key));
                    
                    relevantEntityType = relevantEntityType.BaseType;
                }    

                // The Select is deferred, so the constructors run when the caller enumerates,
                // after the lock is released, and each enumeration yields new instances.
                return result.Select(typeInfo => (ICalculatedQueryProperty)typeInfo.InvokeDefaultConstructor());
            }
        }
    }
}
