/*
 * Gathers the data a scheduler needs for one project plan branch and turns it into a network of
 * activities joined by control flows. The constructor builds a branch fetcher, a resource fetcher
 * and a project working-day calculator, all on the same NHibernate session. Calculators for
 * individual project users are built lazily in batches and then cached. FetchBranch loads a
 * branch, then for every fetched activity adds its input flows, copies its output flows onto its
 * descendants and walks its ancestors, so flows on parent activities reach their children in
 * NetworkPlan. Ancestors already handled are kept in ParentActivities, keyed by hierarchy level
 * relative to the root, so later FetchBranch calls on the same handler skip them.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Graphs;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
    internal class SchedulingCoreObjectsHandler
    {
        private readonly Project _schedulingBaseProject;
        private readonly RiaSession _riaSession;
        private readonly ProjectWorkingDayCalculator _projectWorkingDayCalculator;
        /// <summary>
        /// Cache of calendars per project user. A miss in GetProjectUserWorkingDayCalculator fills
        /// it for every resource project user still missing at that moment, and nothing here ever
        /// removes entries.
        /// </summary>
        private readonly Dictionary<ProjectUser, ProjectUserWorkingDayCalculator> _projectUserWorkingDayCalculators;
        private readonly ProjectPlanBranchFetcher _projectPlanBranchFetcher;
        /// <summary>
        /// Vertices are activities and each edge carries the ControlFlow it came from. One
        /// ControlFlow can label several edges when a parent activity is replaced by its
        /// descendants.
        /// </summary>
        private readonly IncidenceListsGraph<Activity, ControlFlow> _networkPlan;
        private readonly ActivityResourcesFetcher _activityResourcesFetcher;
        /// <summary>
        /// The key is the level from GetHierachyLevel, with 1 used for the root. The value holds
        /// the parent activities already processed at that level.
        /// </summary>
        private readonly IDictionary<int, ISet<Activity>> _parentActivities;

        /// <summary>
        /// RootActivity and RootPattern are owned by the fetcher; GetHierachyLevel needs at least
        /// one of them to be non-null.
        /// </summary>
        public Activity RootActivity => ProjectPlanBranchFetcher.RootActivity;

        public Pattern RootPattern => ProjectPlanBranchFetcher.RootPattern;

        /// <summary>
        /// StartDate, EndDate and SchedulingKind keep no state of their own; reads and writes go
        /// straight to the branch fetcher.
        /// </summary>
        internal DateTime StartDate
        {
            get
            {
                return ProjectPlanBranchFetcher.StartDate;
            }
            set
            {
                ProjectPlanBranchFetcher.StartDate = value;
            }
        }

        internal DateTime EndDate
        {
            get
            {
                return ProjectPlanBranchFetcher.EndDate;
            }
            set
            {
                ProjectPlanBranchFetcher.EndDate = value;
            }
        }

        internal ActivitySchedulingKind SchedulingKind
        {
            get
            {
                return ProjectPlanBranchFetcher.SchedulingKind;
            }
            set
            {
                ProjectPlanBranchFetcher.SchedulingKind = value;
            }
        }

        public Project SchedulingBaseProject => _schedulingBaseProject;

        public RiaSession RiaSession => _riaSession;

        /// <summary>
        /// Resolved from the RiaSession on every access; the working-day fetch helpers pass it to
        /// the fetchers they create.
        /// </summary>
        public ISession NHibernateSession => _riaSession.GetNHibernateSession();

        public ProjectWorkingDayCalculator ProjectWorkingDayCalculator => _projectWorkingDayCalculator;

        public ProjectPlanBranchFetcher ProjectPlanBranchFetcher => _projectPlanBranchFetcher;

        public IncidenceListsGraph<Activity, ControlFlow> NetworkPlan => _networkPlan;

        public ActivityResourcesFetcher ActivityResourcesFetcher => _activityResourcesFetcher;

        public IDictionary<int, ISet<Activity>> ParentActivities => _parentActivities;

        #region Logging
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(SchedulingCoreObjectsHandler));
        #endregion

        /// <summary>
        /// Shorthand that pre-fetches activities and leaves isRoadMap false.
        /// </summary>
        internal SchedulingCoreObjectsHandler(RiaSession riaSession, Project project, Activity contextActivity)
            : this(riaSession, project, contextActivity, true)
        {
        }

        /// <param name="isRoadMap">Named by lifecycle callers, always false there; no roadmap-specific handling exists.</param>
        internal SchedulingCoreObjectsHandler(RiaSession riaSession, Project project, Activity contextActivity, bool preFetchActivities = true, bool isRoadMap = false)
        {
            // Fetch workingDays, workingWeekdays, projectUsers, users,....
            _schedulingBaseProject = project;
            _riaSession = riaSession;

            // Project calculator
            _projectWorkingDayCalculator = new ProjectWorkingDayCalculator(_schedulingBaseProject, riaSession.GetNHibernateSession());

            // ProjectUser calculator
            _projectUserWorkingDayCalculators = new Dictionary<ProjectUser, ProjectUserWorkingDayCalculator>();

            // Fetch project plan
            _projectPlanBranchFetcher = new ProjectPlanBranchFetcher(riaSession.GetNHibernateSession(), contextActivity, preFetchActivities);
            // Starts empty; only FetchBranch and the helpers it calls add vertices and edges.
            _networkPlan = new IncidenceListsGraph<Activity, ControlFlow>();

            // Activity resources: List of user or projectUser and percent.
            //                     List may be empty.
            _activityResourcesFetcher = new ActivityResourcesFetcher(riaSession.GetNHibernateSession());

            // Parent Activities
            _parentActivities = new Dictionary<int, ISet<Activity>>();
        }


        /// <summary>
        /// Returns the cached calculator if there is one. On a miss it builds calculators in one
        /// batch for every resource project user that has none yet, caches them, and returns the
        /// one for projectUser. If projectUser is not among
        /// ActivityResourcesFetcher.ProjectUserWithFetchedActivityResources, nothing is cached for
        /// it and null is returned, so the next call for it repeats the detection and fetches.
        /// </summary>
        public ProjectUserWorkingDayCalculator GetProjectUserWorkingDayCalculator(ProjectUser projectUser)
        {
            ProjectUserWorkingDayCalculator result = null;
            if (!_projectUserWorkingDayCalculators.TryGetValue(projectUser, out result))
            {
                // Resource may not assign to project because they has no user rights.
                var projectUsers = DetectProjectUserWithoutWorkingDayCalculator();
                var users = DetectUserWithoutWorkingDayCalculator(projectUsers);

                // Fetch all workingdays by users including resource users - sorted by user
                var workingDays = FetchWorkingDaysSortedByUser(users);

                // Create the users with workingDays dictionary
                var usersWithWorkingDays = GetUsersWithWorkingDays(workingDays);

                // Availability precision takes weekdays from availability records grouped by
                // ProjectUser. Any other precision takes them from each user's calendar, grouped
                // by User.
                if (SchedulingBaseProject.SchedulingPrecision == SchedulingPrecision.Availability)
                {
                    // Fetch all workingWeekdays by users including resource users - sorted by projectUser
                    var workingWeekdays = FetchAvailabilityWorkingWeekdaysSortedByProjectUser(projectUsers);

                    // Create the projectuser with workingWeekdays dictionary
                    var projectUserWithWorkingWeekdays = GetProjectUsersWithWorkingWeekdays(workingWeekdays);


                    // projectUsers only holds those uncached when this miss began, so Add only
                    // throws if the same project user appears twice in that list.
                    foreach (var usr in projectUsers)
                    {
                        var project = SchedulingBaseProject;
                        // Default working days
                        var projectWorkingDays = !usersWithWorkingDays.ContainsKey(usr.User) ? new List<WorkingDay>() : usersWithWorkingDays[usr.User];

                        // Default working weekday
                        var projectWorkingWeekdays = !projectUserWithWorkingWeekdays.ContainsKey(usr) ? new List<WorkingWeekday>() : projectUserWithWorkingWeekdays[usr];

                        // Create the projectUserWorkingDayCalculator
                        var workingDayCalculator = new ProjectUserWorkingDayCalculator(project, projectWorkingDays, projectWorkingWeekdays);
                        //  create while projectUserWorkingDayCalculator > workingDays == EmptyWorkingDays & workingWeekDay with availability
                        if (projectUser == usr)
                        {
                            result = workingDayCalculator;
                        }
                        // ProjectUser may not exist if resource is derived from a workpackage.
                        _projectUserWorkingDayCalculators.Add(usr, workingDayCalculator);
                    }
                }
                else
                {
                    // Here the calendar weekdays for all users are fetched and grouped inside the
                    // loop, so every iteration runs the same query; only the lookup by usr.User
                    // differs.
                    foreach (var usr in projectUsers)
                    {
                        // Fetch all workingWeekdays by users including resource users - sorted by User (from calendar)
                        var workingWeekdays = FetchCalendarWorkingWeekdaysSortedByUser(users);

                        // Create the users with workingWeekdays dictionary
                        var usersWithWorkingWeekdays = GetUsersWithWorkingWeekdays(workingWeekdays);

                        var project = SchedulingBaseProject;
                        // Default working days
                        var projectWorkingDays = !usersWithWorkingDays.ContainsKey(usr.User) ? new List<WorkingDay>() : usersWithWorkingDays[usr.User];

                        // Default working weekday
                        var projectWorkingWeekdays = !usersWithWorkingWeekdays.ContainsKey(usr.User) ? new List<WorkingWeekday>() : usersWithWorkingWeekdays[usr.User];

                        // Create the projectUserWorkingDayCalculator
                        var workingDayCalculator = new ProjectUserWorkingDayCalculator(project, projectWorkingDays, projectWorkingWeekdays);
                        //  create while projectUserWorkingDayCalculator > workingDays == EmptyWorkingDays & workingWeekDay == Activity workingWeekDay
                        if (projectUser == usr)
                        {
                            result = workingDayCalculator;
                        }
                        // ProjectUser may not exist if resource is derived from a workpackage.
                        _projectUserWorkingDayCalculators.Add(usr, workingDayCalculator);
                    }
                }
            }
            // Null when projectUser had no cached calculator and was not part of the batch.
            return result;
        }

        /// <summary>
        /// The result is materialised into a list so the cache can be extended while the caller
        /// enumerates it.
        /// </summary>
        private IEnumerable<ProjectUser> DetectProjectUserWithoutWorkingDayCalculator()
        {
            IList<ProjectUser> result = new List<ProjectUser>();
            foreach (var projectUser in ActivityResourcesFetcher.ProjectUserWithFetchedActivityResources)
            {
                if (!_projectUserWorkingDayCalculators.ContainsKey(projectUser))
                {
                    result.Add(projectUser);
                }
            }
            return result;
        }

        /// <summary>
        /// Groups consecutive weekdays by Calendar.User, so the input must already be sorted by
        /// user. Each time the user changes, the collected run is stored and a new run starts.
        /// Example: weekdays for users A, A, B give A with two entries and B with one. An unsorted
        /// A, B, A would call Add for A twice and throw. Empty input gives an empty dictionary.
        /// </summary>
        private IDictionary<User, IList<WorkingWeekday>> GetUsersWithWorkingWeekdays(IList<WorkingWeekday> workingWeekdays)
        {
            var usersWithWorkingWeekdays = new Dictionary<User, IList<WorkingWeekday>>();
            if (workingWeekdays.Count > 0)
            {
                var lastUser = workingWeekdays[0].Calendar.User;
                IList<WorkingWeekday> smallWorkingWeekdays = new List<WorkingWeekday>();
                foreach (WorkingWeekday workingDay in workingWeekdays)
                {
                    var currentUser = workingDay.Calendar.User;
                    if (lastUser != currentUser)
                    {
                        usersWithWorkingWeekdays.Add(lastUser, smallWorkingWeekdays);
                        lastUser = currentUser;
                        smallWorkingWeekdays = new List<WorkingWeekday>();
                        smallWorkingWeekdays.Add(workingDay);
                    }
                    else
                    {
                        smallWorkingWeekdays.Add(workingDay);
                    }
                }
                // Stores the last run, which the loop itself never closes.
                usersWithWorkingWeekdays.Add(lastUser, smallWorkingWeekdays);
            }
            return usersWithWorkingWeekdays;
        }

        /// <summary>
        /// Uses GroupBy, so unlike the User variant it needs no sort order. The early return for
        /// empty input yields the same empty dictionary the grouping would.
        /// </summary>
        private IDictionary<ProjectUser, IList<WorkingWeekday>> GetProjectUsersWithWorkingWeekdays(IList<WorkingWeekday> workingWeekdays)
        {
            var usersWithWorkingWeekdays = new Dictionary<ProjectUser, IList<WorkingWeekday>>();
            if (workingWeekdays.Count == 0)
            {
                return usersWithWorkingWeekdays;
            }

            // Default working weekday
            foreach (var ugrpWorkingWeekdays in workingWeekdays.GroupBy(ww => ww.Calendar.ProjectUser))
            {
                usersWithWorkingWeekdays.Add(ugrpWorkingWeekdays.Key, ugrpWorkingWeekdays.ToList());

            }
            return usersWithWorkingWeekdays;
        }

        /// <summary>
        /// Groups by WorkingDay.User; entries inside each group keep the fetched order.
        /// </summary>
        private IDictionary<User, IList<WorkingDay>> GetUsersWithWorkingDays(IList<WorkingDay> workingDays)
        {
            var usersWithWorkingDays = new Dictionary<User, IList<WorkingDay>>();
            if (workingDays.Count == 0)
            {
                return usersWithWorkingDays;
            }
            foreach (var ugrpWorkingDays in workingDays.GroupBy(wd => wd.User))
            {
                usersWithWorkingDays.Add(ugrpWorkingDays.Key, ugrpWorkingDays.ToList());
            }
            return usersWithWorkingDays;
        }

        /// <summary>
        /// Creates a new fetcher per call on the current session.
        /// </summary>
        private IList<WorkingWeekday> FetchCalendarWorkingWeekdaysSortedByUser(IEnumerable<User> users)
        {
            var workingWeekdaysFetcher = new WorkingWeekdaysFetcher(this.NHibernateSession);
            return workingWeekdaysFetcher.FetchCalendarsSortedByUser(users);
        }

        private IList<WorkingWeekday> FetchAvailabilityWorkingWeekdaysSortedByProjectUser(IEnumerable<ProjectUser> projectUsers)
        {
            var workingWeekdaysFetcher = new WorkingWeekdaysFetcher(this.NHibernateSession);
            return workingWeekdaysFetcher.FetchAvailabilitySortedByProjectUser(projectUsers);
        }

        /// <summary>
        /// Each uncached project user contributes its User, so a user reached through two project
        /// users is listed twice.
        /// </summary>
        private IEnumerable<User> DetectUserWithoutWorkingDayCalculator(IEnumerable<ProjectUser> projectUsers)
        {
            IList<User> result = new List<User>();
            foreach (var projectUser in projectUsers)
            {
                if (!_projectUserWorkingDayCalculators.ContainsKey(projectUser))
                {
                    result.Add(projectUser.User);
                }
            }
            return result;
        }

        private IList<WorkingDay> FetchWorkingDaysSortedByUser(IEnumerable<User> users)
        {
            var workingWeekdaysFetcher = new WorkingDaysFetcher(this.NHibernateSession);
            return workingWeekdaysFetcher.FetchSortedByUser(users);
        }

        /// <summary>
        /// Loads the branch under activity and merges its control flows into NetworkPlan. With
        /// includeRootActivity set, the root is fetched first. If it is the plan root, or its
        /// hierarchy id has parent id 0, it is recorded at level 1 of ParentActivities, so
        /// ProcessParents treats it as processed. If ProjectPlanBranchFetcher.FetchBranch returns
        /// false, the graph is left unchanged.
        /// </summary>
        public void FetchBranch(Activity activity, bool includeRootActivity)
        {
            _logger.InfoFormat("FetchBranch(activity={0}, project={1}, includeRootActivity={2})", activity.Name, activity.Project?.Name, includeRootActivity);

            // The stopwatch is never restarted, so each log line shows the time since this call
            // began.
            var sw = new Stopwatch();
            sw.Start();
            if (includeRootActivity)
            {
                ProjectPlanBranchFetcher.FetchRoot(activity);
                // add root to parentActivities list
                var activityHierarchyIdDetector = new HierachyIdDetector(activity.HierarchicalOwnerId);
                if (activity == ProjectPlanBranchFetcher.RootActivity || activityHierarchyIdDetector.GetParentId() == 0)
                {
                    // Level 1 is hard-coded here, matching indexRoot in ProcessParents.
                    if (!ParentActivities.TryGetValue(1, out var parentList))
                    {
                        parentList = new HashSet<Activity>();
                        ParentActivities.Add(1, parentList);
                    }
                    parentList.Add(activity);
                }
            }
            _logger.InfoFormat("FetchBranch({0}, includeRootActivity={1}) - FetchRoot: {2} sek", activity.Name, includeRootActivity, sw.Elapsed.TotalSeconds);

            if (ProjectPlanBranchFetcher.FetchBranch(activity))
            {
                _logger.InfoFormat("FetchBranch({0}, includeRootActivity={1}) - 1: {2} sek", activity.Name, includeRootActivity, sw.Elapsed.TotalSeconds);

                // First pass - fetch control flow
                foreach (var fetchedActivity in ProjectPlanBranchFetcher.CurrentFetchedBranch)
                {
                    AddInputControlFlowsToNetworkPlan(fetchedActivity);
                    AddOutputControlFlowsToChildActivities(fetchedActivity);
                    // try to fetch all parent activities of the fetchedActivity
                    ProcessParents(fetchedActivity);
                }
                _logger.InfoFormat("FetchBranch({0}, includeRootActivity={1}) - 2: {2} sek", activity.Name, includeRootActivity, sw.Elapsed.TotalSeconds);

                //Second pass - add boundary outputs (links to left of scheduling plan)
                foreach (var boundaryOutputActivity in ProjectPlanBranchFetcher.CurrentFetchedBranchBoundaryOutputs)
                {
                    AddInputControlFlowsToNetworkPlan(boundaryOutputActivity);
                }
            }
            sw.Stop();
            _logger.InfoFormat("FetchBranch({0}, includeRootActivity={1}): {2} sek", activity.Name, includeRootActivity, sw.Elapsed.TotalSeconds);
        }

        /// <summary>
        /// Gives every descendant of activity an edge to the target of each of activity's output
        /// flows. Example: P has children C1 and C2 and an output flow to X; this adds C1 to X and
        /// C2 to X, both labelled with that same flow.
        /// </summary>
        private void AddOutputControlFlowsToChildActivities(Activity activity)
        {
            foreach (var childActivity in this.GetChildActivitiesRecursive(activity))
            {
                var outputCFList = this.ProjectPlanBranchFetcher.GetOutputControlFlows(activity);
                foreach (var outputCF in outputCFList)
                {
                    // First sub activity or more because we do it recursively
                    var firstSubActivity = outputCF.TargetActivity;
                    this.AddInputControlFlowToNetworkPlan(childActivity, outputCF, firstSubActivity);
                }
            }
        }

        private void AddInputControlFlowsToNetworkPlan(Activity targetActivity)
        {
            AddInputControlFlowsToNetworkPlan(ProjectPlanBranchFetcher.GetInputControlFlows(targetActivity), targetActivity);
        }

        /// <summary>
        /// Flows marked IsEntityDeleted are skipped before any edge is added.
        /// </summary>
        private void AddInputControlFlowsToNetworkPlan(IEnumerable<ControlFlow> inputControlFlows, Activity targetActivity)
        {
            // Activity is a parent
            foreach (var inputControlFlow in inputControlFlows)
            {
                if (inputControlFlow.IsEntityDeleted)
                {
                    // Do not use these ConrolFlows which are deleted inside this session;
                    continue;
                }
                var sourceActivity = inputControlFlow.SourceActivity;
                AddInputControlFlowsToNetworkPlan(sourceActivity, inputControlFlow, targetActivity);
            }
        }

        /// <summary>
        /// Adds edges from sourceActivity to each flow's target, with the same parent substitution
        /// on the source side. Deleted flows are not filtered here.
        /// </summary>
        private void AddOutputControlFlowsToNetworkPlan(IEnumerable<ControlFlow> outputControlFlows, Activity sourceActivity)
        {
            foreach (var outputControlFlow in outputControlFlows)
            {
                var targetActivity = outputControlFlow.TargetActivity;
                AddInputControlFlowsToNetworkPlan(sourceActivity, outputControlFlow, targetActivity);
            }
        }


        /// <summary>
        /// When the source is an automatically scheduled parent, it is replaced by its children.
        /// Child parents go through this same check, so automatic parent P with automatic child
        /// parent Q whose only child is L yields an edge from L to the target. A manually scheduled
        /// parent, or any non-parent, keeps its own edge.
        /// </summary>
        private void AddInputControlFlowsToNetworkPlan(Activity sourceActivity, ControlFlow inputControlFlow, Activity targetActivity)
        {
            if (IsParent(sourceActivity) && sourceActivity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling)
            {
                // Substitute the parent activity with their contents
                foreach (var childActivity in ProjectPlanBranchFetcher.GetChildActivities(sourceActivity))
                {
                    if (IsParent(childActivity))
                    {
                        // Recursive call
                        AddInputControlFlowsToNetworkPlan(childActivity, inputControlFlow, targetActivity);
                        continue;
                    }
                    // Activity is no parent
                    AddInputControlFlowToNetworkPlan(childActivity, inputControlFlow, targetActivity);
                }
            }
            else
            {
                // No parent or SchedulingKind is Manual
                AddInputControlFlowToNetworkPlan(inputControlFlow, targetActivity);
            }
        }

        /// <summary>
        /// Only the existence of a child matters, though Count enumerates all of them.
        /// </summary>
        internal bool IsParent(Activity activity)
        {
            return this.GetChildActivities(activity).Count() > 0;
        }

        internal bool IsAutomaticScheduling(Activity activity)
        {
            return activity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling;
        }

        /// <summary>
        /// Walks the ancestors of activity, including activity itself when it is a parent, from
        /// level 1 upward. Each ancestor not yet seen is recorded unless it has IgnoreChildren.
        /// Above level 1, its input and output flows are also copied onto all its descendants.
        /// IgnoreChildren ancestors are never recorded, so IsProcessedParentActivity stays false
        /// for them and their flows are copied again for every fetched descendant.
        /// </summary>
        private void ProcessParents(Activity activity)
        {
            int indexRoot = 1;
            // Root may be activity or pattern
            var parentActivities = GetParentActivities(activity);
            // The upper bound is the chain length, plus one when a root pattern exists. Levels
            // missing from the dictionary are skipped, so a chain stored at levels 2, 3 and 4 is
            // only fully visited when the bound reaches 4.
            int length = RootPattern != null ? parentActivities.Count + 1 : parentActivities.Count;
            for (var indexParent = indexRoot; indexParent <= length; indexParent++)
            {
                // Check if we already processed the parent and when existing add the inputControlFlowsToChildren
                if (!parentActivities.TryGetValue(indexParent, out Activity parentActivity) || IsProcessedParentActivity(parentActivity))
                {
                    continue;
                }
                if (!parentActivity.IgnoreChildren)
                {
                    // Add to ParentActivities list only if not ignorechildren true
                    AddParentActivity(parentActivity);
                }
                // The level-1 ancestor is only recorded; its flows are not pushed to its children.
                if (indexParent > indexRoot)
                {
                    // Add parent link to all children
                    AddControlFlowsToChildren(parentActivity);
                }
            }
        }

        /// <summary>
        /// Both endpoints are added before the edge; the source is taken from the flow.
        /// </summary>
        private void AddInputControlFlowToNetworkPlan(ControlFlow inputControlFlow, Activity targetActivity)
        {
            var sourceActivity = inputControlFlow.SourceActivity;
            NetworkPlan.AddVertex(sourceActivity);
            NetworkPlan.AddVertex(targetActivity);
            NetworkPlan.AddEdge(sourceActivity, targetActivity, inputControlFlow);
        }

        /// <summary>
        /// Same as above, except the caller supplies the source, which may be a descendant standing
        /// in for the flow's own source.
        /// </summary>
        private void AddInputControlFlowToNetworkPlan(Activity sourceActivity, ControlFlow inputControlFlow, Activity targetActivity)
        {
            NetworkPlan.AddVertex(sourceActivity);
            NetworkPlan.AddVertex(targetActivity);
            NetworkPlan.AddEdge(sourceActivity, targetActivity, inputControlFlow);
        }

        private IEnumerable<Activity> GetChildActivities(Activity activity)
        {
            return ProjectPlanBranchFetcher.GetChildActivities(activity);
        }

        /// <summary>
        /// Yields the direct children and, through WithChildren and this method, their descendants.
        /// </summary>
        internal IEnumerable<Activity> GetChildActivitiesRecursive(Activity activity)
        {
            return ProjectPlanBranchFetcher.GetChildActivities(activity).WithChildren(GetChildActivitiesRecursive);
        }

        /// <summary>
        /// Returns the ancestor chain keyed by hierarchy level. It starts with activity when
        /// activity has children, otherwise with its parent. An activity with neither parent nor
        /// children gives an empty dictionary. Add would throw if two activities in the chain had
        /// the same level.
        /// </summary>
        internal IDictionary<int, Activity> GetParentActivities(Activity activity)
        {
            var result = new Dictionary<int, Activity>();
            var parentActivity = IsParent(activity)
                // Start with activity itself
                ? activity
                // Start with the parent
                : ProjectPlanBranchFetcher.GetParentActivity(activity);
            while (parentActivity != null)
            {
                // The key is the hierarchy level
                result.Add(GetHierachyLevel(parentActivity), parentActivity);
                parentActivity = ProjectPlanBranchFetcher.GetParentActivity(parentActivity);
            }
            return result;
        }

        /// <summary>
        /// True only if this exact activity is in the set stored for its level.
        /// </summary>
        private bool IsProcessedParentActivity(Activity parentActivity)
        {
            int key = GetHierachyLevel(parentActivity);
            return ParentActivities.TryGetValue(key, out ISet<Activity> parentActivities) && parentActivities.Contains(parentActivity);
        }

        private void AddParentActivity(Activity activity)
        {
            int parentKey = GetHierachyLevel(activity);
            if (!ParentActivities.TryGetValue(parentKey, out ISet<Activity> parentActivities))
            {
                parentActivities = new HashSet<Activity>();
                ParentActivities.Add(parentKey, parentActivities);
            }
            parentActivities.Add(activity);
        }

        /// <summary>
        /// For every descendant, the parent's input flows become edges into it and the parent's
        /// output flows become edges out of it. Deleted input flows are skipped, and automatic
        /// parents on the source side are replaced by their children.
        /// </summary>
        private void AddControlFlowsToChildren(Activity parentActivity)
        {
            foreach (var childActivity in GetChildActivitiesRecursive(parentActivity))
            {
                AddInputControlFlowsToNetworkPlan(this.ProjectPlanBranchFetcher.GetInputControlFlows(parentActivity), childActivity);
                AddOutputControlFlowsToNetworkPlan(this.ProjectPlanBranchFetcher.GetOutputControlFlows(parentActivity), childActivity);
            }
        }

        /// <summary>
        /// Computes a level relative to the plan root. The root id's segment count minus one is the
        /// number of leading segments to drop, and that sub path is cut by character length from
        /// the start of the activity's id. The level is the number of segments left. With a root id
        /// of one segment, level is 0 and nothing is cut. Needs RootActivity or RootPattern, and an
        /// activity id that begins with the root's prefix.
        /// </summary>
        private int GetHierachyLevel(Activity activity)
        {
            var hierachyIdDetectorRootActivity = new HierachyIdDetector(RootActivity != null ? RootActivity.HierarchicalOwnerId : RootPattern.HierarchicalOwnerId);
            int level = hierachyIdDetectorRootActivity.HierachicalIdCount - 1;
            string hierarchyIdRootPlan = level > 0 ? hierachyIdDetectorRootActivity.GetSubPath((uint)level) : string.Empty;
            var hierachyIdDetector = new HierachyIdDetector(activity.HierarchicalOwnerId.Remove(0, hierarchyIdRootPlan.Length));
            return hierachyIdDetector.HierachicalIdCount;
        }
    }
}
