/*
 * Builds the SQL FROM clause and the per-column metadata for a query over revision data, reading
 * table aliases and column names from NHibernate entity persisters.
 * CreateFromFragmentAndGetTableInfos resolves the query type's context type, registers a root
 * table info, then walks the query joins depth-first, adding one LEFT JOIN and one table info per
 * join, and stores the text in SqlStatement.FromFragment. CreatePropertyInfosForQueryProperties
 * then looks up each query property's table info in that same TableInfos map and adds a property
 * info chosen by the property kind. It throws when a table info is missing, so it has to run after
 * the FROM step. Session and element context ids are read lazily and cached in private fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.CollectionProperties;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using NHibernate;
using NHibernate.Metadata;
using NHibernate.Persister.Entity;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using RiaEntityAttributes = Ixtevo.RiaFramework.RiaEntityAttributes;
using RiaServices = Ixtevo.RiaFramework.RiaServices;
using RiaSession = Ixtevo.RiaFramework.RiaServices.RiaSession;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
    /// <summary>
    /// Base service to query Revision databases running in the context of an active Session
    /// </summary>
    internal abstract class RevisionQueryServiceBase : QueryServiceBase<RevisionTableInfo, RevisionQueryPropertyInfo>
    {
        /// <summary>
        /// Full name of the description element type; query joins to descriptions name it as their target.
        /// </summary>
        protected const string DescriptionEntityFullName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDescription";

        /// <summary>
        /// Set in the constructor from the query instance's element context; it supplies
        /// ElementContextHierarchicalOwnerId and is handed to every user-defined property info.
        /// </summary>
        protected readonly EntityRevisions.IElementRevision ContextProjectOrOrganization;
        protected internal readonly EntityRevisions.QueryInstanceRevision QueryInstance;
        protected readonly EntityRevisions.IElementRevision ContextElement;
        protected readonly EntityRevisions.IElementRevision QueryContextElement;

        /// <summary>
        /// Revision point for which values are resolved; it is passed unchanged into each
        /// RevisionUserDefinedPropertyInfo.
        /// </summary>
        protected readonly long RevisionPointId;

        // caching so that session context needs only to be queried once
        private string _currentContextHierarchicalOwnerId;

        /// <summary>
        /// Cached separately from the session context owner id because it comes from the query
        /// instance's project or organization, not from the session.
        /// </summary>
        private string _elementContextHierarchicalOwnerId;

        /// <summary>
        /// Zero means not loaded yet, so CurrentContextId treats a real context id of 0 as missing
        /// and queries the session again on every read.
        /// </summary>
        private long _currentContextId;

        /// <summary>
        /// Read through QueryInstance on each access, so it reflects whatever query type the
        /// instance holds at that moment.
        /// </summary>
        protected EntityRevisions.QueryTypeRevision QueryType => QueryInstance.QueryType;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService.RevisionQueryServiceBase"/> class.
        /// </summary>
        /// <param name="session">Session in which the query is executed</param>
        /// <param name="queryInstance">[Revision] QueryInstance on which executes this _Service</param>
        /// <param name="revisionPointId">id of RevisionPoint for which entity wrappers should be built</param>
        internal RevisionQueryServiceBase(RiaSession session, EntityRevisions.QueryInstanceRevision queryInstance, long revisionPointId) : base(session)
        {
            // The query instance also serves as ContextElement, and its element context becomes
            // ContextProjectOrOrganization.
            QueryInstance = queryInstance;
            ContextElement = queryInstance;
            RevisionPointId = revisionPointId;
            ContextProjectOrOrganization = queryInstance.GetElementContext();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService.RevisionQueryServiceBase"/> class.
        /// </summary>
        /// <param name="session">Session in which the query is executed</param>
        /// <param name="queryInstanceReference">[Revision] Instance reference, in context of which the query is executed</param>
        /// <param name="revisionPointId">id of RevisionPoint for which entity wrappers should be built</param>
        internal RevisionQueryServiceBase(RiaSession session, EntityRevisions.QueryInstanceReferenceRevision queryInstanceReference, long revisionPointId)
            : this(session, queryInstanceReference.QueryInstance, revisionPointId)
        {
        }

        /// <summary>
        /// Hierarchical owner id of the session context
        /// </summary>
        protected override string CurrentContextHierarchicalOwnerId
        {
            get
            {
                // Null and empty both count as not cached, so a context whose owner id is empty is
                // fetched from the session on every read.
                if (string.IsNullOrEmpty(_currentContextHierarchicalOwnerId))
                {
                    _currentContextHierarchicalOwnerId = Session.GetContext().HierarchicalOwnerId;
                }

                return _currentContextHierarchicalOwnerId;
            }
        }

        /// <summary>
        /// Id of the session context
        /// </summary>
        protected override long CurrentContextId
        {
            get
            {
                // Same lazy pattern as the owner id, with 0 as the unset marker.
                if (_currentContextId == 0)
                {
                    _currentContextId = Session.GetContext().Id;
                }

                return _currentContextId;
            }
        }

        protected override string ElementContextHierarchicalOwnerId
        {
            get
            {
                // Reads from ContextProjectOrOrganization rather than the session; an empty value
                // is fetched again on each read.
                if (string.IsNullOrEmpty(_elementContextHierarchicalOwnerId))
                {
                    _elementContextHierarchicalOwnerId = ContextProjectOrOrganization.HierarchicalOwnerId;
                }

                return _elementContextHierarchicalOwnerId;
            }
        }

        /// <summary>
        /// Parses the from fragment and generate tableinfos that correspond to Tablemetadatas
        /// </summary>
        protected void CreateFromFragmentAndGetTableInfos()
        {
            // The context type can be a revision wrapper or a plain entity type. For wrappers,
            // NHibernate metadata is looked up on the underlying entity type, while the table info
            // keeps both types.
            Type contextType = GetContextType();
            bool isEntityWrapperInstance = typeof(RiaServices.IDomainEntityWrapper).IsAssignableFrom(contextType);
            Type entityType = isEntityWrapperInstance ? GetEntityWrapperInstanceType(contextType) : contextType;
            IClassMetadata classMetadata = SessionFactory.GetClassMetadata(entityType);
            AbstractEntityPersister modelInstancePersister = (AbstractEntityPersister)classMetadata;
            // The alias joins the entity type name and the query type id, e.g. an entity type Foo
            // with query type id 42 gives "Foo_42". Join aliases use the join id instead, so each
            // table in the statement gets its own alias.
            string alias = string.Format("{0}_{1}", entityType.Name, QueryType.Id);
            RevisionTableInfo rootTableInfo = new RevisionTableInfo(QueryType.Uuid, classMetadata, contextType, entityType, QueryType.ContextStereoType, alias);
            // The root is keyed by the query type's Uuid, which is the key
            // TryGetTableInfoForProperty tries first. Dictionary.Add throws on a duplicate key, so
            // calling this method twice on one instance fails here.
            TableInfos.Add(QueryType.Uuid, rootTableInfo);
            string fromFragment = isEntityWrapperInstance ? GetFromFragmentForEntityWrapper(Session, rootTableInfo, modelInstancePersister, alias) : GetFromFragmentForEntity(Session, rootTableInfo, modelInstancePersister, alias);
            // add joins to from fragment
            fromFragment += GetFromFragment(Session, SessionFactory, contextType, entityType, alias, QueryType.QueryJoins, TableInfos);
            // The joins are appended after the root fragment and reuse the root alias as their
            // parent alias. Later SQL building reads the finished text from SqlStatement.
            SqlStatement.FromFragment = fromFragment;
        }

        private string GetFromFragmentForEntityWrapper(RiaSession session, RevisionTableInfo tableInfo, AbstractEntityPersister entityWrapperInstancePersister, string alias)
        {
            // Only wrapper revision types are accepted. A null context type is reported with an
            // empty name in the message instead of failing on the null.
            if (tableInfo.ContextType == null || !typeof(RiaServices.AbstractDomainEntityWrapperRevision).IsAssignableFrom(tableInfo.ContextType))
            {
                throw new ArgumentException(string.Format("_MESSAGE_|QueryServices_Exceptions_ContextTypeNotSupported|{0}", tableInfo.ContextType == null ? "" : tableInfo.ContextType.Name));
            }

            // get table name of the revision table
            int revTableNumber = entityWrapperInstancePersister.GetSubclassPropertyTableNumber(SUBTYPE_NAME);
            // The subtype column may sit in a subclass table, so its table number is resolved
            // first and turned into that table's alias. The qualified column becomes e.g.
            // "t1.col".
            string revTableAlias = entityWrapperInstancePersister.GenerateTableAlias(alias, revTableNumber);
            string revTableColumnName = entityWrapperInstancePersister.TryGetPropertyColumnNames(SUBTYPE_NAME).FirstOrDefault();
            string revTableProperty = string.Format("{0}.{1}", revTableAlias, revTableColumnName);

            // Narrows the entity's fragment so the subtype column must equal the wrapper's full
            // type name, which limits rows to that wrapper kind. The type name is written into the
            // SQL as a quoted literal.
            string fromFragment = GetFromFragmentForEntity(session, tableInfo, entityWrapperInstancePersister, alias) + string.Format(" AND {0} = '{1}'", revTableProperty, tableInfo.ContextType.FullName);
            return fromFragment;
        }

        /// <summary>
        /// Creates the property infos. for query properties.
        /// </summary>
        /// <exception cref="T:System.Exception">Thrown when an exception error condition occurs.</exception>
        protected void CreatePropertyInfosForQueryProperties()
        {
            foreach (EntityRevisions.QueryPropertyRevision queryProperty in QueryInstance.QueryProperties)
            {
                // Description joins are skipped when the FROM clause is built, so they have no
                // table info. Skipping their properties here avoids the TableMetadataNotFound
                // throw below.
                if (queryProperty.QueryJoin != null && queryProperty.QueryJoin.TargetElementFullName == DescriptionEntityFullName)
                {
                    continue;
                }

                RevisionTableInfo tableInfo;

                // A found table info with a null ContextType is treated as not found, because
                // every Add method below reflects on or reads that type.
                if (!TryGetTableInfoForProperty(queryProperty, TableInfos, out tableInfo) || tableInfo.ContextType == null)
                {
                    throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_TableMetadataNotFound|{0}", queryProperty.Name));
                }

                // Each kind adds at most one property info keyed by the query property's Uuid. The
                // Add methods return without adding anything when the property cannot be resolved,
                // so a query can end up with fewer columns than properties.
                switch (queryProperty.PropertyKind)
                {
                    case EntityEnums.QueryPropertyKind.BUILD_IN_PROPERTY:
                        AddBuildInPropertyInfo(tableInfo, queryProperty);
                        break;
                    case EntityEnums.QueryPropertyKind.DOMAIN_ELEMENT_PROPERTY:
                        AddDomainEntityPropertyInfo(tableInfo, queryProperty);
                        break;
                    case EntityEnums.QueryPropertyKind.USER_DEFINED_PROPERTY:
                        AddUserDefinedPropertyInfo(tableInfo, queryProperty);
                        break;
                    case EntityEnums.QueryPropertyKind.CALCULATED_PROPERTY:
                        AddCalculatedPropertyInfo(tableInfo, queryProperty);
                        break;
                    case EntityEnums.QueryPropertyKind.COLLECTION_PROPERTY:
                        AddCollectionPropertyInfo(tableInfo, queryProperty);
                        break;
                    default:
                        throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_PropertyTypeNotSupportedInGrid|{0}|{1}", queryProperty.PropertyKind, queryProperty.Name));
                }
            }
        }

        private void AddBuildInPropertyInfo(RevisionTableInfo tableInfo, EntityRevisions.QueryPropertyRevision queryProperty)
        {
            if (tableInfo == null)
            {
                throw new ArgumentNullException("tableInfo");
            }

            if (queryProperty == null)
            {
                throw new ArgumentNullException("queryProperty");
            }

            Type typeToCheck = null;
            // For revision model instances, the property is looked up on the wrapped entity type
            // taken from the wrapper information, not on the wrapper type itself.
            if (typeof(RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper).IsAssignableFrom(tableInfo.ContextType))
            {
                // Revision "model instance"
                RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper entityWrapperInformation = RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper.GetFromType(tableInfo.ContextType);
                if (entityWrapperInformation == null)
                {
                    throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_RevisionPropertiesAreNotSupported|{0}|{1}", tableInfo.ContextType.FullName, queryProperty.Name));
                }

                typeToCheck = entityWrapperInformation.EntityType;
            }
            else
            {
                typeToCheck = tableInfo.ContextType;
            }

            // Nothing is registered for this property when no type could be resolved.
            if (typeToCheck == null)
            {
                // unsupported property calculated by the inheritance handling information tuple
                return;
            }

            // load propertyinfo for the query property
            PropertyInfo reflectionPropertyInfo = typeToCheck.GetProperty(queryProperty.Name);

            if (reflectionPropertyInfo == null)
            {
                // should not happen
                return;
            }

            // Properties marked NoAccess are dropped silently rather than raising an error, so the
            // query returns without that column.
            RiaEntityAttributes.QueryAccessRestrictionAttribute queryAccessRestrictionAttribute = RiaEntityAttributes.QueryAccessRestrictionAttribute.GetFromType(reflectionPropertyInfo);
            if (queryAccessRestrictionAttribute != null && queryAccessRestrictionAttribute.QueryAccessRestrictionKind == RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)
            {
                return;
            }

            // Column, select alias and table alias all come from the persister. The qualified name
            // joins the subclass table alias and the first mapped column with a dot, e.g. table
            // alias "t2" and column "Name" give "t2.Name".
            int elementTableNumber = tableInfo.EntityPersister.GetSubclassPropertyTableNumber(queryProperty.Name);

            string propertyColumnName = tableInfo.EntityPersister.TryGetPropertyColumnNames(queryProperty.Name).FirstOrDefault();
            string propertyTableAlias = tableInfo.EntityPersister.GetSubclassPropertyColumnAliases(queryProperty.Name, tableInfo.Alias).FirstOrDefault();
            string propertyTable = tableInfo.EntityPersister.GenerateTableAlias(tableInfo.Alias, elementTableNumber);
            string propertyName = string.Format("{0}.{1}", propertyTable, propertyColumnName);

            // The identifier is matched by property name, while version, entity type name and
            // hierarchical owner id are matched by column name. Because the checks are an else-if
            // chain, a property fills at most one of these table slots, and it is still added as a
            // normal column below.
            if (queryProperty.Name == tableInfo.EntityPersister.IdentifierPropertyName)
            {
                tableInfo.IdentifierAlias = propertyTableAlias;
                tableInfo.IdentifierField = propertyName;
            }
            else if (propertyColumnName == tableInfo.EntityPersister.VersionColumnName)
            {
                tableInfo.VersionAlias = propertyTableAlias;
                tableInfo.VersionField = propertyName;
                tableInfo.VersionPropertyName = queryProperty.Name;
            }
            else if (propertyColumnName == ENTITY_TYPE_NAME_PROPERTY)
            {
                tableInfo.EntityTypeNameAlias = propertyTableAlias;
                tableInfo.EntityTypeNameField = propertyName;
                tableInfo.EntityTypeNamePropertyName = queryProperty.Name;
            }
            else if (propertyColumnName == HIERARCHICAL_OWNER_ID_PROPERTY)
            {
                tableInfo.HierarchicalOwnerIdAlias = propertyTableAlias;
                tableInfo.HierarchicalOwnerIdField = propertyName;
                tableInfo.HierarchicalOwnerIdPropertyName = queryProperty.Name;
            }

            bool isMappedInDb = true;

            RevisionBuildInPropertyInfo propertyInfo;

            // The exact type IStateRevision is required, not a subtype. State names get a
            // state-specific info that also carries a basis table info.
            if (tableInfo.ContextEntityType == typeof(EntityRevisions.IStateRevision) && queryProperty.Name == "Name")
            {
                RevisionTableInfo basisTableInfo = null;
                if (queryProperty.QueryJoin != null)
                {
                    // The basis table is keyed by the join's query type Uuid, else its parent's
                    // Uuid, else Guid.Empty. A key that is not present leaves basisTableInfo null,
                    // which is still passed on.
                    Guid queryRefId = queryProperty.QueryJoin.QueryType != null ? queryProperty.QueryJoin.QueryType.Uuid : queryProperty.QueryJoin.Parent != null ? queryProperty.QueryJoin.Parent.Uuid : Guid.Empty;
                    TableInfos.TryGetValue(queryRefId, out basisTableInfo);
                }

                propertyInfo = new RevisionBuildInStatePropertyInfo(tableInfo, basisTableInfo, queryProperty, propertyName, propertyTableAlias, isMappedInDb);
            }
            else
            {
                propertyInfo = new RevisionBuildInPropertyInfo(tableInfo, queryProperty, propertyName, propertyTableAlias, isMappedInDb);
            }

            // The related unit is copied only when the attribute is present on the reflected
            // property.
            if (RiaEntityAttributes.RelatedUnitAttribute.GetFromType(reflectionPropertyInfo, out var relatedUnit))
            {
                propertyInfo.RelatedUnitType = relatedUnit;
            }

            PropertyInfos.Add(queryProperty.Uuid, propertyInfo);
        }

        private void AddUserDefinedPropertyInfo(RevisionTableInfo tableInfo, EntityRevisions.QueryPropertyRevision queryProperty)
        {
            if (tableInfo == null)
            {
                throw new ArgumentNullException("tableInfo");
            }

            if (queryProperty == null)
            {
                throw new ArgumentNullException("queryProperty");
            }

            // User-defined properties skip reflection and access checks. They get the session, the
            // project or organization context and the revision point so they can resolve values
            // per revision.
            RevisionUserDefinedPropertyInfo userDefinedRevisionPropertyInfo = new RevisionUserDefinedPropertyInfo(Session, tableInfo, queryProperty, ContextProjectOrOrganization, RevisionPointId);
            PropertyInfos.Add(queryProperty.Uuid, userDefinedRevisionPropertyInfo);
        }

        /// <summary>
        /// Adds a domain entity property information.
        /// </summary>
        /// <param name="tableInfo">Information describing the table.</param>
        /// <param name="queryProperty">The query property.</param>
        /// <exception cref="T:System.ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        private void AddDomainEntityPropertyInfo(RevisionTableInfo tableInfo, EntityRevisions.QueryPropertyRevision queryProperty)
        {
            if (tableInfo == null)
            {
                throw new ArgumentNullException("tableInfo");
            }

            if (queryProperty == null)
            {
                throw new ArgumentNullException("queryProperty");
            }

            // Unlike built-in properties, the lookup runs on ContextType itself, so a wrapper type
            // is never unwrapped here; a property missing from that type is skipped without error.
            PropertyInfo reflectionPropertyInfo = tableInfo.ContextType.GetProperty(queryProperty.Name);

            if (reflectionPropertyInfo == null)
            {
                return;
            }

            RiaEntityAttributes.QueryAccessRestrictionAttribute queryAccessRestrictionAttribute = RiaEntityAttributes.QueryAccessRestrictionAttribute.GetFromType(reflectionPropertyInfo);
            if (queryAccessRestrictionAttribute != null && queryAccessRestrictionAttribute.QueryAccessRestrictionKind == RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)
            {
                return;
            }

            // Always true here; the flag is passed as is to the property info.
            bool isMappedDbProperty = true;

            RevisionDomainEntityPropertyInfo domainEntityPropertyInfo = new RevisionDomainEntityPropertyInfo(tableInfo, queryProperty, isMappedDbProperty);

            if (RiaEntityAttributes.RelatedUnitAttribute.GetFromType(reflectionPropertyInfo, out var relatedUnit))
            {
                domainEntityPropertyInfo.RelatedUnitType = relatedUnit;
            }

            PropertyInfos.Add(queryProperty.Uuid, domainEntityPropertyInfo);
        }

        private void AddCalculatedPropertyInfo(RevisionTableInfo tableInfo, EntityRevisions.QueryPropertyRevision queryProperty)
        {
            if (tableInfo == null)
            {
                throw new ArgumentNullException("tableInfo");
            }

            if (queryProperty == null)
            {
                throw new ArgumentNullException("queryProperty");
            }

            // The converted type selects the calculated property definitions; without one, no
            // column is added.
            Type entityTypeForquery = tableInfo.ContextType.ToEntityOrWrapperType(); // implemented also for entityType but in theory we will only have wrapper types in the calculated property factory
            if (entityTypeForquery == null)
            {
                return;
            }

            // The first definition whose PropertyName equals the query property name wins. No
            // match means the property is skipped silently.
            ICalculatedQueryProperty calculatedQueryProperty = CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(entityTypeForquery).FirstOrDefault(p => p.PropertyName == queryProperty.Name);
            if (calculatedQueryProperty == null)
            {
                return;
            }

            RevisionCalculatedPropertyInfo calculatedPropertyInfo = new RevisionCalculatedPropertyInfo(tableInfo, queryProperty, calculatedQueryProperty);
            PropertyInfos.Add(queryProperty.Uuid, calculatedPropertyInfo);
        }

        private void AddCollectionPropertyInfo(RevisionTableInfo tableInfo, EntityRevisions.QueryPropertyRevision queryProperty)
        {
            if (tableInfo == null)
            {
                throw new ArgumentNullException("tableInfo");
            }

            if (queryProperty == null)
            {
                throw new ArgumentNullException("queryProperty");
            }

            // Without a stereotype on the queried table there are no relationships to search, so
            // no collection column is added.
            EntityRevisions.IStereoTypeRevision queriedTypeStereotype = tableInfo.ContexStereoType;
            if (queriedTypeStereotype == null)
            {
                return;
            }

            // property could be source or target of rship, need to findout
            EntityRevisions.IStereoTypeRevision collectionTypeStereotype = queriedTypeStereotype.RshipTargetStereoTypes.FirstOrDefault(s => s.Name == queryProperty.Name && IsValidStereoTypeInContext(s));

            bool isSourceOfRship = collectionTypeStereotype != null;

            // collecitonType was not found on targets, we need to search on rship sources
            if(collectionTypeStereotype == null)
            {
                // On this fallback path IsSourceOfRship stays false, since the match comes from
                // the relationship sources.
                collectionTypeStereotype = queriedTypeStereotype.RshipSourceStereoTypes.FirstOrDefault(s => s.Name == queryProperty.Name && IsValidStereoTypeInContext(s));
            }

            if (collectionTypeStereotype == null)
            {
                return;
            }

            // Both stereotypes are resolved through the session into their element form. The
            // relationship type is always ArtifactRelationship.
            CollectionQueryProperty collectionQueryProperty = new CollectionQueryProperty
            {
                CollectionName = collectionTypeStereotype.Name,
                ContextStereoType = queriedTypeStereotype.GetStereoType(Session),
                ContextType = tableInfo.ContextType,
                RshipStereoType = collectionTypeStereotype.GetStereoType(Session),
                RshipType = typeof(Entities.ArtifactRelationship),
                IsSourceOfRship = isSourceOfRship,
            };

            RevisionCollectionPropertyInfo collectionPropertyInfo = new RevisionCollectionPropertyInfo(tableInfo, queryProperty, collectionQueryProperty);
            PropertyInfos.Add(queryProperty.Uuid, collectionPropertyInfo);
        }

        /// <summary>
        /// A stereotype available from the type mapped to this table info
        /// is valid, if;
        /// 1) is defined for all contexts ( doesnt have organization or project parent
        /// 2) is defined in this project
        /// 3) is defined in this organization
        /// </summary>
        /// <param name="stereoTypeRevision"></param>
        /// <returns></returns>
        private bool IsValidStereoTypeInContext(EntityRevisions.IStereoTypeRevision stereoTypeRevision)
        {
            // Each parent, when set, is resolved through the session and compared with != against
            // the session context. A stereotype with neither parent set always passes, and one
            // with both set must match the context on both checks.
            if (stereoTypeRevision.ParentAsProject != null && stereoTypeRevision.ParentAsProject.GetElement(Session) != Session.GetContextOrDefault())
            {
                return false;
            }

            if (stereoTypeRevision.ParentAsOrganization != null && stereoTypeRevision.ParentAsOrganization.GetElement(Session) != Session.GetContextOrDefault())
            {
                return false;
            }
            return true;
        }

        private static bool TryGetTableInfoForProperty(EntityRevisions.QueryPropertyRevision queryProperty, Dictionary<Guid, RevisionTableInfo> tableInfos, out RevisionTableInfo tableInfo)
        {
            // The query type is tried first (root properties), then the join (joined properties),
            // matching the keys added at the root and per join. When QueryType is set but has no
            // entry, the join is not tried as a fallback.
            if (queryProperty.QueryType != null)
            {
                tableInfos.TryGetValue(queryProperty.QueryType.Uuid, out tableInfo);
            }
            else if (queryProperty.QueryJoin != null)
            {
                tableInfos.TryGetValue(queryProperty.QueryJoin.Uuid, out tableInfo);
            }
            else
            {
                tableInfo = null;
            }

            return tableInfo != null;
        }

        private string GetFromFragment(RiaSession session, ISessionFactory sessionFactory, Type parentContextType, Type parentContextEntityType, string parentAlias,
            IEnumerable<EntityRevisions.QueryJoinRevision> queryJoins, Dictionary<Guid, RevisionTableInfo> tableInfos)
        {
            string fromFragment = string.Empty;

            IClassMetadata parentClassMetadata = sessionFactory.GetClassMetadata(parentContextEntityType);
            AbstractEntityPersister parentEntityPersister = (AbstractEntityPersister)parentClassMetadata;
            // Joins are processed depth-first: each join's text is appended and then its child
            // joins are appended right after it. All of them share one tableInfos map, which is
            // filled as a side effect.
            foreach (EntityRevisions.QueryJoinRevision queryJoin in queryJoins)
            {
                // The continue also skips the description join's child joins, so nothing beneath a
                // description join reaches the FROM clause or the table infos.
                if (queryJoin.TargetElementFullName == DescriptionEntityFullName)
                {
                    continue;
                }

                Type contextType = GetContextType(queryJoin.TargetElementFullName);
                bool isEntityWrapperInstance = typeof(RiaServices.IDomainEntityWrapper).IsAssignableFrom(contextType);
                Type entityType = isEntityWrapperInstance ? GetEntityWrapperInstanceType(contextType) : contextType;
                IClassMetadata classMetadata = sessionFactory.GetClassMetadata(entityType);
                AbstractEntityPersister entityPersister = (AbstractEntityPersister)classMetadata;
                // The join id makes the alias unique per join, e.g. entity type Foo in join 7
                // gives "Foo_7". Child joins use this alias as their parent alias.
                string alias = string.Format("{0}_{1}", entityType.Name, queryJoin.Id);
                // Registered before the join text is built because the fragment helpers take the
                // table info. Dictionary.Add throws if a join Uuid appears twice.
                tableInfos.Add(queryJoin.Uuid, new RevisionTableInfo(queryJoin.Uuid, classMetadata, contextType, entityType, queryJoin.ContextStereoType, alias));
                RevisionTableInfo tableInfo = tableInfos[queryJoin.Uuid];
                string leftFragment = string.Empty;
                string rightFragment = string.Empty;
                string from = isEntityWrapperInstance ? GetFromFragmentForEntityWrapper(session, tableInfo, entityPersister, alias) : GetFromFragmentForEntity(session, tableInfo, entityPersister, alias);
                fromFragment += string.Format(" LEFT JOIN {0} ON {1} = {2}", from, leftFragment, rightFragment);
                // The recursion passes this join's context and entity types as the parent of its
                // nested joins.
                fromFragment += GetFromFragment(session, sessionFactory, contextType, entityType, alias, queryJoin.QueryJoins, tableInfos);
            }

            return fromFragment;
        }

        protected override Type GetEntityWrapperInstanceType(Type contextType)
        {
            // A plain domain entity wrapper is its own entity type, so it is returned unchanged.
            if (typeof(RiaServices.AbstractDomainEntityWrapper).IsAssignableFrom(contextType))
            {
                return contextType;
            }

            // RevisionWrapper driven "Model instances"
            RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute revisionWrapinformation = RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute.GetFromType(contextType);
            // Revision wrappers are supported only over domain element or domain dependency
            // revisions; any other wrapped type throws.
            if (revisionWrapinformation.EntityType != typeof(EntityRevisions.IDomainElementRevision) && revisionWrapinformation.EntityType != typeof(EntityRevisions.IDomainDependencyRevision))
            {
                throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_ContextTypeNotSupported|{0}", contextType.FullName));
            }

            return revisionWrapinformation.EntityType;
        }

        private Type GetContextType()
        {
            string fullName = QueryType.ContextElementFullName;
            return GetContextType(fullName);
        }

        private Type GetContextType(string entityorWrapperTypeFullName)
        {
            Type contextType;
            // A wrapper name resolves to the wrapper's related revision type. Otherwise the name
            // is looked up as a known entity type and, when that type is not a revision type,
            // replaced by its related revision type if one exists.
            if (RiaServices.EntityServiceBase.TryGetEntityWrapperTypeInformation(entityorWrapperTypeFullName, out var entityWrapperInformation))
            {
                contextType = RiaServices.EntityWrapperInformation.GetRelatedEntityWrapperRevisionType(entityWrapperInformation.WrapperType);
            }
            else
            {
                RiaServices.EntityService.TryGetKnownEntityTypeByFullName(entityorWrapperTypeFullName, out contextType);
                if (contextType != null && !typeof(RiaServices.IRevision).IsAssignableFrom(contextType))
                {
                    // parent type doesnt seem to be revision type, so try to get wrapperrevision type for entity
                    if (RiaServices.EntityService.TryGetRelatedRevisionTypeByEntityFullName(contextType.FullName, out var revisionType)) contextType = revisionType;
                }
            }

            // Can be null when the name is neither a known wrapper nor a known entity type.
            return contextType;
        }

        protected static void SetStereoTypeField(RevisionTableInfo tableInfo)
        {
            // Only element revisions carry a stereotype column, so other table infos keep their
            // stereotype fields unset.
            if(!typeof(EntityRevisions.IElementRevision).IsAssignableFrom(tableInfo.ContextEntityType))
            {
                return;
            }

            // The column is placed in the table that maps the StereoType property. The alias joins
            // table alias and column name without a separator, e.g. "t1" gives "t1StereoTypeID"
            // and the field "t1.StereoTypeID".
            int elementTableNumber = tableInfo.EntityPersister.GetSubclassPropertyTableNumber("StereoType");
            string propertyTable = tableInfo.EntityPersister.GenerateTableAlias(tableInfo.Alias, elementTableNumber);
            tableInfo.StereoTypeIdAlias = string.Format("{0}{1}", propertyTable, "StereoTypeID");
            tableInfo.StereoTypeIdField = string.Format("{0}.{1}", propertyTable, "StereoTypeID");
        }

        protected static void SetCurrentStateField(TableInfo tableInfo)
        {
            if(!typeof(EntityRevisions.IElementRevision).IsAssignableFrom(tableInfo.ContextEntityType))
            {
                return;
            }

            // The current-state column is looked up in the table that maps the StereoType
            // property, and the alias and field are built the same way, e.g. "t1CurrentStateID"
            // and "t1.CurrentStateID".
            int elementTableNumber = tableInfo.EntityPersister.GetSubclassPropertyTableNumber("StereoType");
            string propertyTable = tableInfo.EntityPersister.GenerateTableAlias(tableInfo.Alias, elementTableNumber);
            tableInfo.CurrentStateIdAlias = string.Format("{0}{1}", propertyTable, "CurrentStateID");
            tableInfo.CurrentStateIdField = string.Format("{0}.{1}", propertyTable, "CurrentStateID");
        }
    }
}
