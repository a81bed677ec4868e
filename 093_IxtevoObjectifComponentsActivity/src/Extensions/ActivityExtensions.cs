/*
 * Extension helpers on Activity that classify it by kind, by whether it has children that count,
 * and by whether another activity owns it, and that resolve its effective calculation mode. Each
 * IsNot method returns the exact negation of its Is partner.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions
{
	/// <summary>
	/// Contains extension methods for the entities Ixtevo.Objectif.Components.EntityComponent.Entities.Activity.
	/// Following methods defined here, are not generated. Because they do not access any entity propertys.
	/// </summary>
	internal static class ActivityExtensions
	{
		internal static bool IsReferenced(this Activity activity)
		{
			return activity.ActivityKind != ActivityKind.Activity;
		}

		internal static bool IsNotReferenced(this Activity activity)
		{
			return activity.ActivityKind == ActivityKind.Activity;
		}

		internal static bool IsParent(this Activity activity)
		{
			// An activity with children but IgnoreChildren set counts as a non-parent.
			return activity.ChildActivities.Count > 0 && !activity.IgnoreChildren;
		}

		internal static bool IsNotParent(this Activity activity)
		{
			return !activity.IsParent();
		}

		internal static bool IsRootActivity(this Activity activity)
		{
			return !(activity.Owner is Activity);
		}

		internal static bool IsNotRootActivity(this Activity activity)
		{
			return activity.Owner is Activity;
		}

	    internal static ActivityCalculationMode GetActivityCalculationMode(this Activity activity)
	    {
	        var calculationMode = activity.CalculationMode;
	        // Only UseProjectDefault falls back to the project's default, so Project is read only
	        // in that case; any other mode is returned as it is.
	        if (calculationMode == ActivityCalculationMode.UseProjectDefault)
	        {
	            calculationMode = activity.Project.DefaultActivityCalculationMode;
	        }
	        return calculationMode;
	    }
	}
}
