/*
 * Runs the detail half of a master/detail query. InitDetailQuery works out how the detail rows
 * link to the master query's context type and records the result in fields. The link is either a
 * mapped one-to-many collection or, for user properties, an inverse domain element property
 * attribute. Those fields decide which branch AddForeignKeyToMasterQuery and
 * GetAdditionalFromFragmentForEntityWrapper take to put the foreign key column and join into the
 * SQL. ExecuteSqlQuery then runs the statement in batches of master ids, using
 * _masterQueryForeignKey and SqlStatement, so the SQL must be generated first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using static Ixtevo.RiaFramework.RiaServices.EntityService;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using NHibernate;
using NHibernate.Metadata;
using NHibernate.Persister.Collection;
using NHibernate.Persister.Entity;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
    internal class DetailQueryService : EntityQueryServiceBase
    {
        #region Fields

        /// <summary>
        /// Column expression in the form tableAlias.keyColumn that ties a detail row to its master
        /// id. It is set only by AddForeignKeyToMasterQuery and becomes the left side of the
        /// batched IN filter.
        /// </summary>
        private string _masterQueryForeignKey;
        /// <summary>
        /// Most master ids placed in one IN list. For example, 2500 ids produce three queries with
        /// 1000, 1000 and 500 ids.
        /// </summary>
        private const int COUNT_MASTER_FOR_DETAIL_QUERY_AT_ONCE = 1000;
        /// <summary>
        /// Resolved from the master query type's context element full name, so it may be an entity
        /// type or a domain node wrapper type.
        /// </summary>
        private Type masterQueryContextType;
        /// <summary>
        /// InitDetailQuery sets at most one of this and inverseDomainElementPropertyAttribute.
        /// </summary>
        private SubsetsAttribute subsetsAttribute;
        /// <summary>
        /// When non-null, the foreign key and join come from the user-property table instead of a
        /// collection mapping.
        /// </summary>
        private InverseDomainElementPropertyAttribute inverseDomainElementPropertyAttribute;
        /// <summary>
        /// May be replaced by the property that a subsets attribute points to, so it is not always
        /// the navigation property itself.
        /// </summary>
        private PropertyInfo navigationPropertyInfo;
        /// <summary>
        /// Set only when the navigation name resolves to an extension method rather than a
        /// property.
        /// </summary>
        private MethodInfo methodInfo;
        private string navigationProperty;

        #endregion

        #region Constructor

        internal DetailQueryService
            (RiaSession session, QueryInstance queryInstance, MasterQueryService masterQueryService)
            : base(session, queryInstance)
        {
            InitDetailQuery(queryInstance, masterQueryService);
        }

        /// <summary>
        /// Same setup as the other constructor; the query instance is taken from the reference.
        /// </summary>
        internal DetailQueryService(
            RiaSession session,
            QueryInstanceReference queryInstanceReference,
            MasterQueryService masterQueryService)
            : base(session, queryInstanceReference)
        {
            InitDetailQuery(queryInstanceReference.QueryInstance, masterQueryService);
        }

        /// <summary>
        /// Resolves the navigation in this order: a property on the master context type, then for a
        /// domain node a property on its entity wrapper instance type, then an extension method. It
        /// throws if none of these is found.
        /// </summary>
        private void InitDetailQuery(QueryInstance queryInstance, MasterQueryService masterQueryService)
        {
            MasterQueryService = masterQueryService;

            // determine the context type (entity or domain node) of the master query
            EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                queryInstance.MasterQueryInstance.QueryType.ContextElementFullName, out this.masterQueryContextType);

            // check whether the query context type is based on IDomainEntityWrapper (i.e. a DomainNode)
            bool isContextTypeDomainNode = typeof(IDomainEntityWrapper).IsAssignableFrom(this.masterQueryContextType);

            // Null for plain entities; the extension method lookup receives the domain node type
            // separately from the type it searches.
            Type contextTypeDomainNode = isContextTypeDomainNode ? this.masterQueryContextType : null;
            Type contextTypeForPropertyInfoCollector = isContextTypeDomainNode
                ? GetEntityWrapperInstanceType(this.masterQueryContextType)
                : this.masterQueryContextType;

            this.navigationProperty = QueryInstance.MasterQueryInstance.QueryType.ToDetailNavigationProperty;
            this.navigationPropertyInfo = this.masterQueryContextType.GetProperty(this.navigationProperty);

            // get property info for navigation property
            if (isContextTypeDomainNode && this.navigationPropertyInfo == null)
            {
                // for a DomainNode the navigation property might be on instance type
                this.navigationPropertyInfo = contextTypeForPropertyInfoCollector.GetProperty(this.navigationProperty);
            }

            // No property matched, so an extension method with the same name is the only remaining
            // source of the navigation.
            if (this.navigationPropertyInfo == null)
            {
                // the navigation property is not a property, try to get an extension method with context type Entity / EntityWrapper
                if (!EntityPropertyInfoCollector.TryGetWrapperOrEntityExtension(
                        Session,
                        contextTypeForPropertyInfoCollector,
                        contextTypeDomainNode,
                        this.navigationProperty,
                        out this.methodInfo))
                {
                    // The message is a resource key, with the unresolved navigation name appended
                    // after the pipe.
                    throw new Exception(
                        "_MESSAGE_|QueryServices_Exceptions_UnableToJoinMasterQueryWithDetailQuery_ForeignKeyNotFound|"
                        + this.navigationProperty);
                }
                // A subsets attribute redirects the join to the property it subsets; without one,
                // the method may carry an inverse domain element property attribute instead.
                this.subsetsAttribute = SubsetsAttribute.GetFromType(this.methodInfo);
                if (this.subsetsAttribute != null)
                {
                    this.navigationPropertyInfo = GetSubsettedPropertyInfo(this.subsetsAttribute);
                }
                else
                {
                    this.inverseDomainElementPropertyAttribute =
                        InverseDomainElementPropertyAttribute.GetFromType(this.methodInfo);
                }
            }
            else
            {
                // the navigation property is a property
                this.subsetsAttribute = SubsetsAttribute.GetFromType(this.navigationPropertyInfo);
                // Same attribute handling as the extension method branch, but read from the
                // property.
                if (this.subsetsAttribute != null)
                {
                    this.navigationPropertyInfo = GetSubsettedPropertyInfo(this.subsetsAttribute);
                }
                else
                {
                    this.inverseDomainElementPropertyAttribute =
                        InverseDomainElementPropertyAttribute.GetFromType(this.navigationPropertyInfo);
                }
            }
        }

        #endregion

        #region SQL Statement Generation

        /// <summary>
        /// Builds a fresh statement on each call in a fixed step order. The WHERE context fragment
        /// is overwritten per batch later by GenerateMasterQueryIdFilterFragment.
        /// </summary>
        internal override void GenerateSqlStatement()
        {
            SqlStatement = new SqlStatement();

            // Create FROM fragment and get table infos
            CreateFromFragmentAndGetTableInfos();

            // Create property infos for query properties
            CreatePropertyInfosForQueryProperties();

            // Create Select and GroupBy fragments
            CreateSelectAndGroupByFragments();

            // Generate where fragment
            GenerateWhereFragment();
        }

        /// <summary>
        /// This hook and AddForeignKeyColumnToSelectFragment both route to the same method, so the
        /// foreign key column is added whichever one the base class calls.
        /// </summary>
        protected override void AddAdditionalColumnsToQuery(List<string> selectFragments, List<string> groupByFragments)
        {
            // Get and add foreign key column to existing Select and GroupBy Fragment
            AddForeignKeyToMasterQuery(selectFragments, groupByFragments);
        }

        protected override void AddForeignKeyColumnToSelectFragment(List<string> selectFragments, List<string> groupByFragments)
        {
            // Get and add foreign key column to existing Select and GroupBy Fragment
            AddForeignKeyToMasterQuery(selectFragments, groupByFragments);
        }

        /// <summary>
        /// Adds the master link column to SELECT under MASTER_QUERY_FOREIGN_KEY_ALIAS and to GROUP
        /// BY, so grouped results still carry it.
        /// </summary>
        private void AddForeignKeyToMasterQuery(List<string> selectFragments, List<string> groupByFragments)
        {
            if (this.inverseDomainElementPropertyAttribute == null)
            {
                // The collection role is looked up as "DeclaringType.FullName.PropertyName". Only
                // a one-to-many persister gives a usable key column.
                var oneToManyPersister = SessionFactory.GetCollectionMetadata(
                    $"{this.navigationPropertyInfo.DeclaringType.FullName}.{this.navigationPropertyInfo.Name}") as OneToManyPersister;
                if (oneToManyPersister == null)
                {
                    throw new Exception(
                        $"_MESSAGE_|QueryServices_Exceptions_UnableToJoinMasterQueryWithDetailQuery_ForeignKeyNotFound|{this.navigationProperty}");
                }

                // Get foreign key name and index of column
                var queryTypeTableInfo = TableInfos[QueryInstance.QueryType.Uuid];
                // Only the first key column of the collection is used.
                var keyColumn = oneToManyPersister.KeyColumnNames.First();
                // Finds the element property whose first mapped column equals the collection key
                // column, so that its table number can be looked up.
                var elementProperty = oneToManyPersister.ElementPersister.PropertyNames.First(
                    p => queryTypeTableInfo.EntityPersister.TryGetPropertyColumnNames(p).First() == keyColumn);
                // The key column may sit in a joined subclass table. The property's table number
                // picks that table's alias rather than the root alias.
                var propertyIndex =
                    queryTypeTableInfo.EntityPersister.GetSubclassPropertyTableNumber(elementProperty);

                // Generate table alias
                var tableAlias = queryTypeTableInfo.EntityPersister.GenerateTableAlias(queryTypeTableInfo.Alias,
                                                                                       propertyIndex);
                // Stored so that the batched IN filter compares exactly the column that is
                // selected.
                this._masterQueryForeignKey = $"{tableAlias}.{keyColumn}";
                selectFragments.Add($"{this._masterQueryForeignKey} as {MASTER_QUERY_FOREIGN_KEY_ALIAS}");
                groupByFragments.Add(this._masterQueryForeignKey);
            }
            else
            {
                // For UserProperties
                var classMetadata = SessionFactory.GetClassMetadata(this.inverseDomainElementPropertyAttribute.ReferenceType);
                // Same alias pattern as GetAdditionalFromFragmentForEntityWrapper builds, for
                // example "IDomainElementProperty_42". The column selected here therefore refers
                // to the table joined there.
                var referenceTableAlias = $"{this.inverseDomainElementPropertyAttribute.ReferenceType.Name}_{QueryInstance.QueryType.Id}";
                var referenceTableInfo = new TableInfo(
                    QueryInstance.QueryType.Uuid,
                    classMetadata,
                    this.inverseDomainElementPropertyAttribute.ReferenceType,
                    this.inverseDomainElementPropertyAttribute.ReferenceType,
                    null,
                    referenceTableAlias);
                // For user properties, the ValueAsReference column holds the master id.
                var referenceTableKeyColumn =
                    referenceTableInfo.EntityPersister.TryGetPropertyColumnNames("ValueAsReference").FirstOrDefault();
                var propertyIndex =
                    referenceTableInfo.EntityPersister.GetSubclassPropertyTableNumber("ValueAsReference");
                var tableAlias =
                    referenceTableInfo.EntityPersister.GenerateTableAlias(referenceTableInfo.Alias, propertyIndex);

                this._masterQueryForeignKey = $"{tableAlias}.{referenceTableKeyColumn}";
                selectFragments.Add($"{this._masterQueryForeignKey} as {MASTER_QUERY_FOREIGN_KEY_ALIAS}");
                groupByFragments.Add(this._masterQueryForeignKey);
            }
        }

        /// <summary>
        /// Adds the join to the user-property table only when an inverse domain element property
        /// attribute is set; otherwise the base fragment is used.
        /// </summary>
        protected override string GetAdditionalFromFragmentForEntityWrapper(RiaSession session, TableInfo tableInfo, AbstractEntityPersister parentTableEntityPersister, string parentTableAlias)
        {
            if (this.inverseDomainElementPropertyAttribute == null)
            {
                return base.GetAdditionalFromFragmentForEntityWrapper(session, tableInfo, parentTableEntityPersister, parentTableAlias);
            }

            Type joinType = null;
            string joinAsName = null;
            string discriminatorContinitionColumn = null;

            // Only IDomainElement and IDomainDependency parents are supported; any other parent
            // leaves joinType null and throws below.
            if (parentTableEntityPersister.Type.ReturnedClass == typeof(IDomainElement))
            {
                joinType = typeof(IDomainElementProperty);
                joinAsName = "DomainElementProperties";
                discriminatorContinitionColumn = "PropertyName";
            }
            else if (parentTableEntityPersister.Type.ReturnedClass == typeof(IDomainDependency))
            {
                joinType = typeof(IDomainDependencyProperty);
                joinAsName = "DomainDependencyProperties";
                discriminatorContinitionColumn = "PropertyName";
            }

            // The property table implied by the parent type must be the attribute's reference
            // type, or the join could not match.
            if (joinType == null || joinType != this.inverseDomainElementPropertyAttribute.ReferenceType)
            {
                throw new Exception(
                   $"_MESSAGE_|QueryServices_Exceptions_UnableToJoinMasterQueryWithDetailQuery_ForeignKeyNotFound|{this.navigationProperty}");
            }

            var classMetadata = SessionFactory.GetClassMetadata(joinType);                
            var referenceTableAlias = $"{this.inverseDomainElementPropertyAttribute.ReferenceType.Name}_{QueryInstance.QueryType.Id}";
            var referenceTableInfo = new TableInfo(
                    QueryInstance.QueryType.Uuid,
                    classMetadata,
                    joinType,
                    joinType,
                    null,
                    referenceTableAlias);

            // The collection role is, for example, "<parent full name>.DomainElementProperties".
            // It must be an inverse one-to-many collection, whose key column sits on the property
            // table.
            var collectionPersister = SessionFactory.GetCollectionMetadata($"{parentTableEntityPersister.Type.ReturnedClass.FullName}.{joinAsName}") as OneToManyPersister;
            if (collectionPersister == null || !collectionPersister.IsInverse)
            {
                throw new Exception(
                   $"_MESSAGE_|QueryServices_Exceptions_UnableToJoinMasterQueryWithDetailQuery_ForeignKeyNotFound|{this.navigationProperty}");
            }

            // The parent's identifier column is the right side of the ON condition.
            var parentIdPropertyName = parentTableEntityPersister.IdentifierPropertyName;
            var parentTableKeyColumn = parentTableEntityPersister.TryGetPropertyColumnNames(parentIdPropertyName).FirstOrDefault();
            var referenceKeyColumn = collectionPersister.KeyColumnNames.First();
            // Picks the element property mapped to the collection key column; its column is the
            // left side of the ON condition.
            var referenceProperty = collectionPersister.ElementPersister.PropertyNames.First(
                p => referenceTableInfo.EntityPersister.TryGetPropertyColumnNames(p).First() == referenceKeyColumn);

            var valueColumnName = referenceTableInfo.EntityPersister.TryGetPropertyColumnNames(referenceProperty).FirstOrDefault();
            // Resolves the parent alias through the table that maps the collection property, which
            // matters for joined subclasses.
            var parentTableColumnIndex = parentTableEntityPersister.GetSubclassPropertyTableNumber(joinAsName);
            var parentTableNumberAlias = parentTableEntityPersister.GenerateTableAlias(parentTableAlias, parentTableColumnIndex);
            var parentTableKeyReference = $"{parentTableNumberAlias}.{parentTableKeyColumn}";

            // Resolves the alias of the property table holding the reference column. It must equal
            // the alias AddForeignKeyToMasterQuery later selects from.
            var tableValuePropertyIndex = referenceTableInfo.EntityPersister.GetSubclassPropertyTableNumber(referenceProperty);
            var referenceTableValueAlias = referenceTableInfo.EntityPersister.GenerateTableAlias(referenceTableInfo.Alias, tableValuePropertyIndex);
            var referenceTableValueReference = $"{referenceTableValueAlias}.{valueColumnName}";

            var joinType1 = $"INNER JOIN {referenceTableInfo.EntityPersister.TableName} {referenceTableValueAlias}";
            var onCondition = $"ON {referenceTableValueReference} = {parentTableKeyReference}";
            // Limits joined rows to those whose PropertyName equals the attribute's property name;
            // the name is inserted as a quoted literal.
            var discriminatorCondition = $"AND {referenceTableValueAlias}.{discriminatorContinitionColumn} = '{this.inverseDomainElementPropertyAttribute.PropertyName}'";

            // The leading space lets the caller append the fragment directly after its existing
            // FROM text.
            return $" {joinType1} {onCondition} {discriminatorCondition}";
        }

        #endregion

        #region Get Query Result

        /// <summary>
        /// The master ids are copied with ToList, so the batching below consumes the copy and
        /// leaves the caller's sequence intact.
        /// </summary>
        internal void ExecuteSqlQuery(IEnumerable<string> masterQueryIds)
        {
            Result = GenerateMasterQueryIdFilterFragment(masterQueryIds.ToList());

            // An id-only query has everything it needs from the filtered rows, so the property
            // queries are skipped.
            if (IsQueryWithIdColumnsOnly)
            {
                return;
            }

            // execute separate sql queries for userdefined properties
            ExecuteUserDefinedPropertiesQuery();

            // execute sql query for class properties
            ExecuteDomainEntityPropertiesQuery();

            // execute separate sql query for calculated properties
            ExecuteCalculatedPropertiesQueries(Result);

            // execute separate sql query for collection properties
            ExecuteCollectionPropertiesQueries(Result);
        }

        /// <summary>
        /// Splits the ids into chunks of at most COUNT_MASTER_FOR_DETAIL_QUERY_AT_ONCE, joins each
        /// chunk with SEPERATOR, and runs one SQL query per chunk. An empty list runs no query and
        /// returns an empty result.
        /// </summary>
        private IEnumerable<Hashtable> GenerateMasterQueryIdFilterFragment(List<string> masterQueryIds)
        {
            var modifiedMasterQueryIds = new List<string>();

            while (masterQueryIds.Any())
            {
                var count = Math.Min(COUNT_MASTER_FOR_DETAIL_QUERY_AT_ONCE, masterQueryIds.Count);
                modifiedMasterQueryIds.Add(
                    String.Join(SEPERATOR, masterQueryIds.GetRange(0, count)));
                // Removing the consumed chunk from the front is what ends the loop once the list
                // is empty.
                masterQueryIds.RemoveRange(0, count);
            }

            var filteredResults = new List<Hashtable>();
            foreach (var ids in modifiedMasterQueryIds)
            {
                // Replaces the context fragment on every batch, so each rendered statement filters
                // on only that batch's ids.
                SqlStatement.WhereContextFragment = $"{this._masterQueryForeignKey} in ({ids})";
                // Each row becomes a map keyed by column alias, cast to Hashtable. The
                // MASTER_QUERY_FOREIGN_KEY_ALIAS entry links the row back to its master.
                var sqlQuery = NHibernateSession.CreateSQLQuery(SqlStatement.ToString())
                                                .SetResultTransformer(new AliasToEntityMapResultTransformer());
                filteredResults.AddRange(sqlQuery.List().Cast<Hashtable>());
            }
            return filteredResults;
        }

        #endregion
    }
}
