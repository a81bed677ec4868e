/*
 * Builds SQL text that limits revision tables to the row each entity had at a context revision
 * point, and maps revision table types back to their domain entity types. The overloads of
 * BuildContextRevisionPointWhereConditionFragment turn a column reference or a value list into a
 * value fragment and look up the table's revision-kind table. They all end in
 * BuildGetEntityRevisionPointCondition, which emits a correlated MAX subquery; a filter on a field
 * other than the entity identifier also gets a no-later-revision check. The recursive variant adds
 * an Exists subquery over a cloned context table matched by hierarchy path prefix, and
 * BuildRevisionJoinFragment attaches the same revision condition to joins. Identifiers pass
 * through SqlDialect.QuoteIdentifier, while value fragments and the revision point id are inserted
 * as given.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;

using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService
{

    /// <summary>
    /// Stateless helper: every method returns a fresh string or type and keeps no shared state, so
    /// calls can happen in any order.
    /// </summary>
    internal static class RevisionSqlUtil
    {
        internal static string BuildContextRevisionPointWhereConditionFragment(TreeQueryTable treeQueryTable, RevisionPoint contextRevisionPoint, bool isAdditionalJoinCondition)
        {
            // Passing empty strings for both filter arguments means no filter clause is written
            // and no future-revision check is added, because both are guarded by blank-string
            // tests further down.
            return (BuildContextRevisionPointWhereConditionFragment(treeQueryTable, contextRevisionPoint, string.Empty, string.Empty, isAdditionalJoinCondition));
        }

        internal static string BuildContextRevisionPointWhereConditionFragment(TreeQueryTable treeQueryTable, RevisionPoint contextRevisionPoint, string filterConditionFieldName, string filterConditionReferencedColumnTable, string filterConditionReferencedColumn, bool isAdditionalJoinCondition)
        {
            // The value fragment compares against another table's column, e.g. table t and column
            // Id give " = t.Id" with both names quoted, which correlates the subquery to that
            // outer table.
            string filterConditionValueSqlFragment = string.Format(" = {0}.{1}", SqlDialect.QuoteIdentifier(filterConditionReferencedColumnTable), SqlDialect.QuoteIdentifier(filterConditionReferencedColumn));
            return (BuildContextRevisionPointWhereConditionFragment(treeQueryTable, contextRevisionPoint, filterConditionFieldName, filterConditionValueSqlFragment, isAdditionalJoinCondition));
        }

        internal static string BuildContextRevisionPointWhereConditionFragment(TreeQueryTable treeQueryTable, RevisionPoint contextRevisionPoint, string filterConditionFieldName, List<string> filterConditionValues, bool isAdditionalJoinCondition)
        {
            // Values are joined verbatim with commas and not quoted, so callers must pass ready
            // SQL literals; for 5 and 7 this gives "In (5,7)".
            string filterConditionValueSqlFragment = string.Format("In ({0})", string.Join(",", filterConditionValues));
            return (BuildContextRevisionPointWhereConditionFragment(treeQueryTable, contextRevisionPoint, filterConditionFieldName, filterConditionValueSqlFragment, isAdditionalJoinCondition));
        }

        /// <summary>
        /// The source table gets only the plain revision condition with no filter; the context
        /// filter is applied to the root node inside the Exists subquery instead.
        /// </summary>
        internal static string BuildContextRevisionPointWhereConditionFragmentForRecursiveQuery(TreeQueryTable querySourceTable, TreeQueryTable contextPropertyTable,
            RevisionPoint contextRevisionPoint, string contextFilterConditionFieldName, List<string> contextFilterConditionValues)
        {
            // 1. Add RevisionPointCondition for querySourceTable
            TreeQueryTable querySourceRevisionKindTable = querySourceTable.RevisionKindTable;
            if (querySourceRevisionKindTable == null)
            {
                throw new Exception(string.Format("Sql column for revisionKind for table \"{0}\" could not be found", querySourceTable.TableName));
            }
            // The two null arguments skip the filter clause in the MAX subquery, so the latest
            // non-filtered revision of each source entity is chosen.
            string sourceRevisionPointCondtion = BuildGetEntityRevisionPointCondition(contextRevisionPoint, querySourceRevisionKindTable.TableAlias, querySourceRevisionKindTable.RevisionKindField,
                querySourceTable.TableName, querySourceTable.TableAlias, querySourceTable.RevisionPointIdentifierField, querySourceTable.EntityIdentifierField, null, null);

            // 2. Add Exists condition, to check if target node has root that contains context property
            string contextRootExistsWhereConditionFragment = BuildContextRootExistsWhereConditionFragment(querySourceTable, contextPropertyTable, contextRevisionPoint,
                contextFilterConditionFieldName, contextFilterConditionValues);

            return string.Format("({0}) And ({1})", sourceRevisionPointCondtion, contextRootExistsWhereConditionFragment);
        }

        private static string BuildContextRootExistsWhereConditionFragment(TreeQueryTable querySourceTable, TreeQueryTable contextPropertyTable,
            RevisionPoint contextRevisionPoint, string contextFilterConditionFieldName, List<string> contextFilterConditionValues)
        {
            // 1. Create clone of contextPropertyTable, to add filterCondition for root node
            TreeQueryTable rootPropertyTable = contextPropertyTable.Clone("contextRoot");

            // The From part of the Exists subquery is built from the clone, so the hierarchy path
            // and filter conditions below refer to the clone's tables.
            string fromFragment = TreeQuerySqlStatement.BuildFromFragmentForTable(rootPropertyTable);
            // 2. Add isRootNodeCondition
            string isRootFilterCondition = string.Format("{0}.{1} Like {2}.{3} + '%'",
                SqlDialect.QuoteIdentifier(querySourceTable.HierarchyIdPathTable.TableAlias), SqlDialect.QuoteIdentifier(querySourceTable.HierarchyIdPathTable.HierarchyIdPathField),
                SqlDialect.QuoteIdentifier(rootPropertyTable.HierarchyIdPathTable.TableAlias), SqlDialect.QuoteIdentifier(rootPropertyTable.HierarchyIdPathTable.HierarchyIdPathField));

            // 3. Add filterConditions
            string filterConditions = BuildContextRevisionPointWhereConditionFragment(rootPropertyTable, contextRevisionPoint,
                contextFilterConditionFieldName, contextFilterConditionValues, false);

            List<string> conditionParts = new List<string>();
            conditionParts.Add(isRootFilterCondition);
            conditionParts.Add(filterConditions);

            // 4. Combine condition in exists
            return string.Format(" Exists (Select 'x' {0} Where ({1}) ) ", fromFragment, string.Join(") And (", conditionParts));
        }

        internal static string BuildContextRevisionPointWhereConditionFragment(TreeQueryTable treeQueryTable, RevisionPoint contextRevisionPoint,
            string filterConditionFieldName, string filterConditionValueSqlFragment, bool isAdditionalJoinCondition)
        {
            // The revision-kind column may sit on a separate table with its own alias, which is
            // why it is resolved here before the alias-based overload runs.
            TreeQueryTable revisionKindTable = treeQueryTable.RevisionKindTable;
            if (revisionKindTable == null)
            {
                // A table without a revision-kind table cannot be filtered for deleted revisions,
                // so the build stops with an exception.
                throw new Exception(string.Format("Sql column for revisionKind for table \"{0}\" could not be found", treeQueryTable.TableName));
            }

            return BuildContextRevisionPointWhereConditionFragment(contextRevisionPoint, revisionKindTable.TableAlias, revisionKindTable.RevisionKindField,
                treeQueryTable.TableName, treeQueryTable.TableAlias, treeQueryTable.RevisionPointIdentifierField, treeQueryTable.EntityIdentifierField, filterConditionFieldName, filterConditionValueSqlFragment,
                isAdditionalJoinCondition);
        }

        internal static string BuildContextRevisionPointWhereConditionFragment(RevisionPoint contextRevisionPoint, string revisionKindSourceTableNameOrAlias, string revisionKindField,
            string revisionTableName, string revisionSourceTableNameOrAlias, string revisionTableRevisionPointIdentifierField, string revisionTableEntityIdentifierField,
            string revisionTableFilterConditionFieldName, string revisionTableFilterConditionValueSqlFragment, bool isAdditionalJoinCondition)
        {
            // 1. Check if isFilterConditionFieldNameForEntityIdentifierCondition is set
            bool hasFilterConditionFieldName = !string.IsNullOrWhiteSpace(revisionTableFilterConditionFieldName);
            // The field name comparison ignores case, so "EntityId" and "entityid" both count as
            // the entity identifier.
            bool isFilterConditionFieldNameForEntityIdentifier =
                hasFilterConditionFieldName && revisionTableFilterConditionFieldName.Equals(revisionTableEntityIdentifierField, StringComparison.InvariantCultureIgnoreCase);

            string contextRevisionPointWhereConditionFragment;
            // In a join condition the entity-identifier filter is dropped; the subquery still ties
            // sub's entity identifier to the outer row's, so it stays limited to that entity.
            if (isFilterConditionFieldNameForEntityIdentifier && isAdditionalJoinCondition)
            {
                // 2. Do not pass filterCondition on entityIdentifier for an additional join condition
                contextRevisionPointWhereConditionFragment = BuildGetEntityRevisionPointCondition(contextRevisionPoint, revisionKindSourceTableNameOrAlias, revisionKindField,
                    revisionTableName, revisionSourceTableNameOrAlias, revisionTableRevisionPointIdentifierField,
                    revisionTableEntityIdentifierField, null, null);
            }
            else
            {
                // 2a. Pass filter-condition-fields
                contextRevisionPointWhereConditionFragment = BuildGetEntityRevisionPointCondition(contextRevisionPoint, revisionKindSourceTableNameOrAlias, revisionKindField,
                    revisionTableName, revisionSourceTableNameOrAlias, revisionTableRevisionPointIdentifierField,
                    revisionTableEntityIdentifierField, revisionTableFilterConditionFieldName, revisionTableFilterConditionValueSqlFragment);
            }

            // 3. Add check for future entries, if a filter condition on a field other than entityIdentifier is set
            if (hasFilterConditionFieldName && isFilterConditionFieldNameForEntityIdentifier == false)
            {
                // MAX over filtered rows alone can pick an outdated revision. Revisions 3 (status
                // A) and 5 (status B) with context 6 and filter status A give MAX 3; the appended
                // check counts revision 5 (above 3, at most 6, same entity), gets 1, and rejects
                // row 3.
                contextRevisionPointWhereConditionFragment = string.Format("{0} And {1}", contextRevisionPointWhereConditionFragment,
                    BuildFutureRevisionCondition(revisionTableName, revisionSourceTableNameOrAlias, revisionTableRevisionPointIdentifierField, revisionTableEntityIdentifierField, contextRevisionPoint));
            }

            return contextRevisionPointWhereConditionFragment;
        }

        /// <summary>
        /// Result shape: ( kind != -1 And alias.rev In (Select MAX(sub.rev) From table as sub Where
        /// [filter and] sub.rev &lt;= ctx and sub.entity = alias.entity Group by sub.entity) ).
        /// contextRevisionPoint must not be null, because its Id is read directly.
        /// </summary>
        internal static string BuildGetEntityRevisionPointCondition(RevisionPoint contextRevisionPoint, string revisionKindSourceTableNameOrAlias, string revisionKindField,
            string revisionTableName, string revisionSourceTableNameOrAlias, string revisionPointIdentifierField, string revisionEntityIdentifierField,
            string filterConditionFieldName, string filterConditionValueSqlFragment)
        {
            // 1. Skip deleted revisions
            string deletedRevisionsWhereCondition = string.Format("{0}.{1} != {2}", SqlDialect.QuoteIdentifier(revisionKindSourceTableNameOrAlias),
                SqlDialect.QuoteIdentifier(revisionKindField), -1);

            // 2. Fetch entity revision for contextRevisionPoint and entityId
            string isActiveEntityWhereCondition = string.Format("{0}.{1} In ", SqlDialect.QuoteIdentifier(revisionSourceTableNameOrAlias), SqlDialect.QuoteIdentifier(revisionPointIdentifierField));

            isActiveEntityWhereCondition += "( ";

            // For context Id 10 and revisions 4, 8 and 12 of one entity, the MAX over revisions at
            // or below 10 is 8, so only row 8 passes the In test.
            isActiveEntityWhereCondition += string.Format(" Select MAX(sub.{0}) ", SqlDialect.QuoteIdentifier(revisionPointIdentifierField));
            isActiveEntityWhereCondition += string.Format(" From {0} as sub ", SqlDialect.QuoteIdentifier(revisionTableName));

            isActiveEntityWhereCondition += string.Format(" Where ");

            // Both field name and value fragment must be non-blank; if either is empty the
            // subquery falls back to the unfiltered latest revision.
            if (!string.IsNullOrWhiteSpace(filterConditionFieldName) && !string.IsNullOrWhiteSpace(filterConditionValueSqlFragment))
            {
                isActiveEntityWhereCondition += string.Format("   sub.{0} {1} and ", SqlDialect.QuoteIdentifier(filterConditionFieldName), filterConditionValueSqlFragment);
            }
            isActiveEntityWhereCondition += string.Format("   sub.{0} <= {1} and ", SqlDialect.QuoteIdentifier(revisionPointIdentifierField), contextRevisionPoint.Id);
            // Correlates the subquery to the outer row's entity, so each outer row is compared
            // only with revisions of its own entity.
            isActiveEntityWhereCondition += string.Format("   sub.{0} = {1}.{2} ", SqlDialect.QuoteIdentifier(revisionEntityIdentifierField), SqlDialect.QuoteIdentifier(revisionSourceTableNameOrAlias), SqlDialect.QuoteIdentifier(revisionEntityIdentifierField));
            // With the correlation above, the grouping yields at most one MAX value for the outer
            // row's entity.
            isActiveEntityWhereCondition += string.Format(" Group by sub.{0} ", SqlDialect.QuoteIdentifier(revisionEntityIdentifierField));

            isActiveEntityWhereCondition += " ) ";

            return string.Format(" ( {0} And {1} ) ", deletedRevisionsWhereCondition, isActiveEntityWhereCondition);
        }

        /// <summary>
        /// Returns a condition that holds only when no revision of the same entity lies after the
        /// outer row's revision and at or before the context point.
        /// </summary>
        private static string BuildFutureRevisionCondition(string treeQueryTableName, string sourceTableNameOrAlias, string revisionPointIdentifierField, string entityIdentifierField, RevisionPoint contextRevisionPoint)
        {
            string dbprefix = " ";
            dbprefix += string.Format("( ");
            dbprefix += string.Format("  Select Count(*)");
            dbprefix += string.Format("  From {0} as futureRev", SqlDialect.QuoteIdentifier(treeQueryTableName));
            // Strictly greater than excludes the outer row itself from the count.
            dbprefix += string.Format("  Where futureRev.{0} > {1}.{0} And", SqlDialect.QuoteIdentifier(revisionPointIdentifierField), SqlDialect.QuoteIdentifier(sourceTableNameOrAlias));
            dbprefix += string.Format("        futureRev.{0} <= {1} And", SqlDialect.QuoteIdentifier(revisionPointIdentifierField), contextRevisionPoint.Id);
            dbprefix += string.Format("        futureRev.{0} = {1}.{0}", SqlDialect.QuoteIdentifier(entityIdentifierField), SqlDialect.QuoteIdentifier(sourceTableNameOrAlias));
            // Requiring a count of zero makes the outer row the newest revision up to the context
            // point.
            dbprefix += string.Format(") = 0 ");
            return dbprefix;
        }

        /// <summary>
        /// Base table joins and joins without a context revision point get only the plain On
        /// condition; all other joins also get the revision condition for the target table.
        /// </summary>
        internal static string BuildRevisionJoinFragment(SqlDialect.SqlJoinType joinType, RevisionPoint contextRevisionPoint, bool isBaseTableJoin, string sourceTable,
            string sourceField, string targetTable, string targetField, string targetTableRevisionPointIdentifierField, string targetTableEntityIdentifierField, string targetTableRevisionKindField)
        {
            string joinFragment = BuildJoinFragment(joinType, sourceTable, sourceField, targetTable, targetField);

            if (!isBaseTableJoin && contextRevisionPoint != null)
            {
                // targetTable is passed as the revision-kind source, the table name and the alias,
                // so the target must be referred to by the same name in all three places; empty
                // filter strings skip the filter clause.
                string joinRevisionPointCondition = RevisionSqlUtil.BuildGetEntityRevisionPointCondition(contextRevisionPoint, targetTable, targetTableRevisionKindField,
                    targetTable, targetTable, targetTableRevisionPointIdentifierField, targetTableEntityIdentifierField, string.Empty, string.Empty);

                if (!string.IsNullOrWhiteSpace(joinRevisionPointCondition))
                {
                    // Add additional join condition
                    joinFragment = joinFragment + " And ( " + joinRevisionPointCondition + " ) ";
                }
            }
            return joinFragment;
        }

        private static string BuildJoinFragment(SqlDialect.SqlJoinType joinType, string sourceTable, string sourceField, string targetTable, string targetField)
        {
            // Result shape: " <join type> target On source.sourceField = target.targetField ",
            // with every identifier quoted.
            return string.Format(" {0} {1} On {2}.{3} = {1}.{4} ", SqlDialect.SqlJoinTypeToString(joinType), SqlDialect.QuoteIdentifier(targetTable),
                SqlDialect.QuoteIdentifier(sourceTable), SqlDialect.QuoteIdentifier(sourceField), SqlDialect.QuoteIdentifier(targetField));
        }

        #region Entity type resolution

        /// <summary>
        /// Resolves the Type ID (FullName) of the domain entity that a TreeQueryTable represents.
        /// For revision tables, this unwraps the revision wrapper to get the actual domain entity type.
        /// </summary>
        /// <param name="conditionTable">The tree query table to resolve the type for</param>
        /// <returns>The Type ID (FullName) of the domain entity, or null if it cannot be resolved</returns>
        public static string GetEntityTypeId(TreeQueryTable conditionTable)
        {
            // Non-revision tables already carry the domain entity type id and need no reflection.
            if (!conditionTable.IsRevisionTable)
            {
                return conditionTable.EntityTypeId;
            }

            // Revision tables carry the revision type's full name, which must be turned into a
            // Type before the domain type can be read from it.
            Type revisionType = GetElementType(conditionTable.EntityTypeId);
            if (revisionType == null)
            {
                return null;
            }

            Type entityType = GetEntityTypeFromRevisionEntityType(revisionType);
            if (entityType != null)
            {
                return entityType.FullName;
            }

            return null;
        }

        /// <summary>
        /// Resolves the actual domain entity type from a revision entity type.
        /// Tries to resolve in this order:
        /// 1. Object wrapper registry (for wrapped revision types)
        /// 2. RevisionedEntityType attribute (for non-wrapped revision types)
        /// </summary>
        /// <param name="revisionEntityType">The revision entity type</param>
        /// <returns>The actual domain entity type, or null if it cannot be resolved</returns>
        public static Type GetEntityTypeFromRevisionEntityType(Type revisionEntityType)
        {
            if (revisionEntityType == null)
            {
                return null;
            }

            // The wrapper registry is checked first; the attribute is only consulted when no
            // wrapper is registered for the type.
            RevisionOfDomainEntityWrapper wrapper = RevisionOfDomainEntityWrapper.GetFromType(revisionEntityType);
            if (wrapper != null)
            {
                return wrapper.EntityType;
            }

            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(revisionEntityType);
            if (revisionedEntityTypeAttribute != null)
            {
                return revisionedEntityTypeAttribute.EntityType;
            }

            return null;
        }

        /// <summary>
        /// Resolves a type by its full name, searching all loaded assemblies
        /// </summary>
        /// <param name="fullName">The full name of the type to resolve</param>
        /// <returns>The resolved type, or null if not found</returns>
        private static Type GetElementType(string fullName)
        {
            if (string.IsNullOrWhiteSpace(fullName))
            {
                return null;
            }

            // First try the standard GetType() method
            Type result = Type.GetType(fullName);
            // Type.GetType with a name that is not assembly-qualified searches only the calling
            // assembly and the core library, so other assemblies need the loop below.
            if (result != null)
            {
                return result;
            }

            // If not found, search through all loaded assemblies
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // The first loaded assembly in enumeration order that defines the name wins;
                // assemblies not yet loaded are not searched.
                result = assembly.GetType(fullName);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        #endregion Entity type resolution
    }
}
