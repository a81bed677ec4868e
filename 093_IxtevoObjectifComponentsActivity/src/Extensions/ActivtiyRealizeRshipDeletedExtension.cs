using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Actions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.RiaFramework.RiaServices;
using EntityExtensionType = Ixtevo.RiaFramework.RiaServices.EntityExtensionType;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions
{
	/// <summary>
	/// Contains methods for extending entity operations for the entity Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship.
	/// </summary>
	public class ActivtiyRealizeRshipDeletedExtension : EntityWrapperExtensionBase<ActivityRealizeReqRship>
	{
		///<summary>
		/// Extension type
		///</summary>
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.OnSave | EntityExtensionType.OnUpdate | EntityExtensionType.OnDelete;
		}

		/// <summary>
		/// Handles the OnSave-event for the entity Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship.
		/// </summary>
		/// <param name="session">The NHibernate session.</param>
		/// <param name="entity">The currently handled entity.</param>
		public override void OnSave(RiaSession session, ActivityRealizeReqRship entity)
		{
		}

		/// <summary>
		/// Handles the OnUpdate-event for the entity Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship.
		/// </summary>
		/// <param name="session">The NHibernate session.</param>
		/// <param name="entity">The currently handled entity.</param>
		/// <param name="propertyName">The property which has been updated.</param>
		public override void OnUpdate(RiaSession session, ActivityRealizeReqRship entity, string propertyName)
		{
			// Workload is copied at once, but progress is recalculated in
			// BeforeOperationCompletedEvent so it sees the final state of all changes in the
			// operation. The activity is captured in a local for the delegate.
			if (!entity.IsEntityDeleted && propertyName == "RelativeWorkload"
			    && entity.Activity != null)
			{
				var activity = entity.Activity;
				CopyWorkloadFromRequirementsAction.UpdateWorkload(session, activity, true);
				session.BeforeOperationCompletedEvent +=
					delegate
						{
							RequirementChangedExtension.RecalculatePercentageDone(session, activity);
						};
			}

			// The state change runs only for persistent relationships, and it is independent of
			// whether an activity is linked.
			if (entity.IsEntityPersistent && propertyName == "RelativeWorkload")
			{
				StateHandler.ChangeState(session, entity.Instance, "RealizeRelationshipRelativeWorkloadChanged");
			}
		}

		/// <summary>
		/// Handles the OnDelete-event for the entity Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship.
		/// </summary>
		/// <param name="session">The NHibernate session.</param>
		/// <param name="entity">The currently handled entity.</param>
		public override void OnDelete(RiaSession session, ActivityRealizeReqRship entity)
		{
			// The deleted relationship must no longer count toward the activity's workload, and
			// progress is recalculated once the operation completes.
			if (entity.Activity != null)
			{
				var activity = entity.Activity;
				CopyWorkloadFromRequirementsAction.UpdateWorkload(session, activity, true);
				session.BeforeOperationCompletedEvent +=
					delegate
						{
							RequirementChangedExtension.RecalculatePercentageDone(session, activity);
						};
			}
			// The state change runs even when no activity is linked.
			StateHandler.ChangeState(session, entity.Instance, "RealizeRelationshipDeleted");
		}
	}
}
