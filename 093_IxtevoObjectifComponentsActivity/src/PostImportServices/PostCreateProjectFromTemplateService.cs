/*
 * Runs after an import in CreateProject or CreateActivity mode and moves each newly inserted
 * project in time: every activity under one of the project's root activities is shifted by the
 * same number of days. The target date is the project's configured start date if there is one;
 * otherwise it is tomorrow, advanced to the weekday of the earliest root activity. After shifting,
 * the session is flushed and the activities are rescheduled per root. Activities derived from job
 * flow are rescheduled one by one first, then each whole root group goes through ProjectScheduler.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.PostImportServices
{
	/// <summary>
	/// This is a defined service which shifts the project dates to the configured start date or, by default, into the future.
	/// </summary>
	public class PostCreateProjectFromTemplateService : PostImportServiceBase
	{
		public override bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase)
		{
			// Migration and database-creation imports are excluded before the import mode is
			// checked.
			if (IsCreateMigration(importContextBase) || IsCreateDatabase(importContextBase))
			{
				return false;
			}
			else if (importContextBase.Configuration.ImportMode != ImportMode.CreateProject &&
				importContextBase.Configuration.ImportMode != ImportMode.CreateActivity)
			{
				return false;
			}
			return true;
		}

		 
		public override void ExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase,
						   IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities,
						   IEnumerable<EntityId> deletedEntities)
		{
			CreateOrgOrProjectImportSettings settings = importContextBase.Configuration.CreateOrgOrProjectImportSettings;
			// ToList materializes the inserted project ids before the loop starts querying and
			// flushing the session.
			foreach (var projectId in insertedEntities.Where(id => id.EntityTypeId == typeof(Project).FullName).ToList())
			{
				var project = session.QueryEntity<Project>(projectId);
				if (project == null || project.RootActivities.Count == 0)
				{
					// Projects without root activities are skipped, which also guarantees that the
					// Min below has at least one element.
					continue; //This will only happen if there is something wrong with the import.
				}
				DateTime? startDate = null;
				DateTime projectStartDate;
				if (settings != null && settings.ProjectStartDates != null &&
					settings.ProjectStartDates.TryGetValue(project.Ouid, out projectStartDate))
				{
					startDate = projectStartDate;
				}
				// The earliest root start date is the anchor: it is the date that lands on the
				// target date, and every other activity keeps its distance from it.
				var firstDate = project.RootActivities.Select(a => a.StartDate).Min();
				DateTime date;
				double dateDiff;
				if (!startDate.HasValue)
				{
					date = DateTime.Now.Date.AddDays(1);   // default to tomorrow.
				}
				else
				{
					date = startDate.Value;
				}
				if (!startDate.HasValue)
				{
					// Example: if tomorrow is a Tuesday and the earliest root start is a Friday,
					// the date moves to Wednesday, Thursday and then Friday, so it takes at most
					// six steps.
					while (date.DayOfWeek != firstDate.DayOfWeek)   //Force start date to be on the same weekday as the project.
					{
						date = date.AddDays(1);
					}

					date = date.Add(firstDate.TimeOfDay);
					// The difference is counted between dates only, so it is a whole number of
					// days and activity times of day stay unchanged.
					dateDiff = (date.Date - firstDate.Date).TotalDays;
				}
				else
				{
					// A configured start keeps its time component, so the shift can be fractional:
					// a configured 00:00 against an earliest start at 08:00 the day before gives
					// 16/24 ≈ 0.667 days, moving every activity 16 hours later.
					dateDiff = (date - firstDate).TotalDays;
				}

				// Both maps are keyed by root activity id; the second one collects only the
				// DerivedFromJobFlow activities of each root.
				var activitiesOnRoot = new Dictionary<long, List<Activity>>();
				var activitiesOnRootElementWithPrecedences = new Dictionary<long, List<Activity>>();
				foreach (var activity in project.GetActivitiesWithChildren(session))
				{
					// An activity belongs to a root when its hierarchical owner id starts with the
					// root's id; activities matching no root are neither shifted nor rescheduled.
					if (project.RootActivities.Any(r => activity.HierarchicalOwnerId.StartsWith(r.HierarchicalOwnerId)))
					{
						if (activity.RestrictionDate != null)
						{
							activity.RestrictionDate = activity.RestrictionDate.Value.AddDays(dateDiff);
						}
						activity.StartDate = activity.StartDate.AddDays(dateDiff);
						activity.EndDate = activity.EndDate.AddDays(dateDiff);

						// If several roots match as a prefix, the first one in RootActivities is
						// used; the check above guarantees that a match exists, so the 0 fallback
						// is not reached.
						var root = project.RootActivities.FirstOrDefault(r => activity.HierarchicalOwnerId.StartsWith(r.HierarchicalOwnerId));
						var rootId = root == null ? 0 : root.Id;
						if (!activitiesOnRoot.ContainsKey(rootId))
						{
							activitiesOnRoot.Add(rootId, new List<Activity>());
						}
						activitiesOnRoot[rootId].Add(activity);

						if (activity.SchedulingKind == ActivitySchedulingKind.DerivedFromJobFlow)
						{
							if (!activitiesOnRootElementWithPrecedences.ContainsKey(rootId))
							{
								activitiesOnRootElementWithPrecedences.Add(rootId, new List<Activity>());
							}
							activitiesOnRootElementWithPrecedences[rootId].Add(activity);
						}
					}
				}
				if (activitiesOnRootElementWithPrecedences.Any())
				{
					session.Flush();  // Flush because the dates must be updated in the database so all controls of precedences find all activities.
					foreach (var activities in activitiesOnRootElementWithPrecedences.Select(kvp => kvp.Value))
					{
						if (activities.Any())
						{
							// Each root group shares one handler built from its first activity.
							// StartsAt activities get the start-based scheduler and all other
							// restrictions get the duration-based one; the last argument is true
							// only for Modifiable calculation mode.
							var boundaryConstraintsCalculator = new SchedulingCoreObjectsHandler(session, project, activities.First(), false);
							foreach (var activityElement in activities)
							{
								BaseActivityDateScheduler taskPrecedenceScheduler;
								if (activityElement.Restriction == ActivityRestrictionKind.StartsAt)
								{
									taskPrecedenceScheduler = new SingleStartActivityDateScheduler(boundaryConstraintsCalculator, activityElement, activityElement.CalculationMode == ActivityCalculationMode.Modifiable);
								}
								else
								{
									taskPrecedenceScheduler = new SingleDurationActivityDateScheduler(boundaryConstraintsCalculator, activityElement, activityElement.CalculationMode == ActivityCalculationMode.Modifiable);
								}
								taskPrecedenceScheduler.Schedule();
							}
						}
					}
				}

				// This pass runs for every root group, including the job-flow activities already
				// scheduled above, with a new handler per group.
				if (activitiesOnRoot.Count > 0)
				{
					session.Flush();  // Flush because the dates must be updated in the database so all controls of precedences find all activities.
					foreach (var activities in activitiesOnRoot.Select(kvp => kvp.Value))
					{
						if (activities.Any())
						{
							var scheduler = new ProjectScheduler(new SchedulingCoreObjectsHandler(session, project, activities.First()));
							scheduler.ScheduleActivityDates(activities);
						}
					}
				}
			}
		}  
	}
}
