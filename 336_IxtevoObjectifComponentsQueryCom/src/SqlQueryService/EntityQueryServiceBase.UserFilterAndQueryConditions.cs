/*
 * Builds raw SQL WHERE fragments that filter query rows by user-reference properties, by single
 * query conditions and by recursively resolved project group IDs. Condition parameters are
 * embedded as quoted literals with doubled single quotes. The table a condition targets is
 * resolved from its navigation path, and the condition is then handled according to its property
 * kind. The set of context IDs is computed once and cached, or taken from a master query service.
 * Whether that set holds IDs other than the current context decides between the single-project and
 * multi-project fragment builders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using NHibernate;
using NHibernate.Cfg;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
    internal abstract partial class EntityQueryServiceBase : QueryServiceBase<TableInfo, QueryPropertyInfo>
    {
        /// <summary>
        /// Uses a recursive CTE that starts from project groups whose element name is in groupNames
        /// and follows PROJECTGROUPMEMBER links downward, collecting every reachable member group
        /// ID. Results of all runs are appended in order, so an ID found through several ID blocks
        /// appears more than once.
        /// </summary>
        private List<long> GetValidGroupIdsForUserGroupFilter(List<string> groupNames)
        {
            var sqlQuery = new StringBuilder();
            sqlQuery.AppendLine(" WITH Group_CTE(GroupID, GroupName) AS(");
            sqlQuery.AppendLine("  SELECT ID, Name FROM ProjectGroup rootGroup");
            sqlQuery.AppendLine("  INNER JOIN IElement ProjectGroupElement ON rootGroup.ID = ProjectGroupElement.IElementID");
            // {0} receives the joined names, so two names become 'a', 'b'. {1} is either empty or
            // an owner restriction on the anchor rows only, so member groups reached through
            // recursion are not filtered by owner.
            sqlQuery.AppendLine("  WHERE ProjectGroupElement.Name IN ('{0}') {1}");
            sqlQuery.AppendLine("    UNION ALL");
            sqlQuery.AppendLine("  SELECT pgm.MEMBERPROJECTGROUP, ProjectGroupElement.Name");
            sqlQuery.AppendLine("  FROM PROJECTGROUPMEMBER pgm");
            sqlQuery.AppendLine("  JOIN IElement ProjectGroupElement ON pgm.MEMBERPROJECTGROUP = ProjectGroupElement.IElementID");
            sqlQuery.AppendLine("  JOIN Group_CTE cte ON cte.GroupID = pgm.PROJECTGROUP");
            sqlQuery.AppendLine(")");
            sqlQuery.AppendLine("SELECT GroupID From Group_CTE");

            var retVal = new List<long>();
            var sqlQueryString = sqlQuery.ToString();
            // Doubling single quotes keeps each name inside its SQL literal. A null name stays
            // null and string.Join renders it as an empty string.
            var escapedGroupNames = groupNames.Select(name => name?.Replace("'", "''"));
            // An organization context with no collected context IDs runs a single query with no
            // owner restriction. Otherwise the anchor groups must be owned by one of the context
            // IDs.
            if (ElementContext is Organization && !AllContextIds.Any())
            {
                var whereClause = string.Format(sqlQueryString, string.Join("', '", escapedGroupNames), string.Empty);
                var idQuery = NHibernateSession.CreateSQLQuery(whereClause);
                retVal.AddRange(idQuery.List<long>());
            }
            else
            {
                // Context IDs are split into blocks so each IN list stays bounded, and one SQL
                // query runs per block. A single-project query uses only the current context ID.
                var idBlocks = IsMultiProjectQuery ? GetIdBlocksForSqlInListClause(AllContextIds) : GetIdBlocksForSqlInListClause(new List<long>{ElementContext.Id});
                foreach (var idBlock in idBlocks)
                {
                    var orgIdInClause = string.Format(" AND ProjectGroupElement.OwnerID IN ({0}) ", idBlock);

                    var whereClause = string.Format(sqlQueryString, string.Join("', '", escapedGroupNames), orgIdInClause);
                    var idQuery = NHibernateSession.CreateSQLQuery(whereClause);
                    retVal.AddRange(idQuery.List<long>());
                }
            }

            return retVal;
        }

        /// <summary>
        /// Looks for property types with the query property's name, first on the table's global
        /// stereotype and otherwise across all its sub-stereotypes ordered by
        /// HierarchicalSuperStereotypeId. Each matching type that references project users yields
        /// an EXISTS subquery on IProperty comparing the referenced ID with the project user ID,
        /// and these are joined with OR. Returns empty when nothing matches.
        /// </summary>
        private string GetWhereFragmentForUserFilter(TableInfo tableInfo, UserDefinedPropertyInfo queryPropertyInfo, long projectUserIdToFilter)
        {
            var stereoType = Session.GetGlobalStereoTypeByType(tableInfo.ContextType);
            var contextElement = ElementContext;

            var propertyType = stereoType.GetContextPropertyTypes(contextElement).FirstOrDefault(pt => pt.Name == queryPropertyInfo.PropertyName);
            var subStereotypes = stereoType.GetStereoTypeWithAllSubStereoTypes(Session, contextElement);
            List<IPropertyType> propertyTypes;
            if (propertyType != null)
            {
                propertyTypes = new List<IPropertyType>{propertyType};
            }
            else
            {
                propertyTypes =
                    subStereotypes.OrderBy(
                        s => s.HierarchicalSuperStereotypeId)
                        .SelectMany(
                            stereo => stereo.GetContextPropertyTypes(contextElement))
                            .Where(
                                pt => pt.Name == queryPropertyInfo.PropertyName)
                                    .ToList();
            }
            if (propertyTypes.Count == 0)
            {
                return string.Empty;
            }

            var propertyFilters = new List<string>();
            foreach (var pType in propertyTypes)
            {
                if (pType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY && pType.AcceptedStereoType == StereoTypeProjectUser)
                {
                    //We only consider reference properties to users

                    //Filter on all typed (property owner is element)
                    var parentStereotypeFilter = string.Empty;
                    // A property type owned by a sub-stereotype must only match rows whose
                    // stereotype derives from that owner, so a stereotype ID IN list is prefixed
                    // through placeholder {3}.
                    if (pType.Parent != stereoType)
                    {
                        var validStereoIds = subStereotypes.Where(s => s.IsStereotypeOrSubStereotypeOf(pType.Parent)).Select(stereo => stereo.Id);
                        parentStereotypeFilter = string.Format("{0} in ({1}) AND ", tableInfo.StereoTypeIdField, string.Join(",", validStereoIds));
                    }

                    // But filter on single projects (property owner is iproperty)
                    propertyFilters.Add(
                        string.Format(
                            "({3}(Exists (SELECT * FROM IProperty WHERE IProperty.ParentID = {0} "
                            + "AND PropertyTypeID = {1} "
                            + "AND ValueAsReferenceID = {2})))",
                            tableInfo.IdentifierField,
                            pType.Id,
                            projectUserIdToFilter,
                            parentStereotypeFilter));
                }
            }

            if (propertyFilters.Count == 0)
            {
                return string.Empty;
            }

            return string.Format("({0})", string.Join(" OR ", propertyFilters));
        }

        /// <summary>
        /// Multi-project variant: project user IDs differ per project, so the subquery joins
        /// PROJECTUSER and USER and compares DatabaseUserID instead. Candidate IDs come from
        /// queryPropertyInfo.PropertyTypes, filtered to element references accepting project users.
        /// </summary>
        private string GetWhereFragmentForUserFilterMultiProject(TableInfo tableInfo, UserDefinedPropertyInfo queryPropertyInfo, long databaseUserIdToFilter)
        {
            var propertyTypeIds = queryPropertyInfo.PropertyTypes.Where(pType => pType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY && pType.AcceptedStereoType == StereoTypeProjectUser).Select(pType => pType.Id).ToList();

            var propertyFilters = new List<string>();
            while (propertyTypeIds.Count > 0)
            {
                if (propertyTypeIds.Count > 0)
                {
                    // Takes IDs in chunks of at most WHERE_IN_ID_BLOCK_SIZE and ORs one EXISTS
                    // clause per chunk. If the block size were 2 and there were 5 IDs, three
                    // clauses would hold 2, 2 and 1 IDs. The loop ends because each pass removes c
                    // IDs.
                    var c = Math.Min(WHERE_IN_ID_BLOCK_SIZE, propertyTypeIds.Count);

                    propertyFilters.Add(
                        string.Format(
                            "(Exists (SELECT * FROM IProperty "
                            + " INNER JOIN PROJECTUSER On ValueAsReferenceID = PROJECTUSER.ID "
                            + " INNER JOIN [USER] On PROJECTUSER.[USER] = [USER].ID "
                            + " WHERE IProperty.ParentID = {0} "
                            + "AND PropertyTypeID In ({1}) "
                            + "AND [USER].DatabaseUserID = {2}))",
                            tableInfo.IdentifierField,
                            string.Join(",", propertyTypeIds.GetRange(0, c)),
                            databaseUserIdToFilter));

                    propertyTypeIds.RemoveRange(0, c);
                }
            }

            if (propertyFilters.Count == 0)
            {
                return string.Empty;
            }

            return string.Format("({0})", string.Join(" OR ", propertyFilters));
        }

        /// <summary>
        /// True only when some context ID differs from ElementContext.Id. An empty set, or one
        /// holding just the current context, counts as a single-project query.
        /// </summary>
        private bool IsMultiProjectQuery => AllContextIds.Any(id => id != ElementContext.Id);

        /// <summary>
        /// A service with a master returns the master's set, so all of them work on the same
        /// contexts. Otherwise the set is computed on first access and cached, and the same
        /// instance is returned each time.
        /// </summary>
        private HashSet<long> AllContextIds
        {
            get
            {
                if (MasterQueryService != null)
                {
                    return MasterQueryService.AllContextIds;
                }
                if (_multiProjectContextIds == null)
                {
                    _multiProjectContextIds = GetContextIdsOfSelectedElements();
                }
                return _multiProjectContextIds;
            }
        }

        /// <summary>
        /// For each selected context element, takes its element context, falling back to
        /// ElementContext. In portfolio execution an organization expands to its organization and
        /// project IDs. With no selected elements, only portfolio execution adds IDs: an
        /// organization's IDs or a project's reported portfolio projects. Otherwise the set stays
        /// empty.
        /// </summary>
        private HashSet<long> GetContextIdsOfSelectedElements()
        {
            var retVal = new HashSet<long>();
            if (QueryInstance.ContextElements.Count > 0)
            {
                foreach (var ctxElement in QueryInstance.ContextElements)
                {
                    IElement elementContext = null;
                    if (ctxElement.Element != null)
                    {
                        elementContext = ctxElement.Element.GetElementContext();
                    }
                    if (elementContext == null)
                    {
                        elementContext = ElementContext; // Implicit context
                    }
                    if (QueryInstance.ExecutionKind == ExecutionKind.Portfolio)
                    {
                        if (elementContext is Organization organization)
                        {
                            foreach (var groupContextId in organization.GetOrganizationAndProjectIds(NHibernateSession))
                            {
                                retVal.Add(groupContextId);
                            }
                            // The expanded IDs take the place of the single-ID add below for this
                            // element.
                            continue;
                        }
                    }
                    retVal.Add(elementContext.Id);
                }
            }
            else
            {
                if (QueryInstance.ExecutionKind == ExecutionKind.Portfolio)
                {
                    if (ElementContext is Organization organization)
                    {
                        foreach (var groupContextId in organization.GetOrganizationAndProjectIds(NHibernateSession))
                        {
                            retVal.Add(groupContextId);
                        }
                    }
                    else if (ElementContext is Project project)
                    {
                        foreach (var portfolioProject in GetReportedPortfolioProjects(project))
                        {
                            retVal.Add(portfolioProject.Id);
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Collects the portfolio project and its recursive value stream projects, then keeps only
        /// those that are not stopped and that the current database user can open. The filter is
        /// deferred until the result is enumerated.
        /// </summary>
        protected IEnumerable<Project> GetReportedPortfolioProjects(Project portfolio)
        {
            var holder = portfolio.GetRecursiveValueStreamProjects();
            holder.Add(portfolio);

            return holder.Where(project => project.ProjectStatus != ProjectStatusKind.Stopped && Session.GetDatabaseUser().CanOpenProject(project));
        }

        /// <summary>
        /// A path without a dot targets the query type's own table. Otherwise the text after the
        /// first dot names a query join whose Uuid selects the TableInfo, so "Root.Tasks" looks up
        /// join "Tasks". Each failed lookup throws with a message key.
        /// </summary>
        private string GetWhereFragmentForQueryCondition(QueryCondition queryCondition)
        {
            // The parameter is normalised first, so it is computed even when the navigation path
            // check below throws.
            var sqlCompatibleParam = GetSqlCompatibleParam(queryCondition);

            // Find NHibernate TableInfo
            if (string.IsNullOrEmpty(queryCondition.NavigationPath))
            {
                throw new Exception("_MESSAGE_|QueryServices_Exceptions_GeneratingFilterFailed_NavigationPathNotFound|");
            }

            TableInfo tableInfo;
            if (!queryCondition.NavigationPath.Contains('.'))
            {
                if (!TableInfos.TryGetValue(QueryInstance.QueryType.Uuid, out tableInfo))
                {
                    throw new Exception(string.Format(
                        "_MESSAGE_|QueryServices_Exceptions_GeneratingFilterFailed_TableNotFound|{0}",
                        QueryInstance.QueryType.ContextElementFullName));
                }
            }
            else
            {
                if (!TryGetQueryJoin(QueryInstance.QueryType.QueryJoins, queryCondition.NavigationPath.Substring(queryCondition.NavigationPath.IndexOf('.') + 1), out var queryJoin))
                {
                    throw new Exception(string.Format(
                        "_MESSAGE_|QueryServices_Exceptions_GeneratingFilterFailed_TableNotFound|{0}",
                        queryCondition.NavigationPath.Substring(queryCondition.NavigationPath.IndexOf('.') + 1)));
                }
                if (!TableInfos.TryGetValue(queryJoin.Uuid, out tableInfo))
                {
                    throw new Exception(string.Format(
                        "_MESSAGE_|QueryServices_Exceptions_GeneratingFilterFailed_TableNotFound|{0}",
                        queryCondition.NavigationPath.Substring(queryCondition.NavigationPath.IndexOf('.') + 1)));
                }
            }

            return GetWhereFragmentForQueryCondition(queryCondition, tableInfo, sqlCompatibleParam);
        }

        /// <summary>
        /// Numeric and enum kinds that parse as a double in the current culture are rewritten in
        /// invariant culture, so "1,5" under a comma-decimal culture becomes "1.5". The value is
        /// then wrapped in single quotes with inner quotes doubled, and a null param becomes ''.
        /// </summary>
        protected string GetSqlCompatibleParam(QueryCondition queryCondition)
        {
            var param = queryCondition.Param;
            // For enumeration or numeric data types the param is written in invariant culture
            if (queryCondition.PropertyTypeKind == PropertyTypeKind.Double.ToString()
                || queryCondition.PropertyTypeKind == PropertyTypeKind.Enum.ToString()
                || queryCondition.PropertyTypeKind == PropertyTypeKind.Number.ToString())
            {
                // TryParse uses the current culture, and text that fails to parse is kept as it
                // is.
                if (double.TryParse(queryCondition.Param, out var nbr))
                {
                    param = nbr.ToString(CultureInfo.InvariantCulture);
                }
            }
            return "'" + param?.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Extension points add no filter. Built-in properties compare a mapped column directly,
        /// and user-defined properties go to the single- or multi-project builder. Domain element
        /// properties use EXISTS over the dependency or element property table. Any other kind, or
        /// a domain property on an entity that is neither, throws.
        /// </summary>
        protected string GetWhereFragmentForQueryCondition(QueryCondition queryCondition, TableInfo tableInfo, string sqlCompatibleParam)
        {
            if (queryCondition.PropertyKind == QueryPropertyKind.ExtensionPoint.ToString())
                return string.Empty;
            else if (queryCondition.PropertyKind == QueryPropertyKind.BUILD_IN_PROPERTY.ToString())
            {
                // The persister maps the property to its subclass table number, its column name
                // and that table's alias, so subclass columns are referenced on the right joined
                // table.
                var someTableNumber = tableInfo.EntityPersister.GetSubclassPropertyTableNumber(queryCondition.PropertyName);
                var columnName = tableInfo.EntityPersister.TryGetPropertyColumnNames(queryCondition.PropertyName).FirstOrDefault();
                var tableName = tableInfo.EntityPersister.GenerateTableAlias(tableInfo.Alias, someTableNumber);

                PropertyInfo prop;
                // For wrapped entities, reflection reads the property from the wrapped entity
                // type. A wrapper type without the attribute is rejected.
                if (typeof(IDomainEntityWrapper).IsAssignableFrom(tableInfo.ContextType))
                {
                    var wrapper = DomainEntityWrapperAttribute.GetFromType(tableInfo.ContextType);
                    if (wrapper == null)
                    {
                        throw new Exception($"_MESSAGE_|QueryServices_Exceptions_RevisionsInFiltersAreNotSupported|{tableInfo.ContextType.FullName}");
                    }

                    prop = wrapper.EntityType.GetProperty(queryCondition.PropertyName);
                }
                else
                {
                    prop = tableInfo.ContextType.GetProperty(queryCondition.PropertyName);
                }

                // When the property carries a related unit, the raw param is converted by
                // GetConditionValueForPropertyWithUnit and quoted again, replacing the value from
                // GetSqlCompatibleParam.
                if(RelatedUnitAttribute.GetFromType(prop, out var unitType))
                {
                    sqlCompatibleParam = GetConditionValueForPropertyWithUnit(queryCondition.Param, unitType);
                    sqlCompatibleParam = $"'{sqlCompatibleParam?.Replace("'", "''")}'";
                }

                // If property is string, nhibernate need leading N for unicode
                if (typeof(string).IsAssignableFrom(prop.PropertyType))
                {
                    sqlCompatibleParam = $"N{sqlCompatibleParam}";

                    // RTF is in XML format, but we query with PlainText
                    var largeAttribue = LargeTextFormatAttribute.GetFromType(prop);
                    if (largeAttribue != null && largeAttribue.Format == "RTF")
                    {
                        columnName = tableInfo.EntityPersister.TryGetPropertyColumnNames($"{queryCondition.PropertyName}AsPlainText").FirstOrDefault();
                    }
                }

                // A DateTime? property does not pass this exact check. The date helper takes the
                // condition by ref, so it can replace the condition before its SqlOperator is used
                // below, and its result replaces any N prefix or unit value.
                if (typeof(DateTime).IsAssignableFrom(prop.PropertyType))
                {
                    sqlCompatibleParam = GetSqlCompatibleDateTimeParam(ref queryCondition);
                }

                // For Enum columns, DB query is done with ordinal not with it's string representation
                else if (typeof(Enum).IsAssignableFrom(prop.PropertyType))
                {
                    // Compares the param with the dictionary values and uses the matching key. If
                    // the dictionary mapped 2 to "Closed", param "Closed" would become 2 without
                    // quotes. With no match, the quoted text stays.
                    foreach (var keyValue in EnumUtils.EnumToDictionary(prop.PropertyType))
                    {
                        if (keyValue.Value.Equals(queryCondition.Param))
                        {
                            sqlCompatibleParam = keyValue.Key.ToString();
                            break;
                        }
                    }
                }

                // The operator is written verbatim into the SQL, so it is checked before the
                // fragment is formatted.
                AssertSqlOperator(queryCondition.SqlOperator);
                return $"{tableName}.{columnName} {queryCondition.SqlOperator} {sqlCompatibleParam}";
            }
            else if (queryCondition.PropertyKind == QueryPropertyKind.USER_DEFINED_PROPERTY.ToString())
            {
                if (IsMultiProjectQuery)
                {
                    return GetWhereFragmentForUserDefinedPropertyConditionMultiProject(tableInfo, queryCondition, sqlCompatibleParam);
                }
                else
                {
                    return GetWhereFragmentForUserDefinedPropertyCondition(tableInfo, queryCondition, sqlCompatibleParam);
                }
            }
            else if (queryCondition.PropertyKind == QueryPropertyKind.DOMAIN_ELEMENT_PROPERTY.ToString())
            {
                // DomainEntityPropertyInfo supplies the value column and property name used in the
                // subqueries below.
                var prop = tableInfo.ContextType.GetProperty(queryCondition.PropertyName);
                var domainEntityPropertyInfo = new DomainEntityPropertyInfo(tableInfo, prop, true);
                if(RelatedUnitAttribute.GetFromType(prop, out var unitType))
                {
                    domainEntityPropertyInfo.RelatedUnitType = unitType;
                    sqlCompatibleParam = GetConditionValueForPropertyWithUnit(queryCondition.Param, unitType);
                    sqlCompatibleParam = $"'{sqlCompatibleParam?.Replace("'", "''")}'";
                }

                // A nullable DateTime type also accepts plain DateTime, so both kinds of property
                // take the date conversion.
                if (typeof(DateTime?).IsAssignableFrom(prop.PropertyType))
                {
                    sqlCompatibleParam = GetSqlCompatibleDateTimeParam(ref queryCondition);
                }
                
                // In this branch the N prefix is added after any date conversion, unlike the
                // built-in branch, where the date value replaces it.
                if (typeof(string).IsAssignableFrom(prop.PropertyType))
                {
                    sqlCompatibleParam = $"N{sqlCompatibleParam}";
                }

                if (typeof(IDomainDependency).IsAssignableFrom(tableInfo.ContextEntityType))
                {
                    // RTF values are compared against their plain-text column, so ValueAsRtf
                    // becomes ValueAsRtfAsPlainText.
                    var column = domainEntityPropertyInfo.ValueColumnName == "ValueAsRtf"
                        ? $"{domainEntityPropertyInfo.ValueColumnName}{"AsPlainText"}"
                        : domainEntityPropertyInfo.ValueColumnName;

                    AssertSqlOperator(queryCondition.SqlOperator);
                    // The property name is matched with LIKE on its literal name inside a
                    // correlated EXISTS keyed by the row identifier.
                    return $"Exists (SELECT * FROM IDomainDependencyProperty WHERE DomainDependencyID = {tableInfo.IdentifierField} AND PropertyName like '{domainEntityPropertyInfo.PropertyName}' AND {column} {queryCondition.SqlOperator} {sqlCompatibleParam})";
                }
                // Dependencies are checked first, so an entity type implementing both interfaces
                // uses the dependency table.
                if (typeof(IDomainElement).IsAssignableFrom(tableInfo.ContextEntityType))
                {
                    var column = domainEntityPropertyInfo.ValueColumnName == "ValueAsRtf"
                        ? $"{domainEntityPropertyInfo.ValueColumnName}{"AsPlainText"}"
                        : domainEntityPropertyInfo.ValueColumnName;

                    AssertSqlOperator(queryCondition.SqlOperator);
                    return $"Exists (SELECT * FROM IDomainElementProperty WHERE DomainElementID = {tableInfo.IdentifierField} AND PropertyName like '{domainEntityPropertyInfo.PropertyName}' AND {column} {queryCondition.SqlOperator} {sqlCompatibleParam})";
                }
            }

            throw new Exception("_MESSAGE_|QueryServices_Exceptions_FilterConditionNotSupported");
        }

        /// <summary>
        /// Returns the value unchanged when it is not a number or when no converter exists for the
        /// unit type. Otherwise the converter is initialised with the session and ConvertBack's
        /// result is formatted in invariant culture. ConvertBack receives the original string, not
        /// the parsed double.
        /// </summary>
        private string GetConditionValueForPropertyWithUnit(string value, Type relatedUnitType)
        {
            if (!double.TryParse(value, out var unitValue))
            {
                return value;
            }

            if(!UnitConverterFactory.TryGetConverter(relatedUnitType, out var converter))
            {
                return value;
            }

            converter.Init(Session);

            // Then convert it into si unit
            return Convert.ToString(converter.ConvertBack(Session, value, null), CultureInfo.InvariantCulture);
        }
    }
}
