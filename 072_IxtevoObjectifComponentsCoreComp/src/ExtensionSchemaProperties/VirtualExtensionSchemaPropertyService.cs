/*
 * Keeps a process-wide registry of virtual extension schema property types and hands out shared
 * instances filtered by owner type. The static constructor scans the components directories once
 * for exported non-abstract classes implementing the interface and stores their type infos.
 * Instances are created on the first GetVirtualProperties call and then reused by every caller.
 * Both collections are guarded by one lock.
 */
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Abstractions;
using Ixtevo.RiaFramework.RiaAssemblyService;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties
{
    public class VirtualExtensionSchemaPropertyService
    {
        protected static readonly ILog Logger = log4net.LogManager.GetLogger(typeof(VirtualExtensionSchemaPropertyService));

        private static readonly IList<TypeInfo> KnownVirtualPropertyInfos = new List<TypeInfo>();
        private static readonly Dictionary<string, IVirtualExtensionSchemaProperty> KnownVirtualPropertiesByFullName = new Dictionary<string, IVirtualExtensionSchemaProperty>();

        /// <summary>
        /// A failed scan is logged, not thrown, so the registry keeps whatever was added before the
        /// error and lookups then return only those properties.
        /// </summary>
        static VirtualExtensionSchemaPropertyService()
        {
            try
            {
                Init();
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }
        }

        /// <summary>
        /// Has no body; calling it, like any static member, runs the static constructor first, so
        /// it triggers the scan at a moment of the caller's choice.
        /// </summary>
        public static void ForceInitialize()
        {
        }

        private static readonly object KnownVirtualSchemaPropertiesLockObject = new object();

        private static void Init()
        {
            // Detect all relevant virtual properties
            foreach (var virtualExtensionSchemaPropertyInfo in AssemblyReader.GetExportedNonAbstractClasses(new[] { typeof(IVirtualExtensionSchemaProperty) }, AssemblySearchOption.ComponentsDirectories))
            {
                lock (KnownVirtualSchemaPropertiesLockObject)
                {
                    KnownVirtualPropertyInfos.Add(virtualExtensionSchemaPropertyInfo);
                }
            }
        }

        /// <summary>
        /// Gets all virtually known properties for the given property owner type.
        /// </summary>
        public static IEnumerable<IVirtualExtensionSchemaProperty> GetVirtualProperties(Type propertyOwnerType)
        {
            List<IVirtualExtensionSchemaProperty> knownProperties;
            lock (KnownVirtualSchemaPropertiesLockObject)
            {
                // Create or get type instance
                foreach (var virtualPropertyInfo in KnownVirtualPropertyInfos)
                {
                    // The check runs inside the lock, so each type is constructed only once.
                    // Instances are keyed by full type name.
                    if (!KnownVirtualPropertiesByFullName.ContainsKey(virtualPropertyInfo.Type.FullName))
                    {
                        KnownVirtualPropertiesByFullName[virtualPropertyInfo.Type.FullName] = (IVirtualExtensionSchemaProperty) virtualPropertyInfo.InvokeDefaultConstructor();
                    }
                }

                // The values are copied inside the lock so that filtering can run outside it; the
                // returned sequence is a lazy filter over that copy.
                knownProperties = KnownVirtualPropertiesByFullName.Values.ToList();
            }

            // Get all supported properties for the given owner type
            return knownProperties.Where(propertyInstance => propertyInstance.IsAvailableForType(propertyOwnerType));
        }
    }
}
