/*
 * Turns a tree query and its context into one SQL Select statement made of a select list, a From
 * clause with joins, and a Where clause. The Where clause is built from element identifiers, a
 * context condition, a revision point condition, caller-supplied fragments and a subtype filter,
 * each wrapped in parentheses and joined with And. The From clause starts at the source table, or
 * at the first context join's source table, and adds inner joins for base tables and left outer
 * joins for query joins. When the caller passes the tables it uses, joins that reach none of those
 * tables are left out, and the caller's list grows with every table that the kept joins touch.
 * Hierarchical queries wrap their root condition in a correlated Exists subquery that matches
 * hierarchy paths by prefix.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService {
    /// <summary>
    /// Holds one query and its context, and builds SQL text from them on each ToSqlString call
    /// without caching; the builder methods only read the instance state.
    /// </summary>
    public class TreeQuerySqlStatement {
        private TreeQuery _query;
        private TreeQueryContext _queryContext;
        /// <summary>
        /// Taken from the query when the object is built, so the query's ContextRevisionPoint is
        /// not read again when the statement is rendered.
        /// </summary>
        private RevisionPoint _contextRevisionPoint;

        /// <summary>
        /// Each string is added to the Where clause as it is, wrapped in its own parentheses, after
        /// the context and revision conditions and before the subtype filter.
        /// </summary>
        public List<string> AdditionalWhereConditionFragments { get; set; }

        public TreeQuerySqlStatement(TreeQuery query, TreeQueryContext queryContext) {
            _query = query;
            _queryContext = queryContext;
            _contextRevisionPoint = query.ContextRevisionPoint;
        }

        /// <summary>
        /// Uses the default select list from GetSelectCols and joins every query join, because no
        /// table filter is passed.
        /// </summary>
        public string ToSqlString() {
            var selectFragment = BuildSelectFragment();
            var fromFragment = BuildFromFragment(null);
            var whereFragment = BuildWhereFragment();

            return string.Format("{0} {1} {2}", selectFragment, fromFragment, whereFragment);
        }

        /// <summary>
        /// The caller's column strings become the select list without any quoting or duplicate
        /// check; all joins are still emitted.
        /// </summary>
        public string ToSqlString(List<string> selectCols) {
            var selectFragment = BuildSelectFragment(selectCols);
            var fromFragment = BuildFromFragment(null);
            var whereFragment = BuildWhereFragment();

            return string.Format("{0} {1} {2}", selectFragment, fromFragment, whereFragment);
        }

        /// <summary>
        /// usedQueryTables limits which query joins and base tables are joined, and the method adds
        /// the tables of the kept joins to that list.
        /// </summary>
        public string ToSqlString(List<string> selectCols, List<TreeQueryTable> usedQueryTables) {
            var selectFragment = BuildSelectFragment(selectCols);
            var fromFragment = BuildFromFragment(usedQueryTables);
            var whereFragment = BuildWhereFragment();

            return string.Format("{0} {1} {2}", selectFragment, fromFragment, whereFragment);
        }

        /// <summary>
        /// The fragment order is identifier condition, context condition, revision point condition,
        /// additional fragments, then subtype condition; null fragments are skipped.
        /// </summary>
        private string BuildWhereFragment() {
            List<string> conditionsFragments = new List<string>();
            string fragment;

            fragment = BuildIdConditionWhereFragment();
            if (fragment != null) {
                conditionsFragments.Add(fragment);
            }

            var contextRevisionPointConditionAdded = false;

            // The out flag tells whether the context condition already applied the revision point,
            // so the revision point is not filtered twice.
            fragment = BuildContextConditionWhereFragment(out contextRevisionPointConditionAdded);
            if (fragment != null) {
                conditionsFragments.Add(fragment);
            }

            if (!contextRevisionPointConditionAdded) {
                fragment = BuildRevisionPointCondition();

                if (fragment != null) {
                    conditionsFragments.Add(fragment);
                }
            }

            if (AdditionalWhereConditionFragments != null) {
                conditionsFragments.AddRange(AdditionalWhereConditionFragments);
            }

            // Filters the source table to its own subtype name; this returns null when the table
            // has no subtype column or the name is blank.
            fragment = BuildDomainElementSubTypeCondition(_query.SourceTable, _query.SourceTable.EntitySubTypeName);
            if (fragment != null) {
                conditionsFragments.Add(fragment);
            }

            // With fragments "a" and "b" the result is " Where (a) And (b)"; with none the result
            // is empty, so the statement has no Where clause.
            if (conditionsFragments.Count > 0) {
                return string.Format(" Where ({0})", string.Join(") And (", conditionsFragments));
            } else {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null when there is no revision point. Otherwise the condition goes on the table
        /// that opens the From clause, which is the first context join's source table whenever
        /// context joins exist, matching BuildFromFragmentForTable.
        /// </summary>
        private string BuildRevisionPointCondition() {
            if (_contextRevisionPoint == null) {
                return null;
            }

            var conditionTable = _query.SourceTable;
            if (_query.ContextTreeQueryJoins.Count > 0) {
                conditionTable = _query.ContextTreeQueryJoins[0].SourceTable;
            }

            return RevisionSqlUtil.BuildContextRevisionPointWhereConditionFragment(conditionTable, _contextRevisionPoint, false);
        }

        /// <summary>
        /// Builds "alias.field = 'value'" for a table's subtype column; the caller must check for
        /// null, which means no filter applies.
        /// </summary>
        public static string BuildDomainElementSubTypeCondition(TreeQueryTable table, string domainElementSubtypeName) {
            if (string.IsNullOrWhiteSpace(table.EntitySubTypeNameField) || string.IsNullOrWhiteSpace(domainElementSubtypeName)) {
                return null;
            }

            var condition = string.Format("{0}.{1} = {2}", SqlDialect.QuoteIdentifier(table.TableAlias),
                                                           SqlDialect.QuoteIdentifier(table.EntitySubTypeNameField),
                                                           SqlDialect.QuoteValue(domainElementSubtypeName));

            return condition;
        }

        /// <summary>
        /// Returns null for a null property; otherwise this uses the property's table and field as
        /// the column to match.
        /// </summary>
        private string BuildContextIdentifierWhereFragment(TreeQueryColumnValueProperty property, List<string> contextIdentifiers) {
            if (property == null) {
                return null;
            }

            return BuildContextIdentifierWhereFragment(property.Table, property.FieldName, contextIdentifiers);
        }

        /// <summary>
        /// Returns null for a null property; otherwise the property's column is compared with a
        /// column of the outer (parent) query.
        /// </summary>
        private string BuildContextIdentifierWhereFragment(TreeQueryColumnValueProperty property, string refContextTableName, string refContextColumnName) {
            if (property == null) {
                return null;
            }

            return BuildContextIdentifierWhereFragment(property.Table, property.FieldName, refContextTableName, refContextColumnName);
        }

        /// <summary>
        /// Builds "alias.col In (v1,v2)" with each identifier quoted as a value; a blank column or
        /// a null or empty identifier list gives null rather than an empty In list.
        /// </summary>
        private string BuildContextIdentifierWhereFragment(TreeQueryTable tableInfo, string contextColumnName, List<string> contextIdentifiers) {
            if (string.IsNullOrWhiteSpace(contextColumnName) || contextIdentifiers == null || contextIdentifiers.Count == 0) {
                return null;
            }

            var fragment = string.Format("{0}.{1} In ({2})", SqlDialect.QuoteIdentifier(tableInfo.TableAlias), 
                                                             SqlDialect.QuoteIdentifier(contextColumnName), 
                                                             string.Join(",", contextIdentifiers.Select(SqlDialect.QuoteValue)));
            return fragment;
        }

        /// <summary>
        /// Selects the given elements together with everything below them: a temporary copy of the
        /// query serves as the root, and its identifier column is restricted to the given
        /// identifiers.
        /// </summary>
        private string BuildIdConditionWhereFragmentForRecursiveQuery() {
            if (_queryContext.ElementIdentifiers == null || _queryContext.ElementIdentifiers.Count == 0) {
                return null;
            }

            // The alias tag keeps the root query's tables apart from the outer query's tables, so
            // the subquery can refer to both.
            var contextRootQuery = TreeQuerySqlService.CreateTempQuery(_query.RiaSession, _query, "elementContextRoot");
            return BuildContextParentExistsByHierarchicalId(_query.SourceTable, contextRootQuery, BuildContextIdentifierWhereFragment(contextRootQuery.SourceTable, contextRootQuery.SourceTable.EntityIdentifierField, _queryContext.ElementIdentifiers), _query.ContextRevisionPoint);
        }

        /// <summary>
        /// Works like the element variant, but the root is restricted on the context property's
        /// column, mapped onto the root query's copy of that table.
        /// </summary>
        private string BuildContextIdentifierWhereFragmentForRecursiveQuery(TreeQueryColumnValueProperty contextProperty, List<string> contextConditionIdentifiers) {

            var aliasToTargetContextRootQueryTablesMap = new Dictionary<string, TreeQueryTable>();
            var contextRootQuery = TreeQuerySqlService.CreateTempQuery(_query.RiaSession, _query, "contextRoot", out aliasToTargetContextRootQueryTablesMap);
            // The map is keyed by the outer query's table aliases; if the context property's alias
            // is not in it, the dictionary indexer throws KeyNotFoundException.
            var targetContextProperty = new TreeQueryColumnValueProperty(aliasToTargetContextRootQueryTablesMap[contextProperty.Table.TableAlias], contextProperty.PropertyType, contextProperty.FieldName);

            return BuildContextParentExistsByHierarchicalId(_query.SourceTable, contextRootQuery, BuildContextIdentifierWhereFragment(targetContextProperty, contextConditionIdentifiers), _query.ContextRevisionPoint);
        }

        /// <summary>
        /// Produces a correlated Exists subquery: a root row must meet the given condition, and the
        /// outer row's hierarchy path must start with that root's path.
        /// </summary>
        private string BuildContextParentExistsByHierarchicalId(TreeQueryTable querySourceTable, TreeQuery contextRootQuery, string contextRootWhereCondition, RevisionPoint contextRevisionPoint) {

            var contextRootWhereFragments = new List<string>();
            contextRootWhereFragments.Add(contextRootWhereCondition);

            // Prefix match on hierarchy paths: root path "/1/4/" matches outer paths "/1/4/" and
            // "/1/4/9/" but not "/1/5/", so the root itself and its descendants qualify.
            var elementCondition = string.Format("{0}.{1} Like {2}.{3} + '%'",
                                                  SqlDialect.QuoteIdentifier(querySourceTable.HierarchyIdPathTable.TableAlias),
                                                  SqlDialect.QuoteIdentifier(querySourceTable.HierarchyIdPathTable.HierarchyIdPathField),
                                                  SqlDialect.QuoteIdentifier(contextRootQuery.SourceTable.HierarchyIdPathTable.TableAlias),
                                                  SqlDialect.QuoteIdentifier(contextRootQuery.SourceTable.HierarchyIdPathTable.HierarchyIdPathField));
            contextRootWhereFragments.Add(elementCondition);

            // The subquery's From clause joins all of the root query's joins, with no used-table
            // filtering, and applies the revision point to them.
            var contextRootFromFragment = BuildFromFragment(contextRootQuery.SourceTable, contextRootQuery.TreeQueryJoins, contextRootQuery.ContextTreeQueryJoins, contextRevisionPoint);
            var contextRootExistsFragment = string.Format(" Exists (Select 'x' {0} Where ({1}) ) ", contextRootFromFragment, string.Join(") And (", contextRootWhereFragments));

            return contextRootExistsFragment;
        }

        /// <summary>
        /// Builds a correlated equality "alias.col = refTable.refCol" against the parent query; any
        /// blank name gives null.
        /// </summary>
        private string BuildContextIdentifierWhereFragment(TreeQueryTable tableInfo, string contextColumnName, string refContextTableName, string refContextColumnName) {
            if (string.IsNullOrWhiteSpace(contextColumnName) || string.IsNullOrWhiteSpace(refContextTableName) || string.IsNullOrWhiteSpace(refContextColumnName)) {
                return null;
            }

            var fragment = string.Format("{0} = {1}",
                SqlDialect.QuoteField(tableInfo.TableAlias, contextColumnName),
                SqlDialect.QuoteField(refContextTableName, refContextColumnName));
            return fragment;
        }

        /// <summary>
        /// Chooses one context condition. Without a revision point it tries, in this order,
        /// explicit identifiers, then a correlation with the parent query's context identifier,
        /// then a correlation with the parent's element identifier. When none of these applies, or
        /// a revision point is set, the shared revision path at the end runs if a context property
        /// exists.
        /// </summary>
        private string BuildContextConditionWhereFragment(out bool contextRevisionPointConditionAdded) {
            contextRevisionPointConditionAdded = false;

            // if there is no context revision point, the context entity itself is enough to select context elements
            if (_contextRevisionPoint == null) {
                // Explicit identifiers take priority over the parent-field kinds, and only this
                // case supports hierarchical selection.
                if (_queryContext.ContextConditionIdentifiers != null && _queryContext.ContextConditionIdentifiers.Count > 0) {
                    if (_query.RecursiveSubQueryForSelectByHierarchicalId != null) {
                        return BuildContextIdentifierWhereFragmentForRecursiveQuery(_queryContext.ContextProperty, _queryContext.ContextConditionIdentifiers);
                    }

                    return BuildContextIdentifierWhereFragment(_queryContext.ContextProperty, _queryContext.ContextConditionIdentifiers);
                }

                // The outer query's context column must equal the parent query's identifier
                // column; hierarchical selection is rejected here with NotSupportedException.
                if (_queryContext.ContextKind == Constants.TreeQueryContextKind.OtherContextIdentifiersReferencingParentField && _query.ParentQueryContextIdentifierTable != null) {
                    if (_query.RecursiveSubQueryForSelectByHierarchicalId != null) {
                        throw new System.NotSupportedException("Query data by hierarchical id is only supported for given context elements");
                    }

                    return BuildContextIdentifierWhereFragment(_queryContext.ContextProperty, _query.ParentQueryContextIdentifierTable.TableAlias, _query.ParentQueryContextIdentifierFieldName);
                }

                if (_queryContext.ContextKind == Constants.TreeQueryContextKind.ElementIdentifiersReferencingParentField && _query.ParentQueryContextIdentifierTable != null) {
                    if (_query.RecursiveSubQueryForSelectByHierarchicalId != null) {
                        throw new System.NotSupportedException("Query data by hierarchical id is only supported for given context elements");
                    }

                    // As in the From clause, the first context join's source table stands in for
                    // the source table whenever context joins exist.
                    var refContextTable = _query.SourceTable;
                    if (_query.ContextTreeQueryJoins.Count > 0) {
                        refContextTable = _query.ContextTreeQueryJoins.First().SourceTable;
                    }

                    return BuildContextIdentifierWhereFragment(refContextTable, refContextTable.EntityIdentifierField, _query.ParentQueryContextIdentifierTable.TableAlias, _query.ParentQueryContextIdentifierFieldName);
                }
            }

            // With no context property there is nothing to filter, and the flag stays false, so
            // BuildWhereFragment adds the plain revision point condition instead.
            if (_queryContext.ContextProperty == null) {
                return null;
            }

            // From here on the helper builds the revision point condition together with the
            // context condition, so the separate revision condition must be skipped.
            contextRevisionPointConditionAdded = true;
            if (_query.RecursiveSubQueryForSelectByHierarchicalId != null) {
                return RevisionSqlUtil.BuildContextRevisionPointWhereConditionFragmentForRecursiveQuery(_query.SourceTable, _queryContext.ContextProperty.Table, _contextRevisionPoint,
                                                                                                        _queryContext.ContextProperty.FieldName, _queryContext.ContextConditionIdentifiers);
            } else {
               return RevisionSqlUtil.BuildContextRevisionPointWhereConditionFragment(_queryContext.ContextProperty.Table, _contextRevisionPoint,
                                                                                                        _queryContext.ContextProperty.FieldName, _queryContext.ContextConditionIdentifiers, false);
            }
        }

        /// <summary>
        /// A hierarchical query matches descendants of the given elements through an Exists
        /// subquery; otherwise it matches the source table's entity identifiers directly.
        /// </summary>
        private string BuildIdConditionWhereFragment() {
            if (_query.RecursiveSubQueryForSelectByHierarchicalId != null) {
                return BuildIdConditionWhereFragmentForRecursiveQuery();
            } else {
                return BuildContextIdentifierWhereFragment(_query.SourceTable, _query.SourceTable.EntityIdentifierField, _queryContext.ElementIdentifiers);
            }
        }

        private string BuildSelectFragment() {
            return BuildSelectFragment(GetSelectCols());
        }

        /// <summary>
        /// Builds the default select list in a fixed order: identifiers, version, deleted stub,
        /// type metadata, then columns needed by each property kind, and finally the context
        /// property. Each entry is "alias.field as alias", and AddSelectCol drops exact duplicates.
        /// </summary>
        internal IEnumerable<string> GetSelectCols() {
            var selectCols = new List<string>();

            AddSelectCol(selectCols, _query.SourceTable.TableAlias, _query.SourceTable.TableIdentifierField, _query.SourceTable.TableIdentifierAlias);

            // The entity identifier is selected separately only when its field or its alias
            // differs from the table identifier's.
            if (_query.SourceTable.TableIdentifierField != _query.SourceTable.EntityIdentifierField || _query.SourceTable.TableIdentifierAlias != _query.SourceTable.EntityIdentifierAlias) {
                AddSelectCol(selectCols, _query.SourceTable.TableAlias, _query.SourceTable.EntityIdentifierField, _query.SourceTable.EntityIdentifierAlias);
            }

            // The version column is read from the source table's version table alias, which can be
            // a different joined table.
            AddSelectCol(selectCols, _query.SourceTable.VersionTable.TableAlias, _query.SourceTable.VersionField, _query.SourceTable.VersionAlias);

            AddDeletedRevisionStubColumnForRevisionEntityIdToSelectList(selectCols, _query.SourceTable);

            // The type name, hierarchy path, stereotype and current state columns are all selected
            // only when the source table has a type name table; each of their tables is then read
            // without a null check.
            if (_query.SourceTable.EntityTypeNameTable != null) {
                AddSelectCol(selectCols, _query.SourceTable.EntityTypeNameTable.TableAlias, _query.SourceTable.EntityTypeNameField, _query.SourceTable.EntityTypeNameAlias);
                AddSelectCol(selectCols, _query.SourceTable.HierarchyIdPathTable.TableAlias, _query.SourceTable.HierarchyIdPathField, _query.SourceTable.HierarchyIdPathAlias);
                AddSelectCol(selectCols, _query.SourceTable.StereoTypeIdTable.TableAlias, _query.SourceTable.StereoTypeIdField, _query.SourceTable.StereoTypeIdAlias);
                AddSelectCol(selectCols, _query.SourceTable.CurrentStateIdTable.TableAlias, _query.SourceTable.CurrentStateIdField, _query.SourceTable.CurrentStateIdAlias);

                // The owner stereotype column is added only when its alias is set on the type name
                // table.
                if (!string.IsNullOrEmpty(_query.SourceTable.EntityTypeNameTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierAlias)) {
                    AddSelectCol(selectCols, _query.SourceTable.EntityTypeNameTable.TableAlias, _query.SourceTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField, _query.SourceTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierAlias);
                }
            }

            // User-defined properties need the owning row's identifier and the owner's stereotype
            // identifier, which are selected only when the property's table has an owner table.
            foreach (var property in _query.TreeQueryProperties.Where(pi => pi is TreeQueryElementUserDefinedProperty)) {
                if (property.Table.ElementUserdefinedPropertiesOwnerTable != null) {
                    AddSelectCol(selectCols, property.Table.TableAlias, property.Table.EntityIdentifierField, property.Table.EntityIdentifierAlias);
                    AddSelectCol(selectCols, property.Table.ElementUserdefinedPropertiesOwnerTable.TableAlias, property.Table.ElementUserdefinedPropertiesOwnerTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField, property.Table.ElementUserdefinedPropertiesOwnerTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierAlias);
                }
            }

            // Calculated properties whose table has a hierarchy path table get that table's entity
            // identifier and path in the select list.
            foreach (TreeQueryCalculatedProperty calculatedProperty in _query.TreeQueryProperties.Where(pi => pi is TreeQueryCalculatedProperty)) {
                if (calculatedProperty.Table.HierarchyIdPathTable != null) {
                    AddSelectCol(selectCols, calculatedProperty.Table.TableAlias, calculatedProperty.Table.EntityIdentifierField, calculatedProperty.Table.EntityIdentifierAlias);
                    AddSelectCol(selectCols, calculatedProperty.Table.HierarchyIdPathTable.TableAlias, calculatedProperty.Table.HierarchyIdPathField, calculatedProperty.Table.HierarchyIdPathAlias);
                }
            }

            // Every column-value property is selected. When the property is its table's entity
            // identifier, metadata columns for that entity follow.
            foreach (TreeQueryColumnValueProperty property in _query.TreeQueryProperties.Where(pi => pi is TreeQueryColumnValueProperty)) {
                AddSelectCol(selectCols, property);

                // Revision tables add their table identifier, revision point and deleted stub
                // instead of a version column; non-revision tables add the version column.
                if (property.FieldName == property.Table.EntityIdentifierField) {
                    if (property.Table.IsRevisionTable) {
                        AddAdditionalColumnsForRevisionEntityIdToSelectList(selectCols, property.Table);
                    }
                    if (property.Table.EntityTypeNameTable != null) {
                        AddSelectCol(selectCols, property.Table.EntityTypeNameTable.TableAlias, property.Table.EntityTypeNameField, property.Table.EntityTypeNameAlias);
                    }
                    if (!property.Table.IsRevisionTable && property.Table.VersionTable != null) {
                        AddSelectCol(selectCols, property.Table.VersionTable.TableAlias, property.Table.VersionField, property.Table.VersionAlias);
                    }
                    if (property.Table.StereoTypeIdTable != null) {
                        AddSelectCol(selectCols, property.Table.StereoTypeIdTable.TableAlias, property.Table.StereoTypeIdField, property.Table.StereoTypeIdAlias);
                    }
                    if (property.Table.CurrentStateIdTable != null) {
                        AddSelectCol(selectCols, property.Table.CurrentStateIdTable.TableAlias, property.Table.CurrentStateIdField, property.Table.CurrentStateIdAlias);
                    }
                    if (property.Table.HierarchyIdPathTable != null) {
                        AddSelectCol(selectCols, property.Table.HierarchyIdPathTable.TableAlias, property.Table.HierarchyIdPathField, property.Table.HierarchyIdPathAlias);
                    }
                }
            }

            // The context column is added last so its value can be read with each row; it is
            // skipped when it duplicates a column already listed.
            if (_queryContext != null && _queryContext.ContextProperty != null) {
                AddSelectCol(selectCols, _queryContext.ContextProperty);
            }
            return selectCols;
        }

        /// <summary>
        /// There is no check for an empty list; no columns gives "Select " with nothing after it.
        /// </summary>
        private string BuildSelectFragment(IEnumerable<string> selectCols) {
            return "Select " + string.Join(", ", selectCols);
        }

        /// <summary>
        /// Selects the row identifier and revision point of a revision table plus its deleted stub,
        /// so a revision row can be told apart from the entity it belongs to.
        /// </summary>
        private void AddAdditionalColumnsForRevisionEntityIdToSelectList(List<string> cols, TreeQueryTable table) {
            AddSelectCol(cols, table.TableAlias, table.TableIdentifierField, table.TableIdentifierAlias);
            AddSelectCol(cols, table.TableAlias, table.RevisionPointIdentifierField, table.RevisionPointIdentifierAlias);
            AddDeletedRevisionStubColumnForRevisionEntityIdToSelectList(cols, table);
        }

        /// <summary>
        /// Added only for revision tables that have a deleted stub table.
        /// </summary>
        private void AddDeletedRevisionStubColumnForRevisionEntityIdToSelectList(List<string> cols, TreeQueryTable table) {
            if (table.IsRevisionTable && table.DeletedRevisionStubTable != null) {
                AddSelectCol(cols, table.DeletedRevisionStubTable.TableAlias, table.DeletedRevisionStubField, table.DeletedRevisionStubAlias);
            }
        }

        private void AddSelectCol(List<string> cols, TreeQueryColumnValueProperty columnValueProperty) {
            AddSelectCol(cols, columnValueProperty.Table.TableAlias, columnValueProperty.FieldName, columnValueProperty.FieldAlias);
        }

        /// <summary>
        /// All three names are quoted. Duplicate checking compares the finished string, so one
        /// column under two different aliases is listed twice.
        /// </summary>
        private void AddSelectCol(List<string> cols, string tableAlias, string fieldName, string fieldAlias) {
            var fragment = string.Format("{0}.{1} as {2}", SqlDialect.QuoteIdentifier(tableAlias), SqlDialect.QuoteIdentifier(fieldName), SqlDialect.QuoteIdentifier(fieldAlias));

            if (!cols.Contains(fragment)) {

                cols.Add(fragment);
            }
        }

        /// <summary>
        /// A null usedQueryTables means every query join is emitted. Otherwise the used joins are
        /// found first, and their tables are added to the caller's list before the From clause is
        /// built, so the base-table checks below see them.
        /// </summary>
        private string BuildFromFragment(List<TreeQueryTable> usedQueryTables) {
            List<TreeQueryJoin> usedTreeQueryJoins = null;

            if (usedQueryTables != null) {
                usedTreeQueryJoins = GetUsedTreeQueryJoins(_query.TreeQueryJoins, usedQueryTables);
                AddUsedTablesForTreeQueryJoins(usedTreeQueryJoins, usedQueryTables);
            }

            // The source table, or the context join chain, opens the From clause before any left
            // outer query joins.
            var result = BuildFromFragmentForTable(_query.SourceTable, _query.ContextTreeQueryJoins, _contextRevisionPoint, usedQueryTables);

            // Joins are emitted in the query's own order, so a join whose source table comes from
            // an earlier join still follows that join.
            foreach (var queryJoin in _query.TreeQueryJoins) {
                if (usedTreeQueryJoins == null || usedTreeQueryJoins.Contains(queryJoin)) {
                    result += BuildJoinFragment(queryJoin, SqlDialect.SqlJoinType.LeftOuterJoin, _contextRevisionPoint, usedQueryTables);
                }
            }

            return result;
        }

        /// <summary>
        /// Adds each join's source and target table, after narrowing them to the named base tables,
        /// to the used list without duplicates.
        /// </summary>
        private static void AddUsedTablesForTreeQueryJoins(List<TreeQueryJoin> queryJoins, List<TreeQueryTable> usedQueryTables) {
            foreach (var queryJoin in queryJoins) {
                var sourceTable = queryJoin.SourceTable;
                var targetTable = queryJoin.TargetTable;
                
                if (!string.IsNullOrWhiteSpace(queryJoin.SourceBaseTableEntityName)) {
                    sourceTable = sourceTable.BaseTableByEntityName(queryJoin.SourceBaseTableEntityName);
                }

                if (!string.IsNullOrWhiteSpace(queryJoin.TargetBaseTableEntityName)) {
                    targetTable = targetTable.BaseTableByEntityName(queryJoin.TargetBaseTableEntityName);
                }

                if (!usedQueryTables.Contains(sourceTable)) {
                    usedQueryTables.Add(sourceTable);
                }
                if (!usedQueryTables.Contains(targetTable)) {
                    usedQueryTables.Add(targetTable);
                }

                // A join narrowed to a base table later rejoins the derived tables above it, so
                // the full chain from the declared target table down to its bases is marked used.
                if( !string.IsNullOrWhiteSpace( queryJoin.TargetBaseTableEntityName) ) {
                    AddTableWithBaseTables(usedQueryTables, queryJoin.TargetTable);
                }
            }
        }

        /// <summary>
        /// Takes the joins whose target, or any base of the target, is used, then adds the joins
        /// that those joins depend on.
        /// </summary>
        private static List<TreeQueryJoin> GetUsedTreeQueryJoins(List<TreeQueryJoin> queryJoins, List<TreeQueryTable> usedQueryTables) {
            var usedQueryJoins = GetTreeQueryJoinsFromUsedTables(queryJoins, usedQueryTables);
            AddDependentJoins(queryJoins, usedQueryJoins);
            return usedQueryJoins;
        }

        /// <summary>
        /// Repeats passes until no join is added. An unused join is added when its target table, or
        /// one of its bases, is the source of a used join or a base of such a source.
        /// </summary>
        private static void AddDependentJoins(List<TreeQueryJoin> allQueryJoins, List<TreeQueryJoin> usedQueryJoins) {
            // Source tables of the used joins, with their base chains; a join that produces one of
            // these tables must also be emitted.
            var joinTables = new List<TreeQueryTable>();
            foreach (var queryJoin in usedQueryJoins) {
                AddTableWithBaseTables(joinTables, queryJoin.SourceTable);
            }

            // Example: with A->B used and X->A, Y->X unused, the first pass adds X->A (its target
            // A is a source) and then Y->X (X was just added), and a further pass finds nothing,
            // so the loop stops. Each pass adds a new join or ends the loop, so it terminates.
            var joinTablesChanged = true;
            while (joinTablesChanged) {
                joinTablesChanged = false;
                foreach ( var queryJoin in allQueryJoins ) {
                    if( !usedQueryJoins.Contains( queryJoin )) {
                        var queryJoinTables = new List<TreeQueryTable>();
                        AddTableWithBaseTables(queryJoinTables, queryJoin.TargetTable);

                        foreach (var queryJoinTable in queryJoinTables) {
                            if (joinTables.Contains(queryJoinTable)) {
                                joinTablesChanged = true;
                                usedQueryJoins.Add(queryJoin);
                                AddTableWithBaseTables(joinTables, queryJoin.SourceTable);
                                break;
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Walks from the table through each BaseTable to the root, adding every table that is not
        /// already listed.
        /// </summary>
        private static void AddTableWithBaseTables(List<TreeQueryTable> tables, TreeQueryTable table) {
            for (var nextTable = table; nextTable != null; nextTable = nextTable.BaseTable) {
                if (!tables.Contains(nextTable)) {
                    tables.Add(nextTable);
                }
            }
        }

        /// <summary>
        /// A null list returns the caller's list itself, not a copy.
        /// </summary>
        private static List<TreeQueryJoin> GetTreeQueryJoinsFromUsedTables(List<TreeQueryJoin> queryJoins, List<TreeQueryTable> usedQueryTables) {
            // add all table joins if no usedQueryTables are in list
            if (usedQueryTables == null) {
                return queryJoins;
            }

            var usedQueryJoins = new List<TreeQueryJoin>();
            foreach (var queryJoin in queryJoins) {

                if( IsUsedTreeQueryJoin( queryJoin, usedQueryTables )) {
                    usedQueryJoins.Add(queryJoin);
                }
            }

            return usedQueryJoins;
        }

        /// <summary>
        /// A join is used when its target table or any table in the target's base chain is in the
        /// list.
        /// </summary>
        private static bool IsUsedTreeQueryJoin(TreeQueryJoin queryJoin, List<TreeQueryTable> usedQueryTables) {

            // add all table joins if no usedQueryTables are in list
            if (usedQueryTables == null) {
                return true;
            }

            for (var nextTable = queryJoin.TargetTable; nextTable != null; nextTable = nextTable.BaseTable) {
                if (usedQueryTables.Contains(nextTable)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Static form for subqueries: every join is emitted as a left outer join with the revision
        /// point applied, and no used-table filtering.
        /// </summary>
        public static string BuildFromFragment(TreeQueryTable sourceTable, List<TreeQueryJoin> queryJoins, List<TreeQueryJoin> contextQueryJoins, RevisionPoint contextRevisionPoint) {
            var result = BuildFromFragmentForTable(sourceTable, contextQueryJoins, contextRevisionPoint);

            foreach (var queryJoin in queryJoins) {
                result += BuildJoinFragment(queryJoin, SqlDialect.SqlJoinType.LeftOuterJoin, contextRevisionPoint, null);
            }

            return result;
        }

        public static string BuildFromFragmentForTable(TreeQueryTable sourceTable, List<TreeQueryJoin> contextQueryJoins, RevisionPoint contextRevisionPoint) {
            return BuildFromFragmentForTable(sourceTable, contextQueryJoins, contextRevisionPoint, null);
        }

        /// <summary>
        /// When context joins exist, the From clause opens at the first context join's source
        /// table, and each context join follows as an inner join with the revision point. The
        /// source table itself is not added, and usedQueryTables is not applied to these joins.
        /// </summary>
        public static string BuildFromFragmentForTable(TreeQueryTable sourceTable, List<TreeQueryJoin> contextQueryJoins, RevisionPoint contextRevisionPoint, List<TreeQueryTable> usedQueryTables) {
            var result = "";

            if (contextQueryJoins != null) {
                foreach (var contextQueryJoin in contextQueryJoins) {
                    // The source table is written only once, before the first context join; later
                    // iterations only append joins.
                    if (string.IsNullOrWhiteSpace(result)) {
                        result += BuildFromFragmentForTable(contextQueryJoin.SourceTable);
                    }

                    result += BuildJoinFragment(contextQueryJoin, SqlDialect.SqlJoinType.InnerJoin, contextRevisionPoint, null);
                }
            }

            // Falls back to the source table, with its base tables, when the context join list is
            // null or empty.
            if (string.IsNullOrWhiteSpace(result)) {
                result = BuildFromFragmentForTable(sourceTable, usedQueryTables);
            }

            return result;
        }

        public static string BuildFromFragmentForTable(TreeQueryTable sourceTable) {
            return BuildFromFragmentForTable(sourceTable, null);
        }

        /// <summary>
        /// Writes "From table alias" and inner joins the base tables, filtered by subtype name but
        /// without a revision point; a base chain that is not used adds nothing.
        /// </summary>
        public static string BuildFromFragmentForTable(TreeQueryTable sourceTable, List<TreeQueryTable> usedQueryTables) {
            var fragment = string.Format("From {0} {1}", SqlDialect.QuoteIdentifier(sourceTable.TableName), SqlDialect.QuoteIdentifier(sourceTable.TableAlias));

            if (sourceTable.BaseTable != null) {
                fragment += BuildJoinFragmentForTableWithBaseTables(sourceTable, sourceTable.BaseTable, sourceTable.TableIdentifierField, sourceTable.BaseTable.TableIdentifierField, SqlDialect.SqlJoinType.InnerJoin, sourceTable.EntitySubTypeName, null, usedQueryTables);
            }

            return fragment;
        }

        /// <summary>
        /// Adds a join to targetTable and its used base tables, with an optional revision condition
        /// and subtype filter appended after the On clause. It returns an empty string when neither
        /// a revision point nor any used table in the target's chain requires the join.
        /// </summary>
        private static string BuildJoinFragmentForTableWithBaseTables(TreeQueryTable sourceTable, TreeQueryTable targetTable, string sourceField, string targetField, SqlDialect.SqlJoinType joinType, string domainElementSubTypeName, RevisionPoint contextRevisionPoint, List<TreeQueryTable> usedQueryTables) {
            var subTypeCondition = string.Empty;
            if (!string.IsNullOrWhiteSpace(domainElementSubTypeName)) {
                // The subtype filter goes on the first table in the target's base chain that has a
                // subtype column.
                for (var nextTable = targetTable; nextTable != null; nextTable = nextTable.BaseTable) {
                    if (!string.IsNullOrWhiteSpace(nextTable.EntitySubTypeNameField)) {
                        // Marking that table as used happens before the check below, so a subtype
                        // filter always keeps the join even when no other table in the chain was
                        // used.
                        if (usedQueryTables != null && !usedQueryTables.Contains(nextTable)) {
                            usedQueryTables.Add(nextTable);
                        }

                        subTypeCondition = string.Format("And {0}.{1} = {2}",
                                                         SqlDialect.QuoteIdentifier(nextTable.TableAlias),
                                                         SqlDialect.QuoteIdentifier(nextTable.EntitySubTypeNameField),
                                                         SqlDialect.QuoteValue(domainElementSubTypeName));
                        break;
                    }
                }
            }

            // With a revision point the join is always kept, because the revision condition is
            // attached to it.
            if (contextRevisionPoint == null && !IsUsedBaseTable(targetTable, usedQueryTables) ) {
                return string.Empty;
            }

            var fragment = InternalBuildJoinFragmentForTableWithBaseTables(sourceTable, targetTable, sourceField, targetField, joinType, usedQueryTables);
            if (contextRevisionPoint != null) {
                var contextCondition = RevisionSqlUtil.BuildContextRevisionPointWhereConditionFragment(targetTable, contextRevisionPoint, targetField, sourceTable.TableAlias, sourceField, true);
                if (!string.IsNullOrWhiteSpace(contextCondition)) {
                    fragment += " And ( " + contextCondition + " ) ";
                }
            }

            if (!string.IsNullOrWhiteSpace(subTypeCondition)) {
                fragment += subTypeCondition;
            }

            return fragment;
        }

        /// <summary>
        /// Null means all tables count as used. Otherwise the table counts as used if it, or any
        /// table in its base chain, is listed.
        /// </summary>
        private static bool IsUsedBaseTable(TreeQueryTable table, IEnumerable<TreeQueryTable> usedQueryTables) {
            if (usedQueryTables == null) {
                return true;
            }

            for (var nextTable = table; nextTable != null; nextTable = nextTable.BaseTable) {
                if (usedQueryTables.Contains(nextTable) ) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses nested join syntax, in which the base table's join sits between the target table
        /// and the target's On clause. For example, "Inner Join D d Inner Join B b On d.id = b.id
        /// On s.x = d.y" binds D to B before the outer On condition runs.
        /// </summary>
        private static string InternalBuildJoinFragmentForTableWithBaseTables(TreeQueryTable sourceTable, TreeQueryTable targetTable, string sourceField, string targetField, SqlDialect.SqlJoinType joinType, List<TreeQueryTable> usedQueryTables) {
            string fragment = "";

            fragment += string.Format(" {0} {1} {2} ",
                                        SqlDialect.SqlJoinTypeToString(joinType),
                                        SqlDialect.QuoteIdentifier(targetTable.TableName),
                                        SqlDialect.QuoteIdentifier(targetTable.TableAlias));

            // Each base level is joined only when it or one of its own bases is used; otherwise
            // the chain is cut off at that point.
            if (targetTable.BaseTable != null && IsUsedBaseTable(targetTable.BaseTable, usedQueryTables) ) {
                fragment += InternalBuildJoinFragmentForTableWithBaseTables(targetTable, targetTable.BaseTable, targetTable.TableIdentifierField, targetTable.BaseTable.TableIdentifierField, SqlDialect.SqlJoinType.InnerJoin, usedQueryTables);
            }

            fragment += string.Format(" On {0}.{1} = {2}.{3} ",
                SqlDialect.QuoteIdentifier(sourceTable.TableAlias), SqlDialect.QuoteIdentifier(sourceField),
                SqlDialect.QuoteIdentifier(targetTable.TableAlias), SqlDialect.QuoteIdentifier(targetField));

            return fragment;
        }

        /// <summary>
        /// Resolves a join whose ends are narrowed to named base tables. The base table is joined
        /// first, and then each derived table between the declared target and that base is joined
        /// back in.
        /// </summary>
        private static string BuildJoinFragment(TreeQueryJoin queryJoin, SqlDialect.SqlJoinType sqlJoinType, RevisionPoint contextRevisionPoint, List<TreeQueryTable> usedQueryTables) {
            var sourceTable = queryJoin.SourceTable;
            var targetTable = queryJoin.TargetTable;
            if (!string.IsNullOrWhiteSpace(queryJoin.SourceBaseTableEntityName)) {
                sourceTable = sourceTable.BaseTableByEntityName(queryJoin.SourceBaseTableEntityName);
            }

            if (!string.IsNullOrWhiteSpace(queryJoin.TargetBaseTableEntityName)) {
                targetTable = targetTable.BaseTableByEntityName(queryJoin.TargetBaseTableEntityName);
            }

            // The subtype comes from the narrowed target; if it is blank, the first non-blank
            // subtype found while walking the derived tables is used instead.
            var domainElementSubTypeName = targetTable.EntitySubTypeName;
            var fragment = BuildJoinFragmentForTableWithBaseTables(sourceTable, targetTable, queryJoin.SourceField, queryJoin.TargetField, sqlJoinType, domainElementSubTypeName, contextRevisionPoint, usedQueryTables);

            // Rejoining the derived tables keeps their columns and subtype filter available after
            // the join was made through a base table.
            if (!string.IsNullOrWhiteSpace(queryJoin.TargetBaseTableEntityName)) {
                IList<TreeQueryTable> derivedTables = new List<TreeQueryTable>();

                var next = queryJoin.TargetTable;
                // Tables are collected from the declared target down to, but not including, the
                // first table whose name matches the narrowed target; if none matches, the walk
                // runs to the root.
                while (next != null && next.TableName != targetTable.TableName) {
                    if (string.IsNullOrWhiteSpace(domainElementSubTypeName)) {
                        domainElementSubTypeName = next.EntitySubTypeName;
                    }

                    derivedTables.Add(next);
                    next = next.BaseTable;
                }

                next = targetTable;

                // Example: with chain C->B->A narrowed to A, the collected list [C, B] is
                // reversed, so B is joined on A.id = B.id and then C on B.id = C.id.
                foreach (var derivedTable in derivedTables.Reverse()) {
                    fragment += BuildJoinFragment(next, derivedTable, next.TableIdentifierField, derivedTable.TableIdentifierField, sqlJoinType, domainElementSubTypeName, true, contextRevisionPoint);
                    next = derivedTable;
                }

            }

            return fragment;
        }

        /// <summary>
        /// Builds a single "JoinType table alias On src.field = alias.field" join with no nested
        /// base tables.
        /// </summary>
        private static string BuildJoinFragment(TreeQueryTable sourceTable, TreeQueryTable targetTable, string sourceField, string targetField, SqlDialect.SqlJoinType joinType, string domainElementSubTypeName, bool isBaseTableJoin, RevisionPoint contextRevisionPoint) {
            var fragment = string.Format("{0} {1} {2} On {3}.{4} = {2}.{5}",
                                            SqlDialect.SqlJoinTypeToString(joinType),
                                            SqlDialect.QuoteIdentifier(targetTable.TableName), SqlDialect.QuoteIdentifier(targetTable.TableAlias),
                                            SqlDialect.QuoteIdentifier(sourceTable.TableAlias), SqlDialect.QuoteIdentifier(sourceField),
                                            SqlDialect.QuoteIdentifier(targetField));

            // Joins that rebuild a base chain skip the revision condition; only a direct join
            // carries it.
            if (!isBaseTableJoin && contextRevisionPoint != null) {
                var contextCondition = RevisionSqlUtil.BuildContextRevisionPointWhereConditionFragment(targetTable, contextRevisionPoint, targetField, sourceTable.TableAlias, sourceField, true);
                if (!string.IsNullOrWhiteSpace(contextCondition)) {
                    fragment += " And ( " + contextCondition + " ) ";
                }
            }

            // Any subtype name given adds an equality filter, as long as the target has a subtype
            // column.
            var subTypeCondition = BuildDomainElementSubTypeCondition(targetTable, domainElementSubTypeName);
            if (!string.IsNullOrWhiteSpace(subTypeCondition)) {
                fragment += " And " + subTypeCondition;
            }

            return fragment;
        }
    }
}
