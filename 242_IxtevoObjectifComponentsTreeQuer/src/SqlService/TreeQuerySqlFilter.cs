/*
 * Turns a tree of filter conditions into one SQL WHERE fragment. The public entry starts a fresh
 * used-tables list and dispatches on the runtime condition type. Combined conditions chain their
 * children with their operators, and XOR is rewritten because SQL lacks it. Query conditions
 * compare one column of the table reached through the condition's navigation path. Subquery
 * conditions render a nested statement, and SQL conditions go to a registered fragment builder
 * whose placeholders are replaced with table aliases. Each table a condition touches is added to
 * the used-tables list for a surrounding subquery to use, and null means the condition produced no
 * SQL.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService
{
    internal class TreeQuerySqlFilter
    {
        /// <summary>
        /// Callers outside this class do not track used tables, so a throwaway list is passed in;
        /// only the subquery path reads the list it collects.
        /// </summary>
        public static string CreateWhereConditionSqlFragment(RiaSession session, TreeQueryTable table, IEnumerable<TreeQueryJoin> joins,
                                                             List<TreeQuery> filterQueries, ConditionBase conditionBase)
        {
            return CreateWhereConditionSqlFragment(session, table, joins, filterQueries, conditionBase, new List<TreeQueryTable>());
        }

        /// <summary>
        /// A null condition or an unrecognised condition type yields null, which a combined
        /// condition then simply leaves out.
        /// </summary>
        private static string CreateWhereConditionSqlFragment(RiaSession session, TreeQueryTable table, IEnumerable<TreeQueryJoin> joins,
                                                              List<TreeQuery> filterQueries, ConditionBase conditionBase,
                                                              List<TreeQueryTable> usedQueryTables)
        {
            if (conditionBase == null)
            {
                return null;
            }
            if (conditionBase is CombinedCondition)
            {
                return CreateWhereConditionSqlFragment(session, table, joins, filterQueries, (CombinedCondition)conditionBase, usedQueryTables);
            }
            if (conditionBase is QueryCondition)
            {
                return CreateWhereConditionSqlFragment(session, table, joins, (QueryCondition)conditionBase, usedQueryTables);
            }
            if (conditionBase is SubQueryCondition)
            {
                return CreateWhereConditionSqlFragment(session, table, joins, filterQueries, (SubQueryCondition)conditionBase, usedQueryTables);
            }
            if (conditionBase is SqlCondition)
            {
                return CreateWhereConditionSqlFragment(session, table, joins, (SqlCondition)conditionBase, usedQueryTables);
            }
            else
            {
                return null;
            }
        }

        private static string CreateWhereConditionSqlFragment(RiaSession session, TreeQueryTable table, IEnumerable<TreeQueryJoin> joins,
                                                              List<TreeQuery> filterQueries, CombinedCondition combinedCondition,
                                                              List<TreeQueryTable> usedQueryTables)
        {
            // Each entry holds a leading operator and a fragment; the first kept entry has no
            // operator.
            var cachedSubConditions = new List<string>();
            foreach (ConditionBase cond in combinedCondition.SubConditions)
            {
                var combinationOperatorToPreviousCondition = string.Empty;
                if (cachedSubConditions.Count > 0)
                {
                    // An undefined operator defaults to AND. Example: A, then B with OR, then C
                    // undefined gives "( A OR B AND C)", so SQL precedence, not order, groups B
                    // AND C.
                    combinationOperatorToPreviousCondition = (cond.CombinationOperatorToPreviousCondition == Operator.UNDEFINED)
                                                                 ? Operator.AND.ToString()
                                                                 : cond.CombinationOperatorToPreviousCondition.ToString();
                }

                // A child that renders blank is skipped, and the next child's operator then
                // attaches to the last kept fragment.
                var conditionSqlFragment = CreateWhereConditionSqlFragment(session, table, joins, filterQueries, cond, usedQueryTables);
                // XOR is rewritten only when an earlier fragment exists; a leading XOR child is
                // added like any first child, without an operator.
                if (!string.IsNullOrWhiteSpace(conditionSqlFragment) && cachedSubConditions.Count > 0 && cond.CombinationOperatorToPreviousCondition == Operator.XOR)
                {
                    // SQL has no XOR: exactly one of the conditions so far and this one holds.
                    var previousSqlFragment = string.Format("({0})", string.Join(" ", cachedSubConditions));
                    // All earlier entries collapse into one, so later operators apply to the whole
                    // XOR expression; e.g. P and C give ((P) AND NOT (C)) OR (NOT (P) AND (C)),
                    // wrapped in parentheses.
                    cachedSubConditions.Clear();
                    cachedSubConditions.Add($"(({previousSqlFragment} AND NOT ({conditionSqlFragment})) OR (NOT {previousSqlFragment} AND ({conditionSqlFragment})))");
                }
                else if (!string.IsNullOrWhiteSpace(conditionSqlFragment))
                {
                    string condSqlFragment = $"{combinationOperatorToPreviousCondition} {conditionSqlFragment}";
                    cachedSubConditions.Add(condSqlFragment);
                }
            }
            // When every child was skipped, null lets the parent skip this combined condition as
            // well.
            if (cachedSubConditions.Count > 0)
            {
                var whereFragment = string.Format("({0})", string.Join(" ", cachedSubConditions));
                return whereFragment;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// A navigation path containing a dot selects the target table of the matching join; with
        /// no dot or no match the root table is used.
        /// </summary>
        private static string CreateWhereConditionSqlFragment(RiaSession session, TreeQueryTable table, IEnumerable<TreeQueryJoin> joins,
                                                              QueryCondition condition, List<TreeQueryTable> usedQueryTables)
        {
            // Initialize the conditionTable variable with the given rootTable.
            TreeQueryTable conditionTable = table;
            // Check if a joins are given a NavigationPath is defined for the condition.
            if (condition.NavigationPath != null && condition.NavigationPath.Contains("."))
            {
                // Try to find the wanted join by its NavigationPath.
                TreeQueryJoin join = joins.Where(join => join.NavigationPath == condition.NavigationPath).FirstOrDefault();
                // Check if a matching join has been found.
                if (join != null)
                {
                    // Assign its target table to the conditionTable variable.
                    conditionTable = join.TargetTable;
                }
            }
            // Recording the table lets a surrounding subquery know which of its tables the filter
            // references.
            AddUsedQueryTable(usedQueryTables, conditionTable);

            // The property kind is compared with the enum names as strings; any other value stops
            // SQL generation with an exception instead of dropping the condition.
            if (condition.PropertyKind == ViewAttributeKind.BUILD_IN_PROPERTY.ToString())
            {
                return CreateWhereConditionSqlFragmentForBuiltInField(session, conditionTable, condition);
            }
            else if (condition.PropertyKind == ViewAttributeKind.USER_DEFINED_PROPERTY.ToString())
            {
                return ElementPropertiesSqlService.CreateWhereConditionSqlFragmentForIElementUserdefinedProperty(session, conditionTable, condition);
            }
            else if (condition.PropertyKind == ViewAttributeKind.DOMAIN_ELEMENT_PROPERTY.ToString())
            {
                return DomainElementPropertiesSqlService.CreateWhereConditionSqlFragmentForDomainElementProperty(session, conditionTable, condition);
            }
            else
            {
                throw new Exception(string.Format("_MESSAGE_|TreeQueryComponent_Exceptions_InvalidFilterConfig"));
            }
        }

        private static string CreateWhereConditionSqlFragmentForBuiltInField(RiaSession session, TreeQueryTable conditionTable,
                                                                             QueryCondition condition)
        {
            // SqlTableName narrows the table to the base table for that entity name, and
            // SqlColumnName overrides the property name as the column.
            var conditionTableBase = conditionTable;
            if (!string.IsNullOrWhiteSpace(condition.SqlTableName))
            {
                conditionTableBase = conditionTableBase.BaseTableByEntityName(condition.SqlTableName);
            }
            var propertyName = condition.PropertyName;
            if (!string.IsNullOrWhiteSpace(condition.SqlColumnName))
            {
                propertyName = condition.SqlColumnName;
            }

            var filterParam = condition.Param;
            TreeQueryPropertyTypeKind queryKind;

            // A known type kind converts the text parameter to a typed value first; Param must
            // then be non-null because ToString is called on it. Otherwise the raw parameter
            // object is quoted as is.
            if (Enum.TryParse(condition.PropertyTypeKind, out queryKind))
            {
                return GetFilterWhereFragment(SqlDialect.QuoteField(conditionTableBase.TableAlias, propertyName), condition.SqlOperator,
                                              filterParam.ToString(), queryKind);
            }
            else
            {
                string quotedFilterParam = SqlDialect.QuoteValue(filterParam);
                return string.Format("{0} {1} {2}", SqlDialect.QuoteField(conditionTableBase.TableAlias, propertyName), condition.SqlOperator,
                                     quotedFilterParam);
            }
        }

        /// <summary>
        /// Converts the text parameter to a typed value so SqlDialect.QuoteValue can format it by
        /// type; text that does not parse throws a FormatException.
        /// </summary>
        private static string GetFilterWhereFragment(string field, string sqlOperator, string conditionParameter, TreeQueryPropertyTypeKind propertyKind)
        {
            object typedFilterParam;
            switch (propertyKind)
            {
                //Bool
                case TreeQueryPropertyTypeKind.Boolean:
                    // bool.Parse ignores case, so "true" and "True" both become 1.
                    typedFilterParam = bool.Parse(conditionParameter) ? "1" : "0";
                    break;

                //IntegerKind                
                case TreeQueryPropertyTypeKind.Integer:
                case TreeQueryPropertyTypeKind.Long:
                    // Invariant culture makes "1.5" or "42" parse the same whatever the server
                    // culture is.
                    typedFilterParam = long.Parse(conditionParameter, CultureInfo.InvariantCulture);
                    break;

                //DoubleKind
                case TreeQueryPropertyTypeKind.Double:
                    typedFilterParam = double.Parse(conditionParameter, CultureInfo.InvariantCulture);
                    break;

                //DateKind
                case TreeQueryPropertyTypeKind.DateTime:
                case TreeQueryPropertyTypeKind.Date:
                    typedFilterParam = conditionParameter.GetFilterDateTime();

                    // An empty date cannot be compared with = or <, so the operator is rewritten:
                    // = and LIKE become "is", and any other operator, such as ">", becomes "is
                    // not".
                    if (typedFilterParam == null)
                    {
                        if (sqlOperator.Equals("=") || sqlOperator.Equals("LIKE", StringComparison.InvariantCultureIgnoreCase))
                        {
                            sqlOperator = "is";
                        }
                        else
                        {
                            sqlOperator = "is not";
                        }
                    }

                    break;

                //DateTypeKind
                case TreeQueryPropertyTypeKind.Enum:
                    // Enum values are matched by their integer value, parsed with the current
                    // culture.
                    typedFilterParam = int.Parse(conditionParameter);
                    break;

                //other kind is a string.
                default:
                    // Strings pass through unchanged and are quoted by QuoteValue.
                    typedFilterParam = conditionParameter;
                    break;
            }

            string quotedFilterParam = SqlDialect.QuoteValue(typedFilterParam);
            return string.Format("{0} {1} {2}", field, sqlOperator, quotedFilterParam);
        }

        private static string CreateWhereConditionSqlFragment(RiaSession session, TreeQueryTable table, IEnumerable<TreeQueryJoin> joins,
                                                              List<TreeQuery> filterQueries, SubQueryCondition subQueryCondition,
                                                              List<TreeQueryTable> usedQueryTables)
        {
            // The subquery is found by reference to this condition object; with no match, null
            // drops the condition.
            TreeQuery subQuery = filterQueries.FirstOrDefault(query => query.UsingSubQueryCondition == subQueryCondition);

            if (subQuery == null)
            {
                return null;
            }

            // Set ContextTable table if contextProperty is set.
            var usedQueryTableList = new List<TreeQueryTable>();

            // The context kind tells the sub-statement how it links back to the parent query; with
            // neither setting the context stays at its default.
            var ctx = new TreeQueryContext();
            if (subQuery.ContextPropertyIsElementId)
            {
                ctx.ContextKind = TreeQueryContextKind.ElementIdentifiersReferencingParentField;
            }
            else if (subQuery.ContextProperty != null)
            {
                ctx.ContextKind = TreeQueryContextKind.OtherContextIdentifiersReferencingParentField;
                ctx.ContextProperty = subQuery.ContextProperty;

                // The context table is recorded in both the subquery's own list and the outer
                // list, because it is used inside and also links to the parent.
                usedQueryTableList.Add(subQuery.ContextProperty.Table);
                AddUsedQueryTable(usedQueryTables, ctx.ContextProperty.Table);
            }

            var subSqlStatement = new TreeQuerySqlStatement(subQuery, ctx);

            // The subquery's own filter is built recursively, filling usedQueryTableList with the
            // tables it touches.
            var selectedVersionWhereConditionFragment = CreateWhereConditionSqlFragment(session, subQuery.SourceTable, subQuery.TreeQueryJoins,
                                                                                        subQuery.FilterSubQueries, subQuery.WhereCondition,
                                                                                        usedQueryTableList);
            if (!string.IsNullOrWhiteSpace(selectedVersionWhereConditionFragment))
            {
                subSqlStatement.AdditionalWhereConditionFragments = new List<string> { selectedVersionWhereConditionFragment };
            }

            var subquerySqlString = string.Empty;
            // The collected table list is passed only when the subquery has no nested queries or
            // filter subqueries; otherwise the overload without it is used.
            if (subQuery.SubQueries.Count == 0 && subQuery.FilterSubQueries.Count == 0)
            {
                subquerySqlString = subSqlStatement.ToSqlString(new List<string> { SqlDialect.QuoteValue("x") }, usedQueryTableList);
            }
            else
            {
                subquerySqlString = subSqlStatement.ToSqlString(new List<string> { SqlDialect.QuoteValue("x") });
            }
            // The result has the shape "<SqlOperator> (<statement>) " with a trailing space, and
            // the statement selects the quoted constant x.
            return string.Format("{0} ({1}) ", subQueryCondition.SqlOperator, subquerySqlString);
        }

        /// <summary>
        /// A null list is allowed and ignored, and List.Contains keeps duplicates out.
        /// </summary>
        private static void AddUsedQueryTable(List<TreeQueryTable> usedQueryTables, TreeQueryTable table)
        {
            if (usedQueryTables != null && !usedQueryTables.Contains(table))
            {
                usedQueryTables.Add(table);
            }
        }

        private static string CreateWhereConditionSqlFragment(RiaSession session, TreeQueryTable table, IEnumerable<TreeQueryJoin> joins,
            SqlCondition condition, List<TreeQueryTable> usedQueryTables)
        {
            Type conditionOfWrapperType;
            // The table's entity type id must resolve to a known entity or wrapper type; otherwise
            // the condition is dropped.
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(table.EntityTypeId, out conditionOfWrapperType))
            {
                return null;
            }

            // The builder must exist, support exactly the condition's runtime type and be marked
            // available for tree queries by its attribute; any failed check returns null.
            ISqlFilterFragmentBuilder fragmentBuilder = FilterService.GetSpecificSqlFilterFragmentBuilder(condition.Type);
            if (fragmentBuilder == null)
            {
                return null;
            }
            if (fragmentBuilder.SupportedConditionType != condition.GetType())
            {
                return null;
            }

            SqlFilterFragmentBuilderConfigurationAttribute fragmentBuilderConfiguration =
                SqlFilterFragmentBuilderConfigurationAttribute.GetFromType(fragmentBuilder.GetType());
            if (fragmentBuilderConfiguration == null || !fragmentBuilderConfiguration.IsAvailableForTreeQuery)
            {
                return null;
            }

            string filterSql = fragmentBuilder.GetWhereConditionFragment(session, condition);
            // A null fragment from the builder stays null through both replacement steps. Example:
            // alias T1 with identifier field Id turns the placeholder into "[T1].[Id]".
            if (filterSql != null)
            {
                // The placeholder is replaced in a seperate step because the sql fragments provided by an isolated fragment builder
                // actually do not know about the alias used for the base table access. This way the implementations can stay independent.
                filterSql = filterSql.Replace("{ContextTableWithIdentifier}",
                    $"[{table.TableAlias}].[{table.TableIdentifierField}]");
            }

            // The join placeholder is only handled when the builder names a join path. That path
            // is resolved through the joins like a query condition's path, then optionally
            // narrowed to a base table by entity name. The table is recorded as used, and its
            // alias replaces {JoinTableAlias}.
            if (filterSql != null && !string.IsNullOrEmpty(fragmentBuilder.JoinNavigationPath))
            {
                TreeQueryTable joinTable = table;
                if (fragmentBuilder.JoinNavigationPath != null && fragmentBuilder.JoinNavigationPath.Contains("."))
                {
                    TreeQueryJoin join = joins.Where(j => j.NavigationPath == fragmentBuilder.JoinNavigationPath).FirstOrDefault();
                    if (join != null)
                    {
                        joinTable = join.TargetTable;
                    }
                }
                if (!string.IsNullOrWhiteSpace(fragmentBuilder.JoinEntityTypeName))
                {
                    joinTable = joinTable.BaseTableByEntityName(fragmentBuilder.JoinEntityTypeName);
                }

                AddUsedQueryTable(usedQueryTables, joinTable);
                filterSql = filterSql.Replace("{JoinTableAlias}", joinTable.TableAlias);
            }

            return filterSql;
        }
    }
}
