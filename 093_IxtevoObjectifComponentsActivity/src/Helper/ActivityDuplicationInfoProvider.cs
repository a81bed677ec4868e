/*
 * Works out which elements of a set of activities to copy must be left out of, reset in, or added
 * to an entity export, and returns the result as an EntityDuplicationExportInfo. Each public
 * Get...ExportInfo method first reduces the selected activities to roots and groups them by the
 * hierarchical id of their owning pattern. The later Collect steps read that grouping, the target
 * pattern and the activity id sets from instance fields, so they must run after it and in the
 * order given. Each step fills static SQL templates with OR-joined LIKE filters on
 * HierarchicalOwnerId, runs them through the NHibernate session and passes the ids to the export
 * info. Control flows are also split between flows to ignore and flows loaded as entities for
 * AdditionalControlFlowsToExport.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Helper
{
    /// <summary>
    /// Holds the state of one duplication run. The instance fields below are filled during a
    /// Get...ExportInfo call and nothing in the class clears them, so a second call would build on
    /// the ids and groupings left by the first.
    /// </summary>
    public class ActivityDuplicationInfoProvider
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ActivityDuplicationInfoProvider));

        /// <summary>
        /// SQL templates shared by all instances and built once by the static constructor. They
        /// carry string.Format placeholders that take OR-joined filters on the aliases e (the
        /// matched element), ref (a referenced element) or o and s (a flow's owner and source). In
        /// the resource templates, {0} takes the context project id instead.
        /// </summary>
        private static string AllControlFlowsQueryString;
        private static string AllPredecessorsOrSuccessorsQueryString;
        private static string AllPropertiesQueryString;
        private static string RefPropertiesQueryString;
        private static string AllActivityResourceQueryString;
        private static string ContextActivityResourceQueryString;
        private static string ContextActivityResourceProjectGroupsQueryString;
        private static string AllRealizeQueryString;
        private static string ContextRealizeQueryString;
        private static string AllRealizePackageQueryString;
        private static string AllPortsQueryString;
        private static string AdditionalDependsRelationshipsToIgnoreQueryString;

        private readonly RiaSession _riaSession;
        /// <summary>
        /// Native NHibernate session taken from the RIA session; all raw SQL and the control flow
        /// criteria query run on it.
        /// </summary>
        private readonly ISession _nhSession;
        /// <summary>
        /// Element the copies go under. Its owning pattern, or the element itself as a pattern,
        /// decides which source groups count as coming from another pattern.
        /// </summary>
        private readonly IElement _targetParent;
        private readonly ActivityDuplicationSettings _activityDuplicationSettings;
        /// <summary>
        /// Id of the context project; the resource templates use it so that the ref join only
        /// matches project groups not owned by this project.
        /// </summary>
        private readonly long _contextId;

        /// <summary>
        /// Root activities keyed by the HierarchicalOwnerId of their owning pattern, with
        /// string.Empty for roots that sit in no pattern. GetContextRootActivities fills it, and
        /// every per-group filter in the Collect steps reads it.
        /// </summary>
        private IDictionary<string, IList<Activity>> _sourcePatternHidToChildActivities = new Dictionary<string, IList<Activity>>();
        /// <summary>
        /// Result object that every Collect step adds to; both public methods return this same
        /// instance.
        /// </summary>
        private EntityDuplicationExportInfo _entityDuplicationExportInfo = new EntityDuplicationExportInfo();
        /// <summary>
        /// Ids of the root activities only; compared against _allActivityIds to keep the roots when
        /// child activities are not duplicated.
        /// </summary>
        private HashSet<long> _rootActivityIds = new HashSet<long>();
        /// <summary>
        /// Ids of every activity in the copied subtrees, roots included, set by
        /// CollectActivitiesToIgnore. AddControlFlowsToIgnore reads it, so that step must run
        /// before control flows are handled.
        /// </summary>
        private HashSet<long> _allActivityIds = new HashSet<long>();
        /// <summary>
        /// Descendant activity ids left out of the export when DuplicateChildActivities is off; the
        /// list stays empty otherwise.
        /// </summary>
        private IList<long> _activityIdsToIgnoreByExport = new List<long>();
        /// <summary>
        /// Control flows that reach outside the handled set but are still kept, loaded as entities
        /// so the caller can export them separately through AdditionalControlFlowsToExport.
        /// </summary>
        private IList<ControlFlow> _additionalControlFlowsToExport = new List<ControlFlow>();
        /// <summary>
        /// Owning pattern of the target parent, or null; it is set in GetContextRootActivities
        /// before any Collect step reads it.
        /// </summary>
        private Pattern _targetParentPattern;

        /// <summary>
        /// One StringBuilder is reused for every template. Each Init method clears it before
        /// building each string, so the order of these calls does not affect the results.
        /// </summary>
        static ActivityDuplicationInfoProvider()
        {
            var queryBuilder = new StringBuilder();
            InitActivityRealizeQueries(queryBuilder);
            InitActivityResourceQueries(queryBuilder);
            InitPropertyQueries(queryBuilder);
            InitControlFlowQueries(queryBuilder);
            InitAdditionalDependsRelationshipsToIgnoreQuery(queryBuilder);
        }

        /// <summary>
        /// Templates for requirement realize relationships, realize package relationships and
        /// activity ports. ContextRealizeQueryString also joins the relationship's server element
        /// as ref, so filters can test where the referenced element lives. Rows without a matching
        /// server element drop out of that inner join.
        /// </summary>
        private static void InitActivityRealizeQueries(StringBuilder queryBuilder)
        {
            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT DISTINCT dd.[IDomainDependencyID]");
            queryBuilder.AppendLine("FROM [IDomainDependency] dd");
            queryBuilder.AppendLine("JOIN [IElement] e ON e.[IElementID] = dd.[IDomainDependencyID]");
            // Only domain dependencies of this one subtype are selected. The stored SubtypeName
            // identifies realize requirement relationships among all domain dependencies.
            queryBuilder.AppendLine("WHERE dd.[SubtypeName] = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship' AND ({0})");
            AllRealizeQueryString = queryBuilder.ToString();

            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT DISTINCT dd.[IDomainDependencyID]");
            queryBuilder.AppendLine("FROM [IDomainDependency] dd");
            queryBuilder.AppendLine("JOIN [IDependsRelationship] dr ON dr.[IDependsRelationshipID] = dd.[IDomainDependencyID]");
            queryBuilder.AppendLine("JOIN [IElement] e ON e.[IElementID] = dd.[IDomainDependencyID]");
            queryBuilder.AppendLine("JOIN [IElement] ref ON ref.[IElementID] = dr.[ServerElementID]");
            queryBuilder.AppendLine("WHERE dd.[SubtypeName] = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship' AND ({0})");
            ContextRealizeQueryString = queryBuilder.ToString();

            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT DISTINCT arp.[ActivityRealizePackageRshipID]");
            queryBuilder.AppendLine("FROM [ActivityRealizePackageRship] arp");
            queryBuilder.AppendLine("JOIN [IElement] e ON e.[IElementID] = arp.[ActivityRealizePackageRshipID]");
            queryBuilder.AppendLine("WHERE ({0})");
            AllRealizePackageQueryString = queryBuilder.ToString();

            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT DISTINCT ap.[ID]");
            queryBuilder.AppendLine("FROM [ACTIVITYPORT] ap");
            queryBuilder.AppendLine("JOIN [IElement] e ON e.[IElementID] = ap.[ID]");
            queryBuilder.AppendLine("WHERE ({0})");
            AllPortsQueryString = queryBuilder.ToString();
        }

        /// <summary>
        /// Both property templates join the property's parent as e, so the filter selects
        /// properties of elements in the copied subtrees. The ref variant also joins the element
        /// the property value refers to, so properties without a reference value can never match
        /// it.
        /// </summary>
        private static void InitPropertyQueries(StringBuilder queryBuilder)
        {
            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT DISTINCT p.[IPropertyID]");
            queryBuilder.AppendLine("FROM [IProperty] p");
            queryBuilder.AppendLine("JOIN [IElement] e ON e.[IElementID] = p.[ParentID]");
            queryBuilder.AppendLine(" WHERE ({0})");
            AllPropertiesQueryString = queryBuilder.ToString();

            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT DISTINCT p.[IPropertyID]");
            queryBuilder.AppendLine("FROM [IProperty] p");
            queryBuilder.AppendLine("JOIN [IElement] e ON e.[IElementID] = p.[ParentID]");
            queryBuilder.AppendLine("JOIN [IElement] ref ON ref.[IElementID] = p.[ValueAsReferenceID]");
            queryBuilder.AppendLine("WHERE ({0})");
            RefPropertiesQueryString = queryBuilder.ToString();
        }

        /// <summary>
        /// Resource templates return the resource id, the owning activity id and the owning
        /// activity uuid, in the column order ActivityResourceMapping reads. Only resources with a
        /// project group, project user or resource request are selected.
        /// </summary>
        private static void InitActivityResourceQueries(StringBuilder queryBuilder)
        {
            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT DISTINCT ar.[ID] [ResourceId], o.[IElementID] [ActivityId], o.[Uuid] [ActivityUuid]");
            queryBuilder.AppendLine("FROM [ACTIVITYRESOURCE] ar");
            queryBuilder.AppendLine("JOIN [IElement] e ON e.[IElementID] = ar.[ID]");
            queryBuilder.AppendLine("JOIN [IElement] o ON o.[IElementID] = e.[OwnerID]");
            queryBuilder.AppendLine("WHERE (ar.[PROJECTGROUP] IS NOT NULL OR ar.[PROJECTUSER] IS NOT NULL OR ar.[RESOURCEREQUEST] IS NOT NULL) AND ({0})");
            AllActivityResourceQueryString = queryBuilder.ToString();

            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT DISTINCT ar.[ID] [ResourceId], o.[IElementID] [ActivityId], o.[Uuid] [ActivityUuid]");
            queryBuilder.AppendLine("FROM [ACTIVITYRESOURCE] ar");
            queryBuilder.AppendLine("JOIN [IElement] e ON e.[IElementID] = ar.[ID]");
            queryBuilder.AppendLine("JOIN [IElement] o ON o.[IElementID] = e.[OwnerID]");
            // The LEFT JOIN only matches a project group not owned by the context project ({0}).
            // Without a match the ref columns are NULL, so ref-based terms in {1} cannot select
            // the row and only the owner terms can.
            queryBuilder.AppendLine("LEFT JOIN [IElement] ref ON ar.[PROJECTGROUP] = ref.[IElementID] AND ref.[OwnerID] <> {0}");
            queryBuilder.AppendLine("WHERE (ar.[PROJECTGROUP] IS NOT NULL OR ar.[PROJECTUSER] IS NOT NULL OR ar.[RESOURCEREQUEST] IS NOT NULL) AND ({1})");
            ContextActivityResourceQueryString = queryBuilder.ToString();

            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT DISTINCT ar.[ID] [ResourceId], o.[IElementID] [ActivityId], o.[Uuid] [ActivityUuid]");
            queryBuilder.AppendLine("FROM [ACTIVITYRESOURCE] ar");
            queryBuilder.AppendLine("JOIN [IElement] e ON e.[IElementID] = ar.[ID]");
            queryBuilder.AppendLine("JOIN [IElement] o ON o.[IElementID] = e.[OwnerID]");
            queryBuilder.AppendLine("LEFT JOIN [IElement] ref ON ar.[PROJECTGROUP] = ref.[IElementID] AND ref.[OwnerID] <> {0}");
            // Unlike the template above, a project group alone does not select a row here; a
            // project user or resource request is required, and the filter in {1} applies on top
            // of that.
            queryBuilder.AppendLine("WHERE (");
            queryBuilder.AppendLine("ar.[PROJECTUSER] IS NOT NULL OR ar.[RESOURCEREQUEST] IS NOT NULL");
            queryBuilder.AppendLine(") AND ({1})");
            ContextActivityResourceProjectGroupsQueryString = queryBuilder.ToString();
        }

        /// <summary>
        /// The first template matches control flows by their own element. The second returns flow
        /// id, owner id and source activity id, joining the owner as o and the source activity as s
        /// so the caller can filter on either side; its WHERE clause is filled from the second
        /// format argument.
        /// </summary>
        private static void InitControlFlowQueries(StringBuilder queryBuilder)
        {
            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT DISTINCT cf.[ID]");
            queryBuilder.AppendLine("FROM [CONTROLFLOW] cf");
            queryBuilder.AppendLine("JOIN [IElement] e ON e.[IElementID] = cf.[ID]");
            queryBuilder.AppendLine("WHERE ({0})");
            AllControlFlowsQueryString = queryBuilder.ToString();

            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT e.[IElementID] [Id], e.[OwnerID] [PId], cf.[SOURCEACTIVITY] [SId]");
            queryBuilder.AppendLine("FROM [CONTROLFLOW] cf");
            queryBuilder.AppendLine("JOIN [IElement] e ON e.[IElementID] = cf.[ID]");
            queryBuilder.AppendLine("JOIN [IElement] o ON o.[IElementID] = e.[OwnerID]");
            queryBuilder.AppendLine("JOIN [IElement] s ON s.[IElementID] = cf.[SOURCEACTIVITY]");
            queryBuilder.AppendLine("WHERE ({1})");
            AllPredecessorsOrSuccessorsQueryString = queryBuilder.ToString();
        }

        /// <summary>
        /// Selects depends relationships other than realize requirement relationships, with the
        /// server element joined as ref. Plain depends relationships that have no domain dependency
        /// row pass through the IS NULL branch of the LEFT JOIN test.
        /// </summary>
        private static void InitAdditionalDependsRelationshipsToIgnoreQuery(StringBuilder queryBuilder)
        {
            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT DISTINCT dr.[IDependsRelationshipID]");
            queryBuilder.AppendLine("FROM [IDependsRelationship] dr");
            queryBuilder.AppendLine("JOIN [IElement] e ON e.[IElementID] = dr.[IDependsRelationshipID]");
            queryBuilder.AppendLine("JOIN [IElement] ref ON ref.[IElementID] = dr.[ServerElementID]");
            queryBuilder.AppendLine("LEFT JOIN [IDomainDependency] dd ON dr.[IDependsRelationshipID] = dd.[IDomainDependencyID]");
            queryBuilder.AppendLine("WHERE (dd.IDomainDependencyID IS NULL OR dd.SubtypeName <> 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship')");
            queryBuilder.AppendLine("  AND ({0})");
            AdditionalDependsRelationshipsToIgnoreQueryString = queryBuilder.ToString();
        }

        /// <summary>
        /// Only the Id of contextProject is kept. The flag for activities started in the past is
        /// copied straight into the export info; no Collect step reads it.
        /// </summary>
        public ActivityDuplicationInfoProvider(
            RiaSession riaSession,
            ActivityDuplicationSettings activityDuplicationSettings,
            Project contextProject,
            IElement targetParent)
        {
            this._riaSession = riaSession;
            this._nhSession = _riaSession.GetNHibernateSession();
            this._activityDuplicationSettings = activityDuplicationSettings;
            this._targetParent = targetParent;
            this._contextId = contextProject.Id;
            this._entityDuplicationExportInfo.SetCurrentDateForActivitiesStartedInPast = activityDuplicationSettings.SetCurrentDateForActivitiesStartedInPast;
        }

        /// <summary>
        /// Filled by AddControlFlowsToIgnore during the control flow step. It is empty before a
        /// Get...ExportInfo call and stays empty when IgnoreAllControlFlows is set.
        /// </summary>
        public IEnumerable<ControlFlow> AdditionalControlFlowsToExport => _additionalControlFlowsToExport;

        /// <summary>
        /// Runs every collection step for a plain duplication. GetContextRootActivities must come
        /// first because it fills the root ids, the pattern grouping and the target pattern that
        /// the others read. CollectActivitiesToIgnore must precede CollectControlFlowsToIgnore
        /// because the latter reads the activity id sets it fills.
        /// </summary>
        public EntityDuplicationExportInfo GetEntityDuplicationExportInfo(IList<Activity> activitiesToCopy)
        {
            _logger.Info($"Collecting activity duplication info started...");
            var rootActivities = this.GetContextRootActivities(activitiesToCopy);
            this.CollectElementsRequiringInitialState(rootActivities);
            this.CollectPropertiesToIgnore(rootActivities);
            this.CollectActivitiesToIgnore(rootActivities);
            this.CollectActivityRealizeRelationshipsToIgnore(rootActivities);
            this.CollectActivityResourcesToIgnore(rootActivities);
            this.CollectControlFlowsToIgnore(rootActivities);
            this.CollectAdditionalDependsRelationshipsToIgnore(rootActivities);
            _logger.Info($"Collecting activity duplication info finished.");
            return _entityDuplicationExportInfo;
        }

        /// <summary>
        /// Variant for copying into a pattern. Properties are filtered for every source group, not
        /// only groups from another pattern. Resources use the project group template with one
        /// filter over all roots instead of the settings-driven choice. Realize package
        /// relationships and ports under the copied subtrees are always ignored.
        /// </summary>
        public EntityDuplicationExportInfo GetEntityDuplicationIntoPatternExportInfo(IList<Activity> activitiesToCopy)
        {
            _logger.Info($"Collecting activity duplication info started...");
            var rootActivities = this.GetContextRootActivities(activitiesToCopy);
            this.CollectElementsRequiringInitialState(rootActivities);
            this.CollectPropertiesToIgnore(rootActivities, false);
            this.CollectActivitiesToIgnore(rootActivities);
            this.CollectActivityRealizeRelationshipsToIgnore(rootActivities);

            _logger.Info($"-> Collecting activity resources to ignore started...");
            // {0} is the context project id and {1} the filter over all root subtrees. Every
            // resource there with a project user or resource request is ignored, and its owning
            // activity is marked as having staff changes.
            var query = _nhSession.CreateSQLQuery(string.Format(ContextActivityResourceProjectGroupsQueryString, _contextId, this.GetContextFilter(rootActivities)));
            this.AddActivityResourcesToIgnore(query);
            _logger.Info($"-> Collecting activity resources to ignore finished.");

            this.CollectControlFlowsToIgnore(rootActivities);
            this.CollectAdditionalDependsRelationshipsToIgnore(rootActivities);

            _logger.Info($"-> Collecting activity realize package relationships to ignore started...");
            query = _nhSession.CreateSQLQuery(string.Format(AllRealizePackageQueryString, this.GetContextFilter(rootActivities)));
            this.AddElementsToIgnore(query);
            _logger.Info($"-> Collecting activity realize package relationships to ignore finished.");

            _logger.Info($"-> Collecting activity ports to ignore started...");
            query = _nhSession.CreateSQLQuery(string.Format(AllPortsQueryString, this.GetContextFilter(rootActivities)));
            this.AddElementsToIgnore(query);
            _logger.Info($"-> Collecting activity ports to ignore finished.");

            _logger.Info($"Collecting activity duplication info finished.");
            return _entityDuplicationExportInfo;
        }

        /// <summary>
        /// Keeps only the activities that do not lie below another selected activity. Sorting by
        /// HierarchicalOwnerId places an id before the longer ids it prefixes. Example: ids A1,
        /// A1B2, A1B3 and C4 give roots A1 and C4, because A1B2 and A1B3 start with A1 and are
        /// longer.
        /// </summary>
        private IList<Activity> GetContextRootActivities(IList<Activity> activitiesToCopy)
        {
            _logger.Info($"-> Collecting root activities started...");
            string lastParentHid = null;
            IList<Activity> rootActivities = new List<Activity>();
            foreach (var activityToCopy in activitiesToCopy.OrderBy(i => i.HierarchicalOwnerId).ToList())
            {
                // lastParentHid only moves on when a root is found, so grandchildren are still
                // compared against their root. An equal-length id that passes the prefix test must
                // be identical to the last root, and it is added as a root too.
                if (lastParentHid == null || lastParentHid.Length == activityToCopy.HierarchicalOwnerId.Length || !activityToCopy.HierarchicalOwnerId.StartsWith(lastParentHid))
                {
                    _rootActivityIds.Add(activityToCopy.Id);
                    rootActivities.Add(activityToCopy);
                    lastParentHid = activityToCopy.HierarchicalOwnerId;
                }
            }

            // Must be set before any Collect step: FilterContextPatternReferences and
            // AddControlFlowsToIgnore compare group keys with this pattern's hid. With a null
            // pattern, only the string.Empty group counts as local.
            _targetParentPattern = this._targetParent.GetOwningPatternOrSelfAsPattern();
            this._entityDuplicationExportInfo.TargetPatternId = _targetParentPattern?.Id;

            // Groups the roots by the hid of their owning pattern. Roots with no owning pattern go
            // under string.Empty, which FilterContextPatternReferences never treats as foreign.
            foreach (var rootActivity in rootActivities)
            {
                var sourceParentPattern = rootActivity.GetOwningPattern();
                string sourceParentHid = sourceParentPattern == null ? string.Empty : sourceParentPattern.HierarchicalOwnerId;
                if (!_sourcePatternHidToChildActivities.TryGetValue(sourceParentHid, out IList<Activity> childActivities))
                {
                    childActivities = new List<Activity>();
                    _sourcePatternHidToChildActivities[sourceParentHid] = childActivities;
                }

                childActivities.Add(rootActivity);
            }

            _logger.Info($"-> Collecting root activities finished.");
            return rootActivities;
        }

        /// <summary>
        /// When the state is not duplicated, every element in the root subtrees, activities and
        /// their children alike, is marked to have its current state reset on export.
        /// </summary>
        private void CollectElementsRequiringInitialState(IList<Activity> rootActivities)
        {
            if (_activityDuplicationSettings.DuplicateState)
            {
                return;
            }

            _logger.Info($"-> Collecting elements requiring initial state started...");
            var query = _nhSession.CreateSQLQuery("SELECT DISTINCT e.[IElementID] FROM [IElement] e WHERE (" + this.GetContextFilter(rootActivities) + ")");
            this.AddElementsWithResetOfCurrentState(query);
            _logger.Info($"-> Collecting elements requiring initial state finished.");
        }

        /// <summary>
        /// Loads all activity ids under the roots into _allActivityIds whatever the settings.
        /// Without child duplication, all of them except the roots are ignored; for example, root 1
        /// with descendants 2 and 3 ignores 2 and 3.
        /// </summary>
        private void CollectActivitiesToIgnore(IList<Activity> contextActivities)
        {
            _logger.Info($"-> Collecting activities to ignore started...");
            var query = _nhSession.CreateSQLQuery("SELECT DISTINCT a.[ID] FROM [Activity] a JOIN [IElement] e ON e.[IElementID] = a.[ID] WHERE (" + this.GetContextFilter(contextActivities) + ")");
            _allActivityIds = query.List<long>().ToHashSet();
            if (!_activityDuplicationSettings.DuplicateChildActivities)
            {
                this._activityIdsToIgnoreByExport = this._allActivityIds.Except(this._rootActivityIds).ToList();
                this.LogAndAddElementsToIgnore(this._activityIdsToIgnoreByExport);
            }

            _logger.Info($"-> Collecting activities to ignore finished.");
        }

        /// <summary>
        /// checkFilterContextPatternReferences is false only in the into-pattern variant, where
        /// properties of every source group are filtered.
        /// </summary>
        private void CollectPropertiesToIgnore(IList<Activity> contextActivities, bool checkFilterContextPatternReferences = true)
        {
            _logger.Info($"-> Collecting properties to ignore started...");
            this.InternalCollectPropertiesToIgnore(contextActivities, checkFilterContextPatternReferences);
            _logger.Info($"-> Collecting properties to ignore finished.");
        }

        /// <summary>
        /// Without user-defined property duplication, every property whose parent lies in a root
        /// subtree is ignored. Otherwise only properties referring into the source pattern but
        /// outside the copied subtrees are ignored. With the check on, groups with no pattern or
        /// with the target's own pattern are skipped, so their references stay.
        /// </summary>
        private void InternalCollectPropertiesToIgnore(IList<Activity> contextActivities, bool checkFilterContextPatternReferences)
        {
            if (!_activityDuplicationSettings.DuplicateUserDefinedProperties)
            {
                var allQuery = _nhSession.CreateSQLQuery(string.Format(AllPropertiesQueryString, this.GetContextFilter(contextActivities)));
                AddPropertiesToIgnore(allQuery);
                return;
            }

            IList<string> refHidFilters = new List<string>();
            foreach (var pair in _sourcePatternHidToChildActivities)
            {
                if (!checkFilterContextPatternReferences || this.FilterContextPatternReferences(pair.Key))
                {
                    // Each group yields: parent in one of the group's subtrees AND a reference
                    // under the group's pattern hid but not under any of its roots. The groups are
                    // OR-joined into one query.
                    refHidFilters.Add($"({this.GetContextFilter(pair.Value)}) AND {this.GetRefHidFilter(pair.Key, pair.Value)}");
                }
            }

            // When no group qualifies, nothing is ignored and no query runs; an empty constraint
            // would otherwise leave an empty WHERE clause.
            if (refHidFilters.Count == 0)
            {
                return;
            }

            string constraints = String.Join(" OR ", refHidFilters);
            var sqlQuery = string.Format(RefPropertiesQueryString, constraints);
            var query = _nhSession.CreateSQLQuery(sqlQuery);
            AddPropertiesToIgnore(query);
        }

        private void CollectActivityRealizeRelationshipsToIgnore(IList<Activity> contextActivities)
        {
            _logger.Info($"-> Collecting activity realize relationships to ignore started...");
            this.InternalCollectActivityRealizeRelationshipsToIgnore(contextActivities);
            _logger.Info($"-> Collecting activity realize relationships to ignore finished.");
        }

        /// <summary>
        /// The settings are checked in a fixed order, and the first flag that is set decides for
        /// every group. If none is set, a group adds no filter and its realize relationships are
        /// kept.
        /// </summary>
        private void InternalCollectActivityRealizeRelationshipsToIgnore(IList<Activity> contextActivities)
        {
            // IgnoreAllActivityRequirementAssignments takes precedence over the other flags: every
            // realize relationship in the root subtrees is ignored without looking at groups.
            if (_activityDuplicationSettings.IgnoreAllActivityRequirementAssignments)
            {
                var allQuery = _nhSession.CreateSQLQuery(string.Format(AllRealizeQueryString, this.GetContextFilter(contextActivities)));
                AddElementsToIgnore(allQuery);
                return;
            }

            IList<string> filters = new List<string>();
            foreach (var pair in _sourcePatternHidToChildActivities)
            {
                string filter = null;
                bool filterContextPatternReferences = this.FilterContextPatternReferences(pair.Key);
                // With DuplicateAll, only references into the source pattern outside the copy are
                // dropped. Groups that are local to the target or have no pattern are skipped
                // entirely.
                if (_activityDuplicationSettings.DuplicateAllActivityRequirementAssignments)
                {
                    if (!filterContextPatternReferences)
                    {
                        continue;
                    }

                    filter = $"({this.GetContextFilter(pair.Value)}) AND {this.GetRefHidFilter(pair.Key, pair.Value)}";
                }
                else if (_activityDuplicationSettings.DuplicateRequirementAssignments)
                {
                    string refHidFilter = filterContextPatternReferences ? $" OR {this.GetRefHidFilter(pair.Key, pair.Value)}" : string.Empty;
                    var childHierarchicalOwnerIds = string.Join(",", contextActivities.Select(a => a.Id));
                    string ownerIdFilter = $"e.[OwnerID] NOT IN ({childHierarchicalOwnerIds})" + refHidFilter;
                    filter = $"({this.GetContextFilter(pair.Value)}) AND ({ownerIdFilter})";
                }
                else if (_activityDuplicationSettings.DuplicateChildActivityRequirementAssignments)
                {
                    string refHidFilter = filterContextPatternReferences ? $" OR {this.GetRefHidFilter(pair.Key, pair.Value)}" : string.Empty;
                    var childHierarchicalOwnerIds = string.Join(",", contextActivities.Select(a => a.Id));
                    string ownerIdFilter = $"e.[OwnerID] IN ({childHierarchicalOwnerIds})" + refHidFilter;
                    filter = $"({this.GetContextFilter(pair.Value)}) AND ({ownerIdFilter})";
                }

                if (!String.IsNullOrEmpty(filter))
                {
                    filters.Add(filter);
                }
            }

            if (filters.Count == 0)
            {
                return;
            }

            // The group filters are OR-joined, so one query covers every group.
            var query = _nhSession.CreateSQLQuery(string.Format(ContextRealizeQueryString, String.Join(" OR ", filters)));
            AddElementsToIgnore(query);
        }

        private void CollectActivityResourcesToIgnore(IList<Activity> contextActivities)
        {
            _logger.Info($"-> Collecting activity resources to ignore started...");
            this.InternalCollectActivityResourcesToIgnore(contextActivities);
            _logger.Info($"-> Collecting activity resources to ignore finished.");
        }

        /// <summary>
        /// Same flag order and filter shapes as the realize step, applied to activity resources.
        /// Each matching resource is ignored and its owning activity is recorded as having staff
        /// changes.
        /// </summary>
        private void InternalCollectActivityResourcesToIgnore(IList<Activity> contextActivities)
        {
            if (_activityDuplicationSettings.IgnoreAllActivityResources)
            {
                var allQuery = _nhSession.CreateSQLQuery(string.Format(AllActivityResourceQueryString, this.GetContextFilter(contextActivities)));
                AddActivityResourcesToIgnore(allQuery);
                return;
            }

            IList<string> filters = new List<string>();
            foreach (var pair in _sourcePatternHidToChildActivities)
            {
                string filter = null;
                bool filterContextPatternReferences = this.FilterContextPatternReferences(pair.Key);
                if (_activityDuplicationSettings.DuplicateAllActivityResources)
                {
                    if (!filterContextPatternReferences)
                    {
                        continue;
                    }

                    filter = $"({this.GetContextFilter(pair.Value)}) AND {this.GetRefHidFilter(pair.Key, pair.Value)}";
                }
                else if (_activityDuplicationSettings.DuplicateResources)
                {
                    string refHidFilter = filterContextPatternReferences ? $" OR {this.GetRefHidFilter(pair.Key, pair.Value)}" : string.Empty;
                    var childHierarchicalOwnerIds = string.Join(",", contextActivities.Select(a => a.Id));
                    string ownerIdFilter = $"e.[OwnerID] NOT IN ({childHierarchicalOwnerIds})" + refHidFilter;
                    filter = $"({this.GetContextFilter(pair.Value)}) AND ({ownerIdFilter})";
                }
                else if (_activityDuplicationSettings.DuplicateChildActivityResources)
                {
                    string refHidFilter = filterContextPatternReferences ? $" OR {this.GetRefHidFilter(pair.Key, pair.Value)}" : string.Empty;
                    var childHierarchicalOwnerIds = string.Join(",", contextActivities.Select(a => a.Id));
                    string ownerIdFilter = $"e.[OwnerID] IN ({childHierarchicalOwnerIds})" + refHidFilter;
                    filter = $"({this.GetContextFilter(pair.Value)}) AND ({ownerIdFilter})";
                }

                if (!String.IsNullOrEmpty(filter))
                {
                    filters.Add(filter);
                }
            }

            if (filters.Count == 0)
            {
                return;
            }

            var constraints = String.Join(" OR ", filters);
            // {0} is the context project id used by the ref join, and {1} holds the OR-joined
            // group filters.
            var query = _nhSession.CreateSQLQuery(string.Format(ContextActivityResourceQueryString, _contextId, constraints));
            AddActivityResourcesToIgnore(query);
        }

        private void CollectControlFlowsToIgnore(IList<Activity> contextActivities)
        {
            _logger.Info($"-> Collecting control flows to ignore started...");
            this.InternalCollectControlFlowsToIgnore(contextActivities);
            _logger.Info($"-> Collecting control flows to ignore finished.");
        }

        /// <summary>
        /// IgnoreAllControlFlows drops every control flow element in the root subtrees. Otherwise
        /// each source group is handled on its own: flows owned inside the group's subtrees count
        /// as predecessors, and flows whose source activity lies inside count as successors.
        /// AddControlFlowsToIgnore then decides for each flow between ignoring it, exporting it
        /// with the copy, or exporting it as an additional flow.
        /// </summary>
        private void InternalCollectControlFlowsToIgnore(IList<Activity> contextActivities)
        {
            if (_activityDuplicationSettings.IgnoreAllControlFlows)
            {
                var query = _nhSession.CreateSQLQuery(string.Format(AllControlFlowsQueryString, this.GetContextFilter(contextActivities)));
                AddElementsToIgnore(query);
                return;
            }

            foreach (var pair in _sourcePatternHidToChildActivities)
            {
                var rootActivityIds = pair.Value.Select(a => a.Id).ToList();
                var allPredecessors = this.QueryControlFlows(pair.Key, pair.Value, true);
                // With IgnoreAllSuccessors no query runs and the successor map is empty. No flow
                // can then be kept as an additional export or taken back off the ignore list by
                // the successor pass.
                var allSuccessors = this.QueryControlFlows(pair.Key, pair.Value, false, !this._activityDuplicationSettings.IgnoreAllSuccessors);
                AddControlFlowsToIgnore(pair.Key, rootActivityIds, allPredecessors, allSuccessors);
            }
        }

        private void CollectAdditionalDependsRelationshipsToIgnore(IList<Activity> rootActivities)
        {
            _logger.Info($"-> Collecting additional depends relationships to ignore started...");
            this.InternalCollectAdditionalDependsRelationshipsToIgnore(rootActivities);
            _logger.Info($"-> Collecting additional depends relationships to ignore finished.");
        }

        /// <summary>
        /// Only groups from a pattern other than the target's add a filter. It ignores depends
        /// relationships whose server element lies under that pattern but outside the copied roots;
        /// realize relationships are left to their own step.
        /// </summary>
        private void InternalCollectAdditionalDependsRelationshipsToIgnore(IList<Activity> rootActivities)
        {
            IList<string> refHidFilters = new List<string>();
            foreach (var pair in _sourcePatternHidToChildActivities)
            {
                if (this.FilterContextPatternReferences(pair.Key))
                {
                    refHidFilters.Add($"({this.GetContextFilter(pair.Value)}) AND {this.GetRefHidFilter(pair.Key, pair.Value)}");
                }
            }

            if (refHidFilters.Count == 0)
            {
                return;
            }

            string constraints = String.Join(" OR ", refHidFilters);
            var sqlQuery = string.Format(AdditionalDependsRelationshipsToIgnoreQueryString, constraints);
            var query = _nhSession.CreateSQLQuery(sqlQuery);
            AddElementsToIgnore(query);
        }

        /// <summary>
        /// Both maps are keyed by control flow id, and a flow appears in both when its owner and
        /// its source activity are inside the copy. PredecessorId holds the flow's owner id and
        /// SuccessorId its source activity id. allSuccessors is pruned in place, and whatever is
        /// left at the end is loaded and added to the additional export list.
        /// </summary>
        private void AddControlFlowsToIgnore(
            string rootHid,
            IList<long> rootActivityIds,
            IDictionary<long, ControlFlowMapping> allPredecessors,
            IDictionary<long, ControlFlowMapping> allSuccessors)
        {
            var newControlFlowsToIgnore = new HashSet<long>();
            var predecessorsToIgnore = new HashSet<long>();
            // True when the group comes from a pattern other than the target's: either a non-empty
            // key with no target pattern, or a key that differs from the target pattern's hid.
            bool filterOutContextChildActivities = (_targetParentPattern == null && rootHid != string.Empty) || (_targetParentPattern != null && rootHid != _targetParentPattern?.HierarchicalOwnerId);

            foreach (var pair in allPredecessors)
            {
                var predecessor = pair.Value;
                // Ignored outright are flows owned by a descendant that is itself left out and,
                // for foreign groups, flows whose source activity is not copied. They are also
                // removed from allSuccessors so the successor pass cannot keep them.
                if ((!_activityDuplicationSettings.DuplicateChildActivities && this._activityIdsToIgnoreByExport.Contains(predecessor.PredecessorId)) ||
                    (filterOutContextChildActivities && !this._allActivityIds.Contains(predecessor.SuccessorId)))
                {
                    newControlFlowsToIgnore.Add(predecessor.Id);
                    allSuccessors.Remove(predecessor.Id);
                }
                else if (rootActivityIds.Contains(predecessor.PredecessorId))
                {
                    // For a flow owned by a root: with DuplicatePredecessors it travels with its
                    // owner and so leaves allSuccessors; otherwise it is marked as an ignored
                    // predecessor.
                    this.AddPredecessorToIgnoreList(predecessor, predecessorsToIgnore, allSuccessors, _activityDuplicationSettings.DuplicatePredecessors);
                }
                else if (!rootActivityIds.Contains(predecessor.PredecessorId))
                {
                    // Same decision for flows owned by a descendant, driven by
                    // DuplicateChildActivityPredecessors.
                    this.AddPredecessorToIgnoreList(predecessor, predecessorsToIgnore, allSuccessors, _activityDuplicationSettings.DuplicateChildActivityPredecessors);
                }
            }

            // Iterates over a copy because the loop removes entries from allSuccessors, and
            // removing during enumeration of the dictionary itself would throw.
            foreach (var successor in allSuccessors.Values.ToList())
            {
                // For foreign groups, a flow whose owner was not copied is only dropped from the
                // additional export; it is not added to the ignore set.
                if (filterOutContextChildActivities && !this._allActivityIds.Contains(successor.PredecessorId))
                {
                    allSuccessors.Remove(successor.Id);
                }
                else if (rootActivityIds.Contains(successor.SuccessorId))
                {
                    // For a flow whose source is a root: if successors are not duplicated, it is
                    // dropped from allSuccessors. Otherwise, if it was marked as an ignored
                    // predecessor, it is unmarked and exported with the copy.
                    this.RemovePredecessorFromIgnoreList(successor, predecessorsToIgnore, allSuccessors, !_activityDuplicationSettings.DuplicateSuccessors);
                }
                else if (!rootActivityIds.Contains(successor.SuccessorId))
                {
                    // Example: root 10 owns flow 100 whose source is descendant 20. With
                    // DuplicatePredecessors off, the first pass marks 100. With
                    // DuplicateChildActivitySuccessors on, this call unmarks it and removes it
                    // from allSuccessors, so it is exported with the copy.
                    this.RemovePredecessorFromIgnoreList(successor, predecessorsToIgnore, allSuccessors, !_activityDuplicationSettings.DuplicateChildActivitySuccessors);
                }
            }

            // Predecessors still marked after the successor pass join the ignore set.
            foreach (var id in predecessorsToIgnore)
            {
                newControlFlowsToIgnore.Add(id);
            }

            // The remaining successors were neither ignored nor handled as part of the copy. They
            // are loaded in one query by id, the distinct-root transformer removes repeated
            // entities from joined rows, and the flows are kept as additional exports.
            if (allSuccessors.Keys.Count > 0)
            {
                var criteria = _nhSession.CreateCriteria<ControlFlow>().Add(Restrictions.In("Id", allSuccessors.Keys.ToArray()));
                foreach (var controlFlow in criteria.SetResultTransformer(new DistinctRootEntityResultTransformer()).List<ControlFlow>())
                {
                    _additionalControlFlowsToExport.Add(controlFlow);
                }
            }

            this.LogAndAddElementsToIgnore(newControlFlowsToIgnore.ToList());
        }

        /// <summary>
        /// duplicatePredecessors chooses between keeping the flow with its owner, which removes it
        /// from allSuccessors so it is not exported twice, and marking it to be ignored.
        /// </summary>
        private void AddPredecessorToIgnoreList(
            ControlFlowMapping controlFlow,
            HashSet<long> predecessorsToIgnore,
            IDictionary<long, ControlFlowMapping> allSuccessors,
            bool duplicatePredecessors)
        {
            if (duplicatePredecessors)
            {
                allSuccessors.Remove(controlFlow.Id);
            }
            else
            {
                predecessorsToIgnore.Add(controlFlow.Id);
            }
        }

        /// <summary>
        /// ignoreSuccessors removes the flow from the additional export. Otherwise a flow marked as
        /// an ignored predecessor is unmarked and also removed from allSuccessors, since it now
        /// travels with the copy. An unmarked flow stays in allSuccessors.
        /// </summary>
        private void RemovePredecessorFromIgnoreList(
            ControlFlowMapping controlFlow,
            HashSet<long> predecessorsToIgnore,
            IDictionary<long, ControlFlowMapping> allSuccessors,
            bool ignoreSuccessors)
        {
            if (ignoreSuccessors)
            {
                allSuccessors.Remove(controlFlow.Id);
            }
            else if (predecessorsToIgnore.Remove(controlFlow.Id))
            {
                allSuccessors.Remove(controlFlow.Id);
            }
        }

        /// <summary>
        /// predecessors chooses which side of the flow the group's subtrees filter: alias o matches
        /// the flow's owner and alias s its source activity. With executeQuery false, an empty map
        /// is returned without touching the database. Rows that fail ControlFlowMapping's casts are
        /// skipped.
        /// </summary>
        private IDictionary<long, ControlFlowMapping> QueryControlFlows(string rootHid, IList<Activity> contextActivities, bool predecessors, bool executeQuery = true)
        {
            IDictionary<long, ControlFlowMapping> controlFlowMappings = new Dictionary<long, ControlFlowMapping>();

            if (!executeQuery)
            {
                return controlFlowMappings;
            }

            string alias = predecessors ? "o" : "s";
            string contextFilter = $"({this.GetContextFilter(contextActivities, alias)})";
            var query = _nhSession.CreateSQLQuery(string.Format(AllPredecessorsOrSuccessorsQueryString, rootHid, contextFilter));
            var results = query.List().OfType<object[]>();
            foreach (var controlFlowMapping in results.Select(ControlFlowMapping.GetControlFlowMapping).Where(i => i != null))
            {
                controlFlowMappings.Add(controlFlowMapping.Id, controlFlowMapping);
            }

            return controlFlowMappings;
        }

        /// <summary>
        /// OR-joins one LIKE prefix test per activity on the given alias, doubling single quotes
        /// for SQL. Example: hids A1 and C'4 with alias e give e.[HierarchicalOwnerId] LIKE 'A1%'
        /// OR e.[HierarchicalOwnerId] LIKE 'C''4%'. The prefix match covers the activity itself and
        /// everything below it.
        /// </summary>
        private string GetContextFilter(IList<Activity> contextActivities, string ctxAlias = "e")
        {
            return String.Join(" OR ", contextActivities.Select(a => $"{ctxAlias}.[HierarchicalOwnerId] LIKE '{a.HierarchicalOwnerId?.Replace("'", "''")}%'"));
        }

        /// <summary>
        /// Matches a referenced element under hierarchicalId but under none of the given
        /// activities, that is, inside the source pattern yet outside the copied subtrees. Example:
        /// key P1 with root P1A2 gives (ref.[HierarchicalOwnerId] LIKE 'P1%' AND
        /// (ref.[HierarchicalOwnerId] NOT LIKE 'P1A2%')).
        /// </summary>
        private string GetRefHidFilter(string hierarchicalId, IList<Activity> contextActivities, string refAlias = "ref")
        {
            var refFilter = String.Join(" AND ", contextActivities.Select(a => $"{refAlias}.[HierarchicalOwnerId] NOT LIKE '{a.HierarchicalOwnerId?.Replace("'", "''")}%'"));
            return $"({refAlias}.[HierarchicalOwnerId] LIKE '{hierarchicalId?.Replace("'", "''")}%' AND ({refFilter}))";
        }

        /// <summary>
        /// This helper and the two state and property helpers below expect a query that returns a
        /// single column of long ids.
        /// </summary>
        private void AddElementsToIgnore(NHibernate.ISQLQuery query)
        {
            var sqlResult = query.List<long>();
            this.LogAndAddElementsToIgnore(sqlResult);
        }

        /// <summary>
        /// Both query results and in-memory id lists pass through here, so each batch is counted in
        /// the log before it is handed to the export info.
        /// </summary>
        private void LogAndAddElementsToIgnore(IList<long> items)
        {
            _logger.Info($"  Collected entities: {items.Count}");
            this._entityDuplicationExportInfo.AddElementsToIgnore(items);
        }

        private void AddElementsWithResetOfCurrentState(NHibernate.ISQLQuery query)
        {
            var sqlResult = query.List<long>();
            _logger.Info($"  Collected entities: {sqlResult.Count}");
            this._entityDuplicationExportInfo.AddElementsWithResetOfCurrentState(sqlResult);
        }

        private void AddPropertiesToIgnore(NHibernate.ISQLQuery query)
        {
            var sqlResult = query.List<long>();
            _logger.Info($"  Collected entities: {sqlResult.Count}");
            this._entityDuplicationExportInfo.AddPropertiesToIgnoreByExport(sqlResult);
        }

        /// <summary>
        /// Each row that maps cleanly ignores the resource and records the owning activity uuid as
        /// having staff changes. Rows whose casts fail are skipped and not counted in the log.
        /// </summary>
        private void AddActivityResourcesToIgnore(NHibernate.ISQLQuery query)
        {
            var sqlResult = query.List();
            var count = 0L;
            foreach (var mapping in sqlResult.OfType<object[]>().Select(ActivityResourceMapping.GetActivityResourceMapping).Where(i => i != null))
            {
                count++;
                _entityDuplicationExportInfo.AddElementToIgnore(mapping.ActivityResourceId);
                _entityDuplicationExportInfo.AddActivityWithStaffChanges(mapping.ActivityUuid);
            }

            _logger.Info($"  Collected entities: {count}");
        }

        /// <summary>
        /// Tells whether a source group's references need filtering. It returns false for roots
        /// outside any pattern and for the group matching the target pattern; with a null target
        /// pattern, any non-empty key returns true.
        /// </summary>
        private bool FilterContextPatternReferences(string parentPatternHid)
        {
            if(String.IsNullOrEmpty(parentPatternHid))
            {
                return false;
            }
            return parentPatternHid != _targetParentPattern?.HierarchicalOwnerId;
        }

        /// <summary>
        /// Row shape of the activity resource templates: resource id, owning activity id and owning
        /// activity uuid, in that column order.
        /// </summary>
        private class ActivityResourceMapping
        {
            public long ActivityResourceId;
            public long ActivityId;
            public string ActivityUuid;

            /// <summary>
            /// A column that is null or not of the cast type makes the cast throw; the exception is
            /// swallowed and null is returned, and callers filter nulls out. The uuid is kept in
            /// its string form.
            /// </summary>
            public static ActivityResourceMapping GetActivityResourceMapping(object[] sqlResult)
            {
                try
                {
                    return new ActivityResourceMapping()
                    {
                        ActivityResourceId = (long)sqlResult[0],
                        ActivityId = (long)sqlResult[1],
                        ActivityUuid = ((Guid)sqlResult[2]).ToString()
                    };
                }
                catch (Exception)
                {
                    // Ignore invalid results
                }
                return null;
            }
        }

        /// <summary>
        /// Row shape of AllPredecessorsOrSuccessorsQueryString: Id is the flow, PredecessorId
        /// receives the flow's owner id and SuccessorId its source activity id.
        /// </summary>
        private class ControlFlowMapping
        {
            public long Id;
            public long PredecessorId;
            public long SuccessorId;

            /// <summary>
            /// As with resource rows, a null or differently typed column makes a cast throw and the
            /// row becomes null, which QueryControlFlows filters out before adding to its map.
            /// </summary>
            public static ControlFlowMapping GetControlFlowMapping(object[] sqlResult)
            {
                try
                {
                    return new ControlFlowMapping()
                    {
                        Id = (long)sqlResult[0],
                        PredecessorId = (long)sqlResult[1],
                        SuccessorId = (long)sqlResult[2]
                    };
                }
                catch (Exception)
                {
                    // Ignore invalid results
                }

                return null;
            }
        }
    }
}
