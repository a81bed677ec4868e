/*
 * Creates and refreshes activities that mirror another activity, either one in a local project
 * (ActivityKind.LocalActivityReference) or one in a remote project
 * (ActivityKind.RemoteActivityReference). ExecuteCommand routes an operation id to a public
 * operation. Both create operations build and save a new child Activity under the context
 * activity, then run the matching update path with isNewActivity set to true. The update path
 * fetches an ActivityReferenceExchangeViewData (local: ViewDataServiceFactory, remote:
 * RemoteHelper) and copies it onto the entity through UpdateActivityFromViewData. It then
 * reschedules and saves again, mapping stereotypes and states by name into the target project with
 * fallbacks. The class keeps no fields; all state flows through the RiaSession and the entities
 * passed in.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Helper;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    public class RemoteActivityService : IModelService
    {
       #region IModelService Methods
       /// <summary>
       /// Operation ids are matched by exact, case-sensitive string comparison, and inputViewDatas
       /// and filter are passed on unchanged; any other id, including null, ends in an exception
       /// carrying the id.
       /// </summary>
       public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
       {
          ViewData result = null;

          if (operationId == "CreateLocalActivityReference")
          {
             result = CreateLocalActivityReference(session, contextEntity, inputViewDatas, filter);
             return result;
          }

          if (operationId == "CreateExternalActivityReference")
          {
             result = CreateExternalActivityReference(session, contextEntity, inputViewDatas, filter);
             return result;
          }

          if (operationId == "UpdateActivityReferenceTask")
          {
             result = UpdateActivityReferenceTask(session, contextEntity, inputViewDatas, filter);
             return result;
          }

          if (operationId == "UpdateActivityReference")
          {
             result = UpdateActivityReference(session, contextEntity, inputViewDatas, filter);
             return result;
          }

          throw new Exception($"Unknown operation id: {operationId}");
       }
       #endregion

       #region Operations


       /// <summary>
       /// contextEntity must be an Activity, which becomes the parent of the new reference, and
       /// only the first input view data is read, as the CoreActivityViewData naming the source by
       /// EntityId. It returns null and changes nothing when either cast fails or the source is
       /// already referenced in the session's project. On success it returns the input view data,
       /// not the new entity.
       /// </summary>
       public ViewData CreateLocalActivityReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
       {
          var context = contextEntity as Activity;
          var sourceActivity = inputViewDatas.FirstOrDefault() as CoreActivityViewData;
          if (sourceActivity == null || context == null)
          {
             return null;
          }
          var sourceActivityReference = EntityService.QueryEntity<Activity>(session, sourceActivity.EntityId);

          //prüfen ob Aktivität in diesem Projekt schon mal referenziert wurde
          Project currentProject = session.GetProjectOrDefault();
          // The check goes through the source's ReferringActivities, so a source can be referenced
          // at most once per project, whatever parent the earlier reference sits under.
          if (IsActivityAlreadyInProject(currentProject, sourceActivityReference))
          {
             return null;
          }
          // Creation copies the source's fields directly; the update pass that follows, with
          // isNewActivity true, re-reads the source through the exchange view data, overwrites
          // those fields and always runs ScheduleActivity on the new reference.
          var activityReferenceEntity = CreateLocalActivityReference(session, currentProject, sourceActivityReference, context);
          UpdateLocalActivityReference(session, activityReferenceEntity, true);

          return sourceActivity;
       }

       /// <summary>
       /// Takes the first selected remote project and every selected remote activity from the
       /// dialog data, creating one reference per selected activity, all under the context
       /// activity. It returns null without changes when the context is not an Activity, the input
       /// is not dialog data, or nothing is selected.
       /// </summary>
       public ViewData CreateExternalActivityReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
       {
          var context = contextEntity as Activity;
          var selectRemoteActivityDialogData = inputViewDatas.FirstOrDefault() as SelectRemoteActivityDialogData;
          if (selectRemoteActivityDialogData == null || context == null)
          {
             return null;
          }
          var remoteProjectView = selectRemoteActivityDialogData.SelectRemoteProjectView.RemoteProjects.Items.FirstOrDefault(cur => cur.IsSelected);
          // This is a deferred query, so Any() and the foreach below each enumerate the Items
          // again.
          var remoteActivityView = selectRemoteActivityDialogData.SelectRemoteActivityView.SimpleActivities.Items.Where(cur => cur.IsSelected);
          if (remoteProjectView == null || !remoteActivityView.Any())
          {
             return null;
          }

          foreach (var remoteActivity in remoteActivityView)
          {
             var activityReferenceEntity = CreateExternalActivityReference(session, context, remoteProjectView, remoteActivity);
             UpdateExternalActivityReference(session, activityReferenceEntity, true);
          }
          // Dialog settings are stored only after every selected activity has been created and
          // refreshed.
          SettingsServices.UpdateDialogSettings(session, selectRemoteActivityDialogData.DialogSettings, selectRemoteActivityDialogData.GetType());

          return selectRemoteActivityDialogData;
       }

       /// <summary>
       /// Does the same checks as UpdateActivityReference but throws a plain message for an
       /// unreferenced activity and discards the refresh result, so it returns null in every case.
       /// </summary>
       public ViewData UpdateActivityReferenceTask(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
       {
          var context = contextEntity as Activity;
          if (context == null)
          {
             return null;
          }
          if (context.IsNotReferenced())
          {
             throw new Exception($"Activity '{context.Name}' is no activityreference");
          }
          UpdateActivityReference(session, contextEntity, inputViewDatas, filter);

          return null;
       }

       /// <summary>
       /// Refreshes an existing reference with isNewActivity false, so whether full scheduling runs
       /// depends on changed dates or workload. The exception text uses the pipe-separated
       /// "_MESSAGE_|key|activity name" layout. A referenced activity whose kind is neither local
       /// nor remote reference falls through to null.
       /// </summary>
       public ViewData UpdateActivityReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
       {
          var context = contextEntity as Activity;
          if (context == null)
          {
             return null;
          }
          if (context.IsNotReferenced())
          {
             throw new Exception($"_MESSAGE_|ActivityComponent_Exception_IsNoReference|{context.Name}");
          }

          if (context.ActivityKind == ActivityKind.LocalActivityReference)
          {
             return UpdateLocalActivityReference(session, context, false);
          }

          if (context.ActivityKind == ActivityKind.RemoteActivityReference)
          {
             return UpdateExternalActivityReference(session, context, false);
          }

          return null;
       }

       /// <summary>
       /// Reads the exchange view data straight from the referenced local activity. When the query
       /// yields null the entity is left untouched and null is returned, whereas the remote path
       /// throws in that case.
       /// </summary>
       private ViewData UpdateLocalActivityReference(RiaSession session, Activity activityToUpdate, bool isNewActivity)
       {
          var sourceActivity = activityToUpdate.ReferencedActivity;
          if (sourceActivity == null)
          {
             throw new Exception($"_MESSAGE_|ActivityComponent_Exception_NoReference|{activityToUpdate.Name}");
          }

          var exchangeViewData = ViewDataServiceFactory.QueryViewData<ActivityReferenceExchangeViewData>(session, sourceActivity, 0);
          if (exchangeViewData == null)
          {
             return null;
          }

          UpdateActivityReference(session, activityToUpdate, exchangeViewData, isNewActivity);
          return exchangeViewData;
       }

       /// <summary>
       /// RemoteProject must be set, which the external create path always does; a failed remote
       /// fetch throws a NullReferenceException carrying the message key instead of returning null.
       /// </summary>
       private ViewData UpdateExternalActivityReference(RiaSession session, Activity activityToUpdate, bool isNewActivity)
       {
          if (activityToUpdate.RemoteProject == null)
          {
             throw new Exception($"_MESSAGE_|ActivityComponent_Exception_NoReference|{activityToUpdate.Name}");
          }

          var exchangeViewData = RemoteHelper.GetRemoteActivity(session, activityToUpdate);
          if (exchangeViewData == null)
          {
             throw new NullReferenceException($"_MESSAGE_|RemoteActivity_Exception_GetRemoteActivityFailed");
          }
          UpdateActivityReference(session, activityToUpdate, exchangeViewData, isNewActivity);
          return exchangeViewData;
       }

       private void UpdateActivityReference(RiaSession session, Activity activityToUpdate, ActivityReferenceExchangeViewData exchangeViewData, bool isNewActivity)
       {
          //Wurde das Startdatum bzw. das Enddatum und oder die Workload der Aktivität/Teillast verändert
          var dateIsChanged = IsSameShortDate(activityToUpdate.StartDate, exchangeViewData.StartDate);
          // The three flags are computed before UpdateActivityFromViewData overwrites StartDate,
          // EndDate and Workload, so they compare the entity's old values with the incoming ones.
          // Each flag is true when the values match, and dates are compared by day only: an old
          // start at 08:00 and a new start at 17:00 on the same day count as equal.
          var dateEndIsChanged = IsSameShortDate(activityToUpdate.EndDate, exchangeViewData.EndDate);
          var workloadIsChanged = activityToUpdate.Workload == exchangeViewData.Workload;

          var newActivityReference = UpdateActivityFromViewData(session, activityToUpdate, exchangeViewData);

          //Wird keine neue Teilaktivität erstellt soll die Teilaktivität neu geplant werden, wenn eine fixe Arbeitslast oder die Daten geändert werden.
          if (isNewActivity || (!dateEndIsChanged || !dateIsChanged || !workloadIsChanged))
          {
             ScheduleActivity(session, newActivityReference);
          }
          else
          {
             var coreObjects = new SchedulingCoreObjectsHandler(session, newActivityReference.Project, newActivityReference);
             var parentAktivityDateScheduler = new ParentActivityDateScheduler(coreObjects, newActivityReference.Parent);
             if (parentAktivityDateScheduler.Schedule())
             {
                var projectScheduler = new ProjectScheduler(coreObjects);
                projectScheduler.AddUpWorkloadAndCostsToParentActivities(newActivityReference.Parent);
                ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(newActivityReference.Parent);
             }
          }

          //Geänderte Aktivität speichern
          session.SaveOrUpdate(newActivityReference);
       }

       /// <summary>
       /// Only name, dates, stereotype, parent, project, Uuid and the RemoteProject entity are set
       /// here, with started and finished flags false. Costs, workload, identifier and state come
       /// from the update pass that the public caller runs straight after.
       /// </summary>
       private Activity CreateExternalActivityReference(
          RiaSession session, 
          Activity parentActivity, 
          RemoteProjectViewData selectedRemoteProject, 
          SimpleActivityViewData selectedRemoteActivity)
       {
          Activity activityReference = new Activity
          {
             SchedulingKind = ActivitySchedulingKind.AutomaticScheduling,
             ActivityKind = ActivityKind.RemoteActivityReference,
             RemoteProject = EntityService.QueryEntity<RemoteProject>(session, selectedRemoteProject.EntityId),
          };

          activityReference.Name = selectedRemoteActivity.Name;
          activityReference.StereoType = MapStereoType(session, parentActivity.Project, selectedRemoteActivity.StereoTypeName, selectedRemoteActivity.StereoTypeHierarchy);
          activityReference.Project = parentActivity.Project;
          activityReference.RemoteActivityUuid = selectedRemoteActivity.Uuid;
          activityReference.Identifier = string.Empty;
          activityReference.Parent = parentActivity;
          activityReference.StartDate = selectedRemoteActivity.StartDate;
          activityReference.EndDate = selectedRemoteActivity.EndDate;
          activityReference.IsStarted = false;
          activityReference.IsFinished = false;

          // The new activity goes one above the largest sibling Position, e.g. siblings at 1, 2
          // and 5 give 6. Without siblings, Position keeps whatever a new Activity starts with.
          if (parentActivity.ChildActivities.Any())
          {
             activityReference.Position = parentActivity.ChildActivities.Max(ac => ac.Position) + 1;
          }

          // The entity is saved before UpdateExternalActivityReference fetches the remote data for
          // it.
          session.Save(activityReference);
          return activityReference;
       }

       /// <summary>
       /// Erstellt eine neue Referenzaktivität der übergebenen Quell-Aktivität
       /// </summary>
       /// <param name="session">RIASession</param>
       /// <param name="currentProject">Projektinstanz über den die Aktivitäten miteinander verbunden sind</param>
       /// <param name="sourceActivity">Quell-Aktivitäts-Referenz</param>
       /// <returns>Erstelle Referenz-Aktivität</returns>
       private Activity CreateLocalActivityReference(
          RiaSession session, 
          Project currentProject,
          Activity sourceActivity,
          Activity parentActivity)
       {
          // Copies nearly every planning, cost, progress and earned-value field from the source
          // and links to it twice, through ReferencedActivity and through RemoteActivityUuid set
          // to the source's Uuid.
          Activity activityReference = new Activity
          {
             SchedulingKind = ActivitySchedulingKind.AutomaticScheduling,
             ActivityKind = ActivityKind.LocalActivityReference,
             ReferencedActivity = sourceActivity,
          };

          // Example: source "Design" in a project with short name "PRJ" becomes "Design (PRJ)". An
          // identifier "A1" becomes "A1-REF".
          activityReference.Name = GetActivityReferenceName(sourceActivity.Name, sourceActivity.Project.ShortName);
          // The stereotype is looked up in the current project by the source's stereotype name and
          // hierarchy, since the source's own stereotype may belong to another project.
          activityReference.StereoType = MapStereoType(session, currentProject, sourceActivity.StereoType.Name, sourceActivity.StereoType.GetStereoTypeHierarchy(session));
          activityReference.Project = currentProject;
          activityReference.Parent = parentActivity;
          activityReference.Identifier = GetActivityReferenceIdentifier(sourceActivity.Identifier);
          activityReference.StartDate = sourceActivity.StartDate;
          activityReference.EndDate = sourceActivity.EndDate;
          activityReference.IsStarted = sourceActivity.IsStarted;
          activityReference.IsFinished = sourceActivity.IsFinished;
          activityReference.Note = sourceActivity.Note;
          activityReference.PercentageDone = sourceActivity.PercentageDone;

          activityReference.InternalPersonalPlannedCosts = sourceActivity.InternalPersonalPlannedCosts;
          activityReference.InternalPersonalPlannedCumulatedCosts = sourceActivity.InternalPersonalPlannedCumulatedCosts;
          activityReference.InternalPersonalActualCosts = sourceActivity.InternalPersonalActualCosts;
          activityReference.InternalPersonalActualCumulatedCosts = sourceActivity.InternalPersonalActualCumulatedCosts;
          activityReference.ExternalPersonalPlannedCosts = sourceActivity.ExternalPersonalPlannedCosts;
          activityReference.ExternalPersonalPlannedCumulatedCosts = sourceActivity.ExternalPersonalPlannedCumulatedCosts;
          activityReference.ExternalPersonalActualCosts = sourceActivity.ExternalPersonalActualCosts;
          activityReference.ExternalPersonalActualCumulatedCosts = sourceActivity.ExternalPersonalActualCumulatedCosts;
          activityReference.CumulatedBudget = sourceActivity.CumulatedBudget;
          activityReference.AdditionalPlannedCosts = sourceActivity.AdditionalPlannedCosts;
          activityReference.AdditionalPlannedCumulatedCosts = sourceActivity.AdditionalPlannedCumulatedCosts;
          activityReference.AdditionalActualCosts = sourceActivity.AdditionalActualCosts;
          activityReference.AdditionalActualCumulatedCosts = sourceActivity.AdditionalActualCumulatedCosts;

          activityReference.Restriction = sourceActivity.Restriction;
          activityReference.RestrictionDate = sourceActivity.RestrictionDate;
          activityReference.DurationUnit = sourceActivity.DurationUnit;
          activityReference.Duration = sourceActivity.Duration;


          activityReference.WorkloadUnit = sourceActivity.WorkloadUnit;
          activityReference.ActualWorkTime = sourceActivity.ActualWorkTime;
          activityReference.RemainingWorkTime = sourceActivity.RemainingWorkTime;

          activityReference.EarnedValueCalculationKind = sourceActivity.EarnedValueCalculationKind;
          activityReference.EarnedValueProgressCalculationKind = sourceActivity.EarnedValueProgressCalculationKind;

          activityReference.RemoteActivityUuid = sourceActivity.Uuid;

          if (parentActivity.ChildActivities.Any())
          {
             activityReference.Position = parentActivity.ChildActivities.Max(ac => ac.Position) + 1;
          }

          // With manual scheduling the source's Workload fills both fields; otherwise its
          // FixedPlannedWorkload does. Example: an automatically scheduled source with Workload 40
          // and FixedPlannedWorkload 24 gives the reference 24 in both.
          if (sourceActivity.SchedulingKind == ActivitySchedulingKind.ManualScheduling)
          {
             activityReference.FixedPlannedWorkload = sourceActivity.Workload;
             activityReference.Workload = sourceActivity.Workload;
          }
          else
          {
             activityReference.FixedPlannedWorkload = sourceActivity.FixedPlannedWorkload;
             activityReference.Workload = sourceActivity.FixedPlannedWorkload;
          }

          ActivitySchedulerService.UpdateBudgetAndAdditionalCumulated(session, parentActivity, true);

          session.Save(activityReference);

          // The state is assigned after Save and is persisted by the SaveOrUpdate calls in the
          // update pass that follows creation.
          activityReference.CurrentState = MapState(session, activityReference, sourceActivity.CurrentState.Name);
          return activityReference;
       }

       /// <summary>
       /// Aktualisiert die übergebene Aktivität mit den Daten des ViewDatas
       /// </summary>
       /// <param name="session">RIASession</param>
       /// <param name="activityToUpdate">zu aktualisierende Aktivität</param>
       /// <param name="viewData">ViewData mit Daten</param>
       /// <returns>geänderte Aktivität</returns>
       private Activity UpdateActivityFromViewData(RiaSession session, Activity activityToUpdate, ActivityReferenceExchangeViewData viewData)
       {
          ElementStateExchangeViewData elementViewData = viewData.Element;
          activityToUpdate.Name = GetActivityReferenceName(viewData.Name, viewData.ProjectShortName);
          activityToUpdate.StereoType = MapStereoType(session, session.GetProject(), elementViewData.StereoTypeName, elementViewData.StereoTypeHierarchy);
          activityToUpdate.StartDate = viewData.StartDate;
          activityToUpdate.EndDate = viewData.EndDate;
          // Because the suffix is added only when missing, repeated refreshes keep one "-REF"
          // rather than stacking them.
          activityToUpdate.Identifier = GetActivityReferenceIdentifier(viewData.Identifier);
          activityToUpdate.InternalPersonalActualCosts = viewData.PersonalCostsActual;
          activityToUpdate.IsStarted = viewData.IsStarted;
          activityToUpdate.IsFinished = viewData.IsFinished;

          activityToUpdate.Note = viewData.Note;
          activityToUpdate.PercentageDone = viewData.PercentageDone;

          activityToUpdate.InternalPersonalPlannedCosts = viewData.Costs;
          activityToUpdate.InternalPersonalPlannedCumulatedCosts = viewData.InternalPersonalPlannedCumulatedCosts;
          activityToUpdate.InternalPersonalActualCosts = viewData.PersonalCostsActual;
          activityToUpdate.InternalPersonalActualCumulatedCosts = viewData.InternalPersonalActualCumulatedCosts;
          activityToUpdate.ExternalPersonalPlannedCosts = viewData.ExternalPersonalPlannedCosts;
          activityToUpdate.ExternalPersonalPlannedCumulatedCosts = viewData.ExternalPersonalPlannedCumulatedCosts;
          activityToUpdate.ExternalPersonalActualCosts = viewData.ExternalPersonalActualCosts;
          activityToUpdate.ExternalPersonalActualCumulatedCosts = viewData.ExternalPersonalActualCumulatedCosts;
          activityToUpdate.CumulatedBudget = viewData.CumulatedBudget;
          activityToUpdate.AdditionalPlannedCosts = viewData.AdditionalPlannedCosts;
          activityToUpdate.AdditionalPlannedCumulatedCosts = viewData.AdditionalPlannedCumulatedCosts;
          activityToUpdate.AdditionalActualCosts = viewData.AdditionalActualCosts;
          activityToUpdate.AdditionalActualCumulatedCosts = viewData.AdditionalActualCumulatedCosts;

          activityToUpdate.Restriction = viewData.Restriction;
          activityToUpdate.RestrictionDate = viewData.RestrictionDate;

          activityToUpdate.DurationUnit = viewData.DurationUnit; ;
          activityToUpdate.Duration = viewData.Duration;

          // Same workload rule as at creation, decided by the incoming view data's SchedulingKind.
          if (viewData.SchedulingKind == ActivitySchedulingKind.ManualScheduling)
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

          //RemoteProjektname aktualisieren, falls bearbeitet
          if (activityToUpdate.ActivityKind == ActivityKind.RemoteActivityReference)
          {
             activityToUpdate.RemoteProject.Name = viewData.ProjectName;
          }

          UserdefinedPropertiesHelper.UpdateProperties(session, activityToUpdate, elementViewData);

          // Budget and additional costs roll up into the parent only when there is one; top-level
          // references skip this.
          if (activityToUpdate.Parent != null)
          {
             ActivitySchedulerService.UpdateBudgetAndAdditionalCostsOfActivity(session, activityToUpdate.Parent, true);
          }
          session.SaveOrUpdate(activityToUpdate);

          activityToUpdate.CurrentState = MapState(session, activityToUpdate, elementViewData.CurrentStateName);
          return activityToUpdate;
       }

       /// <summary>
       /// Idempotent: "X-REF" stays as is, "X" becomes "X-REF". A null identifier throws, since
       /// EndsWith is called on it.
       /// </summary>
       private static string GetActivityReferenceIdentifier(string identifier)
       {
          return identifier.EndsWith("-REF") ? identifier : identifier + "-REF";
       }

       /// <summary>
       /// Example: "Build" and "P2" give "Build (P2)"; no check prevents a second suffix if the
       /// name already carries one.
       /// </summary>
       private static string GetActivityReferenceName(string activityName, string projectShortName)
       {
          return activityName + " (" + projectShortName + ")";
       }

       //Methoden für Scheduling und Progress-Calculation
       private void ScheduleActivity(RiaSession session, Activity activity)
       {
          var coreObjects = new SchedulingCoreObjectsHandler(session, activity.Project, activity);
          var sourceActivityScheduler = new ReferencedActivityDateScheduler(coreObjects, activity);
          sourceActivityScheduler.Schedule();
          ProjectScheduler projectScheduler = new ProjectScheduler(coreObjects);
          projectScheduler.ScheduleActivityDates(new[] { activity });
       }

       /// <summary>
       /// Resolution order: a context stereotype of the project with exactly that name; else the
       /// global stereotype by name; if that throws, each '|'-separated entry of the hierarchy in
       /// turn, e.g. "A|B" tries "A" then "B"; finally the global stereotype for Activity. A null
       /// hierarchy is treated as empty and goes straight to the final fallback.
       /// </summary>
       private IStereoType MapStereoType(RiaSession session, Project project, string stereoTypeName, string stereoTypeHierarchy)
       {
          if (stereoTypeHierarchy == null)
          {
             stereoTypeHierarchy = string.Empty;
          }

          if (project.ContextStereoTypes.Any(cur => cur.Name == stereoTypeName))
          {
             return project.GetStereoTypeByName(session, stereoTypeName);
          }

          IStereoType stereoType;
          try
          {
             return session.GetGlobalStereoTypeByName(stereoTypeName);
          }
          catch (Exception)
          {
             var stereoTypeFullNames = stereoTypeHierarchy.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
             foreach (var stereoTypeFullName in stereoTypeFullNames)
             {
                if (session.TryGetContextOrGlobalStereoType(stereoTypeFullName, project, out stereoType))
                {
                   return stereoType;
                }
             }
             return session.GetGlobalStereoTypeByType(typeof(Activity));
          }
       }

       /// <summary>
       /// The state machine comes from the activity's element context within the session's context.
       /// A state with exactly the given name wins; otherwise the target of the initial state's
       /// first outgoing transition is used if it is an IState; otherwise, as with no state
       /// machine, the result is null.
       /// </summary>
       private IState MapState(RiaSession session, Activity activityReference, string currentStateName)
       {
          var stateMachine = activityReference.GetContextStateMachine(session,
                                                                      activityReference.GetElementContext(
                                                                         session,
                                                                         session.GetContext()));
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
       /// Guards the index-0 access and the type cast done in MapState, returning false for a
       /// missing initial state or one with no outgoing transitions.
       /// </summary>
       private bool HasStateMaschineInitialState(IStateMachine stateMachine)
       {
          return stateMachine != null
                 && stateMachine.InitialState != null
                 && stateMachine.InitialState.OutgoingTransitions.Count > 0
                 && stateMachine.InitialState.OutgoingTransitions[0].TargetState is IState;
       }

       /// <summary>
       /// Prüft ob die Aktivität in dem Modell, in das hineinkopiert werden soll, schon einmal referenziert wurde.
       /// </summary>
       /// <param name="targetProject">Validierungsprojekt</param>
       /// <param name="activityToCheck">Aktivität welche referenziert werden soll</param>
       /// <returns>Gibt True zurück, wenn Aktivität schon einmal referenziert wurde</returns>
       private bool IsActivityAlreadyInProject(Project targetProject, Activity activityToCheck)
       {
          // An activity with no referring activities is never reported as present.
          return activityToCheck.ReferringActivities.Any(ac => ac.Project == targetProject);
       }

       /// <summary>
       /// Compares culture-formatted short date strings, so times of day are ignored and only the
       /// calendar day counts.
       /// </summary>
       private bool IsSameShortDate(DateTime sourceDay, DateTime targetDay)
       {
          return sourceDay.ToShortDateString() == targetDay.ToShortDateString();
       }

       #endregion
    }
}
