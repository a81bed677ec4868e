/*
 * Keeps activities in step with the requirements they realize. When a requirement is deleted, or
 * its PlannedWorkload or IsFixed changes, each linked activity's workload is recomputed through
 * CopyWorkloadFromRequirementsAction, and the link's state machine is sent an event. Changes to
 * these two properties or to CurrentState also queue a percentage-done recalculation just before
 * the operation completes. RecalculatePercentageDone is shared with the realize-relationship
 * extension.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Actions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.RiaFramework.RiaServices;
using EntityExtensionType = Ixtevo.RiaFramework.RiaServices.EntityExtensionType;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions
{
	/// <summary>
	/// Contains methods for extending entity operations for the entity Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement.
	/// </summary>
	public class RequirementChangedExtension : EntityWrapperExtensionBase<Requirement>
	{
		///<summary>
		/// Extension type
		///</summary>
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.OnDelete | EntityExtensionType.OnUpdate;
		}

		/// <summary>
		/// Handles the OnDelete-event for the entity Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement.
		/// </summary>
		/// <param name="session">The NHibernate session.</param>
		/// <param name="entity">The currently handled entity.</param>
		public override void OnDelete(RiaSession session, Requirement entity)
		{
			foreach (var realize in entity.ActivityRealizeReqRships)
			{
				// Links with no activity are skipped, and the delete path queues no percentage
				// recalculation.
				if (realize.Activity != null)
				{
                    var activity = realize.Activity;
					CopyWorkloadFromRequirementsAction.UpdateWorkload(session, activity, true);                   
					StateHandler.ChangeState(session, realize.Instance, "TargetRequirementDeleted");
				}
			}
		}

		/// <summary>
		/// Handles the OnUpdate-event for the entity Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement.
		/// </summary>
		/// <param name="session">The NHibernate session.</param>
		/// <param name="entity">The currently handled entity.</param>
		/// <param name="propertyName">The property which has been updated.</param>
		public override void OnUpdate(RiaSession session, Requirement entity, string propertyName)
		{
			if (propertyName == "PlannedWorkload"
				|| propertyName == "IsFixed")
			{
				foreach (var realize in entity.ActivityRealizeReqRships)
				{
					if (realize.Activity != null)
					{
                        var activity = realize.Activity;
						CopyWorkloadFromRequirementsAction.UpdateWorkload(session, activity, true);						
						StateHandler.ChangeState(session, realize.Instance, "TargetRequirementWorkloadChanged");
					}
				}
			}

			if (propertyName == "PlannedWorkload"
			    || propertyName == "IsFixed"
			    || propertyName == "CurrentState")
			{
				// The handler runs at BeforeOperationCompletedEvent and reads
				// ActivityRealizeReqRships again at that point, so it sees workloads and states
				// set later in the same operation.
				session.BeforeOperationCompletedEvent +=
					delegate
						{
							foreach (var realize in entity.ActivityRealizeReqRships)
							{
								var activity = realize.Activity;
                                // The recalculation applies only where the project's parent
                                // progress is Calculated; a null activity or project is skipped.
                                if (activity != null && activity.Project != null
								    && activity.Project.ParentActivityProgressCalculation
								    == ParentActivityProgressCalculationKind.Calculated)
								{
									RecalculatePercentageDone(session, activity);
								}
							}
						};
			}
		}

		private static bool HasFinalState(IElement element)
		{
            if (element == null || element.CurrentState == null)
            {
                return false;
            }

			// An element counts as finished when its current state has any transition to a pseudo
			// state; a null element or state counts as open.
			return element.CurrentState.OutgoingTransitions.Any(t => t.TargetState is PseudoState);
		}

        internal static void RecalculatePercentageDone(RiaSession session, Activity activity)
        {
			// Returns early for a zero workload, which also rules out division by zero below, and
			// for finished or unstarted activities.
			if (activity == null || activity.Workload == 0 || activity.IsFinished || !activity.IsStarted)
			{
				return;
			}

            if (activity.EarnedValueCalculationKind == EarnedValueActivityCalculationKind.Manual)
            {
                return;
            }

            // Parents are left alone when the project is missing or its parent progress is set
            // manually.
            if (activity.IsParent() && (activity.Project == null || activity.Project.ParentActivityProgressCalculation == ParentActivityProgressCalculationKind.Manually))
            {
                return;
            }

		    // Adds up PlannedWorkload over linked requirements that are still open.
		    var open = activity.GetActivityRealizeReqRships(session).Where(realize => !HasFinalState(realize.Requirement.Instance)).Sum(realize => realize.Requirement.PlannedWorkload);

			if (open <= 0)
			{
				activity.PercentageDone = 100;
			}
			else 
			{
				// For example, workload 40 with 10 open gives 100 * 30 / 40 = 75; if more is open
				// than the workload, the result is clamped to 0.
				activity.PercentageDone = ((100 * Math.Max(0, activity.Workload - open)) / activity.Workload);
			}

		    session.SaveOrUpdate(activity);

            if (activity.Parent != null)
            {
                // After the save, the parent's dates are rescheduled with a scheduler built for
                // this project and activity.
                new ParentActivityDateScheduler(new SchedulingCoreObjectsHandler(session, activity.Project, activity, false), activity.Parent).Schedule();
            }
        }
	}
}
