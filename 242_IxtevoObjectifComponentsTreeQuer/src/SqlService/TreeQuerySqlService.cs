/*
 * Runs a tree query as raw SQL through an NHibernate session and collects the rows into a tree of
 * TreeQuerySqlResult objects. ExecuteSqlBaseQuery runs the root statement and stores it in Result.
 * ExecuteSqlSubQueries and ExecuteSqlManualViewCompositionSubQueries then hang child results under
 * Result, so they rely on the base query having run first. Child rows are fetched with id lists
 * taken from the parent result, in blocks of at most 1000 ids. Every result then gets its side
 * data and, for lazy sub queries, the ids of parents that have at least one child, worked out with
 * EXISTS subselects that may match children by hierarchical path.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Transform;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SD=Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlDialect;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService
{
    /// <summary>
    /// Keeps one NHibernate session and one root query for its lifetime; the instance methods all
    /// write into the Result tree that the base query starts.
    /// </summary>
    public class TreeQuerySqlService
    {
        /// <summary>
        /// Every SQL statement that this class or its helper services run goes through this
        /// session.
        /// </summary>
        private ISession NHibernateSession { get; set; }

        /// <summary>
        /// Taken from the query in the first constructor and passed in directly in the second.
        /// </summary>
        internal RiaSession Session { get; private set; }

        /// <summary>
        /// Root of the query tree; sub queries are reached through its SubQueries list.
        /// </summary>
        private TreeQuery TreeQuery { get; set; }

        /// <summary>
        /// Null until ExecuteSqlBaseQuery runs; the sub query methods add their results to this
        /// object.
        /// </summary>
        public TreeQuerySqlResult Result { get; private set; }

        /// <summary>
        /// For callers that already hold an NHibernate session; the RiaSession comes from the query
        /// itself.
        /// </summary>
        public TreeQuerySqlService(ISession nHibernateSession, TreeQuery query)
        {
            this.NHibernateSession = nHibernateSession;
            this.Session = query.RiaSession;
            this.TreeQuery = query;
        }

        /// <summary>
        /// Gets the NHibernate session from the RiaSession, so both sessions belong to the same
        /// source.
        /// </summary>
        public TreeQuerySqlService(RiaSession session, TreeQuery query)
        {
            this.NHibernateSession = session.GetNHibernateSession();
            this.Session = session;
            this.TreeQuery = query;
        }

        /// <summary>
        /// Builds the root statement from the context, adds the query's own filter unless the
        /// context turns it off, runs it, and starts a new Result. Calling it again replaces the
        /// whole earlier Result tree.
        /// </summary>
        public void ExecuteSqlBaseQuery(TreeQueryContext queryContext)
        {
            var statement = new TreeQuerySqlStatement(TreeQuery, queryContext);

            // With IgnoreWhereCondition set, the statement gets no extra fragments and the root
            // query's WhereCondition is left out entirely.
            if (!queryContext.IgnoreWhereCondition)
            {
                statement.AdditionalWhereConditionFragments = CreateWhereConditionSqlFragments(TreeQuery);
            }

            // The SQL text is sent to the database as is, so the statement must already be in the
            // dialect that SD quotes for.
            var sqlQuery = NHibernateSession.CreateSQLQuery(statement.ToSqlString());

            // Each row comes back as a map keyed by column alias, which is the form AddResultRows
            // takes.
            var q = sqlQuery.SetResultTransformer(new AliasToEntityMapResultTransformer());
         
            // BaseTreeQueryContext is kept on the result so the context that produced these rows
            // can be read back later.
            Result = new TreeQuerySqlResult(TreeQuery);
            Result.BaseTreeQueryContext = queryContext;

            // List() runs the SQL at this point; the Cast fails if a row is not a Hashtable.
            Result.AddResultRows(q.List().Cast<Hashtable>().ToList());

            // Side data is loaded only after the rows are added, because the helper services read
            // ids from queryResult.
            ExecuteAdditionalRowDataQueries(TreeQuery, Result);
        }

        /// <summary>
        /// Walks the whole sub query tree under the root, so Result must be set first.
        /// </summary>
        public void ExecuteSqlSubQueries()
        {
            ExecuteSqlSubQueries(TreeQuery, Result);
        }

        /// <summary>
        /// Depth first: each child result is added to its parent before its own children are
        /// loaded, since they read their ids from it. Lazy sub queries and everything below them
        /// are skipped here; LoadLazyChildCollectionInfo covers them.
        /// </summary>
        private void ExecuteSqlSubQueries(TreeQuery parentQuery, TreeQuerySqlResult parentQueryResult)
        {
            foreach (var subQuery in parentQuery.SubQueries)
            {
                if (subQuery.IsLazyLoaded)
                {
                    continue;
                }
                
                var subQuerySqlResult = LoadSubQueryResult(subQuery, parentQueryResult);

                parentQueryResult.SubQueryResults.Add(subQuerySqlResult);

                // Recursion stops at leaf queries, whose SubQueries list is empty.
                ExecuteSqlSubQueries(subQuery, subQuerySqlResult);   
            }
        }

        /// <summary>
        /// Loads one sub query for an element id list the caller gives, not for ids read from the
        /// parent rows, and adds it under the root Result.
        /// </summary>
        public void ExecuteSqlManualViewCompositionSubQueries(TreeQuery subQuery, IEnumerable<string> elementIdentifiers, IEnumerable<string> additionalSelectCols)
        {
            ExecuteSqlManualViewCompositionSubQueries(subQuery, Result, elementIdentifiers, additionalSelectCols);
        }

        /// <summary>
        /// Same flow as the eager path: add the child result to the parent first, then load that
        /// child's own non lazy sub queries from it.
        /// </summary>
        private void ExecuteSqlManualViewCompositionSubQueries(TreeQuery subQuery, TreeQuerySqlResult parentQueryResult, IEnumerable<string> elementIdentifiers, IEnumerable<string> additionalSelectCols)
        {
            var subQuerySqlResult = LoadManualViewCompositionSubQueryResult(subQuery, parentQueryResult, elementIdentifiers, additionalSelectCols);

            parentQueryResult.SubQueryResults.Add(subQuerySqlResult);

            ExecuteSqlSubQueries(subQuery, subQuerySqlResult);
        }

        /// <summary>
        /// Runs one statement per id block of the parent result and puts all rows into one result,
        /// so the child's rows follow the order of the parent's id blocks.
        /// </summary>
        private TreeQuerySqlResult LoadSubQueryResult(TreeQuery subQuery, TreeQuerySqlResult parentQueryResult)
        {
            var subQuerySqlResult = new TreeQuerySqlResult(subQuery);
        
            // Takes the parent rows' values under ParentQueryContextIdentifierResultAlias, at most
            // 1000 at a time; 2500 parent ids give three statements for 1000, 1000 and 500.
            foreach (var parentContextIdBlock in parentQueryResult.GetIdBlocks(subQuery.ParentQueryContextIdentifierResultAlias, 1000))
            {
                var queryContext = new TreeQueryContext();

                // When the context property is the element id, the block restricts the child's own
                // ids; otherwise it restricts the values of ContextProperty.
                if (subQuery.ContextPropertyIsElementId == true)
                {
                    queryContext.ElementIdentifiers = parentContextIdBlock;
                }
                else if(subQuery.ContextProperty != null)
                {
                    // ContextProperty and the ids go into the context together, so the statement
                    // can compare that property against the block.
                    queryContext.ContextProperty = subQuery.ContextProperty;
                    
                    queryContext.ContextConditionIdentifiers = parentContextIdBlock;
                }

                var queryStatement = new TreeQuerySqlStatement(subQuery, queryContext);
                // The child's WhereCondition is always applied here; unlike the root query there
                // is no IgnoreWhereCondition switch.
                queryStatement.AdditionalWhereConditionFragments = CreateWhereConditionSqlFragments(subQuery);

                var sqlQuery = NHibernateSession.CreateSQLQuery(queryStatement.ToSqlString());

                var q = sqlQuery.SetResultTransformer(new AliasToEntityMapResultTransformer());

                // Each block adds to the same result, so rows from every block end up together.
                subQuerySqlResult.AddResultRows(q.List().Cast<Hashtable>().ToList());
            }

            // Side data runs once over all the collected rows, not once for each block.
            ExecuteAdditionalRowDataQueries(subQuery, subQuerySqlResult);

            return subQuerySqlResult;
        }

        /// <summary>
        /// Like LoadSubQueryResult, but the ids come from the caller and extra select columns are
        /// added to those of the statement.
        /// </summary>
        private TreeQuerySqlResult LoadManualViewCompositionSubQueryResult(TreeQuery subQuery, TreeQuerySqlResult parentQueryResult, IEnumerable<string> elementIdentifiers, IEnumerable<string> additionalSelectCols)
        {
            var subQuerySqlResult = new TreeQuerySqlResult(subQuery);

            foreach (var elementIdBlock in GetIdsInBlocks(elementIdentifiers, 1000))
            {
                var queryContext = new TreeQueryContext();

                queryContext.ElementIdentifiers = elementIdBlock;

                var queryStatement = new TreeQuerySqlStatement(subQuery, queryContext);

                queryStatement.AdditionalWhereConditionFragments = CreateWhereConditionSqlFragments(subQuery);

                // The statement's own columns come first and the caller's extra columns follow in
                // their given order.
                var colsToSelect = queryStatement.GetSelectCols().ToList();
                colsToSelect.AddRange(additionalSelectCols);

                // This overload takes the column list the statement will select.
                var sql = queryStatement.ToSqlString(colsToSelect);
                var sqlQuery = NHibernateSession.CreateSQLQuery(sql);

                var q = sqlQuery.SetResultTransformer(new AliasToEntityMapResultTransformer());

                subQuerySqlResult.AddResultRows(q.List().Cast<Hashtable>().ToList());
            }

            ExecuteAdditionalRowDataQueries(subQuery, subQuerySqlResult);

            return subQuerySqlResult;
        }

        /// <summary>
        /// Splits ids into consecutive blocks of idsPerBlock, keeping the order; seven ids with
        /// idsPerBlock 3 give blocks of 3, 3 and 1. An empty input gives no blocks, so the callers
        /// then run no SQL. The input is copied into a list first, so it is enumerated once.
        /// </summary>
        public static IEnumerable<List<string>> GetIdsInBlocks(IEnumerable<string> ids, int idsPerBlock)
        {
            var blocks = new List<List<string>>();
            var remainingIds = ids.ToList();

            // A block size of zero or less would make count zero or less: zero never ends the loop
            // and a negative count makes GetRange throw.
            while (remainingIds.Count > 0)
            {
                var count = Math.Min(idsPerBlock, remainingIds.Count);
                blocks.Add(remainingIds.GetRange(0, count));
                remainingIds.RemoveRange(0, count);
            }

            return blocks;
        }

        /// <summary>
        /// Loads side data for the rows already in queryResult, each kind by its own service. They
        /// all read the same result and each writes to its own property.
        /// </summary>
        private void ExecuteAdditionalRowDataQueries(TreeQuery query, TreeQuerySqlResult queryResult)
        {
            LoadDomainElementPropertiesResult(query, queryResult);
            
            LoadElementUserDefinedPropertiesResult(query, queryResult);
            
            LoadCalculatedPropertiesResult(query, queryResult);

            LoadLazyChildCollectionInfo(query, queryResult);

            LoadEntityWrapperInformations(query, queryResult);
        }

        /// <summary>
        /// Builds a new helper service on each call, sharing this class's NHibernate session.
        /// </summary>
        private void LoadEntityWrapperInformations(TreeQuery query, TreeQuerySqlResult queryResult)
        {
            var elementPropertiesSqlService = new EntityWrapperInformationSqlService(NHibernateSession);

            queryResult.EntityWrapperInformationSqlResult = elementPropertiesSqlService.LoadEntityWrapperInformationResult(query, queryResult);
        }

        void LoadElementUserDefinedPropertiesResult(TreeQuery query, TreeQuerySqlResult queryResult)
        {
            var elementPropertiesSqlService = new ElementPropertiesSqlService(NHibernateSession);

            queryResult.ElementPropertiesSqlResult = elementPropertiesSqlService.LoadElementUserDefinedPropertiesResult(query, queryResult);
        }

        void LoadDomainElementPropertiesResult(TreeQuery query, TreeQuerySqlResult queryResult)
        {
            var domainElementPropertiesSqlService = new DomainElementPropertiesSqlService(NHibernateSession);

            queryResult.DomainElementPropertiesSqlResult = domainElementPropertiesSqlService.LoadDomainElementPropertiesResult(query, queryResult);
        }

        void LoadCalculatedPropertiesResult(TreeQuery query, TreeQuerySqlResult queryResult)
        {
            var calculatedPropertiesSqlService = new CalculatedPropertiesSqlService(NHibernateSession);

            queryResult.CalculatedPropertiesSqlResult = calculatedPropertiesSqlService.LoadCalculatedPropertiesResult(query, queryResult);
        }

        /// <summary>
        /// For each lazy sub query it finds which parent rows have at least one matching child, so
        /// the tree can show those rows as expandable before the children are loaded. The answer is
        /// one EXISTS query per block of parent ids.
        /// </summary>
        void LoadLazyChildCollectionInfo(TreeQuery query, TreeQuerySqlResult queryResult)
        {
            var contextRevisionPoint = query.ContextRevisionPoint;

            // The recursive sub query used for selecting by hierarchical id is compared by
            // reference and gets no lazy result.
            foreach (var subQuery in query.SubQueries.Where(q => q.IsLazyLoaded && !object.ReferenceEquals(q, query.RecursiveSubQueryForSelectByHierarchicalId)))
            {
                var lazyQueryResult = new LazyTreeQuerySqlResult(subQuery);

                var childFilter = subQuery.WhereCondition;
                // The parent table is cloned with the alias "parent" so its columns cannot clash
                // with the child tables inside the EXISTS subselect.
                var parentTable = query.SourceTable.Clone("parent");

                //Child query only used to resolve subtype
                TreeQuery childQuery = CreateTempQuery(query.RiaSession, subQuery, "child");

                // This is the child table that holds the context property, which the correlation
                // in BuildChildExistsCondition compares against the parent's context identifier.
                TreeQueryTable childContextPropertyTable = null;

                // When there are context joins, the first join's source table holds the property,
                // or its base table for the property's entity when the property is not the element
                // id.
                if (childQuery.ContextTreeQueryJoins.Count > 0)
                {
                    childContextPropertyTable = childQuery.ContextTreeQueryJoins.First().SourceTable;

                    if (!childQuery.ContextPropertyIsElementId)
                    {
                        childContextPropertyTable = childContextPropertyTable.BaseTableByEntityName(childQuery.ContextProperty.Table.EntityName);
                    }
                }
                else if (subQuery.ContextPropertyIsElementId)
                {
                    // With no context joins and an element id context, the child's own source
                    // table is compared directly.
                    childContextPropertyTable = childQuery.SourceTable;
                }
                else
                {
                    childContextPropertyTable = childQuery.SourceTable.BaseTableByEntityName(subQuery.ContextProperty.Table.EntityName);
                }

                // Selects only the parent id column, so the query returns a flat list of ids and
                // not row maps.
                string baseSql = string.Format(
                    " Select {0}.{1} {2} "
                    ,
                    SD.QuoteIdentifier(parentTable.TableAlias),
                    SD.QuoteIdentifier(parentTable.EntityIdentifierField),
                    TreeQuerySqlStatement.BuildFromFragmentForTable(parentTable));

                // Each fragment added below ends in " And ", so the EXISTS condition that follows
                // always completes the expression.
                var whereConditionInStatement = " Where ";

                // With a revision point, the parent rows are also limited to that revision when
                // the helper returns a fragment.
                if (contextRevisionPoint != null)
                {
                    var revisionPointFragment = RevisionSqlUtil.BuildContextRevisionPointWhereConditionFragment(parentTable, contextRevisionPoint, false);

                    if (revisionPointFragment != null)
                    {
                        whereConditionInStatement += revisionPointFragment + " And ";
                    }
                }

                // Restricts the parent rows to the parent table's entity sub type when a condition
                // for it exists.
                var entityTypeCondition = TreeQuerySqlStatement.BuildDomainElementSubTypeCondition(parentTable, parentTable.EntitySubTypeName);

                if (entityTypeCondition != null)
                {
                    whereConditionInStatement += entityTypeCondition + " And ";
                }

                // Matching by hierarchical path is used only when the sub query asks for it and
                // also has a filter; otherwise children are matched by the context property.
                if (subQuery.UseHierarchicalIdForFiltering == true && childFilter != null)
                {
                    whereConditionInStatement += BuildChildExistsConditionByHierarchicalId(
                                        query.RiaSession, 
                                        parentTable, 
                                        childQuery.SourceTable, 
                                        childQuery.TreeQueryJoins, 
                                        childQuery.ContextTreeQueryJoins,
                                        contextRevisionPoint, 
                                        childFilter,
                                        childQuery.FilterSubQueries);
                }
                else
                {
                    whereConditionInStatement += BuildChildExistsCondition(
                        parentTable,
                        childQuery.SourceTable,
                        childQuery.TreeQueryJoins,
                        childQuery.ContextTreeQueryJoins,
                        childContextPropertyTable,
                        childQuery,
                        contextRevisionPoint,
                        childFilter);
                }

                // The same EXISTS condition is reused for every block; only the trailing In list
                // changes, with up to 1000 parent ids joined by commas.
                foreach (var parentIdBlock in queryResult.GetIdBlocks(query.SourceTable.EntityIdentifierAlias, 1000))
                {
                    var sql = baseSql + whereConditionInStatement + string.Format(
                        @" And {0}.{1} In ({2})"
                        ,
                        SD.QuoteIdentifier(parentTable.TableAlias),
                        SD.QuoteIdentifier(parentTable.EntityIdentifierField),
                        string.Join(",", parentIdBlock));

                    // Without a result transformer, List() here returns the plain values of the
                    // single id column.
                    IList ids = NHibernateSession.CreateSQLQuery(sql).List();

                    lazyQueryResult.AddIdsOfElementsWithLazyLoadChildren(ids);
                }

                // Added even when no parent in any block has children, so every lazy sub query has
                // an entry.
                queryResult.LazySubQueryResults.Add(lazyQueryResult);
            }
        }

        /// <summary>
        /// Builds an EXISTS subselect over the child tables that ties each child to the current
        /// parent through the context property. Conditions are wrapped and joined, so sub type "s",
        /// context "c" and filter "f" give Exists (Select 'x' FROM ... Where ((s) And (c) And (f))
        /// ).
        /// </summary>
        private string BuildChildExistsCondition(
            TreeQueryTable parentTable,
            TreeQueryTable childTable, 
            List<TreeQueryJoin> childTableQueryJoins,
            List<TreeQueryJoin> contextChildQueryJoins,
            TreeQueryTable childContextPropertyTable,
            TreeQuery childQuery,
            RevisionPoint contextRevisionPoint,
            ConditionBase additionalCondition)
        {

            // The parent side of the correlation uses the parent's base table for the entity that
            // holds the context identifier column.
            var baseTable = parentTable.BaseTableByEntityName(childQuery.ParentQueryContextIdentifierTable.EntityName);

            string fromFragment = TreeQuerySqlStatement.BuildFromFragment(childTable, childTableQueryJoins, contextChildQueryJoins, contextRevisionPoint);

            string entityTypeCondition = TreeQuerySqlStatement.BuildDomainElementSubTypeCondition(childTable, childTable.EntitySubTypeName);

            var whereConditions = new List<string>();

            if (!string.IsNullOrWhiteSpace(entityTypeCondition))
            {
                whereConditions.Add(entityTypeCondition);
            }

            // With an element id context the child's own id field is compared; otherwise the
            // context property's column is.
            string contextPropertyFieldName = childQuery.ContextPropertyIsElementId? childQuery.SourceTable.EntityIdentifierField : childQuery.ContextProperty.FieldName;

            string contextCondition;
            // Without a revision point the link is a plain equality, for example child.OWNERID =
            // parent.ID; with one, RevisionSqlUtil builds the link for that revision.
            if (contextRevisionPoint == null)
            {
                contextCondition = string.Format(
                    @"({0}.{1} = {2}.{3})",
                    SD.QuoteIdentifier(childContextPropertyTable.TableAlias),
                    SD.QuoteIdentifier(contextPropertyFieldName),
                    SD.QuoteIdentifier(baseTable.TableAlias),
                    SD.QuoteIdentifier(childQuery.ParentQueryContextIdentifierFieldName));
            }
            else
            {
                // The child table, field, parent alias and parent field are passed separately so
                // the helper can build the comparison.
                contextCondition = RevisionSqlUtil.BuildContextRevisionPointWhereConditionFragment(childContextPropertyTable, contextRevisionPoint, contextPropertyFieldName, baseTable.TableAlias, childQuery.ParentQueryContextIdentifierFieldName, false);
            }

            whereConditions.Add(contextCondition);

            var filterWhere = TreeQuerySqlFilter.CreateWhereConditionSqlFragment(childQuery.RiaSession, childTable, childTableQueryJoins, childQuery.FilterSubQueries, additionalCondition);

            if (!string.IsNullOrWhiteSpace(filterWhere))
            {
                whereConditions.Add(filterWhere);
            }

            // The string 'x' is only a placeholder select item, since EXISTS only tests whether a
            // row is there.
            return string.Format(@" Exists (Select 'x' {0} Where ({1}) ) ", fromFragment, string.Join(") And (", whereConditions));
        }
        
        /// <summary>
        /// Builds an EXISTS subselect that matches children by hierarchical path, so any descendant
        /// counts, not only direct children. It may put a cheaper precheck in front of it.
        /// </summary>
        private string BuildChildExistsConditionByHierarchicalId(           
            RiaSession riaSession,
            TreeQueryTable parentTable,
            TreeQueryTable childTable,
            List<TreeQueryJoin> childTableQueryJoins,
            List<TreeQueryJoin> contextChildQueryJoins,
            RevisionPoint contextRevisionPoint,
            ConditionBase additionalCondition,
            List<TreeQuery> filterQueries)
        {

            string fromFragment = TreeQuerySqlStatement.BuildFromFragment(childTable, childTableQueryJoins, contextChildQueryJoins, contextRevisionPoint);

            string entityTypeCondition = TreeQuerySqlStatement.BuildDomainElementSubTypeCondition(childTable, childTable.EntitySubTypeName);

            var whereConditions = new List<string>();

            if (!string.IsNullOrWhiteSpace(entityTypeCondition))
            {
                whereConditions.Add(entityTypeCondition);
            }

            // Both sides use the table that holds the hierarchy path for their entity, which may
            // be a base table and not the source table.
            var parentHierarchicalIdPropertyTable = parentTable.HierarchyIdPathTable;
            var childHierarchicalIdPropertyTable = childTable.HierarchyIdPathTable;

            string condition;
            bool usesContextOptimization = false;
            // In the head context the child path must begin with the parent path and be at least
            // one character longer: for parent path "ab", "abc" matches and "ab" does not.
            if (contextRevisionPoint == null)
            {
                condition = string.Format(
                   @"{0}.{1} Like {2}.{3} + '_%'",
                   SD.QuoteIdentifier(childHierarchicalIdPropertyTable.TableAlias),
                   SD.QuoteIdentifier(childHierarchicalIdPropertyTable.HierarchyIdPathField),
                   SD.QuoteIdentifier(parentHierarchicalIdPropertyTable.TableAlias),
                   SD.QuoteIdentifier(parentHierarchicalIdPropertyTable.HierarchyIdPathField));

                // This branch always passes a null revision point; the check only compares the
                // entity types of parent and child.
                var contextOptimizationCondition = TryCreateChildContextConditionForOptimization(contextRevisionPoint, parentTable, childTable);

                if (!string.IsNullOrWhiteSpace(contextOptimizationCondition))
                {
                    // The context condition comes first so it narrows the rows before the LIKE
                    // test.
                    condition = string.Format("({0} And {1})", contextOptimizationCondition, condition);
                    usesContextOptimization = true;
                }
            }
            else
            {
                // Only the right-hand part "Like parent.path + '_%'" is built here; it goes to
                // RevisionSqlUtil together with the child path table and field, and the helper's
                // result becomes the condition.
                condition = string.Format(
                        @"Like {0}.{1} + '_%'",
                        SD.QuoteIdentifier(parentHierarchicalIdPropertyTable.TableAlias),
                        SD.QuoteIdentifier(parentHierarchicalIdPropertyTable.HierarchyIdPathField));

                condition = RevisionSqlUtil.BuildContextRevisionPointWhereConditionFragment(childHierarchicalIdPropertyTable, contextRevisionPoint, childHierarchicalIdPropertyTable.HierarchyIdPathField, condition, false);
            }

            whereConditions.Add(condition);

            var filterWhere = TreeQuerySqlFilter.CreateWhereConditionSqlFragment(riaSession, childTable, childTableQueryJoins, filterQueries, additionalCondition);

            if (!string.IsNullOrWhiteSpace(filterWhere))
            {
                whereConditions.Add(filterWhere);
            }

            // Same layout as BuildChildExistsCondition: the conditions in brackets joined by And,
            // inside an EXISTS.
            string sql = string.Format(@" Exists (Select 'x' {0} Where ({1}) ) ", fromFragment, string.Join(") And (", whereConditions));

            // The owner-based precheck is added only when no context condition was used, so the
            // two are never both in front of the EXISTS.
            if (!usesContextOptimization)
            {
                string optimizationCondition = TryCreateChildExistsConditionForOptimization(contextRevisionPoint, parentHierarchicalIdPropertyTable, childTable, childHierarchicalIdPropertyTable);

                if (!string.IsNullOrWhiteSpace(optimizationCondition))
                {
                    sql = string.Format(@" ( {0} And {1} )", optimizationCondition, sql);
                }
            }

            return sql;
        }

        /// <summary>
        /// Returns an EXISTS over IElement rows whose OwnerID is the parent's id and whose
        /// EntityTypeName is the child's type name. This applies only in the head context, when
        /// both path tables are IElement and the child type is in the entities namespace; otherwise
        /// it returns null.
        /// </summary>
        private string TryCreateChildExistsConditionForOptimization(RevisionPoint contextRevisionPoint, TreeQueryTable parentHierarchicalIdPropertyTable, TreeQueryTable childTable, TreeQueryTable childHierarchicalIdPropertyTable)
        {
            string entityTypeNamespace = "Ixtevo.Objectif.Components.EntityComponent.Entities.";

            // Optimized query for Elements in head context
            if (contextRevisionPoint == null && 
                childHierarchicalIdPropertyTable.TableName == "IElement" &&
                childHierarchicalIdPropertyTable.TableName == parentHierarchicalIdPropertyTable.TableName &&
                childTable.EntityTypeId.StartsWith(entityTypeNamespace))
            {
                // The type name is the EntityTypeId without the namespace prefix, so
                // "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity" becomes
                // "Activity".
                string entityTypeName = childTable.EntityTypeId.Substring(entityTypeNamespace.Length);

                // The type name is written into the SQL inside quotes, and the parent alias and id
                // field are quoted by SD.
                return string.Format(" Exists(Select 'x' FROM IElement WHERE OwnerID = {0}.{1} AND EntityTypeName = '{2}') ", 
                    SD.QuoteIdentifier(parentHierarchicalIdPropertyTable.TableAlias), SD.QuoteIdentifier(parentHierarchicalIdPropertyTable.EntityIdentifierField), entityTypeName);
            }

            return null;
        }

        /// <summary>
        /// Returns an equality on the PROJECT columns when both parent and child are Activity
        /// entities, and null for any other pair. The revision point argument is not used.
        /// </summary>
        private string TryCreateChildContextConditionForOptimization(RevisionPoint contextRevisionPoint, TreeQueryTable parentTable, TreeQueryTable childTable)
        {
            // Activity only exist in one Project, no need to check Project EntityWrapper which speeds up query
            if (parentTable.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity" &&
                parentTable.EntityTypeId == childTable.EntityTypeId)
            {
                // The aliases here are not quoted, unlike the fragments built elsewhere in this
                // class.
                return string.Format("{0}.PROJECT = {1}.PROJECT", childTable.TableAlias, parentTable.TableAlias);
            }

            return null;
        }

        /// <summary>
        /// Returns null when there is no filter or it yields no SQL, or else a one-item list for
        /// AdditionalWhereConditionFragments. Sub queries that filter by hierarchical path change
        /// how the parent's filter is formed.
        /// </summary>
        private List<string> CreateWhereConditionSqlFragments(TreeQuery query)
        {
            var whereCondition = query.WhereCondition;
            
            // With no WhereCondition no filter is applied, even when sub queries have hierarchical
            // filtering turned on.
            if (whereCondition == null)
            {
                return null;
            }

            var whereConditionWhere = TreeQuerySqlFilter.CreateWhereConditionSqlFragment(query.RiaSession, query.SourceTable, query.TreeQueryJoins, query.FilterSubQueries, whereCondition);
            
            // A condition that yields only blank SQL counts as no filter.
            if (string.IsNullOrWhiteSpace(whereConditionWhere))
            {
                return null;
            }

            // With exactly one hierarchical filtering sub query, the list holds only its EXISTS
            // condition built with '%'. That pattern also matches a child path equal to the
            // parent's, so the parent's own row is checked as well.
            if (query.SubQueries.Count(q => q.UseHierarchicalIdForFiltering) == 1)
            {
                var subQueryUsingHierchicalIdForFilter = query.SubQueries.Where(q => q.UseHierarchicalIdForFiltering).First();

                return new List<string>() { CreateChildExistsConditionByHierarchicalId(query, subQueryUsingHierchicalIdForFilter, true) };
            }

            // With two or more such sub queries, each one's EXISTS is joined to the parent's own
            // filter with Or, so a row passes if it matches itself or has a matching descendant.
            foreach (var childQuery in query.SubQueries)
            {
                if (childQuery.UseHierarchicalIdForFiltering == true)
                {
                    string childExistsSql = CreateChildExistsConditionByHierarchicalId(query, childQuery, false);

                    // Nothing wraps the joined terms in brackets here, so the operator precedence
                    // of whatever surrounds them in the statement decides how they group.
                    whereConditionWhere = whereConditionWhere + " Or  " + childExistsSql;
                }
            }

            return new List<string>() { whereConditionWhere };
        }

        /// <summary>
        /// Builds an EXISTS that is true when a descendant of the parent, found by path prefix,
        /// passes the sub query's filter. includeParentElementInFilterCondition picks the pattern:
        /// '%' also matches the parent's own path, while '_%' needs at least one more character.
        /// </summary>
        private string CreateChildExistsConditionByHierarchicalId(TreeQuery parentQuery, TreeQuery subQuery, bool includeParentElementInFilterCondition)
        {
            var parentSourceTable = parentQuery.SourceTable;
            var parentHierarchicalIdPropertyTable = parentSourceTable.HierarchyIdPathTable;

            //Child query only used to resolve subtype
            TreeQuery childQuery = CreateTempQuery(subQuery.RiaSession, subQuery, "child");
            var childHierarchicalIdPropertyTable = childQuery.SourceTable.HierarchyIdPathTable;

            // The child filter is built on a clone whose source alias is "child", so its column
            // references fit the subselect and not the outer parent table.
            var childWhere = TreeQuerySqlFilter.CreateWhereConditionSqlFragment(parentQuery.RiaSession, childQuery.SourceTable, childQuery.TreeQueryJoins, childQuery.FilterSubQueries, childQuery.WhereCondition);

            // Under a revision point, the child rows are first limited to that revision and then
            // to the filter, when the helper returns a fragment.
            if (childQuery.ContextRevisionPoint != null)
            {
                var contextCondition = RevisionSqlUtil.BuildContextRevisionPointWhereConditionFragment(childQuery.SourceTable, childQuery.ContextRevisionPoint, false);

                if (!string.IsNullOrWhiteSpace(contextCondition))
                {
                    childWhere = string.Format("({0}) And ({1})", contextCondition, childWhere);
                }
            }

            // With parent path "ab", the '%' pattern matches "ab" and "abc", and the '_%' pattern
            // matches only "abc".
            var hierarchicalIdCondition = string.Format(
                @"({0}.{1} Like {2}.{3} + '{4}')", 
                SD.QuoteIdentifier(childHierarchicalIdPropertyTable.TableAlias),
                SD.QuoteIdentifier(childHierarchicalIdPropertyTable.HierarchyIdPathField),
                SD.QuoteIdentifier(parentHierarchicalIdPropertyTable.TableAlias),
                SD.QuoteIdentifier(parentHierarchicalIdPropertyTable.HierarchyIdPathField),
                includeParentElementInFilterCondition ? "%": "_%" );

            // For Activity under Activity, the equal-project test is put in front of the path
            // test.
            var contextOptimizationCondition = TryCreateChildContextConditionForOptimization(childQuery.ContextRevisionPoint, parentSourceTable, childQuery.SourceTable);

            if (!string.IsNullOrWhiteSpace(contextOptimizationCondition))
            {
                hierarchicalIdCondition = string.Format("( {0} And {1} )", contextOptimizationCondition, hierarchicalIdCondition);
            }

            // Context joins are passed as null, so only the child's ordinary joins are in the FROM
            // clause.
            string fromFragment = TreeQuerySqlStatement.BuildFromFragment(childQuery.SourceTable, childQuery.TreeQueryJoins, null, childQuery.ContextRevisionPoint);

            // childWhere goes into the SQL as built; if it is blank the brackets are left empty.
            string sql = string.Format(@" Exists (Select 'x' {0} Where {1} And ({2})) ", fromFragment, hierarchicalIdCondition, childWhere);

            // The IElement owner precheck is added only for strict descendants and only when no
            // context condition is already in place.
            if (!includeParentElementInFilterCondition && string.IsNullOrWhiteSpace(contextOptimizationCondition))
            {
                string optimizationCondition = TryCreateChildExistsConditionForOptimization(
                        childQuery.ContextRevisionPoint,
                        parentHierarchicalIdPropertyTable,
                        childQuery.SourceTable,
                        childHierarchicalIdPropertyTable);

                if (!string.IsNullOrWhiteSpace(optimizationCondition))
                {
                    sql = string.Format(@" ( {0} And {1} )", optimizationCondition, sql);
                }
            }

            return sql;
        }

        /// <summary>
        /// Generates a base query from the specified query graph. sourceTableAlias is the alias to use for the
        /// source table in the new graph. If it is the same as the source table alias in the old graph too, things
        /// will be okay. If it is different, we will break all kind of stuff.
        /// </summary>
        internal static TreeQuery CreateTempQuery(RiaSession session, TreeQuery sourceQuery, string sourceTableAlias)
        {
            Dictionary<string, TreeQueryTable> clonedTablesByOldAlias;
            return CreateTempQuery(session, sourceQuery, sourceTableAlias, out clonedTablesByOldAlias);
        }

        /// <summary>
        /// Deep copies a query's shape (source table with a new alias, joins, filter sub queries
        /// and context property) into a new query with a fresh Guid name. The output map records
        /// each cloned table by its old alias, so callers can find the clone of a table from the
        /// source query.
        /// </summary>
        internal static TreeQuery CreateTempQuery(RiaSession session, TreeQuery sourceQuery, string sourceTableAlias, out Dictionary<string, TreeQueryTable> clonedTablesByOldAlias)
        {
            // The map is filled by the table Clone call below, before the joins and the context
            // property look up their tables in it.
            clonedTablesByOldAlias = new Dictionary<string, TreeQueryTable>();

            var query = new TreeQuery(session, Guid.NewGuid().ToString(), sourceQuery.QueryEntity);
            // The clone's base tables are recorded under their old aliases, which is what the
            // remapping below depends on.
            query.SourceTable = sourceQuery.SourceTable.Clone(sourceTableAlias, clonedTablesByOldAlias);
            query.SourceEntityFullTypeName = sourceQuery.SourceEntityFullTypeName;
            query.ContextRevisionPoint = sourceQuery.ContextRevisionPoint;

            // The WhereCondition object is shared with the source query, not copied.
            query.WhereCondition = sourceQuery.WhereCondition;

            query.ParentQueryContextIdentifierTable = sourceQuery.ParentQueryContextIdentifierTable;
            query.ParentQueryContextIdentifierResultAlias = sourceQuery.ParentQueryContextIdentifierResultAlias;
            query.ParentQueryContextIdentifierFieldName = sourceQuery.ParentQueryContextIdentifierFieldName;

            // Joins must be copied after the source table is cloned, because they are pointed at
            // the clone.
            query.TreeQueryJoins = CopyQueryJoins(query.SourceTable, sourceQuery.SourceTable, sourceQuery.TreeQueryJoins);

            TreeQueryTable contextPropertySourceTable;
            // Context joins are pointed at the cloned source table as well; the out table is not
            // used after this call.
            query.ContextTreeQueryJoins = CopyContextQueryJoins(sourceQuery, query.SourceTable,  out contextPropertySourceTable);

            // Each filter sub query is copied recursively under its own alias, so its filter SQL
            // keeps its alias names.
            foreach (var filterQuery in sourceQuery.FilterSubQueries)
            {
                // The recursive call gets a new map, so tables cloned inside a filter query are
                // not recorded in this query's map.
                var copiedFilterQuery = CreateTempQuery(session, filterQuery, filterQuery.SourceTable.TableAlias);

                TreeQueryTable originalTable;
                // If the filter's parent context table was cloned here, the copy links to that
                // clone; otherwise it keeps its first table.
                if (clonedTablesByOldAlias.TryGetValue(filterQuery.ParentQueryContextIdentifierTable.TableAlias, out originalTable))
                {
                    copiedFilterQuery.ParentQueryContextIdentifierTable = originalTable;
                }

                copiedFilterQuery.UsingSubQueryCondition = filterQuery.UsingSubQueryCondition;
                query.FilterSubQueries.Add(copiedFilterQuery);
            }

            // Copied before the context property so the flag and the property always come from the
            // same source query.
            query.ContextPropertyIsElementId = sourceQuery.ContextPropertyIsElementId;

            if (sourceQuery.ContextProperty != null)
            {
                TreeQueryTable clonedTable;
                // A context property on a table that was not cloned stays bound to the source
                // query's table with that alias.
                if (!clonedTablesByOldAlias.TryGetValue(sourceQuery.ContextProperty.Table.TableAlias, out clonedTable))
                {
                    clonedTable = sourceQuery.GetQueryTableByAlias(sourceQuery.ContextProperty.Table.TableAlias);
                }

                // The property is rebuilt with the same type and field name, so only its table
                // changes.
                var contextPropertyCopy = new TreeQueryColumnValueProperty(
                    clonedTable,
                    sourceQuery.ContextProperty.PropertyType,
                    sourceQuery.ContextProperty.FieldName);

                query.TreeQueryProperties.Add(contextPropertyCopy);
                query.ContextProperty = contextPropertyCopy;
            }

            return query;
        }

        /// <summary>
        /// Copies joins so that joins starting from the source table, or from one of its base
        /// tables, start from the matching table of the clone. Any other join source and every join
        /// target are kept as is, and the navigation path is copied along.
        /// </summary>
        private static List<TreeQueryJoin> CopyQueryJoins(TreeQueryTable copiedSourceTable, TreeQueryTable sourceTable, IEnumerable<TreeQueryJoin> sourceQueryJoins)
        {
            List<TreeQueryJoin> copiedQueryJoins = new List<TreeQueryJoin>();

            foreach (var sourceQueryJoin in sourceQueryJoins)
            {
                TreeQueryTable copiedSourceTableForQueryJoin = sourceQueryJoin.SourceTable;

                // Checked by reference, so a table that is equal but is a different object is not
                // remapped.
                if (object.ReferenceEquals(copiedSourceTableForQueryJoin, sourceTable))
                {
                    copiedSourceTableForQueryJoin = copiedSourceTable;
                }
                else if (object.ReferenceEquals(copiedSourceTableForQueryJoin, sourceTable.BaseTableByEntityName(copiedSourceTableForQueryJoin.EntityName)))
                {
                    // The clone's base table for the same entity name takes its place, keeping the
                    // join on the same inheritance level.
                    copiedSourceTableForQueryJoin = copiedSourceTable.BaseTableByEntityName(copiedSourceTableForQueryJoin.EntityName);
                }

                // The target table is not remapped, so it stays shared with the source query.
                var copiedSourceQueryJoin = new TreeQueryJoin(
                    sourceQueryJoin.NavigationPath, 
                    copiedSourceTableForQueryJoin,
                    sourceQueryJoin.SourceBaseTableEntityName,
                    sourceQueryJoin.SourceField,
                    sourceQueryJoin.TargetTable,
                    sourceQueryJoin.TargetBaseTableEntityName,
                    sourceQueryJoin.TargetField);

                copiedQueryJoins.Add(copiedSourceQueryJoin);
            }

            return copiedQueryJoins;
        }

        /// <summary>
        /// Copies the context joins, replacing the source query's source table with the copied one
        /// when it is a join's source or target. The out parameter gets the table holding the
        /// context property, taken from the first join only.
        /// </summary>
        private static List<TreeQueryJoin> CopyContextQueryJoins(TreeQuery treeQuery, TreeQueryTable copiedQuerySourceTable, out TreeQueryTable contextPropertySourceTable)
        {
            contextPropertySourceTable = null;

            List<TreeQueryJoin> copiedQueryJoins = new List<TreeQueryJoin>();

            foreach (var sourceQueryJoin in treeQuery.ContextTreeQueryJoins)
            {
                TreeQueryTable copiedSourceTableForQueryJoin = sourceQueryJoin.SourceTable;
                TreeQueryTable copiedTargetTableForQueryJoin = sourceQueryJoin.TargetTable;

                // The source and target checks are separate, so one join can have either end or
                // both ends swapped.
                if (copiedSourceTableForQueryJoin == treeQuery.SourceTable)
                {
                    copiedSourceTableForQueryJoin = copiedQuerySourceTable;
                }

                if (copiedTargetTableForQueryJoin == treeQuery.SourceTable)
                {
                    copiedTargetTableForQueryJoin = copiedQuerySourceTable;
                }

                // Only the first join decides the table; a property that is not the element id
                // uses that table's base table for the property's entity.
                if (contextPropertySourceTable == null)
                {
                    if (treeQuery.ContextPropertyIsElementId)
                    {
                        contextPropertySourceTable = copiedSourceTableForQueryJoin;
                    }
                    else
                    {
                        contextPropertySourceTable = copiedSourceTableForQueryJoin.BaseTableByEntityName(treeQuery.ContextProperty.Table.EntityName);
                    }
                }

                var copiedSourceQueryJoin = new TreeQueryJoin(
                    copiedSourceTableForQueryJoin,
                    sourceQueryJoin.SourceBaseTableEntityName,
                    sourceQueryJoin.SourceField,
                    copiedTargetTableForQueryJoin,
                    sourceQueryJoin.TargetBaseTableEntityName,
                    sourceQueryJoin.TargetField);

                copiedQueryJoins.Add(copiedSourceQueryJoin);
            }

            return copiedQueryJoins;
        }
    }
}
