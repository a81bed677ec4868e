/*
 * Base data contract for view data; the static constructor collects every scanned ViewData
 * subclass with a public parameterless constructor, and the KnownType attribute points the
 * serializer to GetKnownTypes, so any of those subclasses can travel where ViewData is declared. A
 * second GetKnownTypes overload narrows that list to types without a component, core types and
 * types from components listed in a ComponentRegistries. The read-only properties all derive from
 * EntityId, returning null, 0 or a transient state when it is missing. ForceInitialize exists only
 * to trigger the static scan early.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using log4net;
using Ixtevo.RiaFramework.RiaAssemblyService;

namespace Ixtevo.RiaFramework.RiaViewData
{
    [DataContract(Namespace = "http://framework.example/RiaFramework/RiaViewData")]
    [KnownType("GetKnownTypes")]
    public class ViewData
    {
        #region static ctor

        private static readonly ILog _logger = LogManager.GetLogger(typeof(ViewData));

        private static readonly object _knownTypesLockObject = new object();
        /// <summary>
        /// Filled only by Init from the static constructor and read by both GetKnownTypes
        /// overloads.
        /// </summary>
        private static readonly List<TypeInfo> _knownTypes = new List<TypeInfo>();

        static ViewData()
        {
            Init();
        }

        #endregion

        /// <summary>
        /// makes sure ViewData is initialized
        /// Z.B. <c>AssembyReader</c> needs to be initialized first
        /// </summary>
        public static void ForceInitialize()
        {
            // do nothing
        }

        private static void Init()
        {
            _logger.Info("Initializing ViewData ...");
            try
            {
                // This scan also covers application subdirectories; entries without a Type are
                // dropped first so the constructor check below never touches a null.
                var typeInfos = AssemblyReader.GetExportedNonAbstractClasses(new[] { typeof(ViewData) },
                                                                             AssemblySearchOption.ApplicationDirectory,
                                                                             AssemblySearchOption.ComponentsDirectories,
                                                                             AssemblySearchOption.ApplicationSubDirectories
                    ).Where(ti => ti.Type != null);

                foreach (var typeInfo in typeInfos)
                {
                    // The constructor check runs first, so any returned class without a public
                    // parameterless constructor is warned about and skipped, whether or not it
                    // derives from ViewData.
                    if (typeInfo.Type.GetConstructor(Type.EmptyTypes) == null)
                    {
                        Trace.TraceWarning("ViewData without default constructor can not be used: {0}", typeInfo.Type.FullName);
                    }
                    else
                    {
                        if (typeof(ViewData).IsAssignableFrom(typeInfo.Type))
                        {
                            _knownTypes.Add(typeInfo);
                        }
                    }
                }
                _logger.Info("Initializing ViewData done.");
            }
            catch (Exception exc)
            {
                // Types added before an exception stay in the list, so a failing scan can leave a
                // partial set of known types.
                _logger.Warn(exc.Message, exc);
            }
        }

        #region Read-Only-Properties

        /// <summary>
        /// Built anew on each read from the runtime type, so a subclass yields its own ViewDataId;
        /// without an EntityId only the type is used.
        /// </summary>
        public ViewDataId ViewDataId
        {
            get
            {
                if (EntityId != null)
                {
                    return new ViewDataId(GetType(), EntityId);
                }
                return new ViewDataId(GetType());
            }
        }

        public EntityIdKind? EntityIdKind
        {
            get
            {
                if (EntityId != null)
                {
                    return EntityId.EntityIdKind;
                }
                return null;
            }
        }

        public string Id
        {
            get
            {
                if (EntityId != null)
                {
                    return EntityId.Id;
                }
                return null;
            }
        }

        public long Version
        {
            get
            {
                return EntityId != null ? EntityId.Version : 0;
            }
        }

        public bool IsTransient
        {
            get
            {
                // An EntityId with an empty Id still counts as transient; IsPersistent below is
                // the exact negation.
                return (EntityId == null) || String.IsNullOrEmpty(EntityId.Id);
            }
        }

        public bool IsPersistent
        {
            get
            {
                return (EntityId != null) && !String.IsNullOrEmpty(EntityId.Id);
            }
        }

        #endregion

        #region ViewData properties

        [DataMember]
        public EntityId EntityId { get; set; }

        [DataMember]
        public EntityId OwnerEntityId { get; set; }

        [DataMember]
        public EntityId QueryId { get; set; }

        [DataMember]
        public EntityId DynamicQueryContextEntityId { get; set; }

        [DataMember]
        public DataServiceKind DataServiceKind { get; set; }

        [DataMember]
        public bool AreLazyChildrenLoaded { get; set; }

        [DataMember]
        public long InstanceId { get; set; }

        [DataMember]
        public IEnumerable<string> Filter { get; set; }

        #endregion

        #region Methods

        public static bool IsComponentAvailable(string componentRelativePath, string componentVersion)
        {
            // True for an empty path, a path AssemblyReader.IsCoreComponent accepts, or any entry
            // in AssemblyReader.AvailableComponentInfos with the same path; the match is by path
            // only.
            return string.IsNullOrEmpty(componentRelativePath) ||
                   AssemblyReader.IsCoreComponent(componentRelativePath) ||
                   AssemblyReader.AvailableComponentInfos.Any(ci => ci.ComponentRelativePath == componentRelativePath);
        }

        /// <summary>
        /// Helps to serialize derived types
        /// </summary>
        public static IEnumerable<Type> GetKnownTypes()
        {
            lock (_knownTypesLockObject)
            {
                // Returns the whole collected list as a deferred projection, in scan order.
                return _knownTypes
                        .Select(typeInfo => typeInfo.Type);
            }
        }

        /// <summary>
        /// Helps to serialize derived types
        /// </summary>
        /// <param name="componentRegistries">component registries</param>
        public static IEnumerable<Type> GetKnownTypes(ComponentRegistries componentRegistries)
        {
            // Types with no component path or from a core component always pass; others pass only
            // when the registries contain their path, e.g. a registry holding "Comp/A" admits
            // types from "Comp/A", and null registries admit none of them.
            foreach (var typeInfo in _knownTypes)
            {
                if (string.IsNullOrEmpty(typeInfo.ComponentRelativePath) || AssemblyReader.IsCoreComponent(typeInfo))
                {
                    yield return typeInfo.Type;
                }
                else if (componentRegistries != null && componentRegistries.Components.ContainsKey(typeInfo.ComponentRelativePath))
                {
                    yield return typeInfo.Type;
                }
            }
        }

        #endregion
    }
}
