/*
 * Loads and indexes part of a project plan through an NHibernate session: every activity whose
 * HierarchicalOwnerId starts with a root's id path, plus the control flows under the same prefix.
 * A caller first sets the root with FetchRoot or the RootActivity/RootPattern properties, then
 * calls FetchBranch, then reads results through the lookup methods. FetchBranch fills an Id-keyed
 * activity cache, a map from parent id to children built from the hierarchy paths, and maps from
 * activity id to incoming and outgoing control flows. The start date, end date and scheduling kind
 * are held locally and written through to the root activity when one exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers
{
    /// <summary>
    /// Nothing is ever removed from the caches, so they keep growing across repeated FetchBranch
    /// calls on the same instance.
    /// </summary>
    internal class ProjectPlanBranchFetcher
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ProjectPlanBranchFetcher));
        /// <summary>
        /// These back StartDate, EndDate and SchedulingKind; with a pattern root they live only
        /// here, because there is no activity to write them to.
        /// </summary>
        private DateTime _startDate;
        private DateTime _endDate;
        private ActivitySchedulingKind _schedulingKind;
        private Activity _rootActivity;
        private Pattern _rootPattern;
        private ISession NHibernateSession { get; set; }

        internal Activity RootActivity
        {
            get => _rootActivity;
            // Assigning an activity copies its dates and scheduling kind into the local fields;
            // assigning null keeps whatever values were already there.
            set
            {
                _rootActivity = value;
                if (_rootActivity == null)
                {
                    return;
                }

                _endDate = _rootActivity.EndDate;
                _startDate = _rootActivity.StartDate;
                _schedulingKind = _rootActivity.SchedulingKind;
            }
        }

        internal Pattern RootPattern
        {
            get => _rootPattern;
            // Dates come from the pattern only while _startDate is still default, so a root
            // activity assigned earlier keeps its own dates.
            set
            {
                _rootPattern = value;
                if (_rootPattern == null)
                {
                    return;
                }

                // set startdate to today 08:00 if no startdate is set yet
                if (_startDate == default)
                {
                    // The default window is today 08:00 to 16:00, and the pattern activities below
                    // may replace either end.
                    _startDate = DateTime.Now.Date.AddHours(8);
                    _endDate = _startDate.AddHours(8);
                    _schedulingKind = ActivitySchedulingKind.NoScheduling;

                    // try set startdate from earliest startdate of patternactivities
                    Activity firstPatternActivity =
                        RootPattern.PatternActivities.OrderBy(pa => pa.StartDate).FirstOrDefault();
                    // Example: pattern activities running 09:00–11:00 and 10:00–15:00 give a start
                    // of 09:00 and an end of 15:00; with no pattern activities the 08:00–16:00
                    // default stays.
                    if (firstPatternActivity != null)
                    {
                        _startDate = firstPatternActivity.StartDate;
                    }

                    // try set enddate from latest enddate of patternactivities
                    Activity latestActivity =
                        RootPattern.PatternActivities.OrderByDescending(pa => pa.EndDate).FirstOrDefault();
                    if (latestActivity != null)
                    {
                        _endDate = latestActivity.EndDate;
                    }
                }
            }
        }

        /// <summary>
        /// Every activity loaded so far, keyed by Id; the first instance seen for an Id is the one
        /// kept.
        /// </summary>
        private IDictionary<long, Activity> FetchedActivities { get; set; }
        /// <summary>
        /// This and the two lists below are replaced, not merged, on each FetchBranch call, unlike
        /// the dictionaries.
        /// </summary>
        internal IList<Activity> CurrentFetchedBranchBoundaryOutputs { get; private set; }
        internal IList<Activity> CurrentFetchedBranchBoundaryInputs { get; private set; }
        internal IList<Activity> CurrentFetchedBranch { get; private set; }
        /// <summary>
        /// Maps a parent id, read from the child's hierarchy path, to the children loaded by
        /// FetchBranch.
        /// </summary>
        private IDictionary<long, IList<Activity>> ChildActivities { get; set; }
        /// <summary>
        /// Non-deleted control flows filed under their target activity; OutputControlFlows files
        /// the same flows under their source.
        /// </summary>
        private IDictionary<long, IList<ControlFlow>> InputControlFlows { get; set; }
        private IDictionary<long, IList<ControlFlow>> OutputControlFlows { get; set; }

        /// <summary>
        /// Each setter here and below updates the local value and, when a root activity exists, the
        /// same property on it.
        /// </summary>
        internal DateTime StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value;
                if (_rootActivity != null)
                {
                    _rootActivity.StartDate = _startDate;
                }
            }
        }

        public DateTime EndDate
        {
            get => _endDate;
            set
            {
                _endDate = value;
                if (_rootActivity != null)
                {
                    _rootActivity.EndDate = _endDate;
                }
            }
        }

        public ActivitySchedulingKind SchedulingKind
        {
            get => _schedulingKind;
            set
            {
                _schedulingKind = value;
                if (_rootActivity != null)
                {
                    _rootActivity.SchedulingKind = _schedulingKind;
                }
            }
        }

        /// <summary>
        /// Only the session is stored and the caches created; the root must be set afterwards
        /// through FetchRoot or the root properties, because FetchBranch reads RootActivity or
        /// RootPattern.
        /// </summary>
        internal ProjectPlanBranchFetcher(ISession nHibernateSession, Activity rootActivity,
            bool preFetchActivities)
        {
            NHibernateSession = nHibernateSession;
            FetchedActivities = new Dictionary<long, Activity>();
            ChildActivities = new Dictionary<long, IList<Activity>>();
            InputControlFlows = new Dictionary<long, IList<ControlFlow>>();
            OutputControlFlows = new Dictionary<long, IList<ControlFlow>>();
            CurrentFetchedBranch = new List<Activity>();
            CurrentFetchedBranchBoundaryOutputs = new List<Activity>();
            CurrentFetchedBranchBoundaryInputs = new List<Activity>();
        }

        /// <summary>
        /// Returns false without querying when the activity has no parent relative to the root's
        /// path; otherwise it loads the branch and its control flows, updates the caches and
        /// returns true.
        /// </summary>
        internal bool FetchBranch(Activity activity)
        {
            Stopwatch s0 = new Stopwatch();
            s0.Start();

            // RootActivity or RootPattern must be set: RootPattern is dereferenced whenever
            // RootActivity is null.
            HierachyIdDetector hierachyIdDetector =
                new HierachyIdDetector(RootActivity != null
                    ? RootActivity.HierarchicalOwnerId
                    : RootPattern.HierarchicalOwnerId);
            // The sub path is the root's path without its last id, or empty for a one-id path;
            // that many characters are cut from the front of the activity's path before the parent
            // test below.
            int subPathLength = hierachyIdDetector.HierachicalIdCount - 1;
            string hierarchicalOwnerIdSubPath = subPathLength > 0 ? hierachyIdDetector.GetSubPath((uint)subPathLength) : string.Empty;

            HierachyIdDetector activityHierachyIdDetector = new HierachyIdDetector(
                activity.HierarchicalOwnerId.Remove(0, hierarchicalOwnerIdSubPath.Length));
            if (activityHierachyIdDetector.GetParentId() == 0)
            {
                return false;
            }

            string parentHierarchicalOwnerIdSubPath =
                new HierachyIdDetector(activity.HierarchicalOwnerId)
                    .GetSubPath((uint)(subPathLength + 2));

            // Each phase is timed and logged in seconds; the stopwatch is restarted between phases
            // so each figure covers one phase.
            _logger.InfoFormat("FetchBranch({0}) - hierarchicalOwnerIdSubPath: {1} sek",
                activity.Name, s0.Elapsed.TotalSeconds);
            // The branch prefix is chosen in order: the root activity's path within the root's
            // project, else the root pattern's path, else the path of the activity's topmost
            // Parent; a prefix match takes in the root itself and every descendant.
            s0.Restart();

            // withchildren
            CurrentFetchedBranch = RootActivity != null
                ? NHibernateSession
                    .QueryOver<Activity>()
                    .Where(a => a.Project == RootActivity.Project)
                    .Where(Restrictions.Like("HierarchicalOwnerId", RootActivity.HierarchicalOwnerId,
                        MatchMode.Start))
                    .List()
                : RootPattern != null
                    ? NHibernateSession
                        .QueryOver<Activity>()
                        .Where(a => a.Project == activity.Project)
                        .Where(Restrictions.Like("HierarchicalOwnerId", RootPattern.HierarchicalOwnerId,
                            MatchMode.Start))
                        .List()
                    : NHibernateSession
                        .QueryOver<Activity>()
                        .Where(a => a.Project == activity.Project)
                        .Where(Restrictions.Like("HierarchicalOwnerId", activity.Root(a => a.Parent).HierarchicalOwnerId,
                            MatchMode.Start))
                        .List();

            s0.Stop();
            _logger.InfoFormat("FetchBranch({0}) - WithChildren: {1} sek", activity.Name, s0.Elapsed.TotalSeconds);
            s0.Restart();

            // Adds each loaded activity to the cache and to its parent's child list.
            AddFetchedActivities(CurrentFetchedBranch);
            s0.Stop();
            _logger.InfoFormat("FetchBranch({0}) - AddFetchedActivities: {1} sek", activity.Name,
                s0.Elapsed.TotalSeconds);
            s0.Restart();
            // Targets of the branch's outgoing flows, repeats removed, read from each activity's
            // own OutputControlFlows rather than from the query below and with no deletion filter.
            CurrentFetchedBranchBoundaryOutputs = CurrentFetchedBranch
                .SelectMany(a => a.OutputControlFlows)
                .Select(cf => cf.TargetActivity)
                .Distinct().ToList();
            s0.Stop();
            _logger.InfoFormat("FetchBranch({0}) - CurrentFetchedBranchBoundaryOutputs: {1} sek", activity.Name,
                s0.Elapsed.TotalSeconds);
            s0.Restart();

            #region Load Boundary Controlflows

            // Flows are matched with the same three-way prefix choice, but without a project
            // filter.
            IList<ControlFlow> inputControlFlows = RootActivity != null
                ? NHibernateSession
                    .QueryOver<ControlFlow>()
                    .Where(
                        Restrictions.Like("HierarchicalOwnerId", RootActivity.HierarchicalOwnerId, MatchMode.Start))
                    .List()
                : RootPattern != null
                    ? NHibernateSession
                        .QueryOver<ControlFlow>()
                        .Where(Restrictions.Like("HierarchicalOwnerId", RootPattern.HierarchicalOwnerId,
                            MatchMode.Start))
                        .List()
                    : NHibernateSession
                        .QueryOver<ControlFlow>()
                        .Where(Restrictions.Like("HierarchicalOwnerId", activity.Root(a => a.Parent).HierarchicalOwnerId,
                            MatchMode.Start))
                        .List();

            // Sources of every matched flow, deleted ones included, since the deletion check below
            // applies only to the dictionaries.
            CurrentFetchedBranchBoundaryInputs = inputControlFlows
                .Select(cf => cf.SourceActivity)
                .Distinct().ToList();
            foreach (ControlFlow inputControlFlow in inputControlFlows)
            {
                // Deleted flows go into neither map; every other flow is filed under its target
                // and its source, and Contains stops a flow being listed twice when FetchBranch
                // runs again.
                if (!inputControlFlow.IsEntityDeleted)
                {
                    if (InputControlFlows.TryGetValue(inputControlFlow.TargetActivity.ID, out IList<ControlFlow> targetControlFlows))
                    {
                        if (!targetControlFlows.Contains(inputControlFlow))
                        {
                            targetControlFlows.Add(inputControlFlow);
                        }
                    }
                    else
                    {
                        targetControlFlows = new List<ControlFlow> { inputControlFlow };
                        InputControlFlows.Add(inputControlFlow.TargetActivity.ID, targetControlFlows);
                    }

                    if (OutputControlFlows.TryGetValue(inputControlFlow.SourceActivity.ID, out IList<ControlFlow> sourceControlFlows))
                    {
                        if (!sourceControlFlows.Contains(inputControlFlow))
                        {
                            sourceControlFlows.Add(inputControlFlow);
                        }
                    }
                    else
                    {
                        sourceControlFlows = new List<ControlFlow> { inputControlFlow };
                        OutputControlFlows.Add(inputControlFlow.SourceActivity.ID, sourceControlFlows);
                    }
                }
            }

            #endregion

            s0.Stop();
            _logger.InfoFormat("FetchBranch({0}) - CurrentFetchedBranchBoundaryInputs: {1} sek", activity.Name,
                s0.Elapsed.TotalSeconds);

            return true;
        }

        /// <summary>
        /// Walks Parent links to the topmost activity; if a pattern owns it, the pattern becomes
        /// the root, otherwise that activity becomes RootActivity and is cached at once.
        /// </summary>
        internal void FetchRoot(Activity activity)
        {
            Activity root = activity.Root(a => a.Parent);
            if (root.ParentAsPattern != null)
            {
                // Only the pattern is set here; RootActivity keeps its previous value and nothing
                // is cached.
                RootPattern = root.ParentAsPattern;
            }
            else
            {
                RootActivity = root;
                AddFetchedActivity(RootActivity);
            }
        }

        /// <summary>
        /// A null sequence is a no-op.
        /// </summary>
        private void AddFetchedActivities(IEnumerable<Activity> fetchedActivities)
        {
            if (fetchedActivities == null)
            {
                return;
            }

            foreach (Activity fetchedActivity in fetchedActivities)
            {
                AddFetchedActivity(fetchedActivity);
                AddFetchedActivityToParent(fetchedActivity);
            }
        }

        private void AddFetchedActivityToParent(Activity fetchedActivity)
        {
            // The root activity is never filed as anyone's child, and neither is an activity whose
            // path gives parent id 0.
            if (fetchedActivity == null || fetchedActivity == RootActivity)
            {
                return;
            }

            long parentId = GetParentId(fetchedActivity.HierarchicalOwnerId);
            if (parentId == 0)
            {
                return;
            }

            if (ChildActivities.TryGetValue(parentId, out IList<Activity> parentChildren))
            {
                if (!parentChildren.Contains(fetchedActivity))
                {
                    parentChildren.Add(fetchedActivity);
                }
            }
            else
            {
                parentChildren = new List<Activity> { fetchedActivity };
                ChildActivities.Add(parentId, parentChildren);
            }
        }

        /// <summary>
        /// Repeated Ids are ignored, so the instance cached first is the one every lookup returns.
        /// </summary>
        private void AddFetchedActivity(Activity fetchedActivity)
        {
            if (FetchedActivities.ContainsKey(fetchedActivity.Id))
            {
                return;
            }

            FetchedActivities.Add(fetchedActivity.Id, fetchedActivity);
        }

        /// <summary>
        /// True only for activities loaded by FetchBranch or cached as the root by FetchRoot.
        /// </summary>
        internal bool IsFetched(Activity activity)
        {
            return FetchedActivities.ContainsKey(activity.Id);
        }

        /// <summary>
        /// Returns the dictionary's own key collection, which reflects activities added later.
        /// </summary>
        internal IEnumerable<long> GetFetchedActivityIds()
        {
            return FetchedActivities.Keys;
        }

        internal IEnumerable<Activity> GetFetchedActivities()
        {
            return FetchedActivities.Values;
        }

        /// <summary>
        /// Returns null at the top of the tree: for the root activity, for an activity whose owning
        /// pattern is the root pattern, and when the hierarchy path gives parent id 0.
        /// </summary>
        internal Activity GetParentActivity(Activity activity)
        {
            if (activity == RootActivity || (activity.ParentAsPattern != null && activity.ParentAsPattern == RootPattern))
            {
                return null;
            }

            long parentId = GetParentId(activity.HierarchicalOwnerId);
            if (parentId == 0)
            {
                return null;
            }

            // The cached activity for the parent id is returned when present; otherwise the
            // activity's own Parent property is used.
            return FetchedActivities.TryGetValue(parentId, out Activity parentActivity)
                ? parentActivity
                : activity.Parent;
        }

        /// <summary>
        /// The parent id is read from the hierarchy path string alone, not from the Parent
        /// property.
        /// </summary>
        private long GetParentId(string hierarchyIdPath)
        {
            HierachyIdDetector hierachyIdDetector = new HierachyIdDetector(hierarchyIdPath);
            return hierachyIdDetector.GetParentId();
        }

        /// <summary>
        /// Returns the stored list itself, so later FetchBranch calls add to it; a parent with no
        /// filed children gives an empty sequence.
        /// </summary>
        internal IEnumerable<Activity> GetChildActivities(Activity parentActivity)
        {
            return ChildActivities.TryGetValue(parentActivity.Id, out IList<Activity> childActivities)
                ? childActivities
                : Enumerable.Empty<Activity>();
        }

        /// <summary>
        /// Returns only the non-deleted flows indexed by FetchBranch; an activity with none gets an
        /// empty sequence, not null.
        /// </summary>
        internal IEnumerable<ControlFlow> GetInputControlFlows(Activity activity)
        {
            if (InputControlFlows.TryGetValue(activity.Id, out IList<ControlFlow> activityInputControlFlows))
            {
                return activityInputControlFlows;
            }

            return Enumerable.Empty<ControlFlow>();
        }

        /// <summary>
        /// Mirrors GetInputControlFlows, using the flows filed under the activity as their source.
        /// </summary>
        internal IEnumerable<ControlFlow> GetOutputControlFlows(Activity activity)
        {
            if (OutputControlFlows.TryGetValue(activity.Id, out IList<ControlFlow> activityOutputControlFlows))
            {
                return activityOutputControlFlows;
            }

            return Enumerable.Empty<ControlFlow>();
        }
    }
}
