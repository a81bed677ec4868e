/*
 * Loads user defined property values for the elements a tree query returned, together with the
 * stereotypes each property type is valid for, and builds SQL filters on those properties.
 * LoadElementUserDefinedPropertiesResult handles each user defined property on its own: one
 * stereotype lookup, then one raw SQL query per block of up to 1000 element ids, collecting values
 * by element id and property type id. Both SQL builders read current tables without a context
 * revision point and revision tables with one, taking the revision condition from RevisionSqlUtil.
 * The static condition builder finds the property type through the table's entity type and its
 * stereotype, then builds an Exists fragment that also accepts the type's default value for
 * elements without their own value.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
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
using System.Globalization;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService
{
    public class ElementPropertiesSqlService
    {
        /// <summary>
        /// The only state; all queries run through this session.
        /// </summary>
        private ISession NHibernateSession { get; set; }

        public ElementPropertiesSqlService(ISession nHibernateSession)
        {
            NHibernateSession = nHibernateSession;
        }

        /// <summary>
        /// Load all element user defined properties and return the complete result
        /// </summary>
        /// <param name="baseQuery"></param>
        /// <param name="baseQuerySqlResult"></param>
        /// <returns>element properties result</returns>
        public ElementPropertiesSqlResult LoadElementUserDefinedPropertiesResult(TreeQuery baseQuery, TreeQuerySqlResult baseQuerySqlResult)
        {
            var contextRevisionPoint = baseQuery.ContextRevisionPoint;

            //mapping for [ElementID][PropertyTypeID] = value
            var propertyResultValuesByPropertyTypeIdAndByElementId = new Dictionary<long, Dictionary<long, object>>();

            // With no user defined properties, an empty value map and an empty stereotype map come
            // back without any database call.
            if (baseQuery.TreeQueryProperties.Where(p => p is TreeQueryElementUserDefinedProperty).Count() == 0)
            {
                return new ElementPropertiesSqlResult(propertyResultValuesByPropertyTypeIdAndByElementId, new Dictionary<long, IList<long>>());
            }

            // Keyed by property type id; when two properties share a type id, the later lookup
            // replaces the earlier one.
            var validStereoTypeIdsByPropertyTypeId = new Dictionary<long, IList<long>>();

            //Do one query per propertyType
            foreach (var userDefinedProperty in baseQuery.TreeQueryProperties.Where(p => p is TreeQueryElementUserDefinedProperty).Select(p => (TreeQueryElementUserDefinedProperty)p))
            {
                // Properties are not grouped, so two properties over 2500 ids run two stereotype
                // queries and six value queries.
                var elementIdBlocks = baseQuerySqlResult.GetIdBlocks(userDefinedProperty.Table.EntityIdentifierAlias, 1000);

                // The stereotype ids are loaded once per property, before its id blocks are
                // queried.
                validStereoTypeIdsByPropertyTypeId[userDefinedProperty.PropertyTypeId] = LoadValidStereoTypeIdsForPropertyType(userDefinedProperty, contextRevisionPoint);

                foreach (var elementIdsBlock in elementIdBlocks)
                {
                    var sql = BuildSqlForSelectElementUserDefinedProperties(userDefinedProperty, elementIdsBlock, contextRevisionPoint);

                    foreach (var row in NHibernateSession.CreateSQLQuery(sql).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>())
                    {
                        // These keys are the column aliases set in
                        // BuildSqlForSelectElementUserDefinedProperties, so changing an alias
                        // there breaks these reads; the casts need 64-bit integer columns.
                        long elementId = (long)row["ElementId"];
                        long propertyTypeId = (long)row["PropertyTypeId"];
                        object result = row["Value"];

                        if (!propertyResultValuesByPropertyTypeIdAndByElementId.TryGetValue(elementId, out var propertyValuesByPropertyTypeIdResult))
                        {
                            propertyValuesByPropertyTypeIdResult = [];
                            propertyResultValuesByPropertyTypeIdAndByElementId.Add(elementId, propertyValuesByPropertyTypeIdResult);
                        }

                        // Indexer assignment means a later row for the same element and property
                        // type overwrites the earlier value instead of throwing.
                        propertyValuesByPropertyTypeIdResult[propertyTypeId] = result;
                    }
                }
            }

            return new ElementPropertiesSqlResult(propertyResultValuesByPropertyTypeIdAndByElementId, validStereoTypeIdsByPropertyTypeId);
        }

        /// <summary>
        /// With no revision point, type 12 and ids 4 and 7 give "Select IProperty.ParentID as
        /// ElementId,IProperty.PropertyTypeID as PropertyTypeId,IProperty.&lt;value column&gt; As
        /// Value From IProperty Where IProperty.PropertyTypeID in (12) And IProperty.ParentID in
        /// (4,7)". With a revision point, IPropertyRevision is read instead and its revision
        /// condition is added.
        /// </summary>
        private static string BuildSqlForSelectElementUserDefinedProperties(TreeQueryElementUserDefinedProperty userDefinedProperty, List<string> elementIds, RevisionPoint contextRevisionPoint)
        {
            List<string> fields = [];
            string tableName;
            string whereCondition = null;

            if (contextRevisionPoint == null)
            {
                tableName = "IProperty";
            }
            else
            {
                tableName = "IPropertyRevision";
                whereCondition = RevisionSqlUtil.BuildGetEntityRevisionPointCondition(contextRevisionPoint, tableName, "RevisionKind", tableName, tableName, "IPropertyRevisionPointID", "IPropertyID", null, null);
            }

            string filterCondition = $" {tableName}.PropertyTypeID in ({userDefinedProperty.PropertyTypeId}) And {tableName}.ParentID in ({string.Join(",", elementIds)})";

            // The revision condition is wrapped in parentheses so that any Or inside it cannot
            // bind across the preceding And.
            if (!string.IsNullOrWhiteSpace(whereCondition))
            {
                filterCondition += $" And ({whereCondition}) ";
            }

            fields.Add($"{tableName}.ParentID as ElementId");
            fields.Add($"{tableName}.PropertyTypeID as PropertyTypeId");
            fields.Add($"{tableName}.{userDefinedProperty.ValueColumnName} As Value");

            return $"Select {string.Join(",", fields)} From {tableName} Where {filterCondition}";
        }

        /// <summary>
        /// Returns the ids of stereotypes whose hierarchical super stereotype id starts with the
        /// property's own value, through a like prefix match. With a revision point, the column
        /// name and like condition are handed to RevisionSqlUtil instead of being written here.
        /// </summary>
        private IList<long> LoadValidStereoTypeIdsForPropertyType(TreeQueryElementUserDefinedProperty userDefinedProperty, RevisionPoint contextRevisionPoint)
        {
            string sql;
            const string hierarchicalSuperStereotypeId = "HierarchicalSuperStereotypeId";
            string whereCondition = $"like '{userDefinedProperty.HierarchicalSuperStereotypeId}%'";
            string tableName;

            if (contextRevisionPoint == null)
            {
                tableName = "IStereoType";
                sql = $"Select IStereoTypeID From {tableName} Where {SqlDialect.QuoteIdentifier(hierarchicalSuperStereotypeId)} {whereCondition}";
            }
            else
            {
                tableName = "IStereoTypeRevision";
                var revisionPointWhereCondition = RevisionSqlUtil.BuildGetEntityRevisionPointCondition(contextRevisionPoint, tableName, "RevisionKind", tableName, tableName, "IStereoTypeRevisionPointID", "IStereoTypeID", hierarchicalSuperStereotypeId, whereCondition);

                sql = $"Select IStereoTypeID From {tableName} Where {revisionPointWhereCondition}";
            }

            // List<long> requires the id column to come back as a 64-bit integer.
            return NHibernateSession
                .CreateSQLQuery(sql)
                .List<long>();
        }

        /// <summary>
        /// Builds a fragment that holds when the outer element has its own property of the resolved
        /// type passing the condition, or has none and the type's default value passes it. A
        /// missing stereotype or property type throws instead of returning a fragment.
        /// </summary>
        public static string CreateWhereConditionSqlFragmentForIElementUserdefinedProperty(Ixtevo.RiaFramework.RiaServices.RiaSession session, TreeQueryTable conditionTable, RiaFramework.RiaFilter.QueryCondition condition)
        {
            //find propertyType
            var filteredEntityTypeId = RevisionSqlUtil.GetEntityTypeId(conditionTable);

            if (!GetFilteredIPropertyType(session, filteredEntityTypeId, condition, out IPropertyType propertyType))
            {
                throw new Exception($"Property type {condition.PropertyName} does not exist");
            }

            // Created only to obtain the value column name that matches this property type.
            var treeQueryProperty = new TreeQueryElementUserDefinedProperty(conditionTable, propertyType, propertyType.Name, null);

            var elementFieldName = SqlDialect.QuoteField(conditionTable.TableAlias, conditionTable.EntityIdentifierField);

            // Enum properties compare the joined enum value's Name rather than a value column, so
            // the parameter is matched against the value's name.
            if (propertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY)
            {
                var sqlEnumConditionParam = SqlDialect.QuoteValue(condition.Param);
                return $"(Exists (SELECT * FROM IProperty INNER JOIN IEnumPropertyTypeValue on ValueAsEnumValueID = IEnumPropertyTypeValueID WHERE IProperty.ParentID = {elementFieldName} AND PropertyTypeID = {propertyType.Id} AND IEnumPropertyTypeValue.Name {condition.SqlOperator} {sqlEnumConditionParam})  OR (not Exists (SELECT * FROM IProperty WHERE ParentID = {elementFieldName} AND PropertyTypeID = {propertyType.Id})  AND Exists (SELECT * FROM IProperty INNER JOIN IEnumPropertyTypeValue on ValueAsEnumValueID = IEnumPropertyTypeValueID WHERE PropertyTypeWhereIAmDefaultID = {propertyType.Id} AND IEnumPropertyTypeValue.Name {condition.SqlOperator} {sqlEnumConditionParam})))";
            }
            // Every other type compares the mapped value column, with the parameter typed by
            // GetFilterWhereFragment.
            var sqlFilterWhere = GetFilterWhereFragment(treeQueryProperty.ValueColumnName, condition.SqlOperator, condition.Param, propertyType);

            // The default branch looks for rows with PropertyTypeWhereIAmDefaultID set to the
            // type; it is not tied to the element, so it holds for every element without its own
            // value whenever the default passes.
            return $"(Exists (SELECT * FROM IProperty WHERE IProperty.ParentID = {elementFieldName} AND PropertyTypeID = {propertyType.Id} AND {sqlFilterWhere})  OR (not Exists (SELECT * FROM IProperty WHERE ParentID = {elementFieldName} AND PropertyTypeID = {propertyType.Id})  AND Exists (SELECT * FROM IProperty WHERE PropertyTypeWhereIAmDefaultID = {propertyType.Id} AND {sqlFilterWhere})))";
        }

        /// <summary>
        /// Returns false when the stereotype has no property type with that name; string == is an
        /// exact, case-sensitive match. A missing stereotype throws rather than returning false.
        /// </summary>
        private static bool GetFilteredIPropertyType(RiaFramework.RiaServices.RiaSession session, string filteredEntityTypeId, RiaFramework.RiaFilter.QueryCondition condition, out IPropertyType propertyType)
        {
            //get stereotype of object
            if (!IStereoTypeExtension.TryGetStereoTypeFromObjectiFType(session, filteredEntityTypeId, out var stereotype))
            {
                throw new Exception("Default stereotype not found for type " + filteredEntityTypeId);
            }

            //get propertyType from stereotype
            propertyType = stereotype.GetContextPropertyTypes(session.GetContext()).FirstOrDefault(pt => pt.Name == condition.PropertyName);

            if (propertyType == null)
            {
                //do not apply the condition filter because the property type does not exist
                return false;
            }

            return true;
        }

        /// <param name="conditionParameter">The string representation of the value to compare</param>
        /// <param name="propertyType">The property type of the property the currents filter is applied to</param>
        ///
        /// <returns>The filter where fragment depending on the given parameters</returns>
        private static string GetFilterWhereFragment(string field, string sqlOperator, string conditionParameter, IPropertyType propertyType)
        {
            object value;
            // Booleans become "1" or "0". Integer and numeric types both use long.Parse, so the
            // text must be a whole number in invariant format, or FormatException is thrown.
            switch (propertyType.Type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    value = (bool.Parse(conditionParameter)) ? "1" : "0";
                    break;

                case PropertyTypeType.PTT_INTPROPERTY:
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    value = long.Parse(conditionParameter, CultureInfo.InvariantCulture);
                    break;

                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                case PropertyTypeType.PTT_DATEPROPERTY:
                    // When GetFilterDateTime returns null, the operator below is rewritten into a
                    // null test.
                    value = DateTimeFilterExtensions.GetFilterDateTime(conditionParameter);
                    if (value == null)
                    {
                        // check if the operation is for a date "is null" or "is not null"
                        if (sqlOperator.Equals("=") || sqlOperator.Equals("LIKE", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // value is "is null" and not "= null" for nullable comparison in SQL
                            sqlOperator = "is";
                        }
                        else
                        {
                            // value is "is not null" and not "<> null" for nullable comparison in SQL
                            sqlOperator = "is not";
                        }
                    }

                    break;

                default:
                    value = conditionParameter;
                    break;
            }

            // The value is quoted according to its runtime type, so a parsed long is given to
            // QuoteValue as a number, not as the original text.
            var sqlConditionParam = SqlDialect.QuoteValue(value);

            return $"{field} {sqlOperator} {sqlConditionParam}";
        }
    }
}
