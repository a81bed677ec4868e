/*
 * Turns raw SQL result rows of an entity query into RowViewData objects, and turns date condition
 * parameters into SQL Server literals. GetRowViewDatas builds an EntityId and a value map for each
 * row, then calls SetProjectOrOrganizationColorsAndPerformInitialSort. That method either orders
 * test and test-case rows by position and name, or colors project and organization rows and orders
 * them by the current user's last access. TryGetQueryJoin walks a dotted navigation path through
 * the nested QueryJoin tree, using GetJoinFromNavigationProperty for each segment.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.SqlTypes;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
    using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
    using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
    using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using NHibernate;

    internal abstract partial class EntityQueryServiceBase : QueryServiceBase<TableInfo, QueryPropertyInfo>
    {
        /// <summary>
        /// Builds the right-hand side of a date condition and may rewrite the caller's operator
        /// through the ref parameter. A parameter that does not parse as a date throws a
        /// message-key exception that names the path and property.
        /// </summary>
        private static string GetSqlCompatibleDateTimeParam(string conditionParameter, string navigationPath, string propertyName, ref string sqlOperator)
        {
            DateTimeObject dateTimeObject;
            if (!DateTimeExtensions.TryGetDateTimeObject(conditionParameter, false, true, out dateTimeObject))
            {
                throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_ConditionParamMustBeOfTypeDateTime|{0}|{1}", navigationPath, propertyName));
            }
            // A "no date" filter becomes a null test. "=" or LIKE (any case) turns into "is";
            // every other operator turns into "is not". The caller then gets "is NULL" or "is not
            // NULL".
            if (dateTimeObject.FilterDateRestrictionKind == FilterDateRestrictionKind.NoDate)
            {
                sqlOperator = sqlOperator.Equals("=") || sqlOperator.Equals("LIKE", StringComparison.InvariantCultureIgnoreCase) ? "is" : "is not";
                return "NULL";
            }
            var dateTimeForQuery = dateTimeObject.DateTime;
            // The shift is applied only when it is non-zero. Month and Year shifts cast the shift
            // to int, so any fraction is dropped. A shift kind not listed here leaves the base
            // date unchanged.
            if (dateTimeObject.Shift != 0)
            {
                switch (dateTimeObject.ShiftKind)
                {
                    case DateTimeShiftKind.Day:     dateTimeForQuery = dateTimeObject.DateTime.AddDays(dateTimeObject.Shift);               break;
                    case DateTimeShiftKind.Hour:    dateTimeForQuery = dateTimeObject.DateTime.AddHours(dateTimeObject.Shift);              break;
                    case DateTimeShiftKind.Month:   dateTimeForQuery = dateTimeObject.DateTime.AddMonths((int)dateTimeObject.Shift);                 break;
                    case DateTimeShiftKind.Year:    dateTimeForQuery = dateTimeObject.DateTime.AddYears((int)dateTimeObject.Shift);                break;
                }
            }
            // Clamps the date first, so the CONVERT below never gets a year that DATETIME rejects.
            if (dateTimeForQuery < SqlDateTime.MinValue.Value) dateTimeForQuery = SqlDateTime.MinValue.Value; //// timestamps before 1753-01-01T00:00:00 are not supported by DATETIME
            //// (#67340 Conditions bei Date-Properties) ab SQL SERVER 2012 wird `yyyy-MM-ddTHH:mm:ss.fffZ` wegen CodePlex341512 nicht unterstützt, aber kann auch nicht vor SQL SERVER 2008 verwendet werden, da darin `yyyy-MM-ddTHH:mm:ss.fff` nicht unterstützt wird.
            return string.Format("CONVERT(DATETIME, '{0}-{1}-{2} 00:00:00', 120)", dateTimeForQuery.Year.ToString("D4"), dateTimeForQuery.Month.ToString("D2"), dateTimeForQuery.Day.ToString("D2"));
        }

        /// <summary>
        /// Resolves a dotted path one segment at a time. Each segment is looked up among the child
        /// joins of the join found for the segment before it. For "A.B/X.C" it finds A at the top
        /// level, then B with stereotype X among A's joins, then C among that join's joins. It
        /// returns false, with queryJoin null, as soon as any segment has no match.
        /// </summary>
        protected static bool TryGetQueryJoin(IEnumerable<QueryJoin> queryJoins, string navigationPath, out QueryJoin queryJoin)
        {
            queryJoin = null;
            if (navigationPath.Contains('.'))
            {
                var firstNavigationPropertyInPath = navigationPath.Substring(0, navigationPath.IndexOf('.'));
                var firstQueryJoinInPath = GetJoinFromNavigationProperty(queryJoins, firstNavigationPropertyInPath);
                if (firstQueryJoinInPath != null)
                {
                    // Recurses on the rest of the path after the first dot, searching only the
                    // joins nested under the join just found.
                    return TryGetQueryJoin(firstQueryJoinInPath.QueryJoins, navigationPath.Substring(navigationPath.IndexOf('.') + 1), out queryJoin);
                }
            }
            else
            {
                queryJoin = GetJoinFromNavigationProperty(queryJoins, navigationPath);
            }
            return queryJoin != null;
        }

        /// <summary>
        /// A segment is either a plain property name, or "Name/StereotypeName" to pick a
        /// stereotype-specific join.
        /// </summary>
        private static QueryJoin GetJoinFromNavigationProperty(IEnumerable<QueryJoin> queryJoins, string navigationProperty)
        {
            if (!navigationProperty.Contains('/'))
            {
                // Without a slash, only a join with no context stereotype matches. A stereotyped
                // join for the same property is never returned here.
                return queryJoins.FirstOrDefault(qj => qj.NavigationProperty == navigationProperty && qj.ContextStereoType == null);
            }
            var splittedPath = navigationProperty.Split(new[] { '/' });
            // More than one slash makes the segment invalid and throws. "A/" still splits into two
            // parts and searches for an empty stereotype name.
            if (splittedPath.Length != 2)
            {
                throw new ArgumentException(string.Format("Navigation property {0} is not valid", navigationProperty));
            }
            // FirstOrDefault returns the first matching join in sequence order if several match,
            // or null if none match.
            return queryJoins.FirstOrDefault(qj => qj.NavigationProperty == splittedPath[0] && qj.ContextStereoType != null && qj.ContextStereoType.Name == splittedPath[1]);
        }

        /// <summary>
        /// Makes one RowViewData per SQL row, in SQL order. Context-entity fields such as EntityId
        /// and stereotype hierarchy are filled only when rowContextTableinfo is given. The
        /// hierarchy dictionary must hold every stereotype id in the result, or the lookup throws.
        /// </summary>
        protected internal IEnumerable<RowViewData> GetRowViewDatas(TableInfo rowContextTableinfo, IEnumerable<Hashtable> sqlResult, Dictionary<long, string> stereotypeHierarchies)
        {
            // Subtype names are looked up once for the whole result and are then matched to each
            // row by its "Id" text.
            var queryEntityWrapperSubtypeNames = QueryEntityWrapperSubtypeNames(sqlResult);
            var sqlResultByRowViewDatas = new Dictionary<RowViewData, Hashtable>();
            var result = new List<RowViewData>();
            var queryProperties = QueryInstance.QueryProperties;
            foreach (Hashtable row in sqlResult)
            {
                var rowViewData = new RowViewData { DataServiceKind = DataServiceKind.QueryDataService, QueryId = Session.GetEntityId(QueryInstance) };
                rowViewData.Values = new Dictionary<string, object>();

                // These defaults (0 and None) are passed on when the table has no hierarchical
                // owner column.
                long queryContextId = 0;
                ContextKind queryContextKind = ContextKind.None;

                // Keeps each view object linked to its raw row, so the later coloring step can
                // read columns that are not copied into Values.
                sqlResultByRowViewDatas.Add(rowViewData, row);

                Dictionary<Guid, EntityId> additionalObservedEntityIds;

                if (rowContextTableinfo != null)
                {
                    string hierarchicalOwnerId = null;
                    if (!String.IsNullOrEmpty(rowContextTableinfo.HierarchicalOwnerIdAlias))
                    {
                        hierarchicalOwnerId = row[rowContextTableinfo.HierarchicalOwnerIdAlias].ToString();
                        queryContextId = GetEntityContextId(hierarchicalOwnerId, out queryContextKind);
                    }

                    var contextTypeFullName = rowContextTableinfo.ContextType.FullName;
                    var rowIdentifier = row[rowContextTableinfo.IdentifierAlias].ToString();

                    // A matching subtype name replaces the declared context type, so the EntityId
                    // carries the row's concrete type.
                    var queryEntityWrapperInfo = queryEntityWrapperSubtypeNames.FirstOrDefault(r => r["Id"] != null && r["Id"].ToString() == rowIdentifier);
                    if (queryEntityWrapperInfo != null)
                    {
                        var subtypeName = queryEntityWrapperInfo[SUBTYPE_NAME];
                        if (subtypeName != null)
                            contextTypeFullName = subtypeName.ToString();
                    }

                    var stereoTypeId = !String.IsNullOrEmpty(rowContextTableinfo.StereoTypeIdAlias) ? row[rowContextTableinfo.StereoTypeIdAlias].ToString() : null;
                    var currentStateId = GetCurrentStateIdResult(rowContextTableinfo.CurrentStateIdAlias, row);
                    // The version column is unboxed straight to long, so it must hold a boxed
                    // long. Any other type throws InvalidCastException.
                    rowViewData.EntityId = Session.CreateEntityId(contextTypeFullName, EntityService.GetTopMostSuperType(rowContextTableinfo.ContextEntityType).FullName, rowIdentifier, (long)row[rowContextTableinfo.VersionAlias], stereoTypeId, currentStateId, hierarchicalOwnerId, queryContextId, queryContextKind);

                    var stereoTypeIdResult = !String.IsNullOrEmpty(rowContextTableinfo.StereoTypeIdAlias) ? row[rowContextTableinfo.StereoTypeIdAlias] : null;
                    if (stereoTypeIdResult != null)
                    {
                        // long.Parse takes the text of the stereotype column. A missing key in
                        // stereotypeHierarchies throws KeyNotFoundException.
                        rowViewData.StereoTypeHierarchy = stereotypeHierarchies[long.Parse(stereoTypeIdResult.ToString())];
                    }
                }

                // The out dictionary maps table Guids to the entity ids observed for them. It is
                // filled here before the property loop reads it.
                rowViewData.AdditionalObserverdEntityIds = GetAdditionalObservedEntityIds(rowViewData.EntityId, row, queryEntityWrapperSubtypeNames, out additionalObservedEntityIds).ToList();

                // Each property gets at most one value, keyed by its Uuid text. Values.Add throws
                // if the same Uuid occurs twice.
                foreach (QueryProperty queryProperty in queryProperties)
                {
                    QueryPropertyInfo queryPropertyInfo;
                    // Properties without collected metadata are left out of Values instead of
                    // getting a null entry.
                    if (!PropertyInfos.TryGetValue(queryProperty.Uuid, out queryPropertyInfo))
                    {
                        continue;
                    }
                    EntityId propertyProviderId;
                    // A property from a table whose observed entity lacks list access is left out
                    // of Values entirely.
                    if (queryPropertyInfo.TableInfo != null && additionalObservedEntityIds.TryGetValue(queryPropertyInfo.TableInfo.Guid, out propertyProviderId) && !propertyProviderId.HasListAccessKind())
                    {
                        continue;
                    }

                    // Metadata kinds are tried in this order, and the first match fills the value.
                    // A kind that matches none of them adds no entry.
                    var builtInStatePropertyInfo = queryPropertyInfo as BuildInStatePropertyInfo;
                    if (builtInStatePropertyInfo != null)
                    {
                        rowViewData.Values.Add(queryProperty.Uuid.ToString(), GetBuildInStatePropertyValue(row, builtInStatePropertyInfo, queryContextId, queryContextKind));
                        continue;
                    }

                    var builtInPropertyInfo = queryPropertyInfo as BuildInPropertyInfo;
                    if (builtInPropertyInfo != null)
                    {
                        rowViewData.Values.Add(queryProperty.Uuid.ToString(), GetBuildInPropertyValue(row, builtInPropertyInfo));
                        continue;
                    }

                    var userDefinedPropertyInfo = queryPropertyInfo as UserDefinedPropertyInfo;
                    if (userDefinedPropertyInfo != null)
                    {
                        rowViewData.Values.Add(queryProperty.Uuid.ToString(), GetUserDefinedPropertyValueOrDefault(row, userDefinedPropertyInfo));
                        continue;
                    }

                    var domainEntityPropertyInfo = queryPropertyInfo as DomainEntityPropertyInfo;
                    if (domainEntityPropertyInfo != null)
                    {
                        rowViewData.Values.Add(queryProperty.Uuid.ToString(), GetDomainEntityPropertyValue(row, domainEntityPropertyInfo));
                        continue;
                    }

                    var calculatedPropertyInfo = queryPropertyInfo as CalculatedPropertyInfo;
                    if (calculatedPropertyInfo != null)
                    {
                        rowViewData.Values.Add(queryProperty.Uuid.ToString(), GetCalculatedPropertyValue(row, calculatedPropertyInfo));
                        continue;
                    }

                    var collectionPropertyInfo = queryPropertyInfo as CollectionPropertyInfo;
                    if (collectionPropertyInfo != null)
                    {
                        rowViewData.Values.Add(queryProperty.Uuid.ToString(), GetCollectionPropertyValue(row, collectionPropertyInfo));
                        continue;
                    }
                }
                result.Add(rowViewData);
            }
            // Special ordering and coloring need the context table, so results without one keep
            // their SQL order.
            if (rowContextTableinfo != null)
                result = SetProjectOrOrganizationColorsAndPerformInitialSort(result, rowContextTableinfo, sqlResultByRowViewDatas);
            return result;
        }

        /// <summary>
        /// Test-case and test queries are checked first and return early, so they never get colors.
        /// Queries that are neither project nor organization queries, and sessions without a
        /// database user, return the list unchanged.
        /// </summary>
        private List<RowViewData> SetProjectOrOrganizationColorsAndPerformInitialSort(List<RowViewData> rowViewDatas, TableInfo rowContextTableInfo,
            Dictionary<RowViewData, Hashtable> sqlResultByRowViewDatas)
        {
            var finalSortedRowViewData = rowViewDatas;
            var isProjectQuery = typeof(Project).IsAssignableFrom(rowContextTableInfo.ContextEntityType);
            // A project match wins, so a type that is both is handled only as a project.
            var isOrganizationQuery = !isProjectQuery && typeof(Organization).IsAssignableFrom(rowContextTableInfo.ContextEntityType);
            // Test cases are detected by the context type's full name, not by assignability.
            var isTestCaseQuery = rowContextTableInfo.ContextType.FullName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";
            var isTestQuery = IsContextTestArtifactRelationship(rowContextTableInfo);

            if (isTestCaseQuery)
            {
                return SortTestCaseRows(rowViewDatas);
            }

            if (isTestQuery)
            {
                return SortTests(rowViewDatas);
            }

            if (!isProjectQuery && !isOrganizationQuery)
            {
                return finalSortedRowViewData;
            }

            var currentUser = Session.GetDatabaseUserOrDefault();
            if (currentUser == null)
            {
                return finalSortedRowViewData;
            }

            // Every row starts at DateTime.MinValue, so rows with no recorded access, or with no
            // Guid uuid, sort after all accessed rows.
            var rowViewDatasByLastAccessDate = new Dictionary<RowViewData, DateTime>();

            foreach (var rowWithProjectOrOrganizationUuid in rowViewDatas)
            {
                rowViewDatasByLastAccessDate.Add(rowWithProjectOrOrganizationUuid, DateTime.MinValue);
            }
            // Only rows whose uuid column holds a Guid get here, so only they can be colored.
            // Settings are then fetched in one call for all their uuid strings.
            var resultRowsByUuid = GetResultRowsByUuid(rowContextTableInfo, sqlResultByRowViewDatas);
            Dictionary<string, ProjectSettings> projectSettings = null;
            Dictionary<string, OrganizationSettings> organizationSettings = null;
            if (isProjectQuery)
            {
                projectSettings = currentUser.GetProjectSettings(Session, resultRowsByUuid.Keys.ToList());
            }
            else if (isOrganizationQuery)
            {
                organizationSettings = currentUser.GetOrganizationSettings(Session, resultRowsByUuid.Keys.ToList());
            }
            foreach (var resultRow in resultRowsByUuid)
            {
                var rowProjectOrOrganizationUuid = resultRow.Key;
                var rowViewData = resultRow.Value.Key;
                var sqlResult = resultRow.Value.Value;
                // The color column is read only when its alias is set, and the value is cast to a
                // nullable long.
                var customColor = !string.IsNullOrWhiteSpace(rowContextTableInfo.CustomColorAlias) ? (long?)sqlResult[rowContextTableInfo.CustomColorAlias] : null;

                if (isProjectQuery)
                {
                    ProjectSettings projectSetting;
                    if (projectSettings != null && projectSettings.TryGetValue(rowProjectOrOrganizationUuid, out projectSetting))
                    {
                        // Color precedence for projects is: a non-zero user setting first, then
                        // the row's own color column, then the default for the project kind if
                        // nothing else gave a color.
                        if (projectSetting.CustomColor != 0)
                            customColor = projectSetting.CustomColor;
                        if (projectSetting.LastAccessDate != null)
                            rowViewDatasByLastAccessDate[rowViewData] = projectSetting.LastAccessDate.Value;
                    }
                    // The project-kind default is used only when neither the user setting nor the
                    // color column gave a value.
                    if (customColor == null && !string.IsNullOrWhiteSpace(rowContextTableInfo.ProjectKindAlias))
                    {
                        var projectKind = (ProjectKind)sqlResult[rowContextTableInfo.ProjectKindAlias];
                        var projectColor = DefaultColorConstants.GetProjectDefaultColor(projectKind);
                        customColor = projectColor;
                    }
                }
                else
                {
                    OrganizationSettings organizationSetting;
                    if (isOrganizationQuery && organizationSettings != null && organizationSettings.TryGetValue(rowProjectOrOrganizationUuid, out organizationSetting))
                    {
                        // Organizations get only the last-access date from settings. Their color
                        // comes only from the color column.
                        if (organizationSetting.LastAccessDate != null)
                            rowViewDatasByLastAccessDate[rowViewData] = organizationSetting.LastAccessDate.Value;
                    }
                }
                if (customColor != null)
                {
                    // Any chosen color is brightened before use as a row background. A row with no
                    // color gets null.
                    customColor = ColorUtil.GetBrightenedColorForRowBackground(customColor.Value);
                }
                rowViewData.Color = customColor;
            }

            // Most recent access comes first. OrderByDescending is stable, so ties, including all
            // MinValue rows, keep the order they were added in.
            return rowViewDatasByLastAccessDate
                .OrderByDescending(kp => kp.Value)
                .Select(kp => kp.Key)
                .ToList();
        }
        /// <summary>
        /// Loads the ArtifactRelationship for every row, one Session.QueryEntity call per row. Rows
        /// are then ordered by position and, for equal positions, by name. Rows whose relationship
        /// has no ElementPosition count as position 0. For (2,"b"), (0,"z"), (0,"a") the order is
        /// a, z, b.
        /// </summary>
        private List<RowViewData> SortTests(List<RowViewData> rowViewDatas)
        {
            var positionsByRowViewData = new Dictionary<RowViewData, Tuple<long, string>>();
            foreach (var rowViewData in rowViewDatas)
            {
                var loadedArtifactRelationship = Session.QueryEntity<ArtifactRelationship>(rowViewData.EntityId);
                var position = loadedArtifactRelationship.ElementPosition?.Position ?? 0;
                var name = loadedArtifactRelationship.Name;
                positionsByRowViewData.Add(rowViewData, new Tuple<long, string>(position, name));
            }
            return positionsByRowViewData.OrderBy(r => r.Value.Item1).ThenBy(r => r.Value.Item2).Select(x => x.Key).ToList();
        }

        /// <summary>
        /// Works like SortTests, but reads the "Position" domain property of each loaded element. A
        /// missing property, or a null long value, counts as 0.
        /// </summary>
        private List<RowViewData> SortTestCaseRows(List<RowViewData> rowViewDatas)
        {
            var positionsByRowViewData = new Dictionary<RowViewData, Tuple<long, string>>();
            foreach (var rowViewData in rowViewDatas)
            {
                var loadedTestCase = Session.QueryEntity<IDomainElement>(rowViewData.EntityId);
                var position = loadedTestCase.GetDomainProperty("Position")?.ValueAsLong ?? 0;
                var name = loadedTestCase.Name;
                positionsByRowViewData.Add(rowViewData, new Tuple<long, string>(position, name));
            }
            return positionsByRowViewData.OrderBy(r => r.Value.Item1).ThenBy(r => r.Value.Item2).Select(x => x.Key).ToList();
        }

        /// <summary>
        /// Keys rows by the ToString text of their Guid uuid, the same keys used to fetch settings.
        /// Non-Guid or null uuids are skipped. Two rows with the same uuid make Add throw
        /// ArgumentException.
        /// </summary>
        private Dictionary<string, KeyValuePair<RowViewData, Hashtable>> GetResultRowsByUuid(TableInfo rowContextTableInfo,
            Dictionary<RowViewData, Hashtable> sqlResultByRowViewDatas)
        {
            var resultRowsByUuid = new Dictionary<string, KeyValuePair<RowViewData, Hashtable>>();
            foreach (var rowViewDataWithSqlHashTable in sqlResultByRowViewDatas)
            {
                var uuid = rowViewDataWithSqlHashTable.Value[rowContextTableInfo.UuidAlias];
                if (uuid != null && uuid is Guid)
                {
                    var uuidToStr = ((Guid)uuid).ToString();
                    resultRowsByUuid.Add(uuidToStr, rowViewDataWithSqlHashTable);
                }
            }
            return resultRowsByUuid;
        }
    }
}
