using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
	/// <summary>
	/// Picks the activity that a control flow on the project plan refers to.
	/// </summary>
	public static class ProjectPlanControlFlowExtension
	{
		/// <summary>
		/// Gibt das ActivityViewModel zurück, falls es ein gültiges Aktiviäts-Viey-Model ist, sonst null.
		/// Parameter kann entweder ActivityViewModel oder ActivityDifferenceViewModel sein - bei letzterem wird nur
		/// das CurrentActivity zurückgegeben.
		/// </summary>
		public static ActivityViewModel GetValidActivityViewModelForControlFlow(this object activityOrActivityDiffViewModel)
		{
			if (activityOrActivityDiffViewModel == null)
			{
				return null;
			}

			// A difference view model stands for its current activity; any other object type gives
			// null.
			var activityViewModel = activityOrActivityDiffViewModel as ActivityViewModel;
			if (activityViewModel == null)
			{
				var activityDifferenceViewModel = activityOrActivityDiffViewModel as ActivityDifferenceViewModel;
				activityViewModel = (activityDifferenceViewModel == null) ? null : activityDifferenceViewModel.CurrentActivity;
			}

			// Ein Revisions-ActivityViewModel kann auf dem Projektplan vorhanden sein, ein Steuerfluss
			//	darauf führt aber zu keiner Transition.
			if (activityViewModel != null && !activityViewModel.IsRevisionViewModel)
			{
				return activityViewModel;
			}

			// Sonst wird null zurückgegeben.
			return null;
		}
	}
}
