/*
 * Loads stored property values for the domain elements and domain dependencies a tree query has
 * already returned, and builds SQL filter fragments that test such values.
 * LoadDomainElementPropertiesResult groups the query's domain element properties by the alias of
 * the table they belong to. For each group it takes that alias's ids from the base result in
 * blocks and runs one raw SQL query per block through the NHibernate session.
 * BuildSqlForSelectDomainElementProperties chooses the current or the revision property table,
 * depending on whether the query has a context revision point. The static condition builder maps
 * the filter's kind to a value column, uses GetFilterWhereFragment to format the comparison, and
 * wraps it in an Exists subquery against the element's property table.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using NHibernate;
using NHibernate.Transform;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;
using System.Globalization;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService
{
    /// <summary>
    /// Stateless apart from the session passed in, so every query built here runs in whatever
    /// session and transaction the caller supplies.
    /// </summary>
    public class DomainElementPropertiesSqlService
    {
        /// <summary>
        /// Selects the table names and id column used in the generated SQL; the loader picks one
        /// value per table alias.
        /// </summary>
        private enum DomainElementType
        {
            DomainElement,
            DomainDependency
        }

        private ISession NHibernateSession { get; set; }

        public DomainElementPropertiesSqlService(ISession nHibernateSession)
        {
            NHibernateSession = nHibernateSession;
        }

        /// <summary>
        /// Load all domain element properties and return the complete result
        /// </summary>
        /// <param name="baseQuery"></param>
        /// <param name="baseQuerySqlResult"></param>
        /// <returns>domain element properties result</returns>
        public DomainElementPropertiesSqlResult LoadDomainElementPropertiesResult(TreeQuery baseQuery, TreeQuerySqlResult baseQuerySqlResult)
        {
            //mapping for [DomainElementId][PropertyName] = value
            var resultDomainElementProperties = new Dictionary<long, Dictionary<string, object>>();

            // With no domain element properties in the query, an empty result comes back without
            // touching the database, so callers always receive a non-null result.
            if (baseQuery.TreeQueryProperties.Where(p => p is TreeQueryDomainElementProperty).Count() == 0)
            {
                return new DomainElementPropertiesSqlResult(resultDomainElementProperties);
            }

            //mapping for [DomainTableAlias][Properties]
            var domainElementPropertiesByDomainTableAliasMap = new Dictionary<string, List<TreeQueryDomainElementProperty>>();

            // Groups properties by EntityIdentifierAlias so that properties of the same table
            // share one query per id block. For example, three properties on one alias and one on
            // another give two groups and two query loops.
            foreach (var property in baseQuery.TreeQueryProperties.Where(p => p is TreeQueryDomainElementProperty).Select(p => (TreeQueryDomainElementProperty)p))
            {
                if (!domainElementPropertiesByDomainTableAliasMap.TryGetValue(property.Table.EntityIdentifierAlias,
                    out var treeQueryDomainElementProperties))
                {
                    treeQueryDomainElementProperties = [];
                    domainElementPropertiesByDomainTableAliasMap.Add(property.Table.EntityIdentifierAlias, treeQueryDomainElementProperties);
                }

                treeQueryDomainElementProperties.Add(property);
            }

            //Do one query per domain table alias (domain element, domain dependency)
            foreach (var domainTableAliasToTreeQueryDomainElementProperties in domainElementPropertiesByDomainTableAliasMap)
            {
                // A group starts as DomainElement, and a single property whose table has an
                // IDomainDependency base switches the whole group to DomainDependency.
                var domainElementType = DomainElementType.DomainElement;
                var columnNamesByPropertyName = new Dictionary<string, string>();

                foreach (var tqdeProperty in domainTableAliasToTreeQueryDomainElementProperties.Value)
                {
                    if (tqdeProperty.Table.BaseTableByEntityName("IDomainDependency") != null)
                    {
                        domainElementType = DomainElementType.DomainDependency;
                    }

                    // The keys become the PropertyName filter of the SQL, and the values name the
                    // column to read from each row. Two properties with the same PropertyName in
                    // one group make Add throw ArgumentException.
                    columnNamesByPropertyName.Add(tqdeProperty.PropertyName, tqdeProperty.ValueColumnName);
                }

                // Ids for this alias come in blocks of at most 1000, keeping each IN list bounded;
                // 2500 ids give three queries of 1000, 1000 and 500 ids.
                foreach (var elementIdsBlock in baseQuerySqlResult.GetIdBlocks(domainTableAliasToTreeQueryDomainElementProperties.Key, 1000))
                {
                    var sql = BuildSqlForSelectDomainElementProperties(elementIdsBlock, columnNamesByPropertyName,
                        domainElementType, baseQuery.ContextRevisionPoint);

                    // AliasToEntityMapResultTransformer turns each row into a Hashtable keyed by
                    // column name, so values are read by the field names selected in the SQL.
                    foreach (var row in NHibernateSession.CreateSQLQuery(sql).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>())
                    {
                        // The id column matches the table the SQL was built for, and the cast
                        // requires the database to return it as a 64-bit integer.
                        long elementId = domainElementType == DomainElementType.DomainDependency ? (long)row["DomainDependencyID"] : (long)row["DomainElementID"];
                        string propertyName = (string)row["PropertyName"];

                        // An element gets an entry as soon as any row comes back for it, even if
                        // none of that row's property names is then kept.
                        if (!resultDomainElementProperties.TryGetValue(elementId, out var elementResult))
                        {
                            elementResult = [];

                            resultDomainElementProperties.Add(elementId, elementResult);
                        }

                        // Only names requested for this group are stored, taking the value from
                        // the column mapped to the property, such as ValueAsLong. Each element and
                        // name is expected once per query; a repeated pair would make Add throw.
                        if (columnNamesByPropertyName.TryGetValue(propertyName, out var value))
                        {
                            //extract the result for the column we need
                            elementResult.Add(propertyName, row[value]);
                        }
                    }
                }
            }

            return new DomainElementPropertiesSqlResult(resultDomainElementProperties);
        }


        /// <summary>
        /// Builds one SELECT for a block of ids. All value columns are selected, whatever the
        /// properties need, so the caller can read any mapped column from the row. Without a
        /// revision point the current property table is read; with one, the revision table is read
        /// and a revision point condition is put before the id filter.
        /// </summary>
        private static string BuildSqlForSelectDomainElementProperties(List<string> elementIds, Dictionary<string, string> columnNamesByPropertyName, DomainElementType domainElementType, RevisionPoint contextRevisionPoint)
        {
            string tableName, idField, elementIdField, revisionPointIdField;
            string kindField = "RevisionKind";

            var fields = new List<string>();

            if (domainElementType == DomainElementType.DomainDependency)
            {
                tableName = (contextRevisionPoint == null) ? "IDomainDependencyProperty" : "IDomainDependencyPropertyRevision";
                idField = "IDomainDependencyPropertyID";
                elementIdField = "DomainDependencyID";
                revisionPointIdField = "IDomainDependencyPropertyRevisionPointID";
            }
            else
            {
                tableName = (contextRevisionPoint == null) ? "IDomainElementProperty" : "IDomainElementPropertyRevision";
                idField = "IDomainElementPropertyID";
                elementIdField = "DomainElementID";
                revisionPointIdField = "IDomainElementPropertyRevisionPointID";
            }

            fields.Add(idField);
            fields.Add(elementIdField);

            fields.Add("PropertyName");
            fields.Add("ValueAsString");
            fields.Add("ValueAsBool");
            fields.Add("ValueAsLong");
            fields.Add("ValueAsDouble");
            fields.Add("ValueAsByteArray");
            fields.Add("ValueAsDateTime");
            fields.Add("ValueAsRtf");

            //use the keys, otherwise the result contains not the needed propertiesNames when it's a complex property
            var propertiesName = "";
            // The filter uses the dictionary keys, each passed through SqlDialect.QuoteValue and
            // joined by commas; two names give two quoted values separated by one comma.
            foreach (var propertyName in columnNamesByPropertyName.Keys)
            {
                if (propertiesName.Length > 0)
                {
                    propertiesName += ",";
                }

                propertiesName += SqlDialect.QuoteValue(propertyName);
            }

            // Stays null without a revision point, and a null interpolates as empty text, so the
            // WHERE clause then starts directly with the id filter.
            string revisionPointFilterCondition = null;

            if (contextRevisionPoint != null)
            {
                revisionPointFilterCondition = RevisionSqlUtil.BuildGetEntityRevisionPointCondition(contextRevisionPoint, tableName, kindField, tableName, tableName, revisionPointIdField, idField, null, null);
                // The trailing And joins the revision condition to the id and name filter that
                // follows it in the WHERE clause.
                revisionPointFilterCondition += " And ";
            }

            if (domainElementType == DomainElementType.DomainDependency)
            {
                // Ids are joined without quoting, so ids 4 and 7 give "DomainDependencyID in
                // (4,7)".
                var filterCondition = $" DomainDependencyID in ({string.Join(",", elementIds)}) And PropertyName in ({propertiesName})";
                return $"Select {string.Join(",", fields)} From {tableName} Where {revisionPointFilterCondition} {filterCondition}";
            }
            else
            {
                var filterCondition = $" DomainElementID in ({string.Join(",", elementIds)}) And PropertyName in ({propertiesName})";
                return $"Select {string.Join(",", fields)} From {tableName} Where {revisionPointFilterCondition} {filterCondition}";
            }
        }


        /// <summary>
        /// Returns an Exists fragment that holds when the outer row's element has a property whose
        /// name matches and whose typed value passes the condition. SqlColumnName, when not blank,
        /// replaces PropertyName as the name matched. The name is compared with like, and the
        /// condition's kind decides which value column is compared.
        /// </summary>
        public static string CreateWhereConditionSqlFragmentForDomainElementProperty(Ixtevo.RiaFramework.RiaServices.RiaSession session, TreeQueryTable conditionTable, RiaFramework.RiaFilter.QueryCondition condition)
        {
            var propertyType = GetDomainElementPropertyType(condition.PropertyTypeKind);

            // The subquery refers to the outer table's alias and id field, so the fragment is only
            // valid inside a query that defines that alias.
            var domainElementFieldName = SqlDialect.QuoteField(conditionTable.TableAlias, conditionTable.EntityIdentifierField);
            var propertyName = condition.PropertyName;

            if (!string.IsNullOrWhiteSpace(condition.SqlColumnName))
            {
                propertyName = condition.SqlColumnName;
            }

            var sqlFilterWhere = GetFilterWhereFragment(TreeQueryDomainElementProperty.GetFilterValueColumnName(propertyType), condition.SqlOperator, condition.Param, propertyType);
            var sqlPropertyName = SqlDialect.QuoteValue(propertyName);

            // The same IDomainDependency base-table test as in loading decides which property
            // table and id column the subquery uses.
            if (conditionTable.BaseTableByEntityName("IDomainDependency") != null)
            {
                return $"Exists (SELECT * FROM IDomainDependencyProperty WHERE DomainDependencyID = {domainElementFieldName} AND PropertyName like {sqlPropertyName} AND {sqlFilterWhere})";
            }
            else
            {
                return $"Exists (SELECT * FROM IDomainElementProperty WHERE DomainElementID = {domainElementFieldName} AND PropertyName like {sqlPropertyName} AND {sqlFilterWhere})";
            }
        }

        /// <summary>
        /// Maps the condition's kind name to a storage kind: Integer becomes Long, and Enum and
        /// BinaryObject become Binary. A name that does not parse, including null, and any kind not
        /// listed fall back to Text.
        /// </summary>
        private static Constants.TreeQueryDomainElementPropertyTypeKind GetDomainElementPropertyType(string propertyTypeKind)
        {
            if (Enum.TryParse(propertyTypeKind, out TreeQueryPropertyTypeKind kind))
            {
                switch (kind)
                {
                    case TreeQueryPropertyTypeKind.Boolean:
                        return Constants.TreeQueryDomainElementPropertyTypeKind.Boolean;

                    case TreeQueryPropertyTypeKind.Integer:
                        return Constants.TreeQueryDomainElementPropertyTypeKind.Long;

                    case TreeQueryPropertyTypeKind.Double:
                        return Constants.TreeQueryDomainElementPropertyTypeKind.Double;

                    case TreeQueryPropertyTypeKind.DateTime:
                        return Constants.TreeQueryDomainElementPropertyTypeKind.DateTime;

                    case TreeQueryPropertyTypeKind.Enum:
                    case TreeQueryPropertyTypeKind.BinaryObject:
                        return Constants.TreeQueryDomainElementPropertyTypeKind.Binary;
                }
            }

            //default
            return Constants.TreeQueryDomainElementPropertyTypeKind.Text;
        }

        /// <param name="conditionParameter">The string representation of the value to compare</param>
        /// <param name="propertyKind">The kind of the property the currents filter is applied to</param>
        ///
        /// <returns>The filter where fragment depending on the given parameters</returns>
        private static string GetFilterWhereFragment(string field, string sqlOperator, string conditionParameter, Constants.TreeQueryDomainElementPropertyTypeKind propertyKind)
        {
            // Turns the text parameter into a typed value for the kind. Booleans become "1" or
            // "0", and numbers are parsed with the invariant culture, so "1.5" reads the same on
            // any server culture. Malformed text makes Parse throw FormatException, which leaves
            // the fragment builder uncaught. Binary and Text pass the text through unchanged.
            object value;
            switch (propertyKind)
            {
                case TreeQueryDomainElementPropertyTypeKind.Boolean:
                    value = (bool.Parse(conditionParameter)) ? "1" : "0";
                    break;

                case TreeQueryDomainElementPropertyTypeKind.Long:
                    value = long.Parse(conditionParameter, CultureInfo.InvariantCulture);
                    break;

                case TreeQueryDomainElementPropertyTypeKind.Double:
                    value = double.Parse(conditionParameter, CultureInfo.InvariantCulture);
                    break;

                case TreeQueryDomainElementPropertyTypeKind.DateTime:
                    // When no date can be read, the operator is rewritten to a null test, because
                    // comparing with = null never matches in SQL: = or LIKE becomes "is" and any
                    // other operator becomes "is not".
                    value = DateTimeFilterExtensions.GetFilterDateTime(conditionParameter);

                    if (value == null)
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

                default:
                    value = conditionParameter;
                    break;
            }

            // Every value goes through SqlDialect.QuoteValue, giving "field operator value", for
            // example a Long kind with operator > and text "5" compares the Long column with 5.
            var sqlConditionParam = SqlDialect.QuoteValue(value);
            return $"{field} {sqlOperator} {sqlConditionParam}";
        }
    }
}
