/*
 * Decides whether a '|'-separated stereotype hierarchy contains a milestone segment, so
 * "Task|Milestone" gives true, and null or empty gives false.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services
{
	internal static class ActivityViewModelService
	{
		public static bool IsMilestone(string stereotypeHierarchy)
		{
			if (string.IsNullOrEmpty(stereotypeHierarchy))
			{
				return false;
			}
			var stereotypes = stereotypeHierarchy.Split('|');
			// Segments must match exactly, so "Milestones" or "milestone" does not count.
			return stereotypes.Contains("Milestone") || stereotypes.Contains("MilestoneReference");
		}
	}
}
