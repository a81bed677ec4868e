/*
 * Handles updates of an activity budget: when its ValidFrom, ValidTo or Budget property changes,
 * it calls Touch on the activity that owns the budget.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions
{
	public class ActivityBudgetChangedExtension : EntityExtensionBase<ActivityBudget>
	{
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.ActivityBudget;
		}

		public override void OnUpdate(ISession session, ActivityBudget entity, string propertyName)
		{
			// Null or already deleted budgets are ignored, so a budget removed in the same
			// operation never touches its activity.
			if (entity == null || entity.IsEntityDeleted)
			{
				return;
			}

			RiaSession riaSession = null;
			// If no RiaSession is attached to the NHibernate session, nothing is done.
			if (!session.TryGetRiaSession(out riaSession)) { return; };

			if
			(
				propertyName == "ValidFrom" ||
				propertyName == "ValidTo" ||
				propertyName == "Budget"
			)
			{
				if (entity.Activity != null)
				{
					entity.Activity.Touch();
				}
			}
		}
	}
}
