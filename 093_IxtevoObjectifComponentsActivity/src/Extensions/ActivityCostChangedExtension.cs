/*
 * Handles updates of an activity cost the same way as the budget extension: a change of
 * registration date, payment due date, name, planned or actual costs or cost category calls Touch
 * on the owning activity.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions
{
	public class ActivityCostChangedExtension : EntityExtensionBase<ActivityCost>
	{
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.ActivityBudget;
		}

		public override void OnUpdate(ISession session, ActivityCost entity, string propertyName)
		{
			// Null or deleted cost entries are skipped before any session lookup.
			if (entity == null || entity.IsEntityDeleted)
			{
				return;
			}

			RiaSession riaSession = null;
			if (!session.TryGetRiaSession(out riaSession)) { return; };

			if
			(
				propertyName == "RegistrationDate" ||
				propertyName == "PaymentDue" ||
				propertyName == "Name" ||
				propertyName == "PlannedCosts" ||
				propertyName == "ActualCosts" ||
				propertyName == "CostCategory"
			)
			{
				// Costs not attached to an activity are left alone.
				if (entity.Activity != null)
				{
					entity.Activity.Touch();
				}
			}
		}
	}
}
