/*
 * Handles named operations for activity references: an activity in one project that stands for an
 * activity held elsewhere, either as a local activity in another project or as a remote activity
 * reached through a RemoteProject and a Uuid. The query operations look up an entity by Uuid and
 * build exchange view data for it. The create operations add new reference activities under a
 * parent activity, save them, and then run them through the same update path as the explicit
 * update operations. That update path has a fixed order: obtain exchange view data, copy its
 * fields onto the reference, map stereotype and state, flush and schedule, then save again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Helper;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    /// <summary>
    /// Holds no fields. Each call gets everything it needs from its arguments, so calls share no
    /// state through the instance.
    /// </summary>
    public class ActivityProgramService : IModelService
    {       
        /// <summary>
        /// Picks a handler by exact, case-sensitive comparison of the operation id and passes that
        /// handler's result through, which may be null. Any id not listed throws instead of
        /// returning null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null; 
            
            if (operationId == "SaveProgramActivity")
            {                    
                result = SaveProgramActivity(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateActivityReference")
            {                    
                result = UpdateActivityReference(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryActivityReferenceExchangeViewData")
            {
                result = QueryActivityReferenceExchangeViewData(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QuerySelectRemoteActivityViewData")
            {
                result = QuerySelectRemoteActivityViewData(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateAndSaveExternalProgramActivity")
            {
                result = CreateAndSaveExternalProgramActivity(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetKeyPerformanceIndicators")
            {
                result = GetKeyPerformanceIndicators(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryCumulativeFlowDiagramExchangeView")
            {
                result = QueryCumulativeFlowDiagramExchangeView(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "TaskUpdateActivityReference")
            {
                result = TaskUpdateActivityReference(session, contextEntity, inputViewDatas, filter);               
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        /// <summary>
        /// Queries CumulativeFlowDiagramView.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="contextEntity">Context</param>
        /// <param name="inputViewDatas">Input ViewData(s)</param>
        /// <param name="filter">Filter(s)</param>       
        public ViewData QueryCumulativeFlowDiagramExchangeView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input view data is used. An empty sequence or a first item of another
            // type gives null through FirstOrDefault and `as`, so the method returns null instead
            // of throwing.
            var contextViewData = inputViewDatas.FirstOrDefault() as CumulativeFlowDiagramExchangeViewData;
            if (contextViewData == null)
            {
                return null;
            }

            // The Uuid is turned into a string and resolved as an IElement, so the entity found
            // need not be an Activity.
            return QueryViewDataByUuid<CumulativeFlowDiagramExchangeViewData, IElement>(session, contextViewData.ExchangeRemoteElementUuid.ToString());
        }

        /// <summary>
        /// Gets Key Performance Indicators.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="contextEntity">Context</param>
        /// <param name="inputViewDatas">Input ViewData(s)</param>
        /// <param name="filter">Filter(s)</param>       
        public ViewData GetKeyPerformanceIndicators(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contextViewData = inputViewDatas.FirstOrDefault() as ActivityReferenceEarnedValueExchangeViewData;
            if (contextViewData == null)
            {
                return null;
            }

            // Builds the earned value exchange data from the remote activity, looked up by Uuid as
            // an Activity.
            return QueryViewDataByUuid<ActivityReferenceEarnedValueExchangeViewData, Activity>(session, contextViewData.ExchangeRemoteActivityUuid.ToString());
        }

        /// <summary>
        /// Queries ActivityReferenceExchangeViewData.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="contextEntity">Context</param>
        /// <param name="inputViewDatas">Input ViewData(s)</param>
        /// <param name="filter">Filter(s)</param>       
        public ViewData QueryActivityReferenceExchangeViewData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {           
            var contextViewData = inputViewDatas.FirstOrDefault() as ActivityReferenceExchangeViewData;
            if (contextViewData == null)
            {
                return null;
            }

            return QueryViewDataByUuid<ActivityReferenceExchangeViewData, Activity>(session, contextViewData.ExchangeRemoteActivityUuid.ToString());
        }

        /// <summary>
        /// Queries SelectRemoteActivityViewData.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="contextEntity">Context</param>
        /// <param name="inputViewDatas">Input ViewData(s)</param>
        /// <param name="filter">Filter(s)</param>       
        public ViewData QuerySelectRemoteActivityViewData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {           
            var contextViewData = inputViewDatas.FirstOrDefault() as SelectRemoteActivityViewData;
            if (contextViewData == null)
            {
                return null;
            }

            // Here the Uuid belongs to a project, so a Project entity is looked up and used as the
            // context for the activity selection view data.
            return QueryViewDataByUuid<SelectRemoteActivityViewData, Project>(session, contextViewData.ExchangeRemoteProjectUuid.ToString());
        }

        /// <summary>
        /// Shared lookup for the query operations. It resolves the entity of type TEntity by its
        /// Uuid string and lets the view data factory build TViewData with that entity as context.
        /// The trailing 0 is passed on unchanged.
        /// </summary>
        private static ViewData QueryViewDataByUuid<TViewData, TEntity>(RiaSession session, string contextUuid)
            where TViewData : ViewData
            where TEntity : class
        {         
            var contextEntity = LocateElementsServices.GetEntityByUuid<TEntity>(session, contextUuid); 
            if (contextEntity == null)
            {
                // The callers return null when the input is malformed, but a Uuid that matches no
                // entity is treated as an error.
                throw new Exception("Could not find Entity");
            }

            return ViewDataServiceFactory.QueryViewData<TViewData>(session, contextEntity, 0);
        }

        /// <summary>
        /// Save CoreActivityViewData.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="contextEntity">Context</param>
        /// <param name="inputViewDatas">Input ViewData(s)</param>
        /// <param name="filter">Filter(s)</param>       
        public ViewData SaveProgramActivity(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The context entity is the parent under which the new reference is placed, so a
            // non-Activity context ends the call with null.
            var parentActivity = contextEntity as Activity;
            var contextViewData = inputViewDatas.FirstOrDefault() as CoreActivityViewData;
            if (contextViewData == null || parentActivity == null)
            {
                return null;
            }

            // The view data's EntityId names the source activity to be referenced. The target
            // project is taken from the session, not from the parent activity.
            Activity referencedActivity = session.QueryEntity<Activity>(contextViewData.EntityId);
            Project currentProject = session.GetProjectOrDefault();
            // A source activity may be referenced only once per project. If any of its referring
            // activities already belongs to the current project, nothing is created and null is
            // returned.
            if (IsActivityAlreadyInProject(currentProject, referencedActivity))
            {
                return null;
            }

            // The reference is created and saved with fields copied from the source. The local
            // update then overwrites those fields from the source's exchange view data, schedules
            // the reference and saves it again. The caller gets back its own input view data, not
            // the new activity.
            Activity result = CreateLocalActivityReference(session, currentProject, referencedActivity, parentActivity);

            UpdateLocalActivityReference(session, result);
            return contextViewData;
        }

        /// <summary>
        /// Create an external ActivityReference and updates it
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="contextEntity">Context</param>
        /// <param name="inputViewDatas">Input ViewData(s)</param>
        /// <param name="filter">Filter(s)</param>       
        public ViewData CreateAndSaveExternalProgramActivity(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var parentActivity = contextEntity as Activity;
            var selectRemoteActivityDialogData = inputViewDatas.FirstOrDefault() as SelectRemoteActivityDialogData;
            if (selectRemoteActivityDialogData == null || parentActivity == null)
            {
                return null;
            }

            // Only the first selected remote project is used, but every selected remote activity
            // is processed.
            var selectedRemoteProject = selectRemoteActivityDialogData.SelectRemoteProjectView.RemoteProjects.Items.FirstOrDefault(cur => cur.IsSelected);
            // Where is lazy, so both the Any check and the foreach loop re-run the IsSelected
            // filter over the items.
            var selectedRemoteActivities = selectRemoteActivityDialogData.SelectRemoteActivityView.SimpleActivities.Items.Where(cur => cur.IsSelected);
            if (selectedRemoteProject == null || !selectedRemoteActivities.Any())
            {
                return null;
            }

            // Each selected remote activity becomes its own reference under the same parent and is
            // refreshed from remote data right away. If a remote fetch throws partway through, the
            // references from earlier iterations have already been handed to the session.
            foreach (var simpleActivityViewData in selectedRemoteActivities)
            {
                var createdExternalActivityReference = CreateExternalActivityReference(session, parentActivity, selectedRemoteProject, simpleActivityViewData);
                UpdateExternalActivityReference(session, createdExternalActivityReference);
            }

            // Dialog settings are stored only after all references are created. The early null
            // returns skip this step.
            SettingsServices.UpdateDialogSettings(session, selectRemoteActivityDialogData.DialogSettings, selectRemoteActivityDialogData.GetType());

            return selectRemoteActivityDialogData;
        }

        /// <summary>
        /// Task updates an external Activity Reference
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="contextEntity">Context</param>
        /// <param name="inputViewDatas">Input ViewData(s)</param>
        /// <param name="filter">Filter(s)</param>       
        public ViewData TaskUpdateActivityReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var activity = contextEntity as Activity;
            if (activity == null)
            {
                return null;
            }

            // This check raises a plain text message. The same check inside
            // UpdateActivityReference would raise the keyed message, but it never runs because
            // this one fires first. The update result is then discarded and null is returned.
            if (activity.IsNotReferenced())
            {
                throw new Exception(string.Format("Activity '{0}' is no activityreference", activity.Name));
            }

            UpdateActivityReference(session, contextEntity, inputViewDatas, filter);

            return null;
        }

        /// <summary>
        /// Updates referenced Activity (Local or External)
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="contextEntity">Context</param>
        /// <param name="inputViewDatas">Input ViewData(s)</param>
        /// <param name="filter">Filter(s)</param>       
        public ViewData UpdateActivityReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var activity = contextEntity as Activity;
            if (activity == null)
            {
                return null;
            }

            if (activity.IsNotReferenced())
            {
                // The message has the form of a key and the activity name separated by '|',
                // following the _MESSAGE_ prefix.
                throw new Exception(string.Format("_MESSAGE_|ActivityComponent_Exception_IsNoReference|{0}", activity.Name));
            }

            // Picks the update path by ActivityKind. A referenced activity of any other kind falls
            // through and returns null without being updated.
            if (activity.ActivityKind == ActivityKind.LocalActivityReference)
            {
                return UpdateLocalActivityReference(session, activity);
            }
            if (activity.ActivityKind == ActivityKind.RemoteActivityReference)
            {
                return UpdateExternalActivityReference(session, activity);
            }

            return null;
        }

        /// <summary>
        /// Updates an ActivityReference with reference to a local Activity
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="activityToUpdate">active ActivityReference</param>
        private ViewData UpdateLocalActivityReference(RiaSession session, Activity activityToUpdate)
        {
            // A local reference holds the source entity directly. If that link is missing, the
            // reference cannot be refreshed and an exception is thrown.
            var referencedActivity = activityToUpdate.ReferencedActivity;

            if (referencedActivity == null)
            {
                throw new Exception(string.Format("_MESSAGE_|ActivityComponent_Exception_NoReference|{0}", activityToUpdate.Name));
            }

            // The exchange data is built from the source activity itself, so the reference mirrors
            // the source's current values. If the factory returns null, nothing is changed.
            var exchangeViewData = ViewDataServiceFactory.QueryViewData<ActivityReferenceExchangeViewData>(session, referencedActivity, 0);
            if (exchangeViewData == null)
            {
                return null;
            }

            UpdateActivityReference(session, activityToUpdate, exchangeViewData);

            return exchangeViewData;
        }

        /// <summary>
        /// Updates an ActivityReference with reference to a external Activity
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="activityToUpdate">active ActivityReference</param>
        private ViewData UpdateExternalActivityReference(RiaSession session, Activity activityToUpdate)
        {
            // An external reference needs its RemoteProject to reach the remote side, so a missing
            // one is reported with the same key used for a missing local reference.
            if (activityToUpdate.RemoteProject == null)
            {
                throw new Exception(string.Format("_MESSAGE_|ActivityComponent_Exception_NoReference|{0}", activityToUpdate.Name));
            }

            // Gets the remote activity's data as ActivityReferenceExchangeViewData, the same type
            // the local path builds, so both paths share the update below.
            var remoteActivity = RemoteHelper.GetRemoteActivity(session, activityToUpdate);
            if (remoteActivity == null)
            {
                // A failed remote fetch surfaces as a NullReferenceException carrying a message
                // key, not as a null return.
                throw new NullReferenceException("_MESSAGE_|RemoteActivity_Exception_GetRemoteActivityFailed");
            }

            UpdateActivityReference(session, activityToUpdate, remoteActivity);

            return remoteActivity;
        }

        /// <summary>
        /// Order matters here. The field copy also saves the activity and maps its state.
        /// Scheduling flushes before it reads, so it sees those changes. The final SaveOrUpdate
        /// stores the dates the schedulers set.
        /// </summary>
        private void UpdateActivityReference(RiaSession session, Activity activityToUpdate, ActivityReferenceExchangeViewData exchangeViewData)
        {
            var updatedActivity = UpdateActivityFromViewData(session, activityToUpdate, exchangeViewData);

            ScheduleActivity(session, updatedActivity);

            session.SaveOrUpdate(updatedActivity);
        }

        private Activity CreateExternalActivityReference(RiaSession session, Activity parentActivity, RemoteProjectViewData selectedRemoteProject, SimpleActivityViewData selectedRemoteActivity)
        {
            // A new remote reference takes its raw name, dates and Uuid from the selected remote
            // activity, an empty identifier, and not started or finished flags. The update that
            // follows in the caller rewrites the name with the project short name and the
            // identifier with the -REF suffix.
            var resultExternalActivity = new Activity
            {
                SchedulingKind = ActivitySchedulingKind.AutomaticScheduling,
                ActivityKind = ActivityKind.RemoteActivityReference,
                RemoteProject = session.QueryEntity<RemoteProject>(selectedRemoteProject.EntityId),
                Name = selectedRemoteActivity.Name,
                StereoType = MapStereoType(session, parentActivity.Project, selectedRemoteActivity.StereoTypeName, selectedRemoteActivity.StereoTypeHierarchy),
                Project = parentActivity.Project,
                RemoteActivityUuid = selectedRemoteActivity.Uuid,
                Identifier = string.Empty,
                Parent = parentActivity,
                StartDate = selectedRemoteActivity.StartDate,
                EndDate = selectedRemoteActivity.EndDate,
                IsStarted = false,
                IsFinished = false,
            };

            // Appends the reference after its siblings. For example, children at positions 0, 3
            // and 5 give position 6. With no children, Position keeps the value Activity starts
            // with.
            if (parentActivity.ChildActivities.Any())
            {
                resultExternalActivity.Position = parentActivity.ChildActivities.Max(ac => ac.Position) + 1;
            }
            // Saved here so the update step works on an entity already known to the session.
            session.Save(resultExternalActivity);
            return resultExternalActivity;
        }

        private Activity CreateLocalActivityReference(RiaSession session, Project currentProject, Activity sourceActivity, Activity parentActivity)
        {
            // A local reference copies the source's dates, progress, costs, restriction, duration,
            // workload units and earned value settings. The source's Uuid is stored in
            // RemoteActivityUuid even though the reference is local.
            var resultActivity = new Activity
            {
                SchedulingKind = ActivitySchedulingKind.AutomaticScheduling,
                ActivityKind = ActivityKind.LocalActivityReference,
                ReferencedActivity = sourceActivity,
                Name = GetActivityReferenceName(sourceActivity.Name, sourceActivity.Project.ShortName),
                StereoType = MapStereoType(session, currentProject, sourceActivity.StereoType.Name, sourceActivity.StereoType.GetStereoTypeHierarchy(session)),
                Project = currentProject,
                Parent = parentActivity,
                Identifier = GetActivityReferenceIdentifier(sourceActivity.Identifier),
                StartDate = sourceActivity.StartDate,
                EndDate = sourceActivity.EndDate,
                IsStarted = sourceActivity.IsStarted,
                IsFinished = sourceActivity.IsFinished,
                Note = sourceActivity.Note,
                PercentageDone = sourceActivity.PercentageDone,
                InternalPersonalPlannedCosts = sourceActivity.InternalPersonalPlannedCosts,
                Restriction = sourceActivity.Restriction,
                RestrictionDate = sourceActivity.RestrictionDate,
                DurationUnit = sourceActivity.DurationUnit,
                Duration = sourceActivity.Duration,
                WorkloadUnit = sourceActivity.WorkloadUnit,
                ActualWorkTime = sourceActivity.ActualWorkTime,
                RemainingWorkTime = sourceActivity.RemainingWorkTime,
                EarnedValueCalculationKind = sourceActivity.EarnedValueCalculationKind,
                EarnedValueProgressCalculationKind = sourceActivity.EarnedValueProgressCalculationKind,
                RemoteActivityUuid = sourceActivity.Uuid,
            };

            if (parentActivity.ChildActivities.Any())
            {
                resultActivity.Position = parentActivity.ChildActivities.Max(ac => ac.Position) + 1;
            }

            // Workload rule: under ControlFlowOnlyScheduling, the source's Workload becomes both
            // the fixed planned and the current workload. Otherwise its FixedPlannedWorkload fills
            // both. UpdateActivityFromViewData applies the same rule.
            if (sourceActivity.SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling)
            {
                resultActivity.FixedPlannedWorkload = sourceActivity.Workload;
                resultActivity.Workload = sourceActivity.Workload;
            }
            else
            {
                resultActivity.FixedPlannedWorkload = sourceActivity.FixedPlannedWorkload;
                resultActivity.Workload = sourceActivity.FixedPlannedWorkload;
            }

            session.Save(resultActivity);
            // The state is mapped by the source's state name only after the new activity has been
            // saved.
            resultActivity.CurrentState = MapState(session, resultActivity, sourceActivity.CurrentState.Name);

            return resultActivity;
        }

        private Activity UpdateActivityFromViewData(RiaSession session, Activity activityToUpdate, ActivityReferenceExchangeViewData viewData)
        {
            // The element part carries the stereotype names, the current state name and the
            // user-defined properties, which are applied below.
            ElementStateExchangeViewData element = viewData.Element;

            activityToUpdate.Name = GetActivityReferenceName(viewData.Name, viewData.ProjectShortName);
            // The stereotype is resolved against the session's project, not the activity's own
            // Project property.
            activityToUpdate.StereoType = MapStereoType(session, session.GetProject(), element.StereoTypeName, element.StereoTypeHierarchy);
            activityToUpdate.StartDate = viewData.StartDate;
            activityToUpdate.EndDate = viewData.EndDate;
            activityToUpdate.Identifier = GetActivityReferenceIdentifier(viewData.Identifier);
            // Actual personal costs are set only on update. The create methods do not copy them.
            activityToUpdate.InternalPersonalActualCosts = viewData.PersonalCostsActual;
            activityToUpdate.IsStarted = viewData.IsStarted;
            activityToUpdate.IsFinished = viewData.IsFinished;
            activityToUpdate.Note = viewData.Note;
            activityToUpdate.PercentageDone = viewData.PercentageDone;
            activityToUpdate.InternalPersonalPlannedCosts = viewData.Costs;
            activityToUpdate.Restriction = viewData.Restriction;
            activityToUpdate.RestrictionDate = viewData.RestrictionDate;
            activityToUpdate.DurationUnit = viewData.DurationUnit;
            activityToUpdate.Duration = viewData.Duration;
            if (viewData.SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling)
            {
                activityToUpdate.FixedPlannedWorkload = viewData.Workload;
                activityToUpdate.Workload = viewData.Workload;
            }
            else
            {
                activityToUpdate.FixedPlannedWorkload = viewData.FixedPlannedWorkload;
                activityToUpdate.Workload = viewData.FixedPlannedWorkload;
            }

            activityToUpdate.WorkloadUnit = viewData.WorkloadUnit;
            activityToUpdate.ActualWorkTime = viewData.ActualWorkTime;
            activityToUpdate.RemainingWorkTime = viewData.RemainingWorkTime;
            activityToUpdate.EarnedValueCalculationKind = viewData.EarnedValueCalculationKind;
            activityToUpdate.EarnedValueProgressCalculationKind = viewData.EarnedValueProgressCalculationKind;  
            // Only remote references have their RemoteProject renamed from the view data. Local
            // references leave any RemoteProject untouched.
            if (activityToUpdate.ActivityKind == ActivityKind.RemoteActivityReference)
            {
                activityToUpdate.RemoteProject.Name = viewData.ProjectName;
            }  
            // User-defined properties are copied from the element before the save, so they are
            // persisted together with the field changes.
            UserdefinedPropertiesHelper.UpdateProperties(session, activityToUpdate, element);

            // As during creation, the save comes before the state mapping.
            session.SaveOrUpdate(activityToUpdate);
            activityToUpdate.CurrentState = MapState(session, activityToUpdate, element.CurrentStateName);

            return activityToUpdate;
        }

        private static string GetActivityReferenceIdentifier(string identifier)
        {
            // Adding the suffix is idempotent. "A1" becomes "A1-REF", and "A1-REF" stays as it is,
            // so repeated updates do not stack suffixes. A null identifier throws on EndsWith.
            return identifier.EndsWith("-REF") ? identifier : string.Join(string.Empty, identifier, "-REF");
        }

        private static string GetActivityReferenceName(string activityName, string projectShortName)
        {
            // Joining with an empty separator simply concatenates the parts. The name is rebuilt
            // from the view data's name on each update, not from the stored reference name.
            return string.Join(string.Empty, activityName, " (", projectShortName, ")");
        }

        private void ScheduleActivity(RiaSession session, Activity activity)
        {
            // Flushing pushes pending changes to the store before the scheduling handler is built
            // from the session.
            session.Flush();
            SchedulingCoreObjectsHandler handler = new SchedulingCoreObjectsHandler(session, activity.Project, activity);
            // Dates of the referenced activity are scheduled first. The project scheduler then
            // reuses the same handler but schedules the dates of this one activity only.
            new ReferencedActivityDateScheduler(handler, activity).Schedule();

            var scheduler = new ProjectScheduler(handler);
            scheduler.ScheduleActivityDates(new[] { activity });
        }

        /// <summary>
        /// Lookup order: a context stereotype of the project with exactly this name, then a global
        /// stereotype by name. If the global lookup throws, each '|'-separated hierarchy level is
        /// tried in turn, empty entries skipped, and the first one found in context or globally
        /// wins. For example, "Phase|Task" tries "Phase" and then "Task". If none matches, the
        /// global stereotype for Activity is used.
        /// </summary>
        private IStereoType MapStereoType(RiaSession session, Project project, string stereoTypeName, string stereoTypeHierarchy)
        {
            if (stereoTypeHierarchy == null)
            {
                // A null hierarchy becomes empty, so the loop below does nothing and the Activity
                // fallback is reached.
                stereoTypeHierarchy = string.Empty;
            }

            if (project.ContextStereoTypes.Any(cur => cur.Name == stereoTypeName))
            {
                return project.GetStereoTypeByName(session, stereoTypeName);
            }

            try
            {
                return session.GetGlobalStereoTypeByName(stereoTypeName);
            }
            catch (Exception)
            {
                foreach (string stereoTypeHierarchyLevel in stereoTypeHierarchy.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    IStereoType stereoType;
                    if (IStereoTypeExtension.TryGetContextOrGlobalStereoType(session, stereoTypeHierarchyLevel, project, out stereoType))
                    {
                        return stereoType;
                    }
                }

                return session.GetGlobalStereoTypeByType(typeof(Activity));
            }
        }

        /// <summary>
        /// Resolves a state in the activity's context state machine by exact name match. Without a
        /// state machine the result is null. If the name is absent, the fallback is the target of
        /// the initial state's first outgoing transition. If that does not exist either, the result
        /// is null.
        /// </summary>
        private IState MapState(RiaSession session, Activity activityReference, string currentStateName)
        {
            IStateMachine stateMachine = activityReference.GetContextStateMachine(session, activityReference.GetElementContext(session, session.GetContext()));

            if (stateMachine == null)
            {
                return null;
            }

            if (stateMachine.States.OfType<IState>().Any(state => state.Name == currentStateName))
            {
                return stateMachine.States.OfType<IState>().First(state => state.Name == currentStateName);
            }

            if (HasStateMaschineInitialState(stateMachine))
            {
                return stateMachine.InitialState.OutgoingTransitions[0].TargetState as IState;
            }

            return null;
        }

        /// <summary>
        /// Guards the fallback in MapState: an initial state must exist with at least one outgoing
        /// transition whose target is an IState.
        /// </summary>
        private bool HasStateMaschineInitialState(IStateMachine stateMachine)
        {
            return stateMachine != null && stateMachine.InitialState != null && stateMachine.InitialState.OutgoingTransitions.Count > 0 && stateMachine.InitialState.OutgoingTransitions[0].TargetState is IState;
        }

        private bool IsActivityAlreadyInProject(Project targetProject, Activity activityToCheck)
        {
            // True when any activity already referring to the candidate has its Project equal to
            // the target project. Other projects' references do not count.
            return activityToCheck.ReferringActivities.Any(ac => ac.Project == targetProject);
        }
    }
}
