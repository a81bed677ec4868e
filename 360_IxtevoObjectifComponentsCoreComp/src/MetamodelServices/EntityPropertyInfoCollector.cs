/*
 * Gathers, for one entity or wrapper type and a context stereotype, descriptions of everything a
 * caller can read from it: reflected public properties, user-defined property types from the
 * metamodel, and Get-prefixed extension methods. Results build up in two dictionaries on the
 * instance, one for single-valued getters and one for collections, keyed by property key. Every
 * add first checks for an existing key, so the first registration of a key wins and the order of
 * the public Find calls decides which description survives. Artifact-related properties expand
 * into one entry per reachable stereotype, named by prefixing the stereotype name. Forbidden
 * types, artifact expansions and stereotype queries are cached, the last optionally in a cache
 * object that several instances can share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices
{
    /// <summary>
    ///     Collects properties from the metamodel.
    /// </summary>
    public class EntityPropertyInfoCollector
    {
        /// <summary>
        /// Joins a CLR or Objectif type name with a stereotype name into type strings such as
        /// "Ns.Artifact/Requirement"; getters, collections and user-defined reference types all use
        /// this form.
        /// </summary>
        public const string STEREOTYPE_PROPERTY_TYPE_SEPARATOR = "/";

        /// <summary>
        /// Returns false to exclude a property. For plain, byte and collection properties it
        /// receives the type being scanned; for entity-valued properties it receives the resolved
        /// property type.
        /// </summary>
        public delegate bool PropertyPredicate(Type entityType, PropertyInfo propertyInfo);

        /// <summary>
        /// Backing field for PropertyFilter; it stays null until the getter installs an accept-all
        /// predicate or a caller sets one.
        /// </summary>
        private PropertyPredicate _propertyFiler;
        /// <summary>
        /// Optional cache that may be shared between collectors; every use is guarded, so a null
        /// cache means the session is queried each time.
        /// </summary>
        private EntityPropertyInfoCollectorStereoTypeCache _stereoTypeCache;

        /// <summary>
        /// Caches artifact expansions by property name, stereotype Id, sub-stereotype flag and the
        /// context element's text. Repeated collection properties with the same key reuse the same
        /// dictionary instance instead of walking the stereotype hierarchy again.
        /// </summary>
        private readonly IDictionary<string, Dictionary<string, StereoTypePropertyInfo>>
            _artifactPropertyNamesByContextStereoType =
                new Dictionary<string, Dictionary<string, StereoTypePropertyInfo>>();

        /// <summary>
        /// Project or organization that decides which related stereotypes are valid and which
        /// property types apply.
        /// </summary>
        private IElement _contextProjectOrOrganization;
        /// <summary>
        /// When set, FindDefaultProperties gathers user-defined property types across all these
        /// project Ids instead of for the single context element.
        /// </summary>
        private HashSet<long> _multiProjectContextIds;
        /// <summary>
        /// Single-valued entries. Reflected properties use the property name as key, artifact
        /// expansions use the stereotype-prefixed name, and navigated user-defined properties use
        /// "Navigation.Name".
        /// </summary>
        private readonly Dictionary<string, EntityPropertyInfo> _publicGetters = new Dictionary<string, EntityPropertyInfo>();

        /// <summary>
        /// Collection entries, including artifact expansions, inverse references and Get-prefixed
        /// extension methods, keyed by their exposed name.
        /// </summary>
        private readonly Dictionary<string, EntityPropertyInfo> _publicCollections =
            new Dictionary<string, EntityPropertyInfo>();

        /// <summary>
        /// Names skipped by ProcessStandardProperty, matched against the bare property name or
        /// against "TypeName.PropertyName" of the scanned type; entity-valued and collection
        /// properties are not checked against this list.
        /// </summary>
        public static readonly IEnumerable<string> HiddenProperties = new List<string>
        {
            "RiaSession",
            "IsEntityTransient",
            "IsEntityPersistent",
            "IsEntityDeleted",
            "Ouid",
            "Cuid",
            // The stereotype's inherited interface properties are filtered manually.
            "IStereoType.BuildIn",
            "IStereoType.HierarchicalSuperStereotypeId",
            "IStereoType.InStepType",
            "IStereoType.ObjectiFType",
            "IStereoType.Rationale",
            "IStereoType.Selectable",
            "IStereoType.Visible",
            "Version",
            "ValidationMethod",
            "Uuid",
            "Stub",
            "AdditionalValidationMethod",
            "EntityTypeName",
            "SubtypeName",
            "TemplateName",
            "AdditionalDeletedMethod",
            "CurrentStateId",
            "StereoTypeId",
            "ElementHierarchyId",
            "ElementId",
            "ElementVersion"
        };

        /// <summary>
        /// User-defined property type names that AddPropertyType never turns into entries,
        /// whichever stereotype defines them.
        /// </summary>
        public static readonly IEnumerable<string> HiddenUserDefinedProperties = new List<string>
        {
            "IsPlaceholder", 
            "IsPatternContext"
        };

        /// <summary>
        /// Chains to the three-argument constructor with no multi-project Ids and no cache, so
        /// forbidden entity types are loaded lazily from the session on first need.
        /// </summary>
        public EntityPropertyInfoCollector(
            IElement contextProjectOrOrganization)
            : this(contextProjectOrOrganization, null, null)
        {
            _contextProjectOrOrganization = contextProjectOrOrganization;
        }

        public EntityPropertyInfoCollector(
            IElement contextProjectOrOrganization,
            EntityPropertyInfoCollectorStereoTypeCache stereoTypeCache)
            : this(contextProjectOrOrganization, null, stereoTypeCache)
        {
        }

        /// <summary>
        /// Multi-project Ids switch FindDefaultProperties to gathering property types across those
        /// projects; this overload uses no stereotype cache.
        /// </summary>
        public EntityPropertyInfoCollector(
            IElement contextProjectOrOrganization,
            HashSet<long> multiProjectContextIds)
            : this(contextProjectOrOrganization, multiProjectContextIds, null)
        {
            _contextProjectOrOrganization = contextProjectOrOrganization;
            _multiProjectContextIds = multiProjectContextIds;
        }

        /// <summary>
        /// Chains to the four-argument constructor, then assigns the context, Ids and cache itself;
        /// the forbidden entity type list is left to lazy loading.
        /// </summary>
        public EntityPropertyInfoCollector(
            IElement contextProjectOrOrganization,
            HashSet<long> multiProjectContextIds,
            EntityPropertyInfoCollectorStereoTypeCache stereoTypeCache)
            : this(contextProjectOrOrganization, multiProjectContextIds, null, null)
        {
            _contextProjectOrOrganization = contextProjectOrOrganization;
            _multiProjectContextIds = multiProjectContextIds;
            _stereoTypeCache = stereoTypeCache;
        }

        /// <summary>
        /// Passing forbiddenEntityTypes here skips the session query in GetForbiddenEntityTypes;
        /// passing null defers that query to first use.
        /// </summary>
        public EntityPropertyInfoCollector(
            IElement contextProjectOrOrganization,
            HashSet<long> multiProjectContextIds,
            EntityPropertyInfoCollectorStereoTypeCache stereoTypeCache,
            IList<string> forbiddenEntityTypes)
        {
            _contextProjectOrOrganization = contextProjectOrOrganization;
            _multiProjectContextIds = multiProjectContextIds;
            _stereoTypeCache = stereoTypeCache;
            _forbiddenEntityTypes = forbiddenEntityTypes;
        }
        /// <summary>
        /// Every reflected property must pass this predicate before it is recorded; user-defined
        /// property types from the metamodel bypass it.
        /// </summary>
        public PropertyPredicate PropertyFilter
        {
            get
            {
                // Lazily creates an accept-all predicate, so callers can invoke the filter without
                // a null check, and assigning null restores the default on the next read.
                return _propertyFiler ??
                       (_propertyFiler = (type, info) =>
                       {
                           return true;
                       });
            }

            set { _propertyFiler = value; }
        }


        /// <summary>
        /// Exposes the live dictionary, so entries added by later Find calls appear in references
        /// obtained earlier.
        /// </summary>
        public Dictionary<string, EntityPropertyInfo> PublicGetters => _publicGetters;

        public Dictionary<string, EntityPropertyInfo> PublicCollections => _publicCollections;

        /// <summary>
        /// Recursively find all properties, calculated properties and extension getters for the context stereotype.
        /// </summary>
        /// <param name="session">the current session</param>
        /// <param name="contextType">The context type.</param>
        /// <param name="contextStereoType">The context stereo type.</param>
        /// <param name="includeSubStereoTypes">Specifies if all sub stereotypes should be included.</param>
        public void FindProperties(
            RiaSession session,
            Type contextType,
            IStereoType contextStereoType, 
            bool includeSubStereoTypes = false)
        {
            // The type's own properties are scanned first. For a wrapper, the wrapped entity type
            // named by its DomainEntityWrapperAttribute is scanned second, so where both declare
            // the same property name the wrapper's description is kept.
            AddProperties(session, contextType, contextStereoType, includeSubStereoTypes);

            if (typeof(IDomainEntityWrapper).IsAssignableFrom(contextType))
            {
                var domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(contextType);
                // A wrapper without the attribute, or whose attribute names no entity type,
                // contributes only its own properties.
                if (domainEntityWrapperAttribute?.EntityType == null) return;

                AddProperties(session, domainEntityWrapperAttribute.EntityType, contextStereoType, includeSubStereoTypes);

            }
        }

        /// <summary>
        /// Full type names whose properties are not exposed; null until the constructor supplies
        /// them or first use loads them.
        /// </summary>
        private IList<string> _forbiddenEntityTypes;

        /// <summary>
        /// Queries the session at most once per instance and keeps the materialized list; callers
        /// match property types against it by FullName.
        /// </summary>
        private IList<string> GetForbiddenEntityTypes(RiaSession session)
        {
            if (_forbiddenEntityTypes == null)
            {
                _forbiddenEntityTypes = EntityTypeService.GetForbiddenEntityTypes(session).ToList();
            }

            return _forbiddenEntityTypes;
        }

        /// <summary>
        /// Reads all public instance properties (get and set accessors) in an Entity or Wrapper.
        /// </summary>
        private void AddProperties(RiaSession session, Type entityOrWrapperType,
            IStereoType contextStereoType, bool includeSubStereoTypes)
        {
            if (entityOrWrapperType == null) throw new ArgumentNullException(nameof(entityOrWrapperType));

            // Dispatches by property type: strings and non-enumerable types go to the entity or
            // standard path, byte arrays to the byte path, and generic enumerables to the
            // collection path. Any other enumerable, such as a non-byte array or a non-generic
            // collection, matches no branch and is ignored.
            foreach (var propertyInfo in
                entityOrWrapperType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                var propertyType = propertyInfo.PropertyType;

                // Properties are either String, IEnumerable, byte[] or entities or wrappers.
                if (propertyType == typeof(string) || !typeof(IEnumerable).IsAssignableFrom(propertyType))
                {
                    // Entity-valued properties are those whose type implements
                    // IDomainEntityWrapper or ILifecycle; every other scalar, including enums and
                    // value types, is treated as a standard property.
                    if (IsEntityOrWrapper(propertyType))
                    {
                        ProcessEntityProperty(session, entityOrWrapperType, contextStereoType, propertyInfo, propertyType);
                    }
                    else
                    {
                        ProcessStandardProperty(session, entityOrWrapperType, propertyInfo);
                    }
                }
                else if (propertyType == typeof(byte[]))
                {
                    // detect byte[] properties
                    ProcessByteProperty(session, entityOrWrapperType, propertyInfo);
                }
                else if (propertyType.IsGenericType)
                {
                    // Only generic collections reach this call; ProcessCollectionProperty also
                    // requires a single type argument and element-typed contents.
                    ProcessCollectionProperty(session, entityOrWrapperType, contextStereoType, propertyInfo, propertyType, includeSubStereoTypes);
                }
            }
        }

        /// <summary>
        /// Turns one entity- or wrapper-valued property into one or more getters. Artifact
        /// navigation properties expand into one getter per related stereotype, keyed by stereotype
        /// name plus property name; any other property yields a single entry keyed by its name,
        /// with no stereotype.
        /// </summary>
        private void ProcessEntityProperty(RiaSession session, Type entityOrWrapperType,
            IStereoType contextStereoType, PropertyInfo propertyInfo, Type propertyType)
        {
            // Checked against the plain property name, so a name already recorded, for example
            // from a wrapper scanned before its entity, stops this property before any expansion.
            if (_publicGetters.ContainsKey(propertyInfo.Name))
            {
                return;
            }

            // A wrapper's Instance property is never exposed as a getter.
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(entityOrWrapperType) &&
                propertyInfo.Name == "Instance")
            {
                return;
            }

            // A property whose declared type's full name is forbidden for this session is dropped
            // entirely.
            if (GetForbiddenEntityTypes(session).Contains(propertyType.FullName))
            {
                return;
            }

            var artifacts = new Dictionary<string, StereoTypePropertyInfo>();

            switch (propertyInfo.Name)
            {
                // Parent artifacts get one entry per stereotype returned by
                // GetAvailableArtifactParents for the context element. If there is no context
                // stereotype or the lookup throws, ProcessArtifactProperty reports failure and the
                // property is dropped.
                case nameof(Artifact.ArtifactParent):
                    {
                        // V7-272 #25588 CrossProject
                        if (!ProcessArtifactProperty(propertyInfo.Name, contextStereoType,
                        s => s.GetAvailableArtifactParents(_contextProjectOrOrganization),
                        out artifacts))
                        {
                            return;
                        }

                        break;
                    }

                // The server end of a relationship gets a single entry for the context
                // stereotype's relationship target stereotype.
                case nameof(ArtifactRelationship.ArtifactRshipServer):
                    {
                        if (!ProcessArtifactProperty(
                            propertyInfo.Name,
                            contextStereoType, s => new List<IStereoType> { s.RshipTargetStereotype },
                            out artifacts))
                        {
                            return;
                        }

                        break;
                    }

                // The parent end and the client end of a relationship both resolve to the context
                // stereotype's relationship source stereotype.
                case nameof(ArtifactRelationship.ArtifactRshipParent):
                case nameof(ArtifactRelationship.ArtifactRshipClient):
                    {
                        if (!ProcessArtifactProperty(
                            propertyInfo.Name,
                            contextStereoType, s => new List<IStereoType> { s.RshipSourceStereoType },
                            out artifacts))
                        {
                            return;
                        }

                        break;
                    }

                // With no stereotype, AddPropertiesForEntityOrWrapperPropertyInfo falls back to
                // the declared property type and uses the plain name as key.
                default:
                    {
                        artifacts.Add(propertyInfo.Name,
                            new StereoTypePropertyInfo(propertyInfo.Name, propertyInfo.Name, null));

                        break;
                    }

            }

            // All expanded entries share the same PropertyInfo; only the key, the stereotype and
            // the source name differ.
            foreach (var artifactPropertyInfo in artifacts)
            {
                AddPropertiesForEntityOrWrapperPropertyInfo(session, propertyInfo, artifactPropertyInfo.Value);
            }
        }

        /// <summary>
        /// Records one getter for an entity or wrapper property under the key the caller chose. The
        /// value type is the stereotype's Objectif type when a stereotype is given, otherwise the
        /// declared property type. The type string gets "/StereotypeName" appended when a
        /// stereotype is present. Access restrictions from the property and from its declared type
        /// are combined, keeping the smaller enum value.
        /// </summary>
        private void AddPropertiesForEntityOrWrapperPropertyInfo(RiaSession session,
            PropertyInfo propertyInfo, StereoTypePropertyInfo stereoTypePropertyInfo)
        {
            if (propertyInfo == null) return;

            string key = stereoTypePropertyInfo.PropertyKey;

            // Example: for key "RequirementArtifactParent" with stereotype Requirement, the type
            // comes from the stereotype's GetObjectifTypeType, not from the declared property
            // type.
            Type contextPropertyType = stereoTypePropertyInfo.StereoType == null
                ? propertyInfo.PropertyType
                : stereoTypePropertyInfo.StereoType.GetObjectifTypeType();
            // A stereotype whose Objectif type cannot be resolved, or a resolved type that is
            // neither entity nor wrapper, produces no getter.
            if (contextPropertyType == null) return;

            // Skip types that are neither entities nor wrappers.
            if (!IsEntityOrWrapper(contextPropertyType)) return;

            // Resolves the stereotype for the property type; on a cache miss, the global lookup
            // result is stored in the shared stereotype cache.
            InternatGetContextStereoType(session, stereoTypePropertyInfo, contextPropertyType);

            string originalContextPropertyTypeName;
            // The bare IDomainEntityWrapper interface has no concrete type name, so the Subsets
            // attribute on the property supplies a subtype name; without one the property is
            // skipped.
            if (typeof(IDomainEntityWrapper) == contextPropertyType)
            {
                SubsetsAttribute attribute = SubsetsAttribute.GetFromType(propertyInfo);
                if (attribute == null)
                {
                    return;
                }

                string subsetName = attribute.SubTypeName;
                if (String.IsNullOrEmpty(subsetName))
                {
                    return;
                }

                originalContextPropertyTypeName = subsetName;
            }
            else
            {
                originalContextPropertyTypeName = contextPropertyType.FullName;
            }

            // The filter receives the resolved context type here, not the type that declares the
            // property.
            if (!PropertyFilter(contextPropertyType, propertyInfo)) return;

            // The key check runs after the filter, so a key that was filtered out can still be
            // registered by a later call.
            if (_publicGetters.ContainsKey(key))
            {
                return;
            }

            // Example: context type "Ns.Artifact" with stereotype "Requirement" gives
            // "Ns.Artifact/Requirement"; without a stereotype the name stays "Ns.Artifact".
            var newPropertyTypeName = originalContextPropertyTypeName;
            if (stereoTypePropertyInfo.StereoType != null)
            {
                newPropertyTypeName =
                     $"{originalContextPropertyTypeName}{STEREOTYPE_PROPERTY_TYPE_SEPARATOR}{stereoTypePropertyInfo.StereoType.Name}";
            }

            EntityPropertyInfo publicGetter = _publicGetters.AddPublicGetter(session, key, key, newPropertyTypeName, propertyInfo, 
                stereoTypePropertyInfo.StereoType);
            publicGetter.IsEntityOrWrapperType = true;
            publicGetter.SourceArtifactPropertyName = stereoTypePropertyInfo.SourceArtifactPropertyName;
            publicGetter.HasSetter = propertyInfo.CanWrite;
            publicGetter.IsLargeText =
                Attribute.GetCustomAttribute(propertyInfo, typeof(LargeTextFormatAttribute)) != null;
            var propertyAccessRestriction =
                QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
            var classAccessRestriction = QueryAccessRestrictionAttribute.GetFromType(propertyInfo.PropertyType);
            // GetMostRestrictingQueryAccessRight keeps the smaller enum value, and a missing
            // attribute on either side counts as ReadOnly.
            publicGetter.QueryAccessRestriction = GetMostRestrictingQueryAccessRight(
                GetQueryAccessRestriction(propertyAccessRestriction),
                GetQueryAccessRestriction(classAccessRestriction));
            publicGetter.ExtensionAccessRestriction = GetMostRestrictingQueryAccessRight(
                GetExtensionAccessRestriction(propertyAccessRestriction),
                GetExtensionAccessRestriction(classAccessRestriction));
        }

        /// <summary>
        /// Records a scalar property under its plain name, checking in order: existing key, filter,
        /// hidden names, indexers. Nullable value types are unwrapped, so an int? property is
        /// described as System.Int32, and enum types also get their member names.
        /// </summary>
        private void ProcessStandardProperty(RiaSession session, Type entityOrWrapperType,
            PropertyInfo propertyInfo)
        {
            if (_publicGetters.ContainsKey(propertyInfo.Name))
            {
                return;
            }

            if (!PropertyFilter(entityOrWrapperType, propertyInfo)) return;

            // Example: when the scanned type is named IStereoType, its BuildIn property is hidden
            // through the entry "IStereoType.BuildIn"; on a type with any other name, BuildIn is
            // kept.
            if (HiddenProperties.Contains(propertyInfo.Name) || HiddenProperties.Contains($"{entityOrWrapperType.Name}.{propertyInfo.Name}"))
            {
                return;
            }

            // Skip indexer properties
            if (propertyInfo.GetIndexParameters().Length > 0) return;

            var propertyType = propertyInfo.PropertyType;

            var underlyingType = Nullable.GetUnderlyingType(propertyInfo.PropertyType);
            if (underlyingType != null)
            {
                propertyType = underlyingType;
            }

            EntityPropertyInfo publicGetter = _publicGetters.AddPublicGetter(session, 
                propertyInfo.Name, propertyInfo.Name, propertyType.FullName, propertyInfo);
            // Enum names come from the unwrapped type, so a nullable enum also gets its values.
            if (propertyType.IsEnum)
            {
                publicGetter.EnumValues = Enum.GetNames(propertyType).ToList();
            }

            publicGetter.HasSetter = propertyInfo.CanWrite;
            publicGetter.IsLargeText =
                Attribute.GetCustomAttribute(propertyInfo, typeof(LargeTextFormatAttribute)) != null;
            // Only the property's own attribute is read; no class-level restriction applies in
            // this path.
            var propertyRestriction = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
            publicGetter.QueryAccessRestriction = GetQueryAccessRestriction(propertyRestriction);
            publicGetter.ExtensionAccessRestriction = GetExtensionAccessRestriction(propertyRestriction);
        }

        /// <summary>
        /// Byte arrays go through AddBytePublicGetter, which can decline by returning null. Unlike
        /// standard properties, the filter runs before the key check, and hidden names are not
        /// consulted.
        /// </summary>
        private void ProcessByteProperty(RiaSession session, Type entityOrWrapperType,
            PropertyInfo propertyInfo)
        {
            if (!PropertyFilter(entityOrWrapperType, propertyInfo)) return;

            if (_publicGetters.ContainsKey(propertyInfo.Name))
            {
                return;
            }

            var publicGetter = _publicGetters.AddBytePublicGetter(session, propertyInfo);
            if (publicGetter == null)
            {
                return;
            }

            publicGetter.HasSetter = propertyInfo.CanWrite;
            var propertyRestriction = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
            publicGetter.QueryAccessRestriction = GetQueryAccessRestriction(propertyRestriction);
            publicGetter.ExtensionAccessRestriction = GetExtensionAccessRestriction(propertyRestriction);
        }

        /// <summary>
        /// Records collection properties whose declaring type and element type are both elements or
        /// wrappers. Known artifact collections expand into one entry per related stereotype, drawn
        /// from the context stereotype, its super chain and, if requested, its sub-stereotypes. Any
        /// other collection is recorded once under its own name.
        /// </summary>
        private void ProcessCollectionProperty(RiaSession session, Type entityOrWrapperType, IStereoType contextStereoType,
            PropertyInfo propertyInfo, Type propertyType, bool includeSubStereoTypes)
        {
            if (!PropertyFilter(entityOrWrapperType, propertyInfo)) return;

            // Example: IList<Artifact> has one type argument and continues; Dictionary<string,
            // Artifact> has two and is ignored.
            var genericArguments = propertyType.GetGenericArguments();
            // only take the first generic argument
            if (genericArguments.Length != 1)
            {
                return;
            }

            var genericElementType = genericArguments[0];
            var originalEntityOrWrapperType = genericElementType.FullName;
            // Here IElement qualifies, not ILifecycle, so collections on or of lifecycle-only
            // entities are not recorded.
            if (!IsElementOrWrapper(entityOrWrapperType) || !IsElementOrWrapper(genericElementType))
            {
                return;
            }

            // Forbidden types are matched on the element type's full name, not on the collection
            // type.
            if (GetForbiddenEntityTypes(session).Contains(originalEntityOrWrapperType))
            {
                return;
            }

            var artifacts = new Dictionary<string, StereoTypePropertyInfo>();

            switch (propertyInfo.Name)
            {
                // Child artifacts expand to the stereotypes returned by
                // GetAvailableArtifactChildren for each relevant stereotype. A false result drops
                // the whole property; it comes from a missing context stereotype, a missing
                // context element or an exception.
                case nameof(IElement.Artifacts):
                    {
                        if (InternalProcessArtifactProperty(session, propertyInfo.Name,
                            contextStereoType,
                            includeSubStereoTypes,
                        _contextProjectOrOrganization,
                            IStereoTypeExtension.GetAvailableArtifactChildren,
                        out artifacts))
                        {
                            break;
                        }

                        return;
                    }

                // Both relationship lists expand to the server stereotypes available from each
                // relevant stereotype.
                case nameof(IElement.ArtifactRelationships):
                case nameof(IElement.ServerArtifactRelationships):
                    {
                        if (InternalProcessArtifactProperty(session, propertyInfo.Name,
                            contextStereoType,
                            includeSubStereoTypes,
                        _contextProjectOrOrganization,
                            IStereoTypeExtension.GetAvailableArtifactServers,
                        out artifacts))
                        {
                            break;
                        }

                        return;
                    }

                // Client-side relationships expand to the client stereotypes available from each
                // relevant stereotype.
                case nameof(IElement.ClientArtifactRelationships):
                    {
                        if (InternalProcessArtifactProperty(
                        session,
                        propertyInfo.Name, 
                            contextStereoType,
                            includeSubStereoTypes,
                        _contextProjectOrOrganization,
                            IStereoTypeExtension.GetAvailableArtifactClients,
                            out artifacts))
                        {
                            break;
                        }

                        return;
                    }

                default:
                    {
                        artifacts.Add(propertyInfo.Name,
                            new StereoTypePropertyInfo(propertyInfo.Name, propertyInfo.Name, null));

                        break;
                    }
            }

            // Entries may come from the shared expansion cache, so this loop only reads them. Keys
            // already present among the collections, including those added by earlier calls, are
            // skipped.
            foreach (var artifactPropertyInfo in artifacts)
            {
                if (artifactPropertyInfo.Key == null) continue;

                if (_publicCollections.ContainsKey(artifactPropertyInfo.Key)) continue;

                if (artifactPropertyInfo.Value == null) continue;

                var originalPublicCollectionElementTypeName = originalEntityOrWrapperType;
                // As for getters, the bare IDomainEntityWrapper element type takes its name from
                // the Subsets attribute, and an entry without that attribute is skipped.
                if (typeof(IDomainEntityWrapper) == genericElementType)
                {
                    SubsetsAttribute attribute = SubsetsAttribute.GetFromType(propertyInfo);
                    if (attribute == null)
                    {
                        continue;
                    }

                    originalPublicCollectionElementTypeName = attribute.SubTypeName;
                    if (String.IsNullOrEmpty(originalPublicCollectionElementTypeName))
                    {
                        continue;
                    }
                }
                
                // Example: element type "Ns.Artifact" expanded for stereotype "Task" yields
                // "Ns.Artifact/Task"; the default case keeps "Ns.Artifact".
                var newPublicCollectionElementTypeName = originalPublicCollectionElementTypeName;
                if (artifactPropertyInfo.Value != null &&  artifactPropertyInfo.Value.StereoType != null)
                {
                    newPublicCollectionElementTypeName = $"{originalPublicCollectionElementTypeName}{STEREOTYPE_PROPERTY_TYPE_SEPARATOR}{artifactPropertyInfo.Value.StereoType.Name}";
                }

                // The property's declaring type, not the scanned type, is recorded as the
                // collection's owner.
                EntityPropertyInfo publicCollection = _publicCollections.AddPublicCollection(session, 
                    propertyInfo.DeclaringType, artifactPropertyInfo.Value,  newPublicCollectionElementTypeName);
                publicCollection.HasSetter = propertyInfo.CanWrite;
                var propertyAccessRestriction =
                    QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
                // Combines the element type's class-level restriction with the property's own,
                // keeping the smaller enum value.
                var classAccessRestriction = QueryAccessRestrictionAttribute.GetFromType(genericElementType);
                publicCollection.QueryAccessRestriction = GetMostRestrictingQueryAccessRight(
                    GetQueryAccessRestriction(classAccessRestriction),
                    GetQueryAccessRestriction(propertyAccessRestriction));
                publicCollection.ExtensionAccessRestriction = GetMostRestrictingQueryAccessRight(
                    GetExtensionAccessRestriction(classAccessRestriction),
                    GetExtensionAccessRestriction(propertyAccessRestriction));
            }
        }

        /// <summary>
        /// Lazily yields the context stereotype, then every ancestor through SuperStereotype up to
        /// the root, then all sub-stereotypes when requested. When these levels return related
        /// stereotypes with the same name, ProcessArtifactProperty keeps only the first.
        /// </summary>
        private IEnumerable<IStereoType> GetRelevantArtifactPropertyStereoTypes(RiaSession session, IStereoType contextStereoType,
            bool includeSubStereoTypes)
        {
            yield return contextStereoType;

            var superStereoType = contextStereoType.SuperStereotype;
            while (superStereoType != null)
            {
                yield return superStereoType;
                superStereoType = superStereoType.SuperStereotype;
            }

            // Add all sub-stereotypes if requested
            if (includeSubStereoTypes)
            {
                // Sub-stereotypes come through the shared cache when one is present.
                foreach (var subStereoType in InternalGetAllSubStereoTypes(session, contextStereoType))
                {
                    yield return subStereoType;
                }
            }
        }

        /// <summary>
        /// Wraps ProcessArtifactProperty with the per-instance cache. Each relevant stereotype is
        /// passed with the context element to getStereoTypesFunction, and the results are
        /// concatenated, so stereotypes related to ancestors and sub-stereotypes are included. Only
        /// successful expansions are cached; a failure is retried on the next call.
        /// </summary>
        private bool InternalProcessArtifactProperty(
            RiaSession session,
            string propertyName,
            IStereoType contextStereoType, 
            bool includeSubStereoTypes,
            IElement contextProjectOrOrganization,
            Func<IStereoType, IElement, IEnumerable<IStereoType>> getStereoTypesFunction,
            out Dictionary<string, StereoTypePropertyInfo> propertyNames)
        {
            // The out dictionary is always assigned, so an early return still hands the caller an
            // empty dictionary.
            propertyNames = new Dictionary<string, StereoTypePropertyInfo>();

            if (contextStereoType == null || contextProjectOrOrganization == null || getStereoTypesFunction == null)
            {
                return false;
            }

            // Example: property "Artifacts", stereotype Id 12, no sub-stereotypes, and a context
            // element whose ToString gives "P" produce "Artifacts_12_False_P"; the element part
            // depends on its string form.
            string contextKey =
                $"{propertyName}_{contextStereoType.Id}_{includeSubStereoTypes}_{contextProjectOrOrganization}";

            // The cached dictionary instance itself is returned, so any change a caller made to it
            // would affect later results.
            if (_artifactPropertyNamesByContextStereoType.TryGetValue(contextKey, out var artifactPropertyNames))
            {
                propertyNames = artifactPropertyNames;
                return true;
            }

            var success = ProcessArtifactProperty(propertyName, contextStereoType,
                s => GetRelevantArtifactPropertyStereoTypes(session, s, includeSubStereoTypes)
                    .SelectMany(st => getStereoTypesFunction(st, _contextProjectOrOrganization)), out propertyNames);

            if (success)
            {
                _artifactPropertyNamesByContextStereoType[contextKey] = propertyNames;
            }

            return success;
        }

        /// <summary>
        /// Runs getStereoTypeFunction on the context stereotype and creates one entry per distinct
        /// stereotype name, keyed by that name followed by the property name. Each entry keeps the
        /// plain property name as its source name and holds the stereotype. Example: stereotypes
        /// Task and Bug for "ArtifactParent" give "TaskArtifactParent" and "BugArtifactParent"; a
        /// second stereotype named Task is skipped.
        /// </summary>
        private bool ProcessArtifactProperty(
            string propertyName,
            IStereoType contextStereoType, 
            Func<IStereoType, IEnumerable<IStereoType>> getStereoTypeFunction,
            out Dictionary<string, StereoTypePropertyInfo> propertyNames)
        {
            propertyNames = new Dictionary<string, StereoTypePropertyInfo>();

            if (contextStereoType == null || getStereoTypeFunction == null)
            {
                return false;
            }

            // Any exception while enumerating yields false, and entries added before the failure
            // remain in the out dictionary.
            var success = false;
            try
            {
                // The function result is enumerated here, so lazy sequences such as the one built
                // by InternalProcessArtifactProperty are evaluated inside the try block.
                foreach (var foundStereoType in getStereoTypeFunction(contextStereoType))
                {
                    var artifactPropertyName = $"{foundStereoType.Name}{propertyName}";

                    //Determine whether a node of the given name already exists
                    if (propertyNames.ContainsKey(artifactPropertyName)) continue;

                    //Add the unique node
                    var newArtifactPropertyNameOption = new StereoTypePropertyInfo(artifactPropertyName, propertyName, foundStereoType)
                    {
                        SourceArtifactPropertyName = propertyName
                    };

                    propertyNames.Add(artifactPropertyName, newArtifactPropertyNameOption);
                }

                success = true;
            }
            catch (Exception)
            {
                return false;
            }

            return success;
        }

        /// <summary>
        /// Registers user-defined properties. With an element, the property types of its own
        /// property values come first, then the defaults of its stereotype and all sub-stereotypes;
        /// contextStereoType is used only when there is no element. With neither, nothing is added.
        /// </summary>
        public void FindUserDefinedProperties(
            RiaSession session,
            IElement contextElement, 
            IStereoType contextStereoType)
        {
            //Get user defined properties of current element
            if (contextElement != null)
            {
                //Put all element user properties into optionset first.
                foreach (var elementUserProperty in contextElement.AllProperties)
                {
                    // Each value contributes its property type, using the type's name as both name
                    // and key, with no navigation prefix.
                    AddPropertyType(session, elementUserProperty.PropertyType.Name,
                        elementUserProperty.PropertyType.Name, elementUserProperty.PropertyType, null);
                }

                //Find STDProperty user defined properties and add to the OptionSet.
                FindDefaultProperties(session, contextElement.StereoType, null);
            }
            else
            {
                if (contextStereoType != null)
                {
                    //Find STDProperty user defined properties and add to the OptionSet.
                    FindDefaultProperties(session,contextStereoType, null);
                }
            }
        }

        /// <summary>
        /// Follows the same order as FindUserDefinedProperties, but defaults come only from the
        /// stereotype's own property types, so definitions on sub-stereotypes are not offered.
        /// </summary>
        public void FindUserDefinedPropertiesExcludingSubStereoTypes(
            RiaSession session,
            IElement contextElement,
            IStereoType contextStereoType)
        {
            if (contextElement != null)
            {
                foreach (var elementUserProperty in contextElement.AllProperties)
                {
                    AddPropertyType(session, elementUserProperty.PropertyType.Name,
                        elementUserProperty.PropertyType.Name, elementUserProperty.PropertyType, null);
                }

                FindDefaultPropertiesExcludingSubStereoTypes(session, contextElement.StereoType, null);
            }
            else
            {
                if (contextStereoType != null)
                {
                    //Find STDProperty user defined properties and add to the OptionSet.
                    FindDefaultPropertiesExcludingSubStereoTypes(session, contextStereoType, null);
                }
            }
        }

        /// <summary>
        /// Adds the property types of a stereotype and all its sub-stereotypes, prefixed by the
        /// navigation property when one is given. If a key already exists with a different type
        /// string, the existing entry is changed to System.String instead of being duplicated, so
        /// conflicting definitions in different sub-stereotypes stay usable as text.
        /// </summary>
        private void FindDefaultProperties(
            RiaSession session,
            IStereoType contextStereoType, StereoTypePropertyNavigationInfo navigationPropertyInfo)
        {
            if (contextStereoType == null) return;

            //Find Propertytypes (STDProperty) of StereoTypes
            IEnumerable<IPropertyType> rawPropertyTypes;

            // With multi-project Ids, both the set of sub-stereotypes and each one's property
            // types are resolved for all those projects and then deduplicated; this path does not
            // use the shared cache.
            if (_multiProjectContextIds != null)
            {
                rawPropertyTypes = contextStereoType.GetStereoTypeWithAllSubStereoTypes(session, _multiProjectContextIds)
                    .SelectMany(s => s.GetPropertyTypes(_multiProjectContextIds)).Distinct();
            }
            else
            {
                rawPropertyTypes = InternalGetAllPropertyTypes(session, contextStereoType, _contextProjectOrOrganization);
            }

            foreach (var currentPropertyType in rawPropertyTypes)
            {
                var currentPropertyTypeName = currentPropertyType.Name;
                // Example: navigation property "Owner" and property type "Priority" give the key
                // "Owner.Priority"; without navigation the key is "Priority".
                var currentPropertyTypeKey = navigationPropertyInfo == null
                    ? currentPropertyType.Name
                    : $"{navigationPropertyInfo.PropertyName}.{currentPropertyType.Name}";

                if (_publicGetters.TryGetValue(currentPropertyTypeKey, out EntityPropertyInfo existingProperty))
                {
                    // Example: sub-stereotype A defines Priority as an enum property and B defines
                    // it as a large string property; their formatted type strings differ, so the
                    // getter becomes System.String. Matching strings leave the entry untouched.
                    if (existingProperty.TypeAsString != FormatPropertyTypeTypeName(currentPropertyType))
                    {
                        existingProperty.TypeAsString = typeof(string).FullName;
                    }
                }
                else
                {
                    AddPropertyType(session, currentPropertyTypeName, currentPropertyTypeKey, currentPropertyType,
                        navigationPropertyInfo);
                }
            }
        }

        /// <summary>
        /// Restricted to the stereotype's own property types for the context element. Existing keys
        /// are kept without any type reconciliation, so the first definition wins.
        /// </summary>
        public void FindDefaultPropertiesExcludingSubStereoTypes(RiaSession session, IStereoType contextStereoType, StereoTypePropertyNavigationInfo navigationPropertyInfo = null)
        {
            if (contextStereoType == null) return;

            //Find Propertytypes (STDProperty) of StereoTypes
            var rawUserDefinedPropertyTypes =
                contextStereoType.GetPropertyTypes(_contextProjectOrOrganization);

            foreach (var propertyType in rawUserDefinedPropertyTypes)
            {
                var currentPropertyTypeName = propertyType.Name;
                var currentPropertyTypeKey = navigationPropertyInfo == null ? propertyType.Name : $"{navigationPropertyInfo.PropertyName}.{propertyType.Name}";

                if (!_publicGetters.ContainsKey(currentPropertyTypeKey))
                {
                    AddPropertyType(session, currentPropertyTypeName, currentPropertyTypeKey, propertyType,
                        navigationPropertyInfo);
                }
            }
        }


        /// <summary>
        /// Turns one metamodel property type into a getter or a collection. Binary, byte array,
        /// image and document types go through AddBytePublicGetter. Inverse references become
        /// collections typed by the referencing stereotype, and all other kinds become getters.
        /// Every non-binary entry is marked user-defined, settable and ReadOnly for both query and
        /// extension access.
        /// </summary>
        private void AddPropertyType(RiaSession session, string propertyTypeName, string propertyTypeKey, IPropertyType propertyType,
                                     StereoTypePropertyNavigationInfo navigationPropertyInfo)
        {
            // A property is skipped when its key is already recorded as a getter, or when it is
            // one of the hidden user-defined names.
            if (_publicGetters.ContainsKey(propertyTypeKey) || HiddenUserDefinedProperties.Contains(propertyType.Name))
            {
                return;
            }

            EntityPropertyInfo publicGetter;

            if (propertyType.Type != PropertyTypeType.PTT_BYTEARRAYPROPERTY && propertyType.Type != PropertyTypeType.PTT_BINARYPROPERTY &&
                propertyType.Type != PropertyTypeType.PTT_IMAGEPROPERTY && propertyType.Type != PropertyTypeType.PTT_DOCUMENTPROPERTY)
            {
                // An inverse reference without its referenced property type cannot be resolved to
                // a source stereotype, so it is skipped.
                if (propertyType.Type == PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY && propertyType.PropertyType == null)
                {
                    return;
                }

                var propertyTypeTypeName = FormatPropertyTypeTypeName(propertyType);

                if (propertyType.Type == PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY)
                {
                    // The collection's owner type is the Objectif type of the stereotype that
                    // defines this property type, while its stereotype is the parent of the
                    // referenced property type.
                    var contextPropertyType = propertyType.Parent.GetObjectifTypeType();

                    // Inverse references are checked against the collections by key, separately
                    // from the getter check above.
                    if (_publicCollections.ContainsKey(propertyTypeKey)) return;

                    publicGetter = _publicCollections.AddPublicCollection(session, contextPropertyType, new StereoTypePropertyInfo(propertyTypeKey, propertyTypeName, propertyType.PropertyType.Parent), propertyTypeTypeName);
                    publicGetter.IsEntityOrWrapperType = true;
                }
                else
                {
                    // Element references are flagged as entity-valued; plain values are not.
                    publicGetter = _publicGetters.AddPublicGetter(session, propertyTypeName, propertyTypeKey, propertyTypeTypeName, null, navigationPropertyInfo);
                    publicGetter.IsEntityOrWrapperType = (propertyType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY);
                }

                publicGetter.HasSetter = true;
                publicGetter.QueryAccessRestriction = QueryAccessRestrictionKind.ReadOnly;
                publicGetter.ExtensionAccessRestriction = QueryAccessRestrictionKind.ReadOnly;
                publicGetter.IsUserDefinedProperty = true;
                publicGetter.PropertyDescription = propertyType.Description;
                publicGetter.UserDefinedPropertyType = propertyType;
                publicGetter.IsLargeText = propertyType.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY;

                // Enum values are read only when the property type object actually implements
                // IEnumPropertyType.
                if (propertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY && propertyType is IEnumPropertyType)
                {
                    publicGetter.EnumValues = (propertyType as IEnumPropertyType).Values.Select(v => v.Name).ToList();
                }

                return;
            }
            // Binary-like types do not get the setter flag, the access restrictions or the
            // large-text flag set here, and a null result from AddBytePublicGetter records
            // nothing.
            publicGetter = _publicGetters.AddBytePublicGetter(session, propertyType, propertyTypeName, navigationPropertyInfo);
            if (publicGetter != null)
            {
                publicGetter.IsUserDefinedProperty = true;
                publicGetter.PropertyDescription = propertyType.Description;
                publicGetter.UserDefinedPropertyType = propertyType;
            }
        }

        /// <summary>
        /// Adds, as collections, the Get-prefixed extension methods registered for the type and,
        /// for non-wrapper types, for its base classes.
        /// </summary>
        public void FindWrapperExtensions(RiaSession session, Type contextType)
        {
            CollectWrapperOrEntityExtensions(session, contextType, _publicCollections);
        }

        /// <summary>
        /// Recurses toward the root types. A wrapper with DomainEntityWrapperAttribute continues
        /// with its wrapped entity type; anything else continues with its base class, until there
        /// is none. Example: wrapper W for entity E whose base is B visits W, E, B and object.
        /// Extensions met again on later levels are kept once by the key check.
        /// </summary>
        public void FindWrapperExtensionsOfTypeAndBaseTypes(RiaSession session, Type contextType)
        {
            FindWrapperExtensions(session, contextType);

            Type baseType;
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(contextType))
            {
                var domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(contextType);
                if (domainEntityWrapperAttribute != null)
                {
                    baseType = domainEntityWrapperAttribute.EntityType;
                }
                else
                {
                    baseType = contextType.BaseType;
                }
            }
            else
            {
                baseType = contextType.BaseType;
            }

            if (baseType != null)
            {
                FindWrapperExtensionsOfTypeAndBaseTypes(session, baseType);
            }
        }

        /// <summary>
        /// Collects the relationship target stereotypes that are valid for the context element,
        /// walking up SuperStereotype and stopping after the first stereotype with a non-blank
        /// ObjectiFType. Example: S, whose parent T has an ObjectiFType and whose grandparent is U,
        /// returns the targets of S and T but not those of U. Duplicates are not removed.
        /// </summary>
        public List<IStereoType> GetAvailableArtifactServers(IStereoType clientStereoType, IElement contextProjectOrOrganization)
        {
            List<IStereoType> availableServerStereoTypes = new List<IStereoType>();

            var curStereoType = clientStereoType;
            while (curStereoType != null)
            {
                // V7-272 #25588 CROSS PROJECT
                var validRShipTargetStereotypes = curStereoType.RshipTargetStereoTypes.Where(st => st.IsValidContextStereoType(contextProjectOrOrganization)).ToList();
                availableServerStereoTypes.AddRange(validRShipTargetStereotypes);
                if (!string.IsNullOrWhiteSpace(curStereoType.ObjectiFType)) break;
                curStereoType = curStereoType.SuperStereotype;
            }

            return availableServerStereoTypes;
        }

        /// <summary>
        /// Mirrors GetAvailableArtifactServers over relationship source stereotypes, with the same
        /// stop at the first stereotype that has a non-blank ObjectiFType.
        /// </summary>
        public List<IStereoType> GetAvailableArtifactClients(IStereoType serverStereoType, IElement contextProjectOrOrganization)
        {
            List<IStereoType> availableClientStereoTypes = new List<IStereoType>();

            var curStereoType = serverStereoType;
            while (curStereoType != null)
            {
                // V7-272 #25588 CROSS PROJECT
                var validRShipSourceStereoTypes = curStereoType.RshipSourceStereoTypes.Where(st => st.IsValidContextStereoType(contextProjectOrOrganization)).ToList();
                availableClientStereoTypes.AddRange(validRShipSourceStereoTypes);
                if (!string.IsNullOrWhiteSpace(curStereoType.ObjectiFType)) break;
                curStereoType = curStereoType.SuperStereotype;
            }

            return availableClientStereoTypes;
        }

        /// <summary>
        /// Used for collections; requiring IElement is narrower than the ILifecycle test in
        /// IsEntityOrWrapper.
        /// </summary>
        private bool IsElementOrWrapper(Type contextType)
        {
            return typeof(IDomainEntityWrapper).IsAssignableFrom(contextType) ||
                   typeof(IElement).IsAssignableFrom(contextType);
        }

        /// <summary>
        /// Used for single-valued properties and for resolved property types.
        /// </summary>
        private bool IsEntityOrWrapper(Type contextType)
        {
            return typeof(IDomainEntityWrapper).IsAssignableFrom(contextType) ||
                   typeof(ILifecycle).IsAssignableFrom(contextType);
        }

        /// <summary>
        /// Reads the attribute from a property or, in the overload below, from a type; a missing
        /// attribute means ReadOnly.
        /// </summary>
        private QueryAccessRestrictionKind GetQueryAccessRestriction(PropertyInfo propertyInfo)
        {
            var attribute = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
            return attribute == null
                ? QueryAccessRestrictionKind.ReadOnly
                : attribute.QueryAccessRestrictionKind;
        }

        private static QueryAccessRestrictionKind GetQueryAccessRestriction(Type type)
        {
            var attribute = QueryAccessRestrictionAttribute.GetFromType(type);
            return attribute == null ? QueryAccessRestrictionKind.ReadOnly : attribute.QueryAccessRestrictionKind;
        }

        /// <summary>
        /// Treats the smallest enum value as the most restrictive; every caller passes exactly two
        /// values.
        /// </summary>
        private QueryAccessRestrictionKind GetMostRestrictingQueryAccessRight(
            params QueryAccessRestrictionKind[] accessRestrictions)
        {
            return accessRestrictions.Min();
        }

        /// <summary>
        /// Builds the type string for a user-defined property type. Element references give
        /// "ObjectifType/StereotypeName" of their accepted stereotype, or the IElement full name
        /// when none is accepted. Inverse references use the stereotype owning the referenced
        /// property type. Every other kind uses its enum name, such as "PTT_LARGESTRINGPROPERTY".
        /// FindDefaultProperties compares these strings to detect conflicts.
        /// </summary>
        private string FormatPropertyTypeTypeName(IPropertyType propertyType)
        {
            IStereoType foundAcceptedStereoType = null;
            if (propertyType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
            {
                foundAcceptedStereoType = propertyType.AcceptedStereoType;
                if (foundAcceptedStereoType == null)
                {
                    return typeof(IElement).FullName;
                }
            }
            else if (propertyType.Type == PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY)
            {
                // Requires the referenced property type to be set; AddPropertyType skips inverse
                // references without one before calling here.
                foundAcceptedStereoType = propertyType.PropertyType.Parent;
            }

            if (foundAcceptedStereoType != null)
            {
                return
                    $"{foundAcceptedStereoType.GetObjectifType()}{STEREOTYPE_PROPERTY_TYPE_SEPARATOR}{foundAcceptedStereoType.Name}";
            }

            return propertyType.Type.ToString();
        }

        /// <summary>
        /// Null-tolerant readers for an attribute already fetched; both default to ReadOnly, this
        /// one for query access and the next for extension access.
        /// </summary>
        private static QueryAccessRestrictionKind GetQueryAccessRestriction(QueryAccessRestrictionAttribute attribute)
        {
            return attribute?.QueryAccessRestrictionKind ?? QueryAccessRestrictionKind.ReadOnly;
        }

        private static QueryAccessRestrictionKind GetExtensionAccessRestriction(QueryAccessRestrictionAttribute attribute)
        {
            return attribute?.ExtensionAccessRestrictionKind ?? QueryAccessRestrictionKind.ReadOnly;
        }

        /// <summary>
        /// Turns the extension methods registered for one type name into collection entries. A
        /// method qualifies only if its name starts with "Get" and it returns a generic type with
        /// exactly one argument. The rest of the name becomes the key and the type argument becomes
        /// the element type. A matching "Set" method in the same list marks the entry settable.
        /// </summary>
        private static void CollectWrapperOrEntityExtensions(RiaSession session, Type contextType,
            KeyValuePair<string, List<MethodInfo>> knownEntityWrapperExtensions, 
            Dictionary<string, EntityPropertyInfo> publicCollections)
        {
            // A default KeyValuePair, which results when no registration matches, has a null
            // Value.
            if (knownEntityWrapperExtensions.Value == null)
            {
                return;
            }

            foreach (var methodInfo in knownEntityWrapperExtensions.Value)
            {
                if (!methodInfo.Name.StartsWith("Get"))
                {
                    continue;
                }

                var returnType = methodInfo.ReturnType;
                if (!returnType.IsGenericType)
                {
                    continue;
                }

                var genericArguments = returnType.GetGenericArguments();
                if (genericArguments.Length != 1)
                {
                    continue;
                }

                // Example: GetOpenTasks returning IEnumerable<Task> becomes key "OpenTasks" with
                // Task's full name as element type; if SetOpenTasks is registered as well,
                // HasSetter is true.
                string keyName = methodInfo.Name.Substring("Get".Length).Trim();
                if (publicCollections.ContainsKey(keyName))
                {
                    continue;
                }

                // Storing the MethodInfo lets TryGetWrapperOrEntityExtension find the method later
                // by name.
                var publicCollection = publicCollections.AddPublicCollection(session, contextType, new StereoTypePropertyInfo(keyName, keyName, null), genericArguments[0].FullName);
                publicCollection.ContextExtensionMethodInfo = methodInfo;
                publicCollection.HasSetter = knownEntityWrapperExtensions.Value.Any(method => method.Name.Equals("Set" + keyName));
                // Access restrictions come only from the element type's attribute, with ReadOnly
                // when it is absent.
                var attribute = QueryAccessRestrictionAttribute.GetFromType(genericArguments[0]);
                publicCollection.QueryAccessRestriction = GetQueryAccessRestriction(attribute);
                publicCollection.ExtensionAccessRestriction = GetExtensionAccessRestriction(attribute);
            }
        }

        /// <summary>
        /// Wrappers match only extensions registered for their own full name. Entities also match
        /// every base class up to but excluding object, so extensions declared for a base entity
        /// apply to derived ones.
        /// </summary>
        private static HashSet<string> GetValidExtensionContextTypes(Type contextType)
        {
            var validExtensionContexts = new HashSet<string>();

            if (typeof(IDomainEntityWrapper).IsAssignableFrom(contextType))
            {
                validExtensionContexts.Add(contextType.FullName);
                return validExtensionContexts;
            }

            validExtensionContexts.Add(contextType.FullName);
            for (var baseType = contextType.BaseType; baseType != null && baseType != typeof(object); baseType = baseType.BaseType)
            {
                validExtensionContexts.Add(baseType.FullName);
            }

            return validExtensionContexts;
        }

        /// <summary>
        /// For each valid context type name, looks up that name's registered extensions and adds
        /// them; entries whose keys already exist in publicCollections are kept.
        /// </summary>
        public static void CollectWrapperOrEntityExtensions(RiaSession session, Type contextType, Dictionary<string, EntityPropertyInfo> publicCollections)
        {
            if (contextType == null)
            {
                return;
            }

            var validExtensionContexts = GetValidExtensionContextTypes(contextType);
            if (validExtensionContexts.Count == 0)
            {
                return;
            }

            foreach (var validExtensionContext in validExtensionContexts)
            {
                // The registry is searched once per context name; a name without registrations
                // yields a default pair, which the overload ignores.
                var knownEntityWrapperExtensions = EntityService.GetKnownEntityWrapperExtensions().FirstOrDefault(kv => kv.Key == validExtensionContext);
                CollectWrapperOrEntityExtensions(session, contextType, knownEntityWrapperExtensions, publicCollections);
            }
        }

        /// <summary>
        /// Collects entity extensions first and wrapper extensions second into a throwaway
        /// dictionary, then returns the first entry whose method name equals methodName. On a key
        /// clash between the two, the entity's method is kept. When false is returned, methodInfo
        /// is null.
        /// </summary>
        public static bool TryGetWrapperOrEntityExtension(RiaSession session, Type contextEntityType,
            Type contextWrapperType, string methodName, out MethodInfo methodInfo)
        {
            methodInfo = null;
            var publicCollections = new Dictionary<string, EntityPropertyInfo>();
            CollectWrapperOrEntityExtensions(session, contextEntityType, publicCollections);
            CollectWrapperOrEntityExtensions(session, contextWrapperType, publicCollections);
            foreach (var extension in publicCollections.Values)
            {
                if (extension.ContextExtensionMethodInfo == null)
                {
                    continue;
                }

                if (extension.ContextExtensionMethodInfo.Name == methodName)
                {
                    methodInfo = extension.ContextExtensionMethodInfo;
                    return true;
                    
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves a stereotype in three steps: the one carried by the property info, then the
        /// shared cache, then a global lookup by type through the NHibernate session. The lookup
        /// result is handed to the cache whether or not the lookup succeeded.
        /// </summary>
        private IStereoType InternatGetContextStereoType(RiaSession session, StereoTypePropertyInfo stereoTypePropertyInfo, Type contextPropertyType)
        {
            if (stereoTypePropertyInfo == null) return null;
            if (stereoTypePropertyInfo.StereoType != null) return stereoTypePropertyInfo.StereoType;

            if (_stereoTypeCache != null && _stereoTypeCache.TryGetGlobalStereoTypeByType(contextPropertyType, out var globalStereoType))
            {
                return globalStereoType;
            }

            IStereoTypeExtension.TryGetGlobalStereoTypeByType(session.GetNHibernateSession(), contextPropertyType, out var newStereoType);
            _stereoTypeCache?.AddGlobalStereoTypeByType(contextPropertyType, newStereoType);

            return newStereoType;
        }

        /// <summary>
        /// Iterator, so nothing is queried until enumeration. With a cache, the full sub-stereotype
        /// list is fetched once per parent Id and stored; without one, the session is queried on
        /// each enumeration.
        /// </summary>
        private IEnumerable<IStereoType> InternalGetAllSubStereoTypes(RiaSession session, IStereoType stereoType)
        {
            if (_stereoTypeCache != null)
            {
                if (!_stereoTypeCache.TryGetSubStereoTypesByParentId(stereoType.Id, out var list))
                {
                    list = stereoType.GetAllSubStereoTypes(session).ToList();
                    _stereoTypeCache.AddSubStereoTypeByParentId(stereoType.Id, list);
                }

                foreach (var item in list)
                {
                    yield return item;
                }
            }
            else
            {
                foreach (var stereotype in stereoType.GetAllSubStereoTypes(session))
                {
                    yield return stereotype;
                }
            }
        }

        /// <summary>
        /// Returns the property types of a stereotype and its sub-stereotypes for one context,
        /// cached under "StereoTypeId_ContextId", for example "12_7". With a cache,
        /// contextProjectOrOrganization must be non-null, because its Id forms the key.
        /// </summary>
        private IList<IPropertyType> InternalGetAllPropertyTypes(RiaSession session, IStereoType contextStereoType,
            IElement contextProjectOrOrganization)
        {
            if (_stereoTypeCache == null)
            {
                return QueryAllPropertyTypes(session, contextStereoType, contextProjectOrOrganization);
            }

            var key =$"{contextStereoType.Id}_{contextProjectOrOrganization.Id}";
            if (!_stereoTypeCache.TryGetPropertyTypesByStereoTypeContextId(key, out var list))
            {
                list = QueryAllPropertyTypes(session, contextStereoType, contextProjectOrOrganization);
                _stereoTypeCache.AddPropertyTypesByStereoTypeContextId(key, list);
            }
            
            return list;
        }

        /// <summary>
        /// Gathers the property types of the stereotype and all sub-stereotypes valid in the
        /// context, removes duplicates with Distinct's default equality, and materializes the list
        /// so it can be cached.
        /// </summary>
        private IList<IPropertyType> QueryAllPropertyTypes(RiaSession session, IStereoType contextStereoType,
            IElement contextProjectOrOrganization)
        {
            return contextStereoType.GetStereoTypeWithAllSubStereoTypes(session, contextProjectOrOrganization)
                .SelectMany(s => s.GetPropertyTypes(contextProjectOrOrganization)).Distinct().ToList();
        }
    }
}
