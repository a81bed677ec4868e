using System;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServiceInterface;
using NHibernate;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions
{
	/// <summary>
	/// Reacts to single property changes of an activity, keeping workload fields in step, firing
	/// workflow state changes and recalculating progress up the hierarchy.
	/// </summary>
	public class ActivityChangedExtension : EntityExtensionBase<Activity>
	{
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.Activity;
		}

		public override void OnUpdate(ISession session, Activity entity, string propertyName)
		{
			RiaSession riaSession = null;
			// Without a RIA session none of the reactions below can run, so the update is ignored.
			if (!session.TryGetRiaSession(out riaSession)) { return; };

			if (propertyName == "SchedulingKind")
			{
				// Activities that are not scheduled or fully scheduled always fall back to the
				// fixed resource calculation mode.
				if ((entity.SchedulingKind == ActivitySchedulingKind.NoScheduling) || (entity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling))
				{
					entity.CalculationMode = ActivityCalculationMode.FixedResources;
				}

				var ares = entity.GetChildActivityRealizeReqRships(riaSession);

				foreach (var ar in ares)
				{
					// Every realizing requirement relationship below this activity gets a state
					// change so its workflow can react to the new scheduling kind.
					StateHandler.ChangeState(riaSession, ar.Instance, "SourceActivitySchedulingKindChanged");
				}
			}
			else if (propertyName == "FixedPlannedWorkload")
			{
				// Workload and FixedPlannedWorkload mirror each other, but only in one direction
				// per scheduling kind, so setting one here never triggers the other branch back.
				if (entity.SchedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling)
				{
					entity.Workload = entity.FixedPlannedWorkload;
				}
			}
			else if (propertyName == "Workload")
			{
				if (entity.SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling)
				{
					entity.FixedPlannedWorkload = entity.Workload;
				}
			}
			else if (propertyName == "RestrictionNotPossible")
			{
				// A finished activity never keeps the restriction flag; resetting it raises this
				// hook again, which then leaves it false.
				if (entity.IsFinished && entity.RestrictionNotPossible)
				{
					entity.RestrictionNotPossible = false;
				}
			}
			else if (propertyName == "PercentageDone")
			{
				// Once the before-completion phase has run, a registered handler would never fire,
				// so the work is done at once; otherwise it is deferred until all changes of the
				// operation are in.
				if (riaSession.BeforeOperationCompletedInvoked)
				{
					RequirementChangedExtension.RecalculatePercentageDone(riaSession, entity);
				}
				else
				{
					riaSession.BeforeOperationCompletedEvent += (RiaSession sender, EventArgs args) =>
					{
						RequirementChangedExtension.RecalculatePercentageDone(riaSession, entity);
					};
				}
			}

			// Activities that refer to this one get a state change whenever its dates or workload
			// move.
			if (propertyName == "StartDate" || propertyName == "EndDate" || propertyName == "Workload")
			{
				foreach (var dAct in entity.ReferringActivities)
				{
					StateHandler.ChangeState(riaSession, dAct, "ReferencedActivityChanged");
				}
			}

			if (propertyName == "Owner")
			{
				// Touching the control flows in both directions marks them as changed so they are
				// processed for the new owner as well.
				entity.OutputControlFlows.ForEach(cf => cf.Touch());
				entity.InputControlFlows.ForEach(cf => cf.Touch());
			}

			if (propertyName == "PercentageDone" || propertyName == "CurrentState" || propertyName == "Workload"
				|| propertyName == "FixedPlannedWorkload" || propertyName == "IsStarted" || propertyName == "IsFinished")
			{
				// Parent recalculation only applies to activities with a parent inside a project
				// that derives parent progress from activities.
				if (entity.Parent != null && entity.Project != null && entity.Project.ParentActivityProgressCalculation == ParentActivityProgressCalculationKind.Calculated)
				{
					if (riaSession.BeforeOperationCompletedInvoked)
					{
						// Parent activity is calculated from its child activities, if these have been changed OR
						// Summary activity/milestone has been finished/restarted.
						if (entity.SchedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling && entity.Project.ParentActivityProgressCalculation == ParentActivityProgressCalculationKind.Calculated && entity.ChildActivities.Any())
						{
							// Only a summary activity that is not fixed duration recalculates its
							// own progress from its children.
							ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(entity);
						}

						if (entity.Parent != null && entity.Project != null && entity.Project.ParentActivityProgressCalculation == ParentActivityProgressCalculationKind.Calculated)
						{
							// When the progress of THIS activity changes, the progress of the parent activity(s) must be recalculated,
							// in the event that this activity has no child activities.
							ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(entity.Parent);
						}
					}
					else
					{
						// Same checks as above, repeated inside the handler because Parent and
						// Project may change before it fires.
						riaSession.BeforeOperationCompletedEvent += (RiaSession sender, EventArgs args) =>
						{
							// Parent activity is calculated from its child activities, if these have been changed OR
							// Summary activity/milestone has been finished/restarted.
							if (entity.SchedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling && entity.Project.ParentActivityProgressCalculation == ParentActivityProgressCalculationKind.Calculated && entity.ChildActivities.Any())
							{
								ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(entity);
							}

							if (entity.Parent != null && entity.Project != null && entity.Project.ParentActivityProgressCalculation == ParentActivityProgressCalculationKind.Calculated)
							{
								// When the progress of THIS activity changes, the progress of the parent activity(s) must be recalculated,
								// in the event that this activity has no child activities.
								ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(entity.Parent);
							}
						};
					}
				}
			}

			if (propertyName == "EarnedValueCalculationKind")
			{
				// When the progress calculation changes, the progress of the parent activity(s) must be recalculated.
				if (riaSession.BeforeOperationCompletedInvoked)
				{
					// Unlike the branch above, this also runs for top-level activities, starting
					// the recalculation at the activity itself.
					if (entity.Project != null && entity.Project.ParentActivityProgressCalculation == ParentActivityProgressCalculationKind.Calculated)
					{
						ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(entity);
					}
				}
				else
				{
					riaSession.BeforeOperationCompletedEvent += (RiaSession sender, EventArgs args) =>
					{
						if (entity.Project != null && entity.Project.ParentActivityProgressCalculation == ParentActivityProgressCalculationKind.Calculated)
						{
							ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(entity);
						}
					};
				}
			}
		}

		public override void OnDelete(ISession session, Activity activity)
		{
			// If a summary activity is deleted, the summary attribute must be set again.
			if (activity.Parent != null)
			{
				// The parent is queued for rescheduling because it may no longer be a summary
				// activity once this child is gone.
				ActivityReschedulingService.AddActivitiesForRescheduling(session.GetRiaSession(), activity.Parent);
			}

			// Remove the calendar appointment
			try
			{
				ActivityExchangeService.RemoveAppointmentsFromExchange(activity);
			}
			catch (Exception)
			{
				// Do the deletion of the Activity, even if the removal of the appointments fails
			}
		}

		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(ActivityChangedExtension));
	}
}
