/*
 * Builds a reflection-based description of one entity type, or of a wrapper type together with the
 * entity it wraps, and keeps its member descriptions sorted into simple, reference and collection
 * maps. The static Try methods create an instance with type flags, access-restriction kinds and a
 * semantic name read from attributes. Callers then feed EntityTypePropertyInfo objects through
 * AddProperty, which routes each one by its IsReferenceProperty and IsCollectionProperty flags.
 * Lookups by name and the Subsets queries read the same three maps, so they only see members added
 * before the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.Enums;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices
{
    /// <summary>
    /// Instances can only be made through the static Try methods, since both constructors are
    /// private.
    /// </summary>
    public sealed class EntityTypeInfo
    {

        /// <summary>
        /// Used for a plain entity: the wrapped-type properties stay null and every type check
        /// below falls back to the context type.
        /// </summary>
        private EntityTypeInfo(Type contextType)
            : this(contextType, null)
        {
        }

        /// <summary>
        /// Each map is keyed by EntityTypePropertyInfo.Name, and each member is stored in the one
        /// map that AddProperty picks for it.
        /// </summary>
        private readonly Dictionary<string, EntityTypePropertyInfo> _simplePropertyInfos = new Dictionary<string, EntityTypePropertyInfo>();
        private readonly Dictionary<string, EntityTypePropertyInfo> _referencePropertyInfos = new Dictionary<string, EntityTypePropertyInfo>();
        private readonly Dictionary<string, EntityTypePropertyInfo> _collectionPropertyInfos = new Dictionary<string, EntityTypePropertyInfo>();

        private EntityTypeInfo(Type contextType, Type wrappedEntityType)
        {
            ContextEntityOrWrapperType = contextType;
            ContextEntityOrWrapperFullTypeName = contextType.FullName;
            ContextEntityOrWrapperName = contextType.Name;

            WrappedEntityType = wrappedEntityType;
            WrappedEntityTypeFullName = wrappedEntityType?.FullName;
            WrappedEntityTypeName = wrappedEntityType?.Name;

            // This check always looks at the context type, never the wrapped one. If neither
            // interface matches, the flag keeps its default of false.
            if (typeof (IDomainEntityWrapper).IsAssignableFrom(ContextEntityOrWrapperType))
            {
                IsContextTypeElementOrWrapper = true;
            }
            else if(typeof (IElementEntity).IsAssignableFrom(ContextEntityOrWrapperType))
            {
                IsContextTypeElementOrWrapper = true;
            }

            // The restriction kinds come from the attribute on the context type, and with no
            // attribute all four stay null. ContextWrapperOrEntityTypeRestrictionKind and
            // QueryAccessRestrictionKind receive the same value.
            var attrib = QueryAccessRestrictionAttribute.GetFromType(contextType);
            ContextWrapperOrEntityTypeRestrictionKind = attrib?.QueryAccessRestrictionKind;
            QueryAccessRestrictionKind = attrib?.QueryAccessRestrictionKind;
            FormAccessRestrictionKind = attrib?.FormAccessRestrictionKind;
            ExtensionAccessRestrictionKind = attrib?.ExtensionAccessRestrictionKind;

            var semanticName = SemanticEntityNameAttribute.GetFromType(contextType);
            SemanticEntityName = semanticName?.SemanticEntityName;

            // These classification flags test the wrapped entity when there is one and the context
            // type otherwise, so a wrapper is classed by what it wraps.
            IsContextTypeDiagramElement = typeof(IDiagramElement).IsAssignableFrom(WrappedEntityType ?? ContextEntityOrWrapperType);

            IsContextTypeDependsRelationship = typeof(IDependsRelationship).IsAssignableFrom(WrappedEntityType ?? ContextEntityOrWrapperType);

            IsContextTypeArtifact = typeof(Artifact).IsAssignableFrom(WrappedEntityType ?? ContextEntityOrWrapperType);
            IsContextTypeArtifactRelationship = typeof(ArtifactRelationship).IsAssignableFrom(WrappedEntityType ?? ContextEntityOrWrapperType);
        }

        public bool IsContextTypeElementOrWrapper { get; }
        public bool IsContextTypeDiagramElement { get; }
        public bool IsContextTypeDependsRelationship { get; }

        public QueryAccessRestrictionKind? ContextWrapperOrEntityTypeRestrictionKind { get; }

        public QueryAccessRestrictionKind? QueryAccessRestrictionKind { get; }
        public QueryAccessRestrictionKind? FormAccessRestrictionKind { get; }
        public QueryAccessRestrictionKind? ExtensionAccessRestrictionKind { get; }

        public bool IsContextTypeArtifact { get; }
        public bool IsContextTypeArtifactRelationship { get; }


        public Type ContextEntityOrWrapperType { get; }
        public string ContextEntityOrWrapperFullTypeName { get; }
        public string ContextEntityOrWrapperName { get; }
        public string SemanticEntityName { get; }


        public Type WrappedEntityType { get; }
        public string WrappedEntityTypeFullName { get; }
        public string WrappedEntityTypeName { get; }

        /// <summary>
        /// Each read builds a new list from the map's values, so changing the returned list leaves
        /// the map untouched, and every read allocates a new list.
        /// </summary>
        public IList<EntityTypePropertyInfo> SimplePropertyInfos => _simplePropertyInfos.Values.ToList();

        public IList<EntityTypePropertyInfo> ReferencePropertyInfos => _referencePropertyInfos.Values.ToList();

        public IList<EntityTypePropertyInfo> CollectionPropertyInfos => _collectionPropertyInfos.Values.ToList();

        /// <summary>
        /// Reference is checked before collection, so a member flagged as both goes only into the
        /// reference map. A member with neither flag is treated as simple.
        /// </summary>
        internal void AddProperty(EntityTypePropertyInfo entityTypePropertyInfo)
        {
            if (entityTypePropertyInfo.IsReferenceProperty)
            {
                AddReferceProperty(entityTypePropertyInfo);
            }
            else if (entityTypePropertyInfo.IsCollectionProperty)
            {
                AddCollectionProperty(entityTypePropertyInfo);
            }
            else
            {
                AddSimpleProperty(entityTypePropertyInfo);
            }
        }
        internal void AddReferceProperty(EntityTypePropertyInfo entityTypePropertyInfo)
        {
            AddProperty(entityTypePropertyInfo, _referencePropertyInfos);
        }
        internal void AddSimpleProperty(EntityTypePropertyInfo entityTypePropertyInfo)
        {
            AddProperty(entityTypePropertyInfo, _simplePropertyInfos);
        }

        internal void AddCollectionProperty(EntityTypePropertyInfo entityTypePropertyInfo)
        {
            AddProperty(entityTypePropertyInfo, _collectionPropertyInfos);
        }
        /// <summary>
        /// Indexer assignment means a second member with the same Name replaces the first one in
        /// that map instead of throwing.
        /// </summary>
        internal void AddProperty(EntityTypePropertyInfo entityTypePropertyInfo, Dictionary<string, EntityTypePropertyInfo> propertyInfos)
        {
             propertyInfos[entityTypePropertyInfo.Name] = entityTypePropertyInfo;
        }

        /// <summary>
        /// Searches the simple map, then reference, then collection, and the first map holding the
        /// name wins. On a miss, entityTypePropertyInfo ends as null (the default TryGetValue
        /// leaves) and false is returned.
        /// </summary>
        public bool TryGetPropertyInfo(string propertyName, out EntityTypePropertyInfo entityTypePropertyInfo)
        {
            if (_simplePropertyInfos.TryGetValue(propertyName, out entityTypePropertyInfo))
            {
                return true;
            }
            if (_referencePropertyInfos.TryGetValue(propertyName, out entityTypePropertyInfo))
            {
                return true;
            }
            if (_collectionPropertyInfos.TryGetValue(propertyName, out entityTypePropertyInfo))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns false with a null result instead of throwing when entityType is null. Otherwise
        /// the new instance starts with empty property maps.
        /// </summary>
        public static bool TryInitEntityTypeInfo(Type entityType, out EntityTypeInfo entityTypeInfo)
        {
            entityTypeInfo = null;
            if (entityType == null)
            {
                return false;
            }
            entityTypeInfo = new EntityTypeInfo(entityType);
            return true;
        }
        /// <summary>
        /// Both types must be non-null. For example, a wrapper with a null entityType yields false
        /// rather than an instance with no wrapped type.
        /// </summary>
        public static bool TryInitEntityWrapperTypeInfo(Type wrapperType, Type entityType, out EntityTypeInfo entityTypeInfo)
        {
            entityTypeInfo = null;
            if (wrapperType == null)
            {
                return false;
            }
            if (entityType == null)
            {
                return false;
            }
            entityTypeInfo = new EntityTypeInfo(wrapperType, entityType);
            return true;
        }

        public IEnumerable<EntityTypePropertyInfo> GetSubsetsClientElementPropertyInfos()
        {
            return GetSubsetsElementPropertyInfos(x => x.SubsetsClientElement);
        }

        public IEnumerable<EntityTypePropertyInfo> GetSubsetsServerElementPropertyInfos()
        {
            return GetSubsetsElementPropertyInfos(x => x.SubsetsServerElement);
        }

        public IEnumerable<EntityTypePropertyInfo> GetSubsetsOwnerElementPropertyInfos()
        {
            return GetSubsetsElementPropertyInfos(x => x.SubsetsOwner);
        }

        /// <summary>
        /// Yields lazily: matching reference members first, then matching collection members. The
        /// other Subsets queries look at reference members only.
        /// </summary>
        public IEnumerable<EntityTypePropertyInfo> GetSubsetsOwnedElementsPropertyInfos()
        {
            foreach (var elementPropertyInfo in GetSubsetsElementPropertyInfos(x => x.SubsetsOwnedElements))
                yield return elementPropertyInfo;

            foreach (var elementPropertyInfo in GetSubsetsCollectionPropertyInfos(x => x.SubsetsOwnedElements))
                yield return elementPropertyInfo;
        }

        /// <summary>
        /// Where is deferred, so the result reflects the map as it is when enumerated, not as it
        /// was when this method was called.
        /// </summary>
        private IEnumerable<EntityTypePropertyInfo> GetSubsetsElementPropertyInfos(Func<EntityTypePropertyInfo, bool> predicate)
        {
            if (_referencePropertyInfos == null)
                return Enumerable.Empty<EntityTypePropertyInfo>();

            return _referencePropertyInfos.Values.Where(predicate);
        }

        private IEnumerable<EntityTypePropertyInfo> GetSubsetsCollectionPropertyInfos(Func<EntityTypePropertyInfo, bool> predicate)
        {
            if (_collectionPropertyInfos == null)
                return Enumerable.Empty<EntityTypePropertyInfo>();

            return _collectionPropertyInfos.Values.Where(predicate);
        }
    }
}
