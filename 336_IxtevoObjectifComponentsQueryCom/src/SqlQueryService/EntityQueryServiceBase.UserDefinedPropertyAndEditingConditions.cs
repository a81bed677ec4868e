/*
 * Builds SQL WHERE-clause fragments for the conditions of an entity query. The conditions covered
 * are user-defined property values, who edited an element, when it was edited, by which user, and
 * pluggable SqlCondition filters. Each builder resolves the table the condition targets, either
 * through GetTableInfo or from the TableInfo passed in. It then formats an EXISTS subquery
 * correlated on that table's IdentifierField. Property conditions match an element's own IProperty
 * row or, when the element has none for that property type, the property type's default-value row.
 * Date parameters go through GetSqlCompatibleDateTimeParam, which can rewrite the condition's
 * operator, so that call precedes AssertSqlOperator wherever both are used.
 */
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
    /// <summary>
    /// Generates SQL statement for Entity Queries
    /// </summary>
    internal abstract partial class EntityQueryServiceBase : QueryServiceBase<TableInfo, QueryPropertyInfo>
    {
        /// <summary>
        /// Builds the fragment for one property condition within ElementContext. It first looks for
        /// a property type of that name on the context type's global stereotype, and otherwise on
        /// that stereotype and all its sub-stereotypes. Each matching property type adds one
        /// parenthesised clause, and the clauses are joined with OR. An empty string means no
        /// property type of that name exists, and the caller drops the condition.
        /// </summary>
        private string GetWhereFragmentForUserDefinedPropertyCondition(TableInfo tableInfo, QueryCondition queryCondition, string sqlCompatibleParam)
        {
            var c = Session.GetGlobalStereoTypeByType(tableInfo.ContextType);
            var contextElement = this.ElementContext;
            var pType = c.GetContextPropertyTypes(contextElement).FirstOrDefault(pt => pt.Name == queryCondition.PropertyName);
            var contextReferenced = c.GetStereoTypeWithAllSubStereoTypes(Session, contextElement);
            List<IPropertyType> pTypes;
            if (pType != null)
            {
                pTypes = new List<IPropertyType> { pType };
            }
            else
            {
                // Several stereotypes in the hierarchy can define a property type with the same
                // name, so this can yield more than one entry. Ordering by
                // HierarchicalSuperStereotypeId fixes the order of the resulting OR clauses.
                pTypes =
                    contextReferenced.OrderBy(s => s.HierarchicalSuperStereotypeId).SelectMany(
                        stereo => stereo.GetContextPropertyTypes(contextElement))
                        .Where(pt => pt.Name == queryCondition.PropertyName).ToList();
            }

            if (pTypes.Count == 0)
            {
                return string.Empty; // if no ptype with corresponding name was found then ignore this condition
            }

            var detailedQuery = new List<string>();
            foreach (var pType2 in pTypes)
            {
                if (pType2.Type == PropertyTypeType.PTT_DATEPROPERTY || pType2.Type == PropertyTypeType.PTT_DATETIMEPROPERTY)
                {
                    sqlCompatibleParam = GetSqlCompatibleDateTimeParam(ref queryCondition);
                }

                string relatedPTypesFilter = string.Empty;
                // A property type owned by another stereotype only applies to objects of that
                // stereotype or its sub-stereotypes. If the matching ids in contextReferenced are
                // 7 and 12, this yields "<StereoTypeIdField> in (7,12) AND ", which ANDs with the
                // whole EXISTS/OR block.
                if (pType2.Parent != c)
                {
                    // query for ptype in super or sub stereotype
                    var stereosWithPType = contextReferenced.Where(s => s.IsStereotypeOrSubStereotypeOf(pType2.Parent));

                    relatedPTypesFilter = string.Format(
                        "{0} in ({1}) AND ", tableInfo.StereoTypeIdField, string.Join(",", stereosWithPType.Select(stereo => stereo.Id)));
                }

                AssertSqlOperator(queryCondition.SqlOperator);

                // Enum values are compared by IEnumPropertyTypeValue.Name through the
                // ValueAsEnumValueID join, not by a value column. The first EXISTS matches the
                // object's own property row. The second applies only when the object has no row
                // for this type, and then tests the default row whose
                // PropertyTypeWhereIAmDefaultID is the type id.
                if (pType2.Type == PropertyTypeType.PTT_ENUMPROPERTY)
                {
                    // Template for Enums
                    detailedQuery.Add(
                        string.Format(
                            "({4}(Exists (SELECT * FROM IProperty INNER JOIN IEnumPropertyTypeValue on ValueAsEnumValueID = IEnumPropertyTypeValueID WHERE IProperty.ParentID = {0} AND PropertyTypeID = {1} AND IEnumPropertyTypeValue.Name {2} {3}) "
                            //// if no instance of the propertytype ispresent check the default values 
                            + " OR (not Exists (SELECT * FROM IProperty WHERE ParentID = {0} AND PropertyTypeID = {1}) " // if no current instance 
                            + " AND Exists (SELECT * FROM IProperty INNER JOIN IEnumPropertyTypeValue on ValueAsEnumValueID = IEnumPropertyTypeValueID WHERE PropertyTypeWhereIAmDefaultID = {1} AND IEnumPropertyTypeValue.Name {2} {3}))))",
                            tableInfo.IdentifierField,
                            pType2.Id,
                            queryCondition.SqlOperator,
                            sqlCompatibleParam,
                            relatedPTypesFilter));
                }
                else
                {
                    // Template for none enums
                    detailedQuery.Add(
                        string.Format(
                            "({5}(Exists (SELECT * FROM IProperty WHERE IProperty.ParentID = {0} AND PropertyTypeID = {1} AND {2} {3} {4}) " 
                            + " OR (not Exists (SELECT * FROM IProperty WHERE ParentID = {0} AND PropertyTypeID = {1}) " // if no current instance 
                            + " AND Exists (SELECT * FROM IProperty WHERE PropertyTypeWhereIAmDefaultID = {1} AND {2} {3} {4}))))", 
                            tableInfo.IdentifierField,
                            pType2.Id,
                            this.GetValueColumnName(Session, pType2),
                            queryCondition.SqlOperator,
                            sqlCompatibleParam,
                            relatedPTypesFilter));
                }
            }

            if (detailedQuery.Count == 0)
            {
                return string.Empty;
            }

            // With two matching property types A and B, the result is "(A OR B)".
            return string.Format("({0})", string.Join(" OR ", detailedQuery));
        }

        /// <summary>
        /// Multi-context variant of the method above. It searches the global stereotype and all
        /// sub-stereotypes for every id in AllContextIds, groups the matching property types by
        /// PropertyTypeType, and emits one clause per group using an IN list of that group's ids.
        /// The default-value branch selects applicable objects by a hierarchical stereotype prefix
        /// rather than an explicit id list.
        /// </summary>
        private string GetWhereFragmentForUserDefinedPropertyConditionMultiProject(TableInfo tableInfo, QueryCondition queryCondition, string sqlCompatibleParam)
        {
            var pTypes = Session.GetGlobalStereoTypeByType(tableInfo.ContextType)
                .GetStereoTypeWithAllSubStereoTypes(Session, this.AllContextIds)
                .OrderBy(s => s.HierarchicalSuperStereotypeId).SelectMany(
                        stereo => stereo.GetContextPropertyTypes(this.AllContextIds))
                        .Where(pt => pt.Name == queryCondition.PropertyName).ToList();

            if (pTypes.Count == 0)
            {
                return string.Empty; // if no ptype with corresponding name was found then ignore this condition
            }

            Dictionary<PropertyTypeType, List<IPropertyType>> pTypesByType = new Dictionary<PropertyTypeType, List<IPropertyType>>();

            foreach (var pType in pTypes)
            {
                List<IPropertyType> pTypesOfType;
                if (!pTypesByType.TryGetValue(pType.Type, out pTypesOfType))
                {
                    pTypesOfType = new List<IPropertyType>();
                    pTypesByType.Add(pType.Type, pTypesOfType);
                }

                pTypesOfType.Add(pType);
            }

            List<string> conditions = new List<string>();

            foreach (var pTypesByTypePair in pTypesByType)
            {
                var pType = pTypesByTypePair.Key;
                var pTypes2 = pTypesByTypePair.Value;

                List<IEnumPropertyTypeValue> conditionalPTypeValues = new List<IEnumPropertyTypeValue>();
                // For a group with ids 4 and 9 this yields "IProperty.PropertyTypeID IN(4,9) ".
                string propertyTypeFilter = string.Format("IProperty.PropertyTypeID IN({0}) ", string.Join(",", pTypes2.Select(pt => pt.Id)));

                // Copied for each group, so a date conversion does not replace the parameter used
                // by other groups. The operator change made through ref does persist on
                // queryCondition.
                string sqlCompatParam = sqlCompatibleParam;
                if (pType == PropertyTypeType.PTT_DATEPROPERTY || pType == PropertyTypeType.PTT_DATETIMEPROPERTY)
                {
                    sqlCompatParam = GetSqlCompatibleDateTimeParam(ref queryCondition);
                }

                string selector;
                if (pType == PropertyTypeType.PTT_ENUMPROPERTY)
                {
                    // Only for "=" and "!=", the parameter is matched case-insensitively against
                    // each enum type's value names, and every hit is collected. For example, Param
                    // "high" matches a value named "High".
                    if(queryCondition.SqlOperator == "=" || queryCondition.SqlOperator == "!=")
                    {
                        foreach (var enumPropertyType in pTypes2.OfType<IEnumPropertyType>())
                        {
                            var value = enumPropertyType.Values.FirstOrDefault(v => string.Equals(v.Name, queryCondition.Param, StringComparison.InvariantCultureIgnoreCase));

                            if (value != null)
                            {
                                conditionalPTypeValues.Add(value);
                            }
                        }
                    }
                }
                ///An option enum conditin could contain a param not present in the defined values e.g. '-'
                ///---> in that case a SqlCompatibleParam must be constructed from the string
                if (pType == PropertyTypeType.PTT_ENUMPROPERTY && !conditionalPTypeValues.Any())
                {
                    selector = "IEnumPropertyTypeValue.Name";
                }
                else
                {
                    selector = this.GetValueColumnName(Session, pTypes2.First());
                }

                AssertSqlOperator(queryCondition.SqlOperator);

                string valuesFilter;

                ///An option condition can only be 'equal' or 'unequal'
                if (conditionalPTypeValues.Any())
                {
                    // With operator "!=" and matched ids 31 and 45 this gives "<column> NOT IN
                    // (31,45) ". With "=" the middle placeholder is empty, giving "<column>  IN
                    // (31,45) ".
                    valuesFilter = string.Format(
                        "{0} {1} IN ({2}) ",
                        selector,
                        queryCondition.SqlOperator == "!=" ? "NOT" : "",
                        string.Join(",", conditionalPTypeValues.Select(pt => pt.Id)));
                }
                else
                {
                    // The general form compares the selector with the condition's operator and the
                    // possibly date-converted parameter.
                    valuesFilter = string.Format(" {0} {1} {2} ", selector, queryCondition.SqlOperator, sqlCompatParam);
                }

                StringBuilder singleFilter = new StringBuilder();
                // The first branch matches when the object itself has a property row of one of the
                // group's types whose value satisfies valuesFilter.
                singleFilter.Append("(EXISTS(SELECT * FROM IProperty ");
                if (pType == PropertyTypeType.PTT_ENUMPROPERTY && !conditionalPTypeValues.Any())
                {
                    // LEFT JOIN makes the enum value name available for the text comparison.
                    singleFilter.Append(" LEFT JOIN IEnumPropertyTypeValue on IProperty.ValueAsEnumValueID = IEnumPropertyTypeValueID ");
                }

                singleFilter.Append(string.Format(" WHERE IProperty.ParentID = {0} ", tableInfo.IdentifierField));
                singleFilter.Append(string.Format(" AND {0} ", propertyTypeFilter));
                singleFilter.Append(string.Format(" AND {0} ", valuesFilter));
                singleFilter.Append(" ) ");

                // The second branch matches a default-value row of one of the group's types that
                // satisfies valuesFilter.
                singleFilter.Append("OR EXISTS( SELECT * FROM IProperty ");
                singleFilter.Append(" INNER JOIN IPropertyType On IProperty.PropertyTypeWhereIAmDefaultID = IPropertyTypeID ");
                singleFilter.Append(" INNER JOIN IStereoType propertyTypeStereoType On IPropertyType.ParentID = propertyTypeStereoType.IStereoTypeID ");
                if (pType == PropertyTypeType.PTT_ENUMPROPERTY && !conditionalPTypeValues.Any())
                {
                    singleFilter.Append(" INNER JOIN IEnumPropertyTypeValue on IProperty.ValueAsEnumValueID = IEnumPropertyTypeValueID ");
                }
                singleFilter.Append(string.Format(" WHERE {0} ", propertyTypeFilter));
                singleFilter.Append(string.Format(" AND {0} ", valuesFilter));
                // Restricts the default to objects whose stereotype's
                // HierarchicalSuperStereotypeId starts with that of the stereotype owning the
                // property type, meaning that stereotype or one below it.
                singleFilter.Append(string.Format(" AND {0} IN (", tableInfo.StereoTypeIdField));
                singleFilter.Append(" SELECT IStereoTypeID FROM IStereoType objectStereoType");
                singleFilter.Append(" WHERE objectStereoType.HierarchicalSuperStereotypeId like propertyTypeStereoType.HierarchicalSuperStereotypeId + '%'");
                // Closes the stereotype IN list.
                singleFilter.Append(string.Format(" )", valuesFilter));

                // The default only counts when the object has no property row of its own for that
                // property type, mirroring the "not Exists" in the single-context templates.
                singleFilter.Append(" AND NOT EXISTS (");
                singleFilter.Append(" SELECT * FROM IProperty objectProperty ");
                singleFilter.Append(string.Format(" WHERE objectProperty.ParentID = {0}", tableInfo.IdentifierField));
                singleFilter.Append(" AND objectProperty.PropertyTypeID = IPropertyType.IPropertyTypeID");

                singleFilter.Append(" ) ");

                singleFilter.Append(" ) ");
                singleFilter.Append(" ) ");
                conditions.Add(singleFilter.ToString());
            }

            if (conditions.Count == 0)
            {
                return string.Empty;
            }

            // Group clauses are joined with OR, so a property of any matching kind can satisfy the
            // condition.
            return string.Format("({0})", string.Join(" OR ", conditions));
        }

        /// <summary>
        /// Builds an EXISTS that is true when the current database user has a revision point on the
        /// element. For "EditingKind_Create" only revisions with RevisionKind = 1 count; any other
        /// kind adds no restriction.
        /// </summary>
        private string GetWhereFragmentForEditorQueryCondition(EditorQueryCondition editorQueryCondition)
        {
            DatabaseUser currentUser = Session.GetDatabaseUserOrDefault();
            long currentUserId = currentUser != null ? currentUser.Id : 0; //// Default user is 0 by convention

            var tableInfo = GetTableInfo(editorQueryCondition.NavigationPath);
            var editingKindPostFix = editorQueryCondition.EditingKind == "EditingKind_Create" ? " AND er.RevisionKind = 1" : string.Empty;

            StringBuilder queryFragment = new StringBuilder();
            queryFragment.AppendLine("EXISTS (SELECT 1");

            Type revisionType;
            // When the entity has a related revision type, the query starts from that revision
            // table and joins IElementRevision by the "<Name>ID" column, so only revisions present
            // there count. For a type named Foo this is "FROM Foo ctx INNER JOIN IElementRevision
            // er ON er.IElementRevisionID = ctx.FooID".
            if (NHibernateEntityService.TryFindRelatedRevisionTypeByEntityFullName(tableInfo.ContextEntityType.FullName, out revisionType))
            {
                queryFragment.AppendLine("FROM " + revisionType.Name + " ctx");
                queryFragment.AppendLine("INNER JOIN IElementRevision er ON er.IElementRevisionID = ctx." + revisionType.Name + "ID");
            }
            else
            {
                queryFragment.AppendLine("FROM IElementRevision er");
            }

            queryFragment.AppendLine("INNER JOIN RevisionPoint rp ON er.IElementRevisionPointID = rp.RevisionPointID");

            // The correlation uses the resolved table's IdentifierField, and the user id is
            // embedded as a number.
            queryFragment.AppendLine(string.Format("WHERE er.IElementID={0} AND rp.DatabaseUserId = {1} {2}", tableInfo.IdentifierField, currentUserId, editingKindPostFix));

            queryFragment.AppendLine(")");

            return queryFragment.ToString();
        }

        /// <summary>
        /// Compares revision times with the condition. "EditingKind_Create" matches any
        /// RevisionKind = 1 revision whose Time satisfies it. Every other kind tests only the
        /// element's latest revision time.
        /// </summary>
        private string GetWhereFragmentForEditingDateQueryCondition(EditingDateQueryCondition editingDateQueryCondition)
        {
            string sqlOperator = editingDateQueryCondition.SqlOperator;
            // The conversion may rewrite sqlOperator through ref, so the assertion follows it.
            string sqlCompatibleParam = GetSqlCompatibleDateTimeParam(
                editingDateQueryCondition.Param,
                editingDateQueryCondition.NavigationPath,
                editingDateQueryCondition.PropertyName,
                ref sqlOperator);
            AssertSqlOperator(sqlOperator);

            var tableInfo = GetTableInfo(editingDateQueryCondition.NavigationPath);
            string whereFragment;
            if (editingDateQueryCondition.EditingKind == "EditingKind_Create")
            {
                whereFragment =
                    string.Format(  //// Taking into account "created" and "created & deleted" revisions
                        "Exists ( Select 1 From IElementRevision  " +
                        "\t\t Inner Join RevisionPoint On IElementRevisionPointID = RevisionPointID     \t " +
                        "Where IElementRevision.IElementID = {0} And RevisionKind = 1 And Time {1} {2})",
                        tableInfo.IdentifierField, //// {0}
                        sqlOperator, //// {1}
                        sqlCompatibleParam); //// {2}
            }
            else //// EditingKind == "EditingKind_Update"
            {
                // An aggregate without GROUP BY yields exactly one row, and HAVING keeps it only
                // when the latest time meets the condition. With revisions at t1 < t2, operator
                // ">" and a parameter between them, only t2 is tested, so the element matches.
                // With no revisions, Max is NULL, the comparison fails and EXISTS is false.
                whereFragment =
                    string.Format(
                        "Exists ( Select Max(RevisionPoint.Time) From IElementRevision " +
                        "\t\t Inner Join RevisionPoint On IElementRevisionPointID = RevisionPointID " +
                        "\t\t Where IElementRevision.IElementID = {0} " +
                        "\t\t Having Max(RevisionPoint.Time) {1} {2})",
                        tableInfo.IdentifierField, //// {0}
                        sqlOperator, //// {1}
                        sqlCompatibleParam); //// {2}
            }

            return whereFragment;
        }

        /// <summary>
        /// Compares the revising user's FullName, or Login for any other EditingUserProperty value,
        /// with the parameter. The current DatabaseUser row is used when it exists. When the LEFT
        /// JOIN finds no row, the user's most recent DatabaseUserRevision with a revision point at
        /// or before the revision's point is used instead.
        /// </summary>
        private string GetWhereFragmentForEditingUserQueryCondition(EditingUserQueryCondition editingUserQueryCondition)
        {
            string sqlOperator = editingUserQueryCondition.SqlOperator;
            AssertSqlOperator(sqlOperator);
            // Single quotes are doubled and the result is quoted, so O'Neil becomes 'O''Neil'. A
            // null parameter becomes ''.
            string sqlCompatibleParam = string.Format("'{0}'", (editingUserQueryCondition.Param ?? string.Empty).Replace("'", "''"));
            string propertyName = (editingUserQueryCondition.EditingUserProperty == "FullName" ? "FullName" : "Login");

            var tableInfo = GetTableInfo(editingUserQueryCondition.NavigationPath);
            string whereFragment;
            if (editingUserQueryCondition.EditingKind == "EditingKind_Create")
            {
                whereFragment =
                    string.Format( //// Taking into account "created" and "created & deleted" revisions
                        "Exists ( Select 1 From IElementRevision rev  " +
                        "\t\t Inner Join RevisionPoint rp On rev.IElementRevisionPointID = rp.RevisionPointID " +
                        "\t     Left Join DatabaseUser du on rp.DatabaseUserId = du.DatabaseUserID " +
                        "\t\t Left Join DatabaseUserRevision dur on dur.DatabaseUserRevisionID = " +
                        "\t\t\t\t(Select Max(innerdur.DatabaseUserRevisionID) From DatabaseUserRevision innerdur " +
                        "\t\t\t     Where innerdur.DatabaseUserRevisionPointID <= rp.RevisionPointID And " +
                        "\t\t\t\t \t   innerdur.DatabaseUserID = rp.DatabaseUserId)     " +
                        "\t Where rev.IElementID = {0} And rev.RevisionKind = 1 And " +
                        "\t\t\t   (du.{1} {2} {3} Or (du.DatabaseUserID Is Null And dur.{1} {2} {3})))",
                        tableInfo.IdentifierField, //// {0}
                        propertyName, //// {1}
                        sqlOperator, //// {2}
                        sqlCompatibleParam); //// {3}
            }
            else //// EditingKind == "EditingKind_Update"
            {
                // The revision point joined here is the highest IElementRevisionPointID recorded
                // for the element, so the user test applies to the element's latest revision
                // point.
                whereFragment =
                    string.Format(  //// Taking into account only "last modification" and "last & deleted" revisions
                        "Exists ( Select 1 From IElementRevision rev  " +
                        "\t\t Inner Join RevisionPoint rp On rp.RevisionPointID = " +
                        "\t\t\t\t(Select Max(innerrev.IElementRevisionPointID) From IElementRevision innerrev " +
                        "\t\t\t     Where innerrev.IElementID = {0}) " +
                        "\t     Left Join DatabaseUser du on rp.DatabaseUserId = du.DatabaseUserID " +
                        "\t\t Left Join DatabaseUserRevision dur on dur.DatabaseUserRevisionID = " +
                        "\t\t\t\t(Select Max(innerdur.DatabaseUserRevisionID) From DatabaseUserRevision innerdur " +
                        "\t\t\t     Where innerdur.DatabaseUserRevisionPointID <= rp.RevisionPointID And " +
                        "\t\t\t\t \t   innerdur.DatabaseUserID = rp.DatabaseUserId)     " +
                        "\t Where rev.IElementID = {0} And rev.RevisionKind = 1 And " +
                        "\t\t\t   (du.{1} {2} {3} Or (du.DatabaseUserID Is Null And dur.{1} {2} {3})))",
                        tableInfo.IdentifierField, //// {0}
                        propertyName, //// {1}
                        sqlOperator, //// {2}
                        sqlCompatibleParam); //// {3}
            }

            return whereFragment;
        }

        /// <summary>
        /// Delegates to a registered builder for the condition's Type. Returns null, which adds no
        /// filter, when the root table has no context entity type, no builder exists, or the
        /// builder's SupportedConditionType differs from the condition's runtime type. It also
        /// returns null when the builder has no configuration attribute or the attribute is not
        /// available for query instances. A missing root TableInfo throws.
        /// </summary>
        private string GetWhereFragmentForSqlCondition(SqlCondition sqlCondition)
        {
            TableInfo tableInfo;
            if (!this.TableInfos.TryGetValue(QueryInstance.QueryType.Uuid, out tableInfo))
            {
                throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_GeneratingFilterFailed_TableNotFound|{0}", QueryInstance.QueryType.ContextElementFullName));
            }

            if (tableInfo.ContextEntityType == null)
            {
                return null;
            }

            //// Retrieve the correct filter builder
            var genericSqlFilterFragmentBuilder = FilterService.GetSpecificSqlFilterFragmentBuilder(sqlCondition.Type);

            if (genericSqlFilterFragmentBuilder == null || genericSqlFilterFragmentBuilder.SupportedConditionType != sqlCondition.GetType())
            {
                return null;
            }

            var configurationAttribute = SqlFilterFragmentBuilderConfigurationAttribute.GetFromType(genericSqlFilterFragmentBuilder.GetType());
            if (configurationAttribute == null || !configurationAttribute.IsAvailableForQueryInstance)
            {
                return null;
            }

            string whereFragment = genericSqlFilterFragmentBuilder.GetWhereConditionFragment(this.Session, sqlCondition);

            if (whereFragment != null)
            {
                // Builders write the placeholder {ContextTableWithIdentifier}, which is replaced
                // here by the root table's identifier field.
                whereFragment = whereFragment.Replace("{ContextTableWithIdentifier}", tableInfo.IdentifierField);
            }

            return whereFragment;
        }

        /// <summary>
        /// Resolves a navigation path to its TableInfo. An empty path and a path without a dot both
        /// return the root query type's table, and throw if it is absent. Otherwise the text after
        /// the first dot is looked up as a query join and then by that join's Uuid. For example,
        /// "Order.Customer" looks up "Customer" and "A.B.C" looks up "B.C".
        /// </summary>
        private TableInfo GetTableInfo(string navigationPath)
        {
            TableInfo tableInfo;

            if (string.IsNullOrEmpty(navigationPath))
            {
                if (TableInfos.TryGetValue(QueryInstance.QueryType.Uuid, out tableInfo))
                {
                    return tableInfo;
                }

                throw new Exception("_MESSAGE_|QueryServices_Exceptions_GeneratingFilterFailed_NavigationPathNotFound|");
            }

            if (!navigationPath.Contains('.'))
            {
                if (!TableInfos.TryGetValue(QueryInstance.QueryType.Uuid, out tableInfo))
                {
                    throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_GeneratingFilterFailed_TableNotFound|{0}", QueryInstance.QueryType.ContextElementFullName));
                }
            }
            else
            {
                QueryJoin queryJoin;
                if (!TryGetQueryJoin(QueryInstance.QueryType.QueryJoins, navigationPath.Substring(navigationPath.IndexOf('.') + 1), out queryJoin))
                {
                    throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_GeneratingFilterFailed_TableNotFound|{0}", navigationPath.Substring(navigationPath.IndexOf('.') + 1)));
                }

                if (!TableInfos.TryGetValue(queryJoin.Uuid, out tableInfo))
                {
                    throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_GeneratingFilterFailed_TableNotFound|{0}", navigationPath.Substring(navigationPath.IndexOf('.') + 1)));
                }
            }

            return tableInfo;
        }

        /// <summary>
        /// Converts a QueryCondition parameter to a SqlCompatible one.
        /// </summary>
        /// <param name="queryCondition">The query condition.</param>
        /// <returns></returns>
        private static string GetSqlCompatibleDateTimeParam(ref QueryCondition queryCondition)
        {
            // The overload receives a copy of the operator by ref, and only a changed value is
            // written back to queryCondition. The caller sees that change through the ref
            // parameter.
            string updatedSqlOperator = queryCondition.SqlOperator;

            var sqlCompatibleDateTimeParam = GetSqlCompatibleDateTimeParam(
                queryCondition.Param,
                queryCondition.NavigationPath,
                queryCondition.PropertyName,
                ref updatedSqlOperator);

            if (updatedSqlOperator != queryCondition.SqlOperator)
            {
                queryCondition.SqlOperator = updatedSqlOperator;
            }

            return sqlCompatibleDateTimeParam;
        }
    }
}
