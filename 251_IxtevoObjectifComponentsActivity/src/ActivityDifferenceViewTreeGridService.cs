/*
 * Builds a version-comparison tree that pairs each activity of a current project plan with its
 * counterpart in a baseline and records what differs. The public CreateViewDatas overloads and
 * Refresh sort both sides' child lists and match entries in CreateActivityDifferences by an
 * id-or-Uuid key. They recurse through the private CreateViewDatas pair, producing one
 * ActivityDifferenceViewData per matched or one-sided activity. CreateDifferenceData classifies
 * each pair by comparing reflected scalar properties, resources and control flows. After a tree is
 * built, UpdateDifferenceKindForMovedActivities queries owner ids at both revision points with
 * native SQL and relabels one-sided entries whose owner changed as Moved. Building the tree
 * mutates the input view datas by replacing their child collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Transform;
using Constants = Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Serves ActivityDifferenceViewData nodes whose source entity is Activity; whole trees are
    /// built by the CreateViewDatas overloads and single nodes are rebuilt through Refresh.
    /// </summary>
    public class ActivityDifferenceViewTreeGridService : ITreeQueryService
    {
        public ViewData ContextViewData { get; set; }
        /// <summary>
        /// Fixed at false here; because it is virtual, a subclass can return another value.
        /// </summary>
        public virtual bool ShowArchivedContent { get { return false; } }
        public Type ViewDataType { get { return typeof(ActivityDifferenceViewData); } }
        public string SourceEntityFullName { get { return typeof(Activity).FullName; } }

        /// <summary>
        /// Returns a new empty list for any requests, so no sub-tree is loaded through this method;
        /// children come only from Refresh and CreateViewDatas.
        /// </summary>
        public IEnumerable<ViewData> LoadSubTrees(RiaSession session, IEnumerable<SubTreeRequest> subTreeRequests)
        {
            return new List<ViewData>();
        }

        public ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            //Do not support requerying after developing a collection!
            //This would destroy the whole additional information gained during akquisition of expanded versions or differences!
            return null;
        }
        
        /// <summary>
        /// Rebuilds one difference node and the children loaded below it. It refreshes the node's
        /// current and baseline activities through the activity tree grid service to the given
        /// depth, recompares them, keeps the old Position and reapplies the moved check. It returns
        /// null when the current activity is gone and the project plan is a filtered customized
        /// view type.
        /// </summary>
        public ViewData Refresh(RiaSession session, object contextEntity, ViewDataId viewDataId, int depth, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            // Only ActivityDifferenceViewData carries the CurrentActivity, BaselineActivity,
            // QueryId, Position and DifferenceKind used below, so any other type or a null context
            // view data throws.
            var activityViewData = contextViewData as ActivityDifferenceViewData;
            if (activityViewData == null)
            {
                throw new Exception("ActivityDifferenceViewData expected");
            }

            // The entity for the node's QueryId is the context entity for both activity refreshes
            // and is tested below for a filtered customized view type.
            var projectPlan = EntityService.QueryEntity(session, activityViewData.QueryId);
            // The factory result is cast to TreeGridServiceBase so IgnoreWhereCondition can be set
            // on it; a service of another type makes the cast throw InvalidCastException.
            var activityTreeGridService = (TreeGridServiceBase)TreeQueryServiceFactory.GetTreeQueryService(session, typeof(ActivityViewData).FullName);

            ActivityViewData currentActivityViewData = null;
            // A side that was null in the old node stays null here, so a one-sided node stays
            // one-sided after refresh.
            if (activityViewData.CurrentActivity != null)
            {
                currentActivityViewData = (ActivityViewData)activityTreeGridService.Refresh(session, projectPlan, activityViewData.CurrentActivity.ViewDataId, depth, null, null);
            }
            ActivityViewData baselineActivityViewData = null;
            if (activityViewData.BaselineActivity != null)
            {
                // Set only between the two refreshes, so the current refresh runs with the
                // service's prior flag value and the baseline refresh with IgnoreWhereCondition
                // true.
                activityTreeGridService.IgnoreWhereCondition = true;
                baselineActivityViewData = (ActivityViewData)activityTreeGridService.Refresh(session, projectPlan, activityViewData.BaselineActivity.ViewDataId, depth, null, null);
            }

            var customizedViewType = projectPlan as CustomizedViewType;
            // True only for a CustomizedViewType with a non-empty Filter; any other project plan,
            // or an unfiltered view type, gives false. The same flag makes
            // CreateActivityDifferences leave out baseline-only children.
            var isFilteredCvt = customizedViewType != null && !string.IsNullOrEmpty(customizedViewType.Filter);
            // the current project plan does not exist. (Activity has been deleted)
            // So there is no point refresh again.
            if (currentActivityViewData == null && isFilteredCvt)
            {
                return null;
            }

            // With only one side refreshed the new node starts as DeletedInCurrent or
            // DeletedInBaseline; with both sides it is compared property by property.
            var differenceViewData = CreateDifferenceData(currentActivityViewData, baselineActivityViewData);

            // preserve the position of the refreshed activity.
            differenceViewData.Position = activityViewData.Position;

            // Rebuilds the node's child differences from the freshly loaded children, or leaves a
            // lazy placeholder when either side's children are not loaded.
            CreateViewDatas(session, differenceViewData, currentActivityViewData, baselineActivityViewData, isFilteredCvt);

            // The owner queries need a revision point for each side, taken from that side's entity
            // id; the node itself has both sides, so only its one-sided descendants become
            // candidates.
            if (currentActivityViewData != null && baselineActivityViewData != null)
            {
                UpdateDifferenceKindForMovedActivities(session, new List<ActivityDifferenceViewData> { differenceViewData }, TreeGridServiceBase.GetRevisionPointId(currentActivityViewData.EntityId),
                TreeGridServiceBase.GetRevisionPointId(baselineActivityViewData.EntityId));
            }
            else if (activityViewData.DifferenceKind == Constants.DifferenceKind.Moved)
            {
                differenceViewData.DifferenceKind = activityViewData.DifferenceKind;
            }

            return differenceViewData;
        }

        /// <summary>
        /// Refreshes each id in turn and keeps only non-null results, so ids whose node Refresh
        /// drops are missing from the output rather than present as nulls.
        /// </summary>
        public IEnumerable<ViewData> QueryViewData(RiaSession session, object contextEntity, IEnumerable<ViewDataId> viewDataIds, int depth, IEnumerable<Filter> filter)
        {
            var viewDatas = new List<ViewData>();
            foreach (var viewDataId in viewDataIds)
            {
                var vd = Refresh(session, contextEntity, viewDataId, depth, null, filter);
                if (vd != null)
                {
                    viewDatas.Add(vd);
                }
            }
            return viewDatas;
        }

        /// <summary>
        /// Organizes a addition call of the recursive function CreateViewDatas(session, parentViewData, currentParentViewData, baselineParentViewData, isFilteredCvt).
        /// If there is none or only root parent activities the are transformed to CreateDifferenceData(currentActivity, baselineActivity), which based on
        /// currentActivity or baselineActivity being null and differenceViewData.DifferenceKind initialized with 'Added' or 'Deleted'.
        /// </summary>
        public List<ViewData> CreateViewDatas(RiaSession session, ActivityProjectPlanViewData currentProjectPlanViewData, ActivityProjectPlanViewData baselineProjectPlanViewData, bool isFilteredCvt)
        {
            // The single top node pairs the Activity of each project plan view data and is built
            // unless the current plan is null in a filtered customized view type.
            var parentActivityViewData = currentProjectPlanViewData != null || !isFilteredCvt
                ? CreateDifferenceData(currentProjectPlanViewData.Activity, baselineProjectPlanViewData.Activity)
                : null;

            // Fills the top node's child differences recursively before the moved check, which
            // walks that finished subtree to collect one-sided entries.
            CreateViewDatas(session, parentActivityViewData, currentProjectPlanViewData.Activity, baselineProjectPlanViewData.Activity
                , isFilteredCvt);

            // Revision points for the owner queries come from each plan's EntityId.
            UpdateDifferenceKindForMovedActivities(session, new List<ActivityDifferenceViewData> { parentActivityViewData }, TreeGridServiceBase.GetRevisionPointId(currentProjectPlanViewData.EntityId),
                TreeGridServiceBase.GetRevisionPointId(baselineProjectPlanViewData.EntityId));
            // The result always holds exactly the one top node.
            return new List<ViewData> { parentActivityViewData };
        } 

        /// <summary>
        /// Organizes a addition call of the recursive function CreateViewDatas(session, parentViewData, currentParentViewData, baselineParentViewData, isFilteredCvt).
        /// If there is none or only root parent activities the are transformed to CreateDifferenceData(currentActivity, baselineActivity), which based on
        /// currentActivity or baselineActivity being null and differenceViewData.DifferenceKind initialized with 'Added' or 'Deleted'.
        /// </summary>
        public List<ViewData> CreateViewDatas(RiaSession session, ProjectPlanViewData currentProjectPlanViewData, ProjectPlanViewData baselineProjectPlanViewData, bool isFilteredCvt)
        {
            // Matches the two plans' root activities and recurses into their children, producing
            // one difference node per matched or one-sided root.
            var rootActivityDifferenceViewDataResultList =
                CreateRootActivityDifferenceViewDatas(session,
                    currentProjectPlanViewData,
                    baselineProjectPlanViewData,
                    isFilteredCvt);

            // Moved detection runs once over all roots, so the owner queries for the whole tree
            // are batched rather than issued per root.
            UpdateDifferenceKindForMovedActivities(session, rootActivityDifferenceViewDataResultList, TreeGridServiceBase.GetRevisionPointId(currentProjectPlanViewData.EntityId),
                TreeGridServiceBase.GetRevisionPointId(baselineProjectPlanViewData.EntityId));
            return new List<ViewData>(rootActivityDifferenceViewDataResultList.Cast<ViewData>());
        }

        /// <summary>
        /// This function compares the parental currentViewData versus baselineViewData with each other.
        /// Therefore, the childActivities first will be checked if the ViewData are lazily loaded.
        /// If they are both lazily loaded, the sorted ChildActivities of currentViewData and baselineViewData will be compared against each other,
        /// which creates the returning List{ActivityDifferenceViewData}.
        /// </summary>
        private void CreateViewDatas(RiaSession session, ActivityDifferenceViewData parentViewData, ActivityViewData currentParentViewData, ActivityViewData baselineParentViewData, bool isFilteredCvt)
        {
            // A side counts as loaded when it is absent or its AreLazyChildrenLoaded is set, and
            // as having children when its ChildActivities.Count is above zero, whether or not the
            // items were fetched.
            var currentVDsAreNotLazy = currentParentViewData == null || currentParentViewData.AreLazyChildrenLoaded;
            var currentVDsHaveLazyChildrenLoaded = currentParentViewData != null && currentParentViewData.ChildActivities.Count > 0;
            var baselineVDsAreNotLazy = baselineParentViewData == null || baselineParentViewData.AreLazyChildrenLoaded;
            var baselineVDsHaveLazyChildrenLoaded = baselineParentViewData != null && baselineParentViewData.ChildActivities.Count > 0;

            // Children are compared only when neither side still has unfetched children; with one
            // side's items missing, every child of the other side would come out one-sided.
            if (currentVDsAreNotLazy && baselineVDsAreNotLazy)
            {
                var differenceViewDatas = CreateViewDatas(session, currentParentViewData, baselineParentViewData, isFilteredCvt);
                parentViewData.ChildActivityDifferences = new LazyViewDataCollection<ActivityDifferenceViewData>(differenceViewDatas);
                parentViewData.AreLazyChildrenLoaded = true;
            }
            else
            {
                // If the childActivities's Items property was null, then the LazyDataCollection will be set to 1. This causes an unnecesary Server-Roundtrip, which
                // would be 100% delusional.
                if (currentVDsHaveLazyChildrenLoaded || baselineVDsHaveLazyChildrenLoaded)
                {
                    parentViewData.ChildActivityDifferences = new LazyViewDataCollection<ActivityDifferenceViewData>(1);
                }
                else
                {
                    parentViewData.ChildActivityDifferences = new LazyViewDataCollection<ActivityDifferenceViewData>(0);
                }
                parentViewData.AreLazyChildrenLoaded = false;
            }
        }

        /// <summary>
        /// This function returns the fully sorted differenceViewData derived from the combination of currentViewDatas and baselineViewDatas. baselineViewDatas
        /// will be reduced by those activities which already have been linked to a differenceViewData on return. The activities still left in the
        /// baselineViewDatas are accessed to create the new non-left elements in the returning list and they are then inserted by (position and guid - sorted).
        /// </summary>
        private List<ActivityDifferenceViewData> CreateViewDatas(RiaSession session, ActivityViewData currentParentViewData, ActivityViewData baselineParentViewData, bool isFilteredCvt)
        {
            // A null side, or one whose items were never fetched, leaves its list null, which
            // CreateActivityDifferences treats as having no children on that side.
            IList<ActivityViewData> sortedCurrentViewDatas = null;
            if (currentParentViewData != null && currentParentViewData.ChildActivities.Items != null)
            {
                sortedCurrentViewDatas = GetSortedActivities(currentParentViewData.ChildActivities.Items);
                // The sorted items now live in this local list and, after matching, in the
                // difference nodes; the parent's own collection is replaced by one built only from
                // the count.
                currentParentViewData.ChildActivities = new LazyViewDataCollection<ActivityViewData>(sortedCurrentViewDatas.Count);
            }

            IList<ActivityViewData> sortedBaselineViewDatas = null;
            // Key equality holds when either the original id or the Uuid matches, and the hash
            // comes from the Uuid, so Add throws ArgumentException if two baseline children share
            // a Uuid.
            var baselineViewDatasByActivityId = new Dictionary<EntityIdAndUuid, ActivityViewData>();
            if (baselineParentViewData != null && baselineParentViewData.ChildActivities.Items != null)
            {
                sortedBaselineViewDatas = GetSortedActivities(baselineParentViewData.ChildActivities.Items);
                baselineParentViewData.ChildActivities = new LazyViewDataCollection<ActivityViewData>(sortedBaselineViewDatas.Count);
                foreach (var childActivity in sortedBaselineViewDatas)
                {
                    var elementId = new EntityIdAndUuid(TreeGridServiceBase.GetOriginalId(childActivity.EntityId), childActivity.Uuid.ToString());
                    baselineViewDatasByActivityId.Add(elementId, childActivity);
                }
            }
            var childActivityDifferences = CreateActivityDifferences(session, sortedCurrentViewDatas, sortedBaselineViewDatas, baselineViewDatasByActivityId, isFilteredCvt);
            return childActivityDifferences;
        }

        private List<ActivityDifferenceViewData> CreateRootActivityDifferenceViewDatas(
            RiaSession session,
            ProjectPlanViewData currentProjectPlanViewData,
            ProjectPlanViewData baselineProjectPlanViewData,
            bool isFilteredCvt)
        {
            IList<ActivityViewData> sortedCurrentViewDatas = null;
            if (currentProjectPlanViewData != null && currentProjectPlanViewData.RootActivities.Items != null)
            {
                // Roots are sorted by position and then name so the output order follows the
                // current plan; the plan's RootActivities is then replaced by an empty collection,
                // leaving the roots only in this list.
                sortedCurrentViewDatas = GetSortedActivities(currentProjectPlanViewData.RootActivities.Items);
                currentProjectPlanViewData.RootActivities = new ViewDataCollection<ActivityViewData>();
            }

            IList<ActivityViewData> sortedBaselineViewDatas = null;
            var baselineViewDatasByActivityId = new Dictionary<EntityIdAndUuid, ActivityViewData>();
            if (baselineProjectPlanViewData != null && baselineProjectPlanViewData.RootActivities.Items != null)
            {
                sortedBaselineViewDatas = GetSortedActivities(baselineProjectPlanViewData.RootActivities.Items);
                baselineProjectPlanViewData.RootActivities = new ViewDataCollection<ActivityViewData>();
                // The loop runs over a copy because entries are removed from
                // sortedBaselineViewDatas inside it, which would break enumeration of that same
                // list.
                var orderedRootActivities = sortedBaselineViewDatas.ToList();

                foreach (var rootActivity in orderedRootActivities)
                {
                    // In a filtered customized view type a baseline root is kept only if some
                    // current root has the same original id; the others are removed and not
                    // indexed, so they yield no entries. Example: current roots 1 and 2 with
                    // baseline roots 1, 2 and 7 drop root 7.
                    if (isFilteredCvt
                        && (sortedCurrentViewDatas == null || sortedCurrentViewDatas.All(activity => TreeGridServiceBase.GetOriginalId(activity.EntityId) != TreeGridServiceBase.GetOriginalId(rootActivity.EntityId))))
                    {
                        sortedBaselineViewDatas.Remove(rootActivity);
                        continue;
                    }
                    var elementId = new EntityIdAndUuid(TreeGridServiceBase.GetOriginalId(rootActivity.EntityId), rootActivity.Uuid.ToString());
                    baselineViewDatasByActivityId.Add(elementId, rootActivity);
                }
            }
            var rootActivityDifferenceViewDataResultList = CreateActivityDifferences(session, sortedCurrentViewDatas, sortedBaselineViewDatas, baselineViewDatasByActivityId, isFilteredCvt);
            return rootActivityDifferenceViewDataResultList;
        }

        /// <summary>
        /// Depending on the position and takes ordering either all items of sortedCurrentViewDatas will be taken as is or they are lookedup in the provided
        /// Dictionary baselineViewDatasByActivityId which transports all elements of the expanded activity by Name-Id and Uuid key.
        /// In either case all previous taken elements subsequently are removed from sortedBaselineViewDatas and baselineViewDatasByActivityId.
        /// If there are elements left in either one of those collections new non-existing differenceviewdatas are created and inserted -sorted by position.
        /// </summary>
        private List<ActivityDifferenceViewData> CreateActivityDifferences(RiaSession session, IList<ActivityViewData> sortedCurrentViewDatas,
            IList<ActivityViewData> sortedBaselineViewDatas, Dictionary<EntityIdAndUuid, ActivityViewData> baselineViewDatasByActivityId,
            bool isFilteredCvt)
        {
            // Result order: current-side entries in sorted current order, with baseline-only
            // entries inserted by baseline position, then renumbered from zero.
            var childActivityDifferences = new List<ActivityDifferenceViewData>();

            if (sortedCurrentViewDatas != null)
            {
                foreach (var currentActivityViewData in sortedCurrentViewDatas)
                {
                    var elementId = new EntityIdAndUuid(TreeGridServiceBase.GetOriginalId(currentActivityViewData.EntityId), currentActivityViewData.Uuid.ToString());
                    ActivityViewData baselineActivityViewData = null;

                    // A matched baseline entry is removed from both collections, so whatever
                    // remains after this loop is exactly the baseline-only children.
                    if (baselineViewDatasByActivityId.TryGetValue(elementId, out baselineActivityViewData))
                    {
                        baselineViewDatasByActivityId.Remove(elementId);
                        sortedBaselineViewDatas.Remove(baselineActivityViewData);
                    }

                    // baselineActivityViewData stays null when no match was found, which makes
                    // this a DeletedInBaseline entry.
                    var childActivityDifference = CreateDifferenceData(currentActivityViewData, baselineActivityViewData);
                    // Recursion follows the loaded tree and stops at each level where either
                    // side's children are still lazy.
                    CreateViewDatas(session, childActivityDifference, currentActivityViewData, baselineActivityViewData, isFilteredCvt);

                    childActivityDifferences.Add(childActivityDifference);
                }
            }

            if (sortedBaselineViewDatas != null)
            {
                foreach (var baselineActivityViewData in sortedBaselineViewDatas)
                {
                    // In a filtered customized view type every remaining baseline child is
                    // skipped, so no DeletedInCurrent entries appear at this level.
                    if (isFilteredCvt)
                    {
                        continue;
                    }
                    var childActivityDifference = CreateDifferenceData(null, baselineActivityViewData);
                    CreateViewDatas(session, childActivityDifference, null, baselineActivityViewData, isFilteredCvt);
                    // Inserts before the first entry whose baseline position is greater, passing
                    // over entries without a baseline side, or appends when none is. Example: A
                    // (baseline position 0), B (current only) and C (baseline position 3) with
                    // leftover D at position 2 give index 2, so the list becomes A, B, D, C.
                    var index = childActivityDifferences.Count;
                    for (var i = 0; i < childActivityDifferences.Count; i++)
                    {
                        if (childActivityDifferences[i].BaselineActivity != null && childActivityDifferences[i].BaselineActivity.Position > baselineActivityViewData.Position)
                        {
                            index = i;
                            break;
                        }
                    }
                    childActivityDifferences.Insert(index, childActivityDifference);
                }
            }
            // After this, a difference node's Position is its index among its siblings, not either
            // side's activity position.
            SetPositions(childActivityDifferences);
            return childActivityDifferences;
        }

        /// <summary>
        /// This function iterates through the items in the List and assigns the Position property by order of the list.
        /// </summary>
        private void SetPositions(List<ActivityDifferenceViewData> activityDifferenceViewDatas)
        {
            for (int i = 0; i < activityDifferenceViewDatas.Count; i++)
            {
                activityDifferenceViewDatas[i].Position = i;
            }
        }

        /// <summary>
        /// This function sorts the items of the activitlyViewDatas by position and then by upper case name.
        /// </summary>
        private IList<ActivityViewData> GetSortedActivities(IEnumerable<ActivityViewData> activityViewDatas)
        {
            // ToList returns a new list, so later removals from it leave the source collection
            // untouched; ties on Position are ordered by the name upper-cased with the invariant
            // culture.
            return activityViewDatas.OrderBy(a => a.Position).ThenBy(a => a.Name.ToUpperInvariant()).ToList();
        }

        /// <summary>
        /// This function decides if baselineActivity or/and currentActivity exist. Also checks whether the CurrentActivityViewData has Differences with the BaselineActivityViewData,
        /// populates the given Differences to the returning Object DifferenceKind and their timedate DateDifference.
        /// </summary>
        private ActivityDifferenceViewData CreateDifferenceData(ActivityViewData currentActivity, ActivityViewData baselineActivity)
        {
            // When currentActivity is null the ids come from the baseline, so at least one side
            // must be non-null.
            var differenceViewData = new ActivityDifferenceViewData();
            differenceViewData.EntityId = currentActivity != null ? currentActivity.EntityId : baselineActivity.EntityId;
            differenceViewData.QueryId = currentActivity != null ? currentActivity.QueryId : baselineActivity.QueryId;

            //needed in case of a Customized ViewType without filter. The activities are no longer part of the projectplan.
            differenceViewData.DataServiceKind = (DataServiceKind)Constants.DataServiceKind.VersionCompare;
            differenceViewData.CurrentActivity = currentActivity;
            differenceViewData.BaselineActivity = baselineActivity;
            // These defaults remain when both sides exist and no compared property differs.
            differenceViewData.DifferenceKind = Constants.DifferenceKind.None;
            differenceViewData.DateDifferenceKind = Constants.DateDifferenceKind.None;

            // With only one side present, the entry is marked DeletedInCurrent or DeletedInBaseline and no properties
            // are compared. DateDifferenceKind is set only for Attribute entries.
            if (currentActivity == null)
            {
                differenceViewData.DifferenceKind = Constants.DifferenceKind.DeletedInCurrent;
            }
            else if (baselineActivity == null)
            {
                differenceViewData.DifferenceKind = Constants.DifferenceKind.DeletedInBaseline;
            }
            else
            {
                // DifferentPropertyNames is set only for two-sided entries, possibly to an empty
                // list.
                var differentPropertyNames = GetNamesOfDifferenceProperties(currentActivity, baselineActivity);
                differenceViewData.DifferentPropertyNames = differentPropertyNames;
                if (differentPropertyNames.Count > 0)
                {
                    differenceViewData.DifferenceKind = Constants.DifferenceKind.Attribute;
                    differenceViewData.DateDifferenceKind = GetDateDifferenceKind(currentActivity, baselineActivity);
                }
            }

            return differenceViewData;
        }

        private List<string> GetNamesOfDifferenceProperties(ActivityViewData currentActivity, ActivityViewData baselineActivity)
        {
            // Names of ActivityViewData properties left out of the attribute comparison; a name
            // the type does not declare simply matches nothing.
            var propertiesToIgnore = new HashSet<string>
            {
                "AssignedResources",
                "CurrentStateIcon",
                "CurrentStateName",
                "CustomColor",
                "DurationUnit",
                "FreeBudget",
                "FreeBuffer",
                "HasViolatedEnd",
                "HasViolatedStart",
                "IsCriticalPath",
                "RestrictionNotPossible",
                "StereoTypeCustomColor",
                "TimeStamp",
                "WorkloadUnit"
            };
            // Only value-type and string properties declared directly on ActivityViewData are
            // kept, so collection properties such as the resources and flows are compared
            // separately below and reported under their own names.
            var propertiesToCompare = GetPropertiesToCompare<ActivityViewData>(propertiesToIgnore);
            var differentPropertyNames = GetDifferentPropertyNames(currentActivity, baselineActivity, propertiesToCompare);

            // Each of these three checks adds at most one name, after the reflected property
            // names.
            if (!AreResourcesEqual(currentActivity, baselineActivity))
            {
                differentPropertyNames.Add("ActivityResources");
            }
            if (!ArePredecessorsEqual(currentActivity, baselineActivity))
            {
                differentPropertyNames.Add("InputControlFlows");
            }
            if (!AreSuccessorsEqual(currentActivity, baselineActivity))
            {
                differentPropertyNames.Add("OutputControlFlows");
            }
            return differentPropertyNames;
        }

        private bool AreSuccessorsEqual(ActivityViewData currentActivity, ActivityViewData baselineActivity)
        {
            var propertiesToIgnore = new HashSet<string>
            {
                "DelayDurationUnit",
                "TimeStamp"
            };
            // Flows are keyed by the GetOriginalId of their target activity, so the two versions
            // are matched by target rather than by the flow's own id; ToDictionary throws
            // ArgumentException if one activity has two output flows with the same key.
            var currentFlowsByOriginalTargetActivityId = currentActivity.OutputControlFlows.Items.ToDictionary(flow => TreeGridServiceBase.GetOriginalId(flow.TargetActivityId));
            var baselineFlowsByOriginalTargetActivityId = baselineActivity.OutputControlFlows.Items.ToDictionary(flow => TreeGridServiceBase.GetOriginalId(flow.TargetActivityId));
            return AreViewDatasEqual(currentFlowsByOriginalTargetActivityId, baselineFlowsByOriginalTargetActivityId, propertiesToIgnore);
        }

        private bool ArePredecessorsEqual(ActivityViewData currentActivity, ActivityViewData baselineActivity)
        {
            var propertiesToIgnore = new HashSet<string>
            {
                "DelayDurationUnit",
                "TimeStamp"
            };
            // Keyed by the GetOriginalId of the source activity, the same way successors are keyed
            // by target; two input flows with the same key make ToDictionary throw
            // ArgumentException.
            var currentFlowsByOriginalSourceActivityId = currentActivity.InputControlFlows.Items.ToDictionary(flow => TreeGridServiceBase.GetOriginalId(flow.SourceActivityId));
            var baselineFlowsByOriginalSourceActivityId = baselineActivity.InputControlFlows.Items.ToDictionary(flow => TreeGridServiceBase.GetOriginalId(flow.SourceActivityId));
            return AreViewDatasEqual(currentFlowsByOriginalSourceActivityId, baselineFlowsByOriginalSourceActivityId, propertiesToIgnore);
        }

        private bool AreResourcesEqual(ActivityViewData currentActivity, ActivityViewData baselineActivity)
        {
            var propertiesToIgnore = new HashSet<string>
            {
                "DatabaseUserFullName",
                "PlannedWorkingTimeUnit",
                "ProjectGroupName",
                "ResourcePoolName",
                "TimeStamp",
            };
            // Resources are keyed by GetResourceId; every resource with none of the four ids
            // shares the key "<PlannedResource>", so two such resources on one activity make
            // ToDictionary throw ArgumentException.
            var currentResourcesByOriginalId = currentActivity.ActivityResources.Items.ToDictionary(GetResourceId);
            var baselineResourcesByOriginalId = baselineActivity.ActivityResources.Items.ToDictionary(GetResourceId);
            return AreViewDatasEqual(currentResourcesByOriginalId, baselineResourcesByOriginalId, propertiesToIgnore);
        }

        private bool AreViewDatasEqual<T>(IDictionary<string, T> currentViewDatas, IDictionary<string, T> baselineViewDatas, HashSet<string> propertiesToIgnore)
        {
            // With equal counts, finding every current key in the baseline also proves the key
            // sets equal. Example: current keys a, b against baseline keys a, c pass the count
            // check but fail on b.
            if (currentViewDatas.Count() != baselineViewDatas.Count())
            {
                return false;
            }

            // Reflection runs once per call, not once per pair.
            var propertiesToCompare = GetPropertiesToCompare<T>(propertiesToIgnore);

            foreach (var currentViewData in currentViewDatas)
            {
                T baselineViewData;
                if (!baselineViewDatas.TryGetValue(currentViewData.Key, out baselineViewData))
                {
                    return false;
                }

                if (!ArePropertiesEqual(currentViewData.Value, baselineViewData, propertiesToCompare))
                {
                    return false;
                }
            }
            return true;
        }

        private bool ArePropertiesEqual(object a, object b, IEnumerable<System.Reflection.PropertyInfo> propertiesToCompare)
        {
            // Stops at the first unequal property.
            return propertiesToCompare.All(pi => IsPropertyEqual(a, b, pi));
        }

        private List<string> GetDifferentPropertyNames(object a, object b, IEnumerable<System.Reflection.PropertyInfo> propertiesToCompare)
        {
            var differentPropertyNames = new List<string>();
            // Evaluates every property, unlike ArePropertiesEqual, so all differing names are
            // collected.
            foreach (var propertyInfo in propertiesToCompare.Where(pi => !IsPropertyEqual(a, b, pi)))
            {
                differentPropertyNames.Add(propertyInfo.Name);
            }
            return differentPropertyNames;
        }

        private bool IsPropertyEqual(object a, object b, System.Reflection.PropertyInfo propertyInfo)
        {
            var aValue = propertyInfo.GetValue(a, null);
            var bValue = propertyInfo.GetValue(b, null);
            // Static object.Equals: two nulls are equal, one null is unequal, boxed values compare
            // by value and strings by content.
            return Equals(aValue, bValue);
        }

        /// <summary>
        /// Takes the first non-null of DatabaseUserId, ProjectGroupId, ProjectUserId and
        /// ResourceRequestId, in that order, and maps it through GetOriginalId so both sides are
        /// keyed alike.
        /// </summary>
        private string GetResourceId(ActivityResourceViewData activityResourceViewData)
        {
            if (activityResourceViewData.DatabaseUserId != null)
            {
                return TreeGridServiceBase.GetOriginalId(activityResourceViewData.DatabaseUserId);
            }
            if (activityResourceViewData.ProjectGroupId != null)
            {
                return TreeGridServiceBase.GetOriginalId(activityResourceViewData.ProjectGroupId);
            }
            if (activityResourceViewData.ProjectUserId != null)
            {
                return TreeGridServiceBase.GetOriginalId(activityResourceViewData.ProjectUserId);
            }
            if (activityResourceViewData.ResourceRequestId != null)
            {
                return TreeGridServiceBase.GetOriginalId(activityResourceViewData.ResourceRequestId);
            }
            return "<PlannedResource>";
        }

        /// <summary>
        /// Overload with an empty ignore set, so every kept property of TType is compared.
        /// </summary>
        private IEnumerable<System.Reflection.PropertyInfo> GetPropertiesToCompare<TType>()
        {
            var propertiesToIgnore = new HashSet<string>();
            return GetPropertiesToCompare<TType>(propertiesToIgnore);
        }

        private IEnumerable<System.Reflection.PropertyInfo> GetPropertiesToCompare<TType>(HashSet<string> propertiesToIgnore)
        {
            if (propertiesToIgnore == null)
            {
                throw new ArgumentNullException("propertiesToIgnore");
            }
            var propertiesToCompare = new List<System.Reflection.PropertyInfo>();
            // DeclaredOnly limits the result to properties declared on TType itself, so inherited
            // properties are never compared; FlattenHierarchy, InvokeMethod and GetProperty do not
            // change which public instance properties GetProperties returns.
            var propertyInfos = typeof(TType).GetProperties(System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.InvokeMethod |
                                                            System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.GetProperty |
                                                            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var propertyInfo in propertyInfos)
            {
                if (!propertiesToIgnore.Contains(propertyInfo.Name))
                {
                    var propertyType = propertyInfo.PropertyType;

                    //collections
                    if (!propertyType.IsValueType && !typeof(string).IsAssignableFrom(propertyType))
                    {
                        continue;
                    }

                    //EntityIds
                    if (typeof(EntityId).IsAssignableFrom(propertyType))
                    {
                        continue;
                    }
                    propertiesToCompare.Add(propertyInfo);
                }
            }
            return propertiesToCompare;
        }

        private Constants.DateDifferenceKind GetDateDifferenceKind(ActivityViewData currentActivity, ActivityViewData baselineActivity)
        {
            // A later current end date is Later and an earlier one is Earlier. Equal end dates
            // stay None even when other properties changed.
            if (currentActivity.EndDate > baselineActivity.EndDate)
            {
                return Constants.DateDifferenceKind.Later;
            }
            if (currentActivity.EndDate < baselineActivity.EndDate)
            {
                return Constants.DateDifferenceKind.Earlier;
            }
            return Constants.DateDifferenceKind.None;
        }

        /// <summary>
        /// This function searches the resulting Difference List for moved activities recursively and sets their DifferenceKind accordingly.
        /// </summary>
        private void UpdateDifferenceKindForMovedActivities(RiaSession session, List<ActivityDifferenceViewData> activityDifferenceViewDatas, long currentVersionRevisionPointId, long baselineVersionRevisionPointId)
        {
            // Candidates are collected from the whole tree first, so the owner lookups run once
            // for all of them.
            var differenceViewDatasToCheck = new List<ActivityDifferenceViewData>();
            foreach (var activityDifferenceViewData in activityDifferenceViewDatas)
            {
                FindDifferenceViewDatasToCheckForMovedActivities(activityDifferenceViewData, differenceViewDatasToCheck);
            }
            FindMovedActivities(session, differenceViewDatasToCheck, currentVersionRevisionPointId, baselineVersionRevisionPointId);
        }

        private void FindDifferenceViewDatasToCheckForMovedActivities(ActivityDifferenceViewData activityDifferenceViewData, List<ActivityDifferenceViewData> differenceViewDatasToCheck)
        {
            // A one-sided entry becomes a candidate and its subtree is not searched; a two-sided
            // entry is descended into only when its child items are present.
            if (activityDifferenceViewData.BaselineActivity == null || activityDifferenceViewData.CurrentActivity == null)
            {
                differenceViewDatasToCheck.Add(activityDifferenceViewData);
                return;
            }
            if (activityDifferenceViewData.ChildActivityDifferences.Items != null)
            {
                foreach (var childActivityDifferenceViewData in activityDifferenceViewData.ChildActivityDifferences.Items)
                {
                    FindDifferenceViewDatasToCheckForMovedActivities(childActivityDifferenceViewData, differenceViewDatasToCheck);
                }
            }
        }

        /// <summary>
        /// Marks a candidate Moved when its owner is found at both revision points and the two
        /// owners differ, overwriting DeletedInCurrent or DeletedInBaseline; an activity found at
        /// only one revision point keeps its kind.
        /// </summary>
        private void FindMovedActivities(RiaSession session, List<ActivityDifferenceViewData> differenceViewDatasToCheck, long currentVersionRevisionPointId, long baselineVersionRevisionPointId)
        {
            var activityIds = new List<EntityIdAndUuid>();
            foreach (var differenceViewData in differenceViewDatasToCheck)
            {
                // GetActivityId returns null only for an entry with neither side, which is then
                // skipped.
                var activityId = this.GetActivityId(differenceViewData);
                if (activityId != null)
                {
                    activityIds.Add(activityId);
                }
            }

            // The same id list is queried at both revision points; a revision point of 0 reads
            // IElement instead of IElementRevision.
            var currentOwnerIdsByElementIds = GetOwnerIdsByElementIds(session, currentVersionRevisionPointId, activityIds);
            var baselineOwnerIdsByElementIds = GetOwnerIdsByElementIds(session, baselineVersionRevisionPointId, activityIds);

            foreach (var differenceViewData in differenceViewDatasToCheck)
            {
                var activityId = this.GetActivityId(differenceViewData);
                if (activityId != null)
                {
                    EntityIdAndUuid currentOwnerId = null;
                    EntityIdAndUuid baselineOwnerId = null;
                    currentOwnerIdsByElementIds.TryGetValue(activityId, out currentOwnerId);
                    baselineOwnerIdsByElementIds.TryGetValue(activityId, out baselineOwnerId);
                    // Owner keys are equal when either the id or the Uuid matches, so an owner
                    // that kept either one counts as unchanged.
                    if (currentOwnerId != null && baselineOwnerId != null && !Equals(currentOwnerId, baselineOwnerId))
                    {
                        differenceViewData.DifferenceKind = Constants.DifferenceKind.Moved;
                    }
                }
            }
        }

        /// <summary>
        /// Prefers the current side and builds the same original-id-and-Uuid key used when matching
        /// children.
        /// </summary>
        private EntityIdAndUuid GetActivityId(ActivityDifferenceViewData activityDifferenceViewData)
        {
            if (activityDifferenceViewData.CurrentActivity != null)
            {
                return new EntityIdAndUuid(
                    TreeGridServiceBase.GetOriginalId(activityDifferenceViewData.CurrentActivity.EntityId),
                    activityDifferenceViewData.CurrentActivity.Uuid.ToString());
            }
            if (activityDifferenceViewData.BaselineActivity != null)
            {
                return new EntityIdAndUuid(
                    TreeGridServiceBase.GetOriginalId(activityDifferenceViewData.BaselineActivity.EntityId),
                    activityDifferenceViewData.BaselineActivity.Uuid.ToString());
            }
            return null;
        }

        /// <summary>
        /// Returns each element's owner keyed by the element, both as id-and-Uuid pairs, for the
        /// element ids found at that revision point.
        /// </summary>
        private Dictionary<EntityIdAndUuid, EntityIdAndUuid> GetOwnerIdsByElementIds(RiaSession session, long contextRevisionPointId, List<EntityIdAndUuid> elementIds)
        {
            var result = new Dictionary<EntityIdAndUuid, EntityIdAndUuid>();

            var remainingIdsToQuery = new List<EntityIdAndUuid>();
            remainingIdsToQuery.AddRange(elementIds);

            var idBlockSize = 1000;

            var idBlocks = new List<List<string>>();

            while (remainingIdsToQuery.Count > 0)
            {
                var currentBlockSize = Math.Min(idBlockSize, remainingIdsToQuery.Count);
                // Only the Id part is sent to the database. Example: 2500 ids give blocks of 1000,
                // 1000 and 500, so each IN list holds at most 1000 parameters.
                idBlocks.Add(remainingIdsToQuery.Select(i => i.Id).ToList().GetRange(0, currentBlockSize));
                remainingIdsToQuery.RemoveRange(0, currentBlockSize);
            }

            foreach (var idBlock in idBlocks)
            {
                IQuery query;
                if (contextRevisionPointId == 0)
                {
                    var queryString = BuildSqlQueryForSelectOwnerIds();
                    query = session.GetNHibernateSession().CreateSQLQuery(queryString);
                }
                else
                {
                    var queryString = BuildSqlQueryForSelectOwnerIds(contextRevisionPointId);
                    query = session.GetNHibernateSession().CreateSQLQuery(queryString);
                }

                query.SetParameterList("ids", idBlock);
                // AliasToEntityMapResultTransformer returns each row as a Hashtable keyed by the
                // column aliases id, ownerid, unId and ounId that are read below.
                query.SetResultTransformer(new AliasToEntityMapResultTransformer());

                var sqlResult = query.List();

                foreach (Hashtable row in sqlResult)
                {
                    // Add throws ArgumentException if two rows give keys with the same Uuid, since
                    // equal Uuids make the keys equal.
                    result.Add(new EntityIdAndUuid(row["id"].ToString(), row["unId"].ToString()), new EntityIdAndUuid(row["ownerid"].ToString(), row["ounId"].ToString()));
                }
            }
            return result;
        }

        private string BuildSqlQueryForSelectOwnerIds(long contextRevisionPointId)
        {
            // For each requested element, picks its row at the highest revision point not above
            // the context point; the owner's Uuid comes from a subquery over all revisions of the
            // owner. The context point is a long and is inserted as its decimal text.
            return " SELECT rev.IElementId AS id, rev.OwnerId AS ownerid, rev.Uuid AS unId, (SELECT DISTINCT Uuid FROM IElementRevision WHERE IElementID = rev.OwnerID) as ounId " +
                    " FROM IElementRevision rev " +
                    " WHERE rev.IElementRevisionPointId IN " +
                    " ( " +
                    " SELECT MAX(sub.IElementRevisionPointId) " +
                    " FROM IElementRevision as sub " +
                    " WHERE 	sub.IElementRevisionPointId <= " + contextRevisionPointId.ToString() + " AND " +
                    " sub.IElementId = rev.IElementId " +
                    " GROUP BY sub.IElementId " +
                    " ) " +
                    " AND rev.IElementId In (:ids) ";
        }

        private string BuildSqlQueryForSelectOwnerIds()
        {
            // Reads the element table directly, joining each element to its owner row.
            return " SELECT c.IElementId AS id, c.OwnerId AS ownerid, c.Uuid AS unId, o.OwnerId As ounId " +
            " FROM IElement c " +
            " JOIN IElement o ON c.OwnerId = o.IElementId " +
            " WHERE c.IElementId IN (:ids) ";
        }

        /// <summary>
        /// The getter is fixed at false and the setter discards its value; Refresh sets this flag
        /// on the activity tree grid service, not on this one.
        /// </summary>
        public bool IgnoreWhereCondition
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Key that equals another when either the id or the Uuid matches; GetHashCode uses only
        /// Uuid, so keys with equal Uuids always share a hash bucket.
        /// </summary>
        private class EntityIdAndUuid : IEquatable<EntityIdAndUuid>
        {
            public EntityIdAndUuid(string id, string uuid)
            {
                this.Id = id;
                this.Uuid = uuid;
            }

            public string Id { get; private set; }
            string Uuid { get; set; }

            public bool Equals(EntityIdAndUuid instanceToCompare)
            {
                if (instanceToCompare == null)
                {
                    return false;
                }

                // Either part matching is enough, e.g. ("5", "u1") equals both ("5", "u2") and
                // ("6", "u1").
                return this.Id == instanceToCompare.Id || this.Uuid == instanceToCompare.Uuid;
            }

            public override bool Equals(object objectToCompare)
            {
                return this.Equals(objectToCompare as EntityIdAndUuid);
            }

            public override int GetHashCode()
            {
                // Uuid alone drives hashing, so a dictionary finds a stored key whenever the probe
                // key has the same Uuid.
                return Uuid.GetHashCode();
            }
        }        
    }
}
