/*
 * Builds the FROM join chain and the WHERE clause of the SQL query from NHibernate mapping
 * metadata. GetFromFragment walks the QueryJoin tree depth first. For each join it registers a
 * TableInfo under the join's Uuid in the shared tableInfos dictionary, picks the column pair to
 * join on, emits a LEFT JOIN, and then recurses into the child joins. GenerateWhereFragment merges
 * the instance's stored conditions with AdditionalFilters into one condition, and GetWhereFragment
 * renders it recursively by condition type. GetIdBlocksForSqlInListClause splits id lists into
 * chunks so that the stereotype and user-group filters can build IN lists of bounded length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using NHibernate.Metadata;
using NHibernate.Persister.Collection;
using NHibernate.Persister.Entity;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
    internal abstract partial class EntityQueryServiceBase : QueryServiceBase<TableInfo, QueryPropertyInfo>
    {
        /// <summary>
        /// Returns the FROM fragment for the query. Makes sure, that all joins are resolved recursively
        /// </summary>
        private string GetFromFragment(RiaSession session, ISessionFactory sessionFactory, Type parentContextType, Type parentContextEntityType, string parentAlias, IEnumerable<QueryJoin> queryJoins, Dictionary<Guid, TableInfo> tableInfos)
        {
            // Collects the LEFT JOIN pieces in order; it stays empty when queryJoins is empty,
            // which ends the recursion.
            var fragment = string.Empty;
            // The cast is needed because table numbers and table aliases come from
            // AbstractEntityPersister, not from IClassMetadata.
            AbstractEntityPersister parentTableEntityPersister = (AbstractEntityPersister) sessionFactory.GetClassMetadata(parentContextEntityType);

            foreach (var queryJoin in queryJoins)
            {
                // A join to this target type is skipped together with all of its nested joins, and
                // no TableInfo is registered for it.
                if(queryJoin.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IDescription") //not yet supported
                    continue;

                // The join starts from the parent table, but the domain-reference branch below
                // replaces this persister and alias with the property-row table, so that the
                // target joins against that table instead.
                AbstractEntityPersister previousEntityPersister = parentTableEntityPersister;
                var previousAlias = parentAlias;

                EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(queryJoin.TargetElementFullName, out var tableType);
                var isDomainEntity = typeof(IDomainEntityWrapper).IsAssignableFrom(tableType);
                // A wrapper type is mapped to its underlying entity (IDomainElement or
                // IDomainDependency), because NHibernate metadata exists only for the entity.
                var entityType = isDomainEntity ? GetEntityWrapperInstanceType(tableType) : tableType;

                var entityPersister = sessionFactory.GetClassMetadata(entityType);
                var classMetadata = (AbstractEntityPersister)entityPersister;
                // The join Id keeps aliases unique when the same entity is joined more than once,
                // e.g. entity IDomainElement with join Id 7 gives "IDomainElement_7".
                var tableAlias = string.Format("{0}_{1}", entityType.Name, queryJoin.Id);
                // Dictionary.Add throws if a Uuid is already present, so every join Uuid in the
                // whole tree must be distinct.
                tableInfos.Add(queryJoin.Uuid, new TableInfo(queryJoin.Uuid, entityPersister, tableType, entityType, null, tableAlias));

                string joinColumn;
                string tableJoinColumn;
                var tableInfo = tableInfos[queryJoin.Uuid];
                var tableEntityPersister = tableInfo.EntityPersister;
                OneToManyPersister oneToManyNavigationPropertyPersister = null; //set, if navigation property is one to many (previousTableJoinColumn is the id column of the primary entity for this case)
                // May be null. It is looked up on the parent's context type, which is either a
                // wrapper or the plain entity.
                var contextProperty = parentContextType.GetProperty(queryJoin.NavigationProperty);

                if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentContextType) && contextProperty != null)
                {
                    var attribute = DomainElementPropertyAttribute.GetFromType(contextProperty);

                    if (attribute != null && attribute.ReferenceType != null)
                    {
                        // Emits the join to the property-row table for this one property and
                        // returns that table's persister through the out parameter, so the target
                        // is joined to the property row rather than to the parent.
                        var joins = GetJoinFragmentForDomainReferenceProperty(session, sessionFactory, contextProperty.Name, queryJoin, parentAlias, parentTableEntityPersister, out previousEntityPersister, out var referenceTableInfo);

                        // A null result means the parent is not IDomainElement or
                        // IDomainDependency, or its property collection is not an inverse
                        // one-to-many. The join and its children are then dropped.
                        if (referenceTableInfo == null || previousEntityPersister == null || string.IsNullOrWhiteSpace(joins))
                            continue;

                        previousAlias = referenceTableInfo.Alias;
                        // The target's identifier (see the else branch below) is matched against
                        // the ValueAsReference property of the property row.
                        tableJoinColumn = "ValueAsReference";
                        fragment += joins;
                    }
                    else
                    {
                        // A wrapper property that is not a reference must carry SubsetsAttribute;
                        // otherwise the join cannot be mapped and an error with the parent and
                        // target type names is thrown.
                        var subsetAttribute = SubsetsAttribute.GetFromType(contextProperty);
                        if (subsetAttribute == null)
                            throw new Exception(
                                $"_MESSAGE_|QueryServices_Exceptions_UnableToJoinEntitiesFailedToMapNavigationProperty|{parentContextType.Name}|{tableType.Name}");

                        tableJoinColumn = subsetAttribute.PropertyName;
                        // The collection role is "ElementTypeFullName.PropertyName". The as-cast
                        // yields null for collections that are not one-to-many, and then the
                        // target is joined by its identifier.
                        oneToManyNavigationPropertyPersister = sessionFactory.GetCollectionMetadata($"{subsetAttribute.ElementType.FullName}.{subsetAttribute.PropertyName}") as OneToManyPersister;
                    }
                }
                else
                {
                    // Falls back to the parent entity type when the context type has no property
                    // of this name.
                    var navigationProperty = contextProperty ?? parentContextEntityType.GetProperty(queryJoin.NavigationProperty);
                    var subsetAttribute = SubsetsAttribute.GetFromType(navigationProperty);
                    if (subsetAttribute != null)
                    {
                        // SubsetsAttribute redirects to the property it names on its element type,
                        // so the collection metadata is looked up under that declaring type.
                        navigationProperty = subsetAttribute.ElementType.GetProperty(subsetAttribute.PropertyName);
                    }

                    oneToManyNavigationPropertyPersister = sessionFactory.GetCollectionMetadata(
                        $"{navigationProperty.DeclaringType.FullName}.{navigationProperty.Name}") as OneToManyPersister;

                    if (oneToManyNavigationPropertyPersister != null)
                    {
                        // For a one-to-many, the parent-side property is the element property
                        // whose first column equals the collection's key column. First throws if
                        // no property matches.
                        var keyColumn = oneToManyNavigationPropertyPersister.KeyColumnNames.First();
                        tableJoinColumn = oneToManyNavigationPropertyPersister.ElementPersister.PropertyNames
                            .First(p => tableInfo.EntityPersister.TryGetPropertyColumnNames(p).First() == keyColumn);
                    }
                    else
                    {
                        // Otherwise the navigation property itself is treated as the parent-side
                        // property that holds the target's id.
                        tableJoinColumn = navigationProperty.Name;
                    }
                }

                // check, if navigation property is one to many
                if (oneToManyNavigationPropertyPersister != null && oneToManyNavigationPropertyPersister.IsInverse)
                {
                    // For an inverse one-to-many the foreign key lives on the target table. The
                    // target side becomes the element property mapped to the key column, and the
                    // parent side switches to its identifier, overriding the column chosen above.
                    var keyColumn = oneToManyNavigationPropertyPersister.KeyColumnNames.First();
                    joinColumn = oneToManyNavigationPropertyPersister.ElementPersister.PropertyNames
                        .First(p => tableEntityPersister.TryGetPropertyColumnNames(p).First() == keyColumn);
                    tableJoinColumn = previousEntityPersister.IdentifierPropertyName;
                }
                else
                {
                    // A non-inverse collection or a many-to-one joins on the target's identifier.
                    joinColumn = tableEntityPersister.IdentifierPropertyName;
                }

                // Property names are turned into column names here. Only the first column of each
                // property takes part in the ON clause.
                var joinTableColumn = tableEntityPersister.TryGetPropertyColumnNames(joinColumn).FirstOrDefault();
                var previousTableJoinColumn = previousEntityPersister.TryGetPropertyColumnNames(tableJoinColumn).FirstOrDefault();

                // An entity can span several tables (subclass or joined tables). The table number
                // and derived alias make the ON clause refer to the table that actually holds the
                // column.
                var previousTableNumber = previousEntityPersister.GetSubclassPropertyTableNumber(tableJoinColumn);
                var previousTableAlias = previousEntityPersister.GenerateTableAlias(previousAlias, previousTableNumber);
                var completePreviousTableJoinColumn = $"{previousTableAlias}.{previousTableJoinColumn}";

                var tableNumber = tableEntityPersister.GetSubclassPropertyTableNumber(joinColumn);
                var joinTableAlias = tableEntityPersister.GenerateTableAlias(tableInfo.Alias, tableNumber);
                var completeTableJoinColumn = $"{joinTableAlias}.{joinTableColumn}";

                // Wrapper targets also get a restriction on the subtype column, so only rows of
                // that wrapper type join.
                var from = isDomainEntity ? GetFromFragmentForEntityWrapper(session, tableInfo, classMetadata, tableAlias) : GetFromFragmentForEntity(session, tableInfo, classMetadata, tableAlias);
                // LEFT JOIN keeps parent rows that have no match. The result looks like " LEFT
                // JOIN <from> ON prevAlias.col = targetAlias.col".
                fragment += $" LEFT JOIN {from} ON {completePreviousTableJoinColumn} = {completeTableJoinColumn}";

                // Recurses with the target as the new parent, passing its context type, entity
                // type and alias. Child joins are appended right after their parent, so each alias
                // is introduced before it is referenced.
                fragment += GetFromFragment(session, sessionFactory, tableType, entityType, tableAlias, queryJoin.QueryJoins, tableInfos);
            }
            return fragment;
        }

        /// <summary>
        /// Joins a domain element or dependency to its property-row table, restricted to the single
        /// property named by referenceProperty. It returns null, with newParentTableEntityPersister
        /// left null, when the parent type is not supported.
        /// </summary>
        private string GetJoinFragmentForDomainReferenceProperty(RiaSession session, ISessionFactory sessionFactory,  string referenceProperty, QueryJoin queryJoin, string parentAlias, AbstractEntityPersister parentTableEntityPersister, out AbstractEntityPersister newParentTableEntityPersister, out TableInfo referenceTableInfo)
        {
            referenceTableInfo = null;
            newParentTableEntityPersister = null;

            Type referenceContextEntityType = null;
            string referencePropertyName = null;
            string parentPropertyName = null;

            // The parent's mapped class must equal IDomainElement or IDomainDependency exactly;
            // any other class returns null.
            if (parentTableEntityPersister.Type.ReturnedClass == typeof(IDomainElement))
            {
                referenceContextEntityType = typeof(IDomainElementProperty);
                parentPropertyName = nameof(IDomainElement.DomainElementProperties);
                referencePropertyName = "PropertyName";
            }
            else if (parentTableEntityPersister.Type.ReturnedClass == typeof(IDomainDependency))
            {
                referenceContextEntityType = typeof(IDomainDependencyProperty);
                parentPropertyName = nameof(IDomainDependency.DomainDependencyProperties);
                referencePropertyName = "PropertyName";
            }
            else return null;

            IClassMetadata referenceEntityPersister = sessionFactory.GetClassMetadata(referenceContextEntityType);

            // Shares the join Id with the target's alias and differs only in the type-name prefix,
            // e.g. "IDomainElementProperty_7".
            var referenceContextTableAlias = $"{referenceContextEntityType.Name}_{queryJoin.Id}";
            // This TableInfo is not added to the caller's tableInfos dictionary. The caller uses
            // only its alias.
            referenceTableInfo = new TableInfo(queryJoin.Uuid, referenceEntityPersister, referenceContextEntityType, referenceContextEntityType, null, referenceContextTableAlias);
            var referenceEntityPersisterTable = referenceTableInfo.EntityPersister;

            var parentNavigationToReferencePropertyPersister = sessionFactory.GetCollectionMetadata($"{parentTableEntityPersister.Type.ReturnedClass.FullName}.{parentPropertyName}") as OneToManyPersister;
            // Only an inverse one-to-many is supported, because the foreign key must sit on the
            // property-row table.
            if (parentNavigationToReferencePropertyPersister == null || !parentNavigationToReferencePropertyPersister.IsInverse) return null;

            var referenceKeyColumn = parentNavigationToReferencePropertyPersister.KeyColumnNames.First();
            // Finds the property-row property that points back to the parent, by matching its
            // first column against the collection's key column.
            var referenceTableJoinColumn = parentNavigationToReferencePropertyPersister.ElementPersister.PropertyNames.First(p => referenceEntityPersisterTable.TryGetPropertyColumnNames(p).First() == referenceKeyColumn);

            // The parent side joins by its identifier. Here previousTableJoinColumn holds the
            // property-row column and previousTableJoinColumnWithoutAlias holds the parent's id
            // column.
            var joinColumn = parentTableEntityPersister.IdentifierPropertyName;
            var previousTableJoinColumn = referenceEntityPersisterTable.TryGetPropertyColumnNames(referenceTableJoinColumn).FirstOrDefault();
            var previousTableJoinColumnWithoutAlias = parentTableEntityPersister.TryGetPropertyColumnNames(joinColumn).FirstOrDefault();

            var previousTableNumber = parentTableEntityPersister.GetSubclassPropertyTableNumber(joinColumn);
            var previousTableAlias = parentTableEntityPersister.GenerateTableAlias(parentAlias, previousTableNumber);
            var completePreviousTableJoinColumn = $"{previousTableAlias}.{previousTableJoinColumnWithoutAlias}";

            var tableNumber = referenceEntityPersisterTable.GetSubclassPropertyTableNumber(referenceTableJoinColumn);
            var tableAlias = referenceEntityPersisterTable.GenerateTableAlias(referenceTableInfo.Alias, tableNumber);
            var completeTableJoinColumn = $"{tableAlias}.{previousTableJoinColumn}";

            var from = GetFromFragmentForEntity(session, referenceTableInfo, referenceEntityPersisterTable, referenceContextTableAlias);
            // Besides the foreign-key match, the ON clause keeps only the property rows whose
            // PropertyName equals referenceProperty. PropertyName is used directly as the column
            // name, not mapped through the persister.
            var fragment = $" LEFT JOIN {from} ON {completePreviousTableJoinColumn} = {completeTableJoinColumn} AND {tableAlias}.{referencePropertyName} = '{referenceProperty}'";

            // The caller joins the actual target from this table instead of from the parent.
            newParentTableEntityPersister = referenceEntityPersisterTable;
            return fragment;
        }

        /// <summary>
        /// Builds the plain entity fragment, then appends a subtype restriction so that only rows
        /// whose subtype equals the wrapper's full type name qualify.
        /// </summary>
        private string GetFromFragmentForEntityWrapper(RiaSession session, TableInfo tableInfo, AbstractEntityPersister entityWrapperInstancePersister, string alias)
        {
            // The context type must be a wrapper, because its full name is the value the subtype
            // column is compared against.
            if (tableInfo.ContextType == null || !typeof(IDomainEntityWrapper).IsAssignableFrom(tableInfo.ContextType))
                throw new ArgumentException($"_MESSAGE_|QueryServices_Exceptions_ContextTypeNotSupported|{tableInfo.ContextType?.Name}");

            // The subtype property may sit in a subclass table, so its alias and column are
            // resolved through the persister.
            var tableNumber = entityWrapperInstancePersister.GetSubclassPropertyTableNumber(SUBTYPE_NAME);
            var tableAlias = entityWrapperInstancePersister.GenerateTableAlias(alias, tableNumber);
            var subTypeColumn = entityWrapperInstancePersister.TryGetPropertyColumnNames(SUBTYPE_NAME).FirstOrDefault();
            var completeSubTypeColumn = $"{tableAlias}.{subTypeColumn}";

            return GetFromFragmentForEntity(session, tableInfo, entityWrapperInstancePersister, alias) + $" AND {completeSubTypeColumn} = '{tableInfo.ContextType.FullName}'";
        }

        /// <summary>
        /// An extension point that contributes nothing in this class. Overrides may return extra
        /// join text for wrapper tables.
        /// </summary>
        protected virtual string GetAdditionalFromFragmentForEntityWrapper(RiaSession session, TableInfo tableInfo, AbstractEntityPersister parentTableEntityPersister, string parentTableAlias)
        {
            return  string.Empty;
        }

        /// <summary>
        /// Returns the ids of the given stereotype and all stereotypes below it. Across several
        /// contexts it matches by name and hierarchy path instead of by object.
        /// </summary>
        private List<long> GetContextStereoTypeIds(IStereoType contextStereoType)
        {
            // Return if we don't need to check the parents or there is no filter for parent context
            if (contextStereoType .ContextKind == StereoTypeContextKind.Global ||
                contextStereoType.ContextKind == StereoTypeContextKind.GlobalForOrganization ||
                contextStereoType.ContextKind == StereoTypeContextKind.GlobalForProject ||
                !this.IsMultiProjectQuery ||
                !this.AllContextIds.Any())
            {
                // Global stereotypes, single-context queries and queries without context ids
                // resolve through the object model in the current ElementContext.
                return contextStereoType.GetStereoTypeWithAllSubStereoTypes(Session, ElementContext)
                    .Select(s => s.Id)
                    .ToList();
            }

            // for the the available AllContextIds this queries all ContextStereoTypeIds 
            var idBlocks = GetIdBlocksForSqlInListClause(this.AllContextIds);
            // Selects every stereotype whose hierarchical path starts with the path of a
            // same-named root stereotype owned by one of the organizations or projects in the
            // block. Both {0} placeholders receive the same id block.
            var selectContextStereoTypeIds = " SELECT ContextStereoType.IStereoTypeID FROM IStereoType ContextStereoType " +
                                             " WHERE EXISTS ( 	 " +
                                             " 	SELECT * FROM IStereoType RootStereoType" +
                                             " 	WHERE RootStereoType.Name = :stereoTypeName AND" +
                                             " 	     (RootStereoType.ParentAsOrganizationID IN ({0}) OR RootStereoType.ParentAsProjectID IN ({0})) AND" +
                                             " 		 ContextStereoType.HierarchicalSuperStereotypeId like RootStereoType.HierarchicalSuperStereotypeId + '%' )";

            var contextStereoTypeIds = new List<long>();

            // Runs one query per id block and concatenates the results. The name is bound as a
            // parameter rather than formatted into the text.
            foreach (var idBlock in idBlocks)
            {
                // Search for subordinated contextIds
                var sql = string.Format(selectContextStereoTypeIds, idBlock);
                IQuery queryContextStereoTypeIds = NHibernateSession.CreateSQLQuery(sql).SetString("stereoTypeName", contextStereoType.Name);
                var idList = queryContextStereoTypeIds.List<long>();
                contextStereoTypeIds.AddRange(idList);
            }

            // A stereotype can match through roots in several blocks, so duplicates are removed.
            return contextStereoTypeIds.Distinct().ToList();
        }

        /// <summary>
        /// Splits ids into strings of at most WHERE_IN_ID_BLOCK_SIZE ids joined by SEPERATOR. With
        /// a block size of 1000, 2500 ids give blocks of 1000, 1000 and 500. Empty input gives an
        /// empty queue.
        /// </summary>
        private Queue<string> GetIdBlocksForSqlInListClause(IEnumerable<long> ids)
        {
            var idBlocks = new Queue<string>();
            // The copy is consumed from the front, so the caller's sequence is enumerated once and
            // left unchanged.
            var idsCopy = new List<long>(ids);

            while (idsCopy.Count > 0)
            {
                // The last block takes whatever remains when fewer ids are left than the block
                // size.
                var blockEndIndex = Math.Min(WHERE_IN_ID_BLOCK_SIZE, idsCopy.Count);
                idBlocks.Enqueue(string.Join(SEPERATOR, idsCopy.GetRange(0, blockEndIndex)));
                idsCopy.RemoveRange(0, blockEndIndex);
            }

            return idBlocks;
        }

        /// <summary>
        /// Only wrappers whose attribute names IDomainElement or IDomainDependency as their entity
        /// type are supported; any other throws.
        /// </summary>
        protected override Type GetEntityWrapperInstanceType(Type contextType)
        {
            var attribute = DomainEntityWrapperAttribute.GetFromType(contextType);
            if (attribute.EntityType != typeof(IDomainElement) && attribute.EntityType != typeof(IDomainDependency))
                throw new Exception($"_MESSAGE_|QueryServices_Exceptions_ContextTypeNotSupported|{contextType.FullName}");

            return attribute.EntityType;
        }

        /// <summary>
        /// Combines the query's own condition with every additional filter using AND and stores the
        /// rendered SQL. Nothing is stored when neither exists.
        /// </summary>
        protected override void GenerateWhereFragment()
        {
            ConditionBase condition = null;
            if (!string.IsNullOrEmpty(QueryInstance.WhereConditions))
            {
                // The stored text is first looked up as a filter; if no filter is found, it is
                // parsed as condition text.
                if (Filter.TryGetFilter(QueryInstance.WhereConditions, out var filter))
                {
                    condition = filter.Condition;
                }
                else
                {
                    condition = ConditionBase.Parse(QueryInstance.WhereConditions);
                }
            }
            if (AdditionalFilters != null && AdditionalFilters.Any())
            {
                var combinedCondition = new CombinedCondition();
                // Marks how the combined group links to a preceding condition. Inside the group,
                // only the operators of the subconditions matter.
                combinedCondition.CombinationOperatorToPreviousCondition = Operator.AND;

                if (condition != null)
                {
                    combinedCondition.AddSubCondition(condition);
                }

                foreach (var filter in AdditionalFilters)
                {
                    // Overwrites each filter condition's operator in place. For a main condition C
                    // and filters F1 and F2 the result renders as "( C AND F1 AND F2)".
                    filter.Condition.CombinationOperatorToPreviousCondition = Operator.AND;
                    combinedCondition.AddSubCondition(filter.Condition);
                }

                condition = combinedCondition;
            }
            if (condition != null)
            {
                SqlStatement.WhereConditionFragment = GetWhereFragment(condition);
            }
        }
        
        /// <summary>
        /// Renders a condition tree recursively. Combined conditions become a parenthesised
        /// sequence, and each leaf kind has its own renderer. An empty string means "no
        /// restriction".
        /// </summary>
        private string GetWhereFragment(ConditionBase condition)
        {
            if (condition == null) return string.Empty;
            var combinedCondition = condition as CombinedCondition;
            if (combinedCondition != null)
            {
                var sqlSubConditions = new List<string>();
                foreach (var subCondition in combinedCondition.SubConditions)
                {
                    var preOperatorString = string.Empty;
                    // The first rendered part gets no operator, and UNDEFINED defaults to AND.
                    // Operators are written using their enum names.
                    if (sqlSubConditions.Count > 0)
                    {
                        preOperatorString = (subCondition.CombinationOperatorToPreviousCondition == Operator.UNDEFINED)
                            ? Operator.AND.ToString()
                            : subCondition.CombinationOperatorToPreviousCondition.ToString();
                    }

                    var sqlSubCondition = GetWhereFragment(subCondition);

                    // An XOR folds everything so far into a single part. For parts " A" and "OR B"
                    // followed by XOR C, the list becomes the single part "((( A OR B) AND NOT
                    // (C)) OR (NOT ( A OR B) AND (C)))". An XOR on the first rendered part is
                    // treated like any other operator.
                    if (!string.IsNullOrEmpty(sqlSubCondition) && sqlSubConditions.Count > 0 && subCondition.CombinationOperatorToPreviousCondition == Operator.XOR)
                    {
                        // SQL has no XOR: exactly one of the conditions so far and this one holds.
                        var previousSqlSubConditions = $"({string.Join(" ", sqlSubConditions)})";
                        sqlSubConditions.Clear();
                        sqlSubConditions.Add($"(({previousSqlSubConditions} AND NOT ({sqlSubCondition})) OR (NOT {previousSqlSubConditions} AND ({sqlSubCondition})))");
                    }
                    else if (!string.IsNullOrEmpty(sqlSubCondition))
                    {
                        // Empty subconditions are skipped, so the next non-empty one carries its
                        // own operator and no dangling AND or OR is produced.
                        sqlSubConditions.Add(string.Format("{0} {1}", preOperatorString, sqlSubCondition));
                    }
                }

                // When all subconditions are empty the group itself renders empty, and a parent
                // group then skips it.
                if (sqlSubConditions.Count == 0)
                {
                    return string.Empty;
                }

                return $"({string.Join(" ", sqlSubConditions)})";
            }

            var queryCondition = condition as QueryCondition;
            if (queryCondition != null)
            {
                return GetWhereFragmentForQueryCondition(queryCondition);
            }

            var sqlCondition = condition as SqlCondition;
            if (sqlCondition != null)
            {
                return GetWhereFragmentForSqlCondition(sqlCondition);
            }

            var userQueryCondition = condition as UserQueryCondition;
            if (userQueryCondition != null)
            {
                var userTableInfo = GetTableInfo(userQueryCondition.NavigationPath);

                var session = Session.GetDatabaseUserOrDefault();
                // Becomes 0 when there is no database user. mainUserId below is likewise 0 when
                // the context is not a Project or the user has no project user there.
                var userId = session != null ? session.Id : 0L;

                ProjectUser mainProjectUser = null;
                if (session != null)
                {
                    if(ElementContext is Project project)
                        mainProjectUser = session.GetProjectUser(project);
                }

                var mainUserId = mainProjectUser != null ? mainProjectUser.Id : 0L;

                if(!string.IsNullOrEmpty(userQueryCondition.PropertyName))
                {
                    // With a property name the filter targets that property of the user table.
                    // Calculated and collection properties receive the database user id as a
                    // parameter, and user-defined properties receive mainUserId for a single
                    // project or the database user id across projects.
                    var userPropertyInfo = AddUserConditionPropertyInfo(userTableInfo, userQueryCondition);

                    if (userPropertyInfo is CalculatedPropertyInfo calculatedPropertyInfo)
                    {
                        return calculatedPropertyInfo.CalculatedQueryProperty.GetWhereFilterFragment(Session, userTableInfo.IdentifierField, condition, new[]{userId.ToString()});
                    }

                    if (userPropertyInfo is CollectionPropertyInfo collectionPropertyInfo)
                    {
                        return collectionPropertyInfo.CollectionQueryProperty.GetWhereFilterFragment(Session, userTableInfo.IdentifierField, new [] {userId.ToString()});
                    }

                    if (userPropertyInfo is UserDefinedPropertyInfo userDefinedPropertyInfo)
                    {
                        if (!IsMultiProjectQuery)
                        {
                            return GetWhereFragmentForUserFilter(userTableInfo, userDefinedPropertyInfo, mainUserId);
                        }

                        return GetWhereFragmentForUserFilterMultiProject(userTableInfo, userDefinedPropertyInfo, userId);
                    }
                    
                    // Any other kind of property info adds no restriction.
                    return string.Empty;
                }

                if (IsMultiProjectQuery)
                {
                    // Across projects, the user column must reference a project user of the
                    // current database user in any project.
                    return $"(Exists (SELECT * FROM PROJECTUSER "
                           + $" INNER JOIN[USER] On PROJECTUSER.[USER] =[USER].ID " 
                           +  $" WHERE {userTableInfo.IdentifierField} = PROJECTUSER.ID AND [USER].DatabaseUserID = {userId}))";
                }

                // Within one project, the column must equal the current user's project user id;
                // when that id is 0, no row with a real id matches.
                return $"{userTableInfo.IdentifierField} = {mainUserId}";
            }

            var userGroupQueryCondition = condition as UserGroupQueryCondition;
            if (userGroupQueryCondition != null)
            {
                // Without a navigation path there is no user column to filter, so no restriction
                // is added.
                if (string.IsNullOrWhiteSpace(userGroupQueryCondition.NavigationPath))
                    return string.Empty;

                var userTableInfo = GetTableInfo(userGroupQueryCondition.NavigationPath);

                if (!string.IsNullOrWhiteSpace(userGroupQueryCondition.PropertyName))
                    throw new Exception("_MESSAGE_|QueryServices_Exceptions_FilterConditionNotSupported");

                // For example, Param "Admins, Editors," gives ["Admins", "Editors"]. A null or
                // blank Param gives an empty list.
                var groupNames = string.IsNullOrWhiteSpace(userGroupQueryCondition.Param) ? new List<string>() : userGroupQueryCondition.Param.Split(new [] {','}, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()).ToList();
                var groupIds = GetValidGroupIdsForUserGroupFilter(groupNames);

                if (groupIds.Any())
                {
                    var groupIdBlocks = GetIdBlocksForSqlInListClause(groupIds); 
                    // Builds one IN list per id block, OR-combined, so a long group list stays
                    // within the block size of each IN clause.
                    var innerConditions = groupIdBlocks.Select(idBlock => $"member.PROJECTGROUP in ({idBlock})").ToList();
                    var innerCondition = string.Join(" OR ", innerConditions);
                    return $"(Exists (SELECT * FROM PROJECTGROUPMEMBER member " +
                           $" WHERE member.MEMBERPROJECTUSER = {userTableInfo.IdentifierField}" +
                           $" AND ({innerCondition})))";
                }

                // the filter has no sense if no user group is defined but has to be configured
                return " 0 = 1 ";
            }

            // Editor, editing-date and editing-user conditions each have their own renderer.
            var editorQueryCondition = condition as EditorQueryCondition;
            if (editorQueryCondition != null)
            {
                return GetWhereFragmentForEditorQueryCondition(editorQueryCondition);
            }

            var editingDateQueryCondition = condition as EditingDateQueryCondition;
            if (editingDateQueryCondition != null)
            {
                return GetWhereFragmentForEditingDateQueryCondition(editingDateQueryCondition);
            }

            var editingUserQueryCondition = condition as EditingUserQueryCondition;
            if(editingUserQueryCondition != null)
            {
                return GetWhereFragmentForEditingUserQueryCondition(editingUserQueryCondition);
            }
            
            var detailQueryCountCondition = condition as DetailQueryCountCondition;
            if (detailQueryCountCondition != null)
            {
                // Detail count conditions add nothing to the WHERE clause here.
                return string.Empty;
            }

            // Any other condition type is rejected with an error message key.
            throw new Exception("_MESSAGE_|QueryServices_Exceptions_FilterConditionNotSupported");
        }

    }
}
