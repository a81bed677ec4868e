/*
 * Builds the data for a project search view by checking whether the database has full-text indexes
 * and, only if it does, loading the project's stereotypes and query instances with raw SQL through
 * NHibernate. It turns those rows into view-data entries and restores the last-used search
 * settings. InitializeProjectSearch drives the steps, and stereotype loading must run before query
 * loading because it fills the id and objectif-type lookups and the hierarchy cache that
 * GetStereoTypeHierarchy reads. Query instances whose hierarchical owner id starts with a
 * pattern's hierarchical owner id are dropped, and every element entity id gets an access kind
 * computed for that element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using NHibernate.Transform;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.ProjectSearch
{
    /// <summary>
    /// Class for a handling project stereotypes for project search.
    /// </summary>
    public class ProjectSearchService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ProjectSearchService));
        /// <summary>
        /// Selects the hierarchical owner ids of Pattern elements below the project. The SQL
        /// concatenation builds a LIKE pattern of the project id followed by '_%', so at least one
        /// more character is required: for a project id "X", an owner id "X7" matches but "X"
        /// itself does not.
        /// </summary>
        private const string patternQuery = "SELECT e.[HierarchicalOwnerId] FROM [Pattern] p JOIN [IElement] e ON e.[IElementID] = p.[PatternID] " +
                "WHERE e.[HierarchicalOwnerId] LIKE '' + :projectHierarchicalId + '_%'";
        /// <summary>
        /// Built once in the static constructor; its column aliases must equal QueryInstanceObject
        /// property names, because the AliasToBean transformer maps each alias to the property of
        /// that name.
        /// </summary>
        private static readonly string queryInstanceQuery;
        private static readonly IResultTransformer queryInstanceQueryTransformer = Transformers.AliasToBean(typeof(QueryInstanceObject));
        private static readonly string stereoTypeQuery;
        /// <summary>
        /// These full type names serve as the entity type part of every EntityId this class
        /// creates.
        /// </summary>
        private static readonly string elementTypeName = typeof(IElement).FullName;
        private static readonly string queryInstanceTypeName = typeof(QueryInstance).FullName;
        private static readonly string queryTypeTypeName = typeof(QueryType).FullName;
        private static readonly string packageTypeName = typeof(IPackage).FullName;
        private static readonly string stereoTypeTypeName = typeof(IStereoType).FullName;
        /// <summary>
        /// Maps the stereotype query's aliases onto StereoTypeObject properties by name, so
        /// renaming an alias or property breaks the mapping.
        /// </summary>
        private static readonly IResultTransformer stereoTypeQueryTransformer = Transformers.AliasToBean(typeof(StereoTypeObject));

        private readonly RiaSession _session;
        private readonly NHibernate.ISession _nhibernateSession;
        private readonly Project _contextProject;
        /// <summary>
        /// Keyed by stereotype id and replaced wholesale when stereotypes load; hierarchy walks
        /// look up super stereotypes here.
        /// </summary>
        private IDictionary<long, StereoTypeObject> _stereoTypeIdToStereoTypeObject = new Dictionary<long, StereoTypeObject>();
        /// <summary>
        /// Caches each stereotype's joined hierarchy string. It is never cleared, and entries are
        /// added with Add, so one instance serves a single InitializeProjectSearch call.
        /// </summary>
        private IDictionary<long, string> _stereoTypeIdToHierarchy = new Dictionary<long, string>();
        /// <summary>
        /// Keys are objectif type strings and values are stereotype ids. The first stereotype seen
        /// for a type wins, and GetStereoTypeHierarchy uses this lookup when a query has no context
        /// stereotype id.
        /// </summary>
        private IDictionary<string, long> _stereoTypeIdToObjectifType = new Dictionary<string, long>();

        /// <summary>
        /// Runs once before the class is first used, so both SQL strings are ready before any
        /// instance runs a query.
        /// </summary>
        static ProjectSearchService()
        {
            stereoTypeQuery = InitStereoTypeQuery();
            queryInstanceQuery = InitQueryInstanceQuery();
        }

        /// <summary>
        /// Joins each query instance to its own element row (e), its owner's element row (o), its
        /// query type (qt) and the query type's element row (qte), producing one flat row per
        /// instance.
        /// </summary>
        private static string InitQueryInstanceQuery()
        {
            var query = new StringBuilder();

            query.Append("SELECT ");
            query.Append("qi.[QueryInstanceID] AS [QueryInstanceId],");
            query.Append("e.[Version] AS [QueryInstanceVersion],");
            query.Append("e.[StereoTypeID] AS [QueryInstanceStereoTypeId],");
            query.Append("e.[Name] AS [QueryInstanceName],");
            query.Append("e.[CurrentStateID] AS [QueryInstanceCurrentStateId],");
            query.Append("e.[HierarchicalOwnerId] AS [QueryInstanceHierarchicalOwnerId],");
            query.Append("e.[Uuid] AS [QueryInstanceUuid],");
            query.Append("o.[IElementID] AS [QueryInstanceOwnerId],");
            query.Append("o.[Version] AS [QueryInstanceOwnerVersion],");
            query.Append("o.[StereoTypeID] AS [QueryInstanceOwnerStereoTypeId],");
            query.Append("o.[CurrentStateID] AS [QueryInstanceOwnerCurrentStateId],");
            query.Append("o.[HierarchicalOwnerId] AS [QueryInstanceOwnerHierarchicalOwnerId],");
            query.Append("qt.[ContextElementFullName] AS [QueryInstanceContextElementFullName],");
            query.Append("qt.[ContextStereoTypeID] AS [QueryInstanceContextStereoTypeId],");
            query.Append("qte.[IElementID] AS [QueryInstanceQueryTypeId],");
            query.Append("qte.[Version] AS [QueryInstanceQueryTypeVersion],");
            query.Append("qte.[StereoTypeID] AS [QueryInstanceQueryTypeStereoTypeId],");
            query.Append("qte.[CurrentStateID] AS [QueryInstanceQueryTypeCurrentStateId],");
            // AppendLine ends the select list so FROM starts on a new line; the Append calls
            // before it rely on each column ending in a comma.
            query.AppendLine("qte.[HierarchicalOwnerId] AS [QueryInstanceQueryTypeHierarchicalOwnerId]");
            query.AppendLine("FROM [QueryInstance] qi");
            query.AppendLine("JOIN [IElement] e ON e.[IElementID] = qi.[QueryInstanceID]");
            query.AppendLine("JOIN [IElement] o ON o.[IElementID] = e.[OwnerID]");
            query.AppendLine("JOIN [QueryType] qt ON qt.[QueryTypeID] = qi.[QueryTypeID]");
            query.AppendLine("JOIN [IElement] qte ON qte.[IElementID] = qt.[QueryTypeID]");
            // Keeps instances under the project, as in patternQuery, and excludes those whose
            // owner element is itself a QueryInstance.
            query.AppendLine("WHERE e.[HierarchicalOwnerID] LIKE '' + :projectHierarchicalId + '_%' AND o.[EntityTypeName] <> 'QueryInstance'");

            return query.ToString();
        }

        /// <summary>
        /// Returns stereotypes that either have no parent organization and no parent project, or
        /// whose parent project is the one bound to :projectIdentifier. The WHERE on p.[ID] limits
        /// every row to that project.
        /// </summary>
        private static string InitStereoTypeQuery()
        {
            var query = new StringBuilder();

            query.Append("SELECT ");
            query.Append("st.[IStereoTypeID] AS [StereoTypeId],");
            query.Append("st.[Version] AS [StereoTypeVersion],");
            query.Append("st.[Name] AS [StereoTypeName],");
            // The alias casing "ObjectiFType" must match the StereoTypeObject property exactly for
            // the transformer.
            query.Append("st.[ObjectifType] AS [StereoTypeObjectiFType],");
            query.Append("st.[SuperStereotypeID] AS [StereoTypeSuperStereotypeId],");
            query.Append("st.[HierarchicalSuperStereotypeId] AS [StereoTypeHierarchicalSuperStereotypeId],");
            query.Append("st.[ParentAsProjectID] AS [StereoTypeParentAsProjectId],");
            query.AppendLine("st.[Uuid] AS [StereoTypeUuid]");
            query.AppendLine("FROM [IStereoType] st");
            query.AppendLine("LEFT JOIN [Project] p ON (st.[ParentAsOrganizationID] IS NULL AND st.[ParentAsProjectID] IS NULL) OR st.[ParentAsProjectID] = p.[ID]");
            query.AppendLine("JOIN [IElement] e ON e.[IElementID] = p.[ID]");
            query.AppendLine("WHERE p.[ID] = :projectIdentifier");
            // Rows come back sorted by hierarchical super-stereotype id, which decides which
            // stereotype is seen first per objectif type.
            query.AppendLine("ORDER BY st.HierarchicalSuperStereotypeId");

            return query.ToString();
        }

        #region Constructors

        /// <summary>
        /// initializes <see cref="ProjectSearchService" />
        /// </summary>
        /// <param name="session">
        /// active session
        /// </param>
        /// <param name="contextProject">
        /// active project
        /// </param>
        public ProjectSearchService(RiaSession session, Project contextProject)
        {
            _session = session;
            // The NHibernate session is fetched once here and reused by the stereotype and query
            // loads.
            _nhibernateSession = _session.GetNHibernateSession();
            _contextProject = contextProject;
        }
        #endregion

        /// <summary>
        /// This method initializes the <see cref="ProjectSearchViewData" />
        /// </summary>
        public void InitializeProjectSearch(ProjectSearchViewData resultViewData)
        {
            // Used as the owner id for stereotypes that belong to this project.
            var projectEntityId = EntityService.GetEntityId(_session, _contextProject);

            var stereoTypes = new List<SearchStereotypeViewData>();
            var queries = new List<SearchQueryViewData>();

            resultViewData.AreIndexesDefined = AreIndexesDefined();

            // Without full-text indexes nothing is loaded and the settings are left untouched, but
            // both collections below are still set, to empty lists.
            if (resultViewData.AreIndexesDefined)
            {
                var allStereoTypes = InitProjectSearchStereoTypes(projectEntityId, stereoTypes);

                // Needs the unfiltered stereotype list and the lookups filled by the previous
                // call.
                var queryInstances = InitProjectSearchQueries(allStereoTypes, queries);

                _logger.Debug("initializing settings...");
                InitializeSettings(resultViewData, allStereoTypes, queryInstances);
                _logger.Debug("initializing settings finished");
            }

            resultViewData.AvailableQueries = new ViewDataCollection<SearchQueryViewData>(queries);
            resultViewData.AvailableStereotypes = new ViewDataCollection<SearchStereotypeViewData>(stereoTypes);
        }

        /// <summary>
        /// The lookups are built from the unfiltered list, so a filtered stereotype's hierarchy can
        /// still walk through super stereotypes the filter removed. The unfiltered list is returned
        /// for query context lookups and settings.
        /// </summary>
        private IList<StereoTypeObject> InitProjectSearchStereoTypes(EntityId projectEntityId, List<SearchStereotypeViewData> stereoTypes)
        {
            _logger.Debug("loading stereotypes...");
            var allStereoTypes = GetAllStereoTypesOfProject();
            _logger.Debug("loading stereotypes finished");
            var filteredStereoTypes = ProjectSearchStereoTypeFilterService.GetFilteredStereoTypes(allStereoTypes.ToList());

            // ToDictionary throws if the query returns the same StereoTypeId twice.
            _stereoTypeIdToStereoTypeObject = allStereoTypes.ToDictionary(i => i.StereoTypeId, i => i);
            // Skips stereotypes whose objectif type is null, empty or whitespace; for duplicate
            // types, the earlier row in the query's order keeps its entry.
            foreach (var objectifStereoType in allStereoTypes.Where(st => !string.IsNullOrWhiteSpace(st.StereoTypeObjectiFType)))
            {
                if (!_stereoTypeIdToObjectifType.ContainsKey(objectifStereoType.StereoTypeObjectiFType))
                {
                    _stereoTypeIdToObjectifType.Add(objectifStereoType.StereoTypeObjectiFType, objectifStereoType.StereoTypeId);
                }
            }

            _logger.Debug("initializing stereotypes (view data)...");
            foreach (var item in filteredStereoTypes)
            {
                // Builds and caches the hierarchy string for this stereotype.
                var stereoTypeHierarchy = InitStereoTypeHierarchy(item);

                // Building the stereotype view data
                var searchStereoType = new SearchStereotypeViewData
                {
                    EntityId = new EntityId(stereoTypeTypeName, item.StereoTypeId.ToString(), item.StereoTypeVersion),
                    Name = item.StereoTypeName,
                    ObjectiFType = item.StereoTypeObjectiFType,
                    StereoTypeHierarchy = stereoTypeHierarchy,
                    OwnerEntityId = item.StereoTypeParentAsProjectId.HasValue ? projectEntityId : null
                };

                // Project-scoped stereotypes, those with ParentAsProjectId set, carry the project
                // as owner; the others get a null owner.
                stereoTypes.Add(searchStereoType);
            }
            _logger.Debug("initializing stereotypes (view data) finished");
            return allStereoTypes;
        }

        /// <summary>
        /// Builds one view-data entry per filtered query instance, each with three entity ids: the
        /// instance, its query type and its owner.
        /// </summary>
        private IList<QueryInstanceObject> InitProjectSearchQueries(IList<StereoTypeObject> projectStereotypes, List<SearchQueryViewData> queries)
        {
            _logger.Debug("loading queries...");
            var allQueryInstances = GetQueryInstancesOfProject();
            _logger.Debug("loading queries finished");
            _logger.Debug("initializing queries (view data)...");
            foreach (var item in allQueryInstances)
            {
                StereoTypeObject contextStereoTypeObject = null;

                if (item.QueryInstanceContextStereoTypeId.HasValue)
                {
                    // A linear search of the unfiltered stereotypes. If the id is absent or not
                    // found, QueryStereoType and StereoTypeId stay null, even though
                    // GetStereoTypeHierarchy may still find a hierarchy through the objectif type.
                    contextStereoTypeObject = projectStereotypes.FirstOrDefault(s => s.StereoTypeId == item.QueryInstanceContextStereoTypeId.Value);
                }

                // Building the query view data
                var searchQuery = new SearchQueryViewData
                {
                    EntityId =
                        CreateElementEntityId(
                            queryInstanceTypeName,
                            item.QueryInstanceId.ToString(),
                            item.QueryInstanceVersion,
                            item.QueryInstanceStereoTypeId.ToString(),
                            item.QueryInstanceCurrentStateId.ToString(),
                            item.QueryInstanceHierarchicalOwnerId,
                            _contextProject.Id,
                            ContextKind.Project),
                    Name = item.QueryInstanceName,
                    StereoTypeHierarchy = GetStereoTypeHierarchy(item),
                    QueryObjectifType = item.QueryInstanceContextElementFullName,
                    QueryTypeId =
                        CreateElementEntityId(
                            queryTypeTypeName,
                            item.QueryInstanceQueryTypeId.ToString(),
                            item.QueryInstanceQueryTypeVersion,
                            item.QueryInstanceQueryTypeStereoTypeId.ToString(),
                            item.QueryInstanceQueryTypeCurrentStateId.ToString(),
                            item.QueryInstanceQueryTypeHierarchicalOwnerId,
                            _contextProject.Id,
                            ContextKind.Project),
                    QueryStereoType = contextStereoTypeObject?.StereoTypeName,
                    StereoTypeId = contextStereoTypeObject == null
                        ? null
                        : new EntityId(stereoTypeTypeName, contextStereoTypeObject.StereoTypeId.ToString(), contextStereoTypeObject.StereoTypeVersion),
                    OwnerEntityId =
                        CreateElementEntityId(
                            packageTypeName,
                            item.QueryInstanceOwnerId.ToString(),
                            item.QueryInstanceOwnerVersion,
                            item.QueryInstanceOwnerStereoTypeId.ToString(),
                            item.QueryInstanceOwnerCurrentStateId.ToString(),
                            item.QueryInstanceOwnerHierarchicalOwnerId,
                            _contextProject.Id,
                            ContextKind.Project)
                };

                queries.Add(searchQuery);
            }
            _logger.Debug("initializing queries (view data) finished");

            return allQueryInstances;
        }

        private bool AreIndexesDefined()
        {
            var result = false;

            _logger.Debug("check fts indexes defined...");
            try
            {
                var session = _session.GetNHibernateSession();
                // Counts rows in the SQL Server full-text index catalog view. Any failure,
                // including a database without that view, leaves the result false.
                result = session.CreateSQLQuery("SELECT COUNT(1) FROM sys.fulltext_indexes").UniqueResult<int>() > 0;
            }
            catch (Exception)
            {
                // We were not able to get a result from nhibernate db session
                // We assume full text is not supported in this database.
            }

            _logger.Debug("check fts indexes defined finished");

            return result;
        }

        private IList<StereoTypeObject> GetAllStereoTypesOfProject()
        {
            // Binds the project's numeric Id, not its hierarchical id, to the stereotype query.
            var result = _nhibernateSession.CreateSQLQuery(stereoTypeQuery)
                .SetResultTransformer(stereoTypeQueryTransformer)
                .SetParameter("projectIdentifier", _contextProject.Id)
                .List<StereoTypeObject>();

            return result;
        }

        /// <summary>
        /// Walks upward from context through SuperStereotypeId links, stopping at a stereotype with
        /// no super id or with a super id missing from the map. For C with super B and B with super
        /// A, it returns [C, B, A]. The out argument reuses context as the loop variable.
        /// </summary>
        private IList<StereoTypeObject> GetStereoTypeObjectHierarchy(StereoTypeObject context, IDictionary<long, StereoTypeObject> stereoTypeToObject)
        {
            IList<StereoTypeObject> hierarchy = new List<StereoTypeObject> { context };
            while (context.StereoTypeSuperStereotypeId.HasValue && stereoTypeToObject.TryGetValue(context.StereoTypeSuperStereotypeId.Value, out context))
            {
                hierarchy.Add(context);
            }

            return hierarchy;
        }

        /// <summary>
        /// Gets the stereotype hierarchy string of the context stereotype of the query (<paramref name="sourceEntity" />).
        /// </summary>
        /// <param name="sourceEntity">
        /// source entity (query instance)
        /// </param>
        /// <returns>
        /// stereotype hierarchy string of the source entity
        /// </returns>
        private string GetStereoTypeHierarchy(QueryInstanceObject sourceEntity)
        {
            // An explicit context stereotype takes precedence; without one, the query's context
            // element full name is looked up as an objectif type. If neither resolves, the result
            // is an empty string.
            long? contextStereoTypeId = sourceEntity.QueryInstanceContextStereoTypeId;
            if (!contextStereoTypeId.HasValue)
            {
                if (sourceEntity.QueryInstanceContextElementFullName != null && this._stereoTypeIdToObjectifType.TryGetValue(sourceEntity.QueryInstanceContextElementFullName, out var stereoTypeId))
                {
                    contextStereoTypeId = stereoTypeId;
                }
            }

            if (!contextStereoTypeId.HasValue)
            {
                return string.Empty;
            }

            return InitStereoTypeHierarchy(contextStereoTypeId.Value);
        }

        /// <summary>
        /// Returns a cached string when present; an unknown id yields an empty string, which is not
        /// cached.
        /// </summary>
        private string InitStereoTypeHierarchy(long stereoTypeId)
        {
            if (this._stereoTypeIdToHierarchy.TryGetValue(stereoTypeId, out var hierarchy))
            {
                return hierarchy;
            }

            if (!this._stereoTypeIdToStereoTypeObject.TryGetValue(stereoTypeId, out var stereotype))
            {
                return string.Empty;
            }

            return InitStereoTypeHierarchy(stereotype);
        }

        private string InitStereoTypeHierarchy(StereoTypeObject item)
        {
            // The names are joined most specific first with "|", so the example chain gives
            // "C|B|A". Add throws if this id was already cached, which is why the long overload
            // checks the cache first.
            IList<StereoTypeObject> stereoTypeObjectHierarchy = GetStereoTypeObjectHierarchy(item, this._stereoTypeIdToStereoTypeObject);
            string stereoTypeHierarchy = string.Join("|", stereoTypeObjectHierarchy.Select(s => s.StereoTypeName));
            this._stereoTypeIdToHierarchy.Add(item.StereoTypeId, stereoTypeHierarchy);
            return stereoTypeHierarchy;
        }

        /// <summary>
        /// Runs two queries, the pattern owner ids and then all query instances under the project,
        /// and filters in memory. The surviving instances are sorted by name.
        /// </summary>
        private IList<QueryInstanceObject> GetQueryInstancesOfProject()
        {
            _logger.Debug(" -> executing pattern query...");
            var patternSqlQuery = _nhibernateSession.CreateSQLQuery(patternQuery).SetParameter(
                "projectHierarchicalId",
                _contextProject.HierarchicalOwnerId);
            var patternHierarchicalIds = patternSqlQuery.List<string>();
            _logger.Debug(" -> executing pattern query finished");

            _logger.Debug(" -> initializing query instance query...");
            var query = _nhibernateSession.CreateSQLQuery(queryInstanceQuery).SetResultTransformer(queryInstanceQueryTransformer).SetParameter(
                "projectHierarchicalId",
                _contextProject.HierarchicalOwnerId);
            _logger.Debug(" -> initializing query instance query finished");

            _logger.Debug(" -> executing query instance query...");
            var allQueryInstances = query.List<QueryInstanceObject>();
            _logger.Debug(" -> executing query instance query finished");


            _logger.Debug(" -> filtering available queries...");
            // An instance is dropped when its hierarchical owner id starts with any pattern owner
            // id. The prefix test is textual, so "X7" also matches "X70".
            var filteredInstances = allQueryInstances.Where(qi => !InPatternPredicate(qi, patternHierarchicalIds)).OrderBy(qi => qi.QueryInstanceName)
                .ToList();
            _logger.Debug(" -> filtering available queries finished");
            return filteredInstances;
        }

        /// <summary>
        /// Initialize the search settings, from database (user data) if the the session contains none.
        /// </summary>
        private void InitializeSettings(ProjectSearchViewData resultViewData, IList<StereoTypeObject> projectStereotypes, IList<QueryInstanceObject> availableQueries)
        {
            // Stored settings come from the session's extended data first. Only when that key is
            // missing are they read from the user's project settings, where any exception leaves
            // an empty string.
            object dataFromSession;
            string dataFromDatabase = string.Empty;

            if (_session.TryGetExtendedSessionData("FullTextSearchSettings", out dataFromSession))
            {
                dataFromDatabase = dataFromSession as string;
            }
            else
            {
                try
                {
                    //  no data is stored in session (maybe the session was restored) - try to retrieve data from database
                    dataFromDatabase = _session.GetDatabaseUserOrDefault().GetProjectSettings(_session, _contextProject)?.FullTextSearchSettings ?? string.Empty;
                }
                catch
                {
                }
            }

            FullTextSearchSettings settings = null;
            try
            {
                // If deserialization throws, settings stays null and the defaults below apply.
                settings = FullTextSearchSettings.Deserialize(dataFromDatabase);
            }
            catch
            {
                // continue with default settings
            }

            if (settings == null)
            {
                resultViewData.IsSearchWithQuery = false;
                resultViewData.CrossProjectSearch = false;
            }
            else
            {
                resultViewData.IsSearchWithQuery = settings.IsSearchWithQuery;
                resultViewData.CrossProjectSearch = settings.IsCrossProject;

                Guid selectedQueryInstanceUuid;
                // A UUID that does not parse leaves SelectedQueryId unchanged. A UUID that parses
                // but matches no available query sets it to null, and pattern-filtered queries
                // count as unavailable.
                if (settings.LastSelectedQueryInstanceUuid != null && 
                    Guid.TryParse(settings.LastSelectedQueryInstanceUuid, out selectedQueryInstanceUuid))
                {
                    var query = availableQueries.FirstOrDefault(i => i.QueryInstanceUuid == selectedQueryInstanceUuid);
                    resultViewData.SelectedQueryId = query == null
                        ? null
                        : this.CreateElementEntityId(
                            queryInstanceTypeName,
                            query.QueryInstanceId.ToString(),
                            query.QueryInstanceVersion,
                            query.QueryInstanceStereoTypeId.ToString(),
                            query.QueryInstanceCurrentStateId.ToString(),
                            query.QueryInstanceHierarchicalOwnerId,
                            _contextProject.Id,
                            ContextKind.Project);
                }

                Guid selectedStereoTypeUuid;
                if (settings.LastSelectedStereoTypeUuid != null &&
                    Guid.TryParse(settings.LastSelectedStereoTypeUuid, out selectedStereoTypeUuid))
                {
                    // Matched against the unfiltered stereotype list, so a stereotype hidden by
                    // the filter can still be the selected one.
                    var stereoType = projectStereotypes.FirstOrDefault(i => i.StereoTypeUuid == selectedStereoTypeUuid);
                    resultViewData.SelectedStereoTypeId = stereoType == null ? null : new EntityId(stereoTypeTypeName, stereoType.StereoTypeId.ToString(), stereoType.StereoTypeVersion);
                }
            }
        }

        /// <summary>
        /// Builds an EntityId that carries both the concrete type name and the IElement base type
        /// name. Its access kind is computed by RiaAccessScopeService from the session, context,
        /// hierarchical owner id, type, stereotype and state.
        /// </summary>
        internal EntityId CreateElementEntityId(string entityTypeId, string id, long version, string stereoTypeId, string currentStateId, string hierarchicalOwnerId, long contextId, ContextKind contextKind)
        {
            return new EntityId(
                entityTypeId,
                elementTypeName,
                id,
                version,
                stereoTypeId,
                currentStateId,
                contextId)
            {
                ElementAccessKind = RiaAccessScopeService.GetElementAccessKind(_session, contextId, hierarchicalOwnerId, entityTypeId, stereoTypeId, currentStateId),
                ContextKind = contextKind,
            };
        }

        private bool InPatternPredicate(QueryInstanceObject contextQueryInstance, IList<string> patternHierarchicalOwnerIds)
        {
            // True when any pattern owner id is a prefix of the instance's hierarchical owner id;
            // FirstOrDefault with a null check acts as an existence test.
            return patternHierarchicalOwnerIds.FirstOrDefault(hid => contextQueryInstance.QueryInstanceHierarchicalOwnerId.StartsWith(hid)) != null;
        }
    }
}
