/*
 * Four post-import services run after an import's system merge. Each is first asked through
 * CanExecutePostSystemMergeOperation whether the current import configuration applies, and is then
 * given the inserted, updated and deleted entity ids. The realize-requirement service recalculates
 * workload on activities linked to requirements and fires an imported state transition on those
 * relationships. The activity update service clears actual work and cost figures on copied
 * activities and regenerates identifiers for activities inserted by project or variant imports.
 * The realize-package service keeps one realize-package relationship per parent activity,
 * favouring the last inserted one, and the kanban service maps a board's XML state-group settings
 * onto the shared kanban post-import base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Actions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PostImportServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.PostImportServices
{
    /// <summary>
    /// Class PostImportActivityRealizeRelationship.
    /// </summary>
    /// <seealso cref="Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.PostImportServiceBase" />
    public class PostImportActivityRealizeRelationship : PostImportServiceBase
    {
        #region Methods

        /// <summary>
        /// Determines whether this instance can execute post system merge operation.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="importContextBase">The import context base.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute post system merge operation; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // Migration merges are rejected first, so the copy and merge-context checks below
            // never apply to them.
            if (IsMigrateMerge(importContextBase))
            {
                return false;
            }

            if (importContextBase.Configuration.IsCopyOperation)
            {
                return false;
            }
            // A normal import into the same variant is skipped; every other non-migration,
            // non-copy import returns true.
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.NormalImportInSameVariant)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Executes the post system merge operation.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="importContextBase">The import context base.</param>
        /// <param name="insertedEntities">The inserted entities.</param>
        /// <param name="updatedEntities">The updated entities.</param>
        /// <param name="deletedEntities">The deleted entities.</param>
        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            // The three id sets are walked as one sequence, so an id that appears in more than one
            // set is handled once per occurrence.
            foreach (EntityId entityId in insertedEntities.Concat(updatedEntities.Concat(deletedEntities)))
            {
                // Ids typed with the concrete relationship type are queried directly; ids typed as
                // the generic dependency interface take the branch below and are checked for the
                // relationship subtype.
                if (entityId.EntityTypeId == typeof(ActivityRealizeReqRship).FullName)
                {
                    ActivityRealizeReqRship realizeReqRship = session.QueryEntity<ActivityRealizeReqRship>(entityId);
                    // An id that resolves to no entity in the session is skipped.
                    if (realizeReqRship != null)
                    {
                        if (realizeReqRship.Activity != null)
                        {
                            // Workload is recomputed on the activity side of the relationship
                            // before the state transition fires.
                            CopyWorkloadFromRequirementsAction.UpdateWorkload(session, realizeReqRship.Activity);
                        }

                        // Fires the state-machine transition named "RealizeRelationshipImported"
                        // on the relationship's underlying instance.
                        StateHandler.ChangeState(session, realizeReqRship.Instance, "RealizeRelationshipImported");
                    }
                }
                else if (entityId.EntityTypeId == typeof(IDomainDependency).FullName)
                {
                    IDomainDependency dependency = session.QueryEntity<IDomainDependency>(entityId);

                    // Only dependencies whose subtype name matches the realize-requirement
                    // relationship are handled; other dependency kinds are ignored.
                    if (dependency != null && dependency.SubtypeName == typeof(ActivityRealizeReqRship).FullName)
                    {
                        // The same id is queried again as the typed wrapper so that its activity
                        // can be reached.
                        ActivityRealizeReqRship realizeReqRship = session.QueryEntity<ActivityRealizeReqRship>(entityId);
                        if (realizeReqRship.Activity != null)
                        {
                            CopyWorkloadFromRequirementsAction.UpdateWorkload(session, realizeReqRship.Activity);
                        }
                        // In this branch the transition is applied to the dependency object
                        // itself, not to a wrapper's instance.
                        StateHandler.ChangeState(session, dependency, "RealizeRelationshipImported");
                    }
                }
            }
        }

        #endregion
    }



	/// <summary>
	/// Post-import service for inserted activities: it resets actual figures on copies and
	/// renumbers identifiers for project and variant imports.
	/// </summary>
	public class PostImportActivityUpdateService : PostImportServiceBase
	{
		#region Methods

		/// <summary>
		/// Unlike the realize-requirement service, copy operations are not rejected here; Execute
		/// handles them by resetting actuals.
		/// </summary>
		public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
		{
			if (IsMigrateMerge(importContextBase))
			{
				return false;
			}
			if (importContextBase.Configuration.MergeContext == VariantMergeContext.NormalImportInSameVariant)
			{
				return false;
			}

			return true;
		}

		public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase,
			IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
		{
			// ProjectImport and VariantImportInNewVariant count as project-or-variant imports.
			// VariantImportInProject and MergeVariant count as variant imports, which additionally
			// need IsVariantInProject before identifiers are regenerated.
			ImportType importType = importContextBase.Configuration.ImportType;
			bool isProjectOrVariantImport = (importType == ImportType.ProjectImport || importType == ImportType.VariantImportInNewVariant);
			bool isVariantImport = (importType == ImportType.VariantImportInProject || importType == ImportType.MergeVariant);
			// Only inserted ids of the Activity type are used. ToList fixes the id list, but the
			// Select stays lazy, so every enumeration of insertedActivities queries the session
			// again, once for the reset and once for the identifier update.
			IEnumerable<Activity> insertedActivities = insertedEntities.Where(id => id.EntityTypeId == typeof(Activity).FullName).ToList()
				.Select(id => session.QueryEntity<Activity>(id)).Where(a => a != null);
			// Copy operations reset actuals regardless of import type, and this happens before the
			// identifier check.
			if (importContextBase.Configuration.IsCopyOperation)
			{
				ResetActualWorkload(session, insertedActivities);
			}
			// Example: a VariantImportInProject with IsVariantInProject false returns here, so a
			// copied activity keeps its imported identifier but has its actuals cleared; an
			// ActivityImport never reaches the identifier update.
			if (!(isProjectOrVariantImport || (isVariantImport && importContextBase.Configuration.IsVariantInProject)))
			{
				return;
			}
			UpdateActivityIdentifiers(session, insertedActivities);
		}

		/// <summary>
		/// Clears everything recorded as actually spent so a copied activity starts fresh.
		/// Remaining work is set to the planned workload, so a workload of 40 gives remaining 40
		/// and actual 0.
		/// </summary>
		private static void ResetActualWorkload(RiaSession session, IEnumerable<Activity> insertedActivities)
		{
			foreach (Activity activity in insertedActivities)
			{
				if (activity == null)
				{
					continue;
				}
				activity.ActualWorkTime = 0;
				activity.RemainingWorkTime = activity.Workload;
				activity.ExternalPersonalActualCosts = 0;
				activity.ExternalPersonalActualCumulatedCosts = 0;
				activity.InternalPersonalActualCosts = 0;
				activity.InternalPersonalActualCumulatedCosts = 0;
				activity.AdditionalActualCumulatedCosts = 0;
				activity.AdditionalActualCosts = 0;
				// Each cost entry loses its registration date and actual amount, but the entries
				// themselves remain on the activity.
				activity.ActivityCosts.ForEach(a => a.RegistrationDate = null);
				activity.ActivityCosts.ForEach(a => a.ActualCosts = 0);
				session.SaveOrUpdate(activity);
			}
		}

		/// <summary>
		/// Regenerates identifiers one activity at a time, in the order of the inserted ids.
		/// </summary>
		private static void UpdateActivityIdentifiers(RiaSession session, IEnumerable<Activity> insertedActivities)
		{
			bool identifierSessionDataInitialized = false;
			HashSet<long> processedActivityIds = new HashSet<long>();

			foreach (Activity activity in insertedActivities)
			{
				if (activity == null)
				{
					continue;
				}
				UpdateActivityIdentifier(session, activity, ref identifierSessionDataInitialized);
				processedActivityIds.Add(activity.Id);
			}
		}

		private static void UpdateActivityIdentifier(RiaSession session, Activity activity, ref bool identifierSessionDataInitialized)
		{
			// The imported identifier is overwritten by a freshly generated one based on the
			// activity's stereotype.
			activity.Identifier = IdentifierGeneration.GenerateIdentifier(session,
				activity.StereoType, activity, true);
			session.SaveOrUpdate(activity);
		}

		#endregion
	}



	/// <summary>
	/// Class PostImportActivityRealizePackageRshipUpdateService.
	/// </summary>
	/// <seealso cref="Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.PostImportServiceBase" />
	public class PostImportActivityRealizePackageRshipUpdateService : PostImportServiceBase
	{
		#region Methods
		
		/// <summary>
		/// Determines whether this instance can execute post system merge operation.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="importContextBase">The import context base.</param>
		/// <returns>
		///   <c>true</c> if this instance can execute post system merge operation; otherwise, <c>false</c>.
		/// </returns>
		public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
		{
			// Normal same-variant imports are rejected; after that the decision depends only on
			// the import type.
			if (importContextBase.Configuration.MergeContext == VariantMergeContext.NormalImportInSameVariant)
			{
				return false;
			}
			switch (importContextBase.Configuration.ImportType)
			{
				// Unset and ActivityImport never run this service.
				case ImportType.Unset:
				case ImportType.ActivityImport:
					return false;
				case ImportType.VariantImportInProject:
					// A variant import into a project runs only when the configuration marks the
					// variant as in the project.
					return importContextBase.Configuration.IsVariantInProject;
				case ImportType.VariantImportInNewVariant:
					// An import into a new variant runs unless it is a copy operation.
					return !importContextBase.Configuration.IsCopyOperation;
				default:
					// Every other import type, such as ProjectImport or MergeVariant, runs the
					// service.
					return true;
			}
		}
		
		/// <summary>
		/// Executes the post system merge operation.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="importContextBase">The import context base.</param>
		/// <param name="insertedEntities">The inserted entities.</param>
		/// <param name="updatedEntities">The updated entities.</param>
		/// <param name="deletedEntities">The deleted entities.</param>
		/// <exception cref="ArgumentNullException">session</exception>
		public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities,
			IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
		{
			if (session == null)
			{
				throw new ArgumentNullException(nameof(session));
			}
			// Only relationships inserted by this import are collected; updated and deleted ids
			// are not considered.
			IList<ActivityRealizePackageRship> insertedBacklogs = GetInsertedBacklogs(session, insertedEntities);
			if (!insertedBacklogs.Any())
			{
				return;
			}
			
			// Parents are grouped, and only those whose full child collection, including
			// pre-existing relationships, holds more than one relationship are trimmed. Example: a
			// parent had A and the import inserted B then C; the group holds B and C, C is last,
			// so A and B are removed and C stays.
			foreach (IGrouping<Activity, ActivityRealizePackageRship> activityBacklogGroup in 
				insertedBacklogs.GroupBy(b => b.ParentActivity).Where(b => b.Key.ChildActivityRealizePackageRships.Count > 1))
			{
				// GroupBy keeps source order within a group, so Last() is the relationship whose
				// id came last in the inserted sequence.
				ActivityRealizePackageRship lastInsertedBacklog = activityBacklogGroup.Last();
				foreach (ActivityRealizePackageRship otherBacklog in activityBacklogGroup.Key.ChildActivityRealizePackageRships
					.Where(b => b != lastInsertedBacklog))
				{
					otherBacklog.Remove();
				}
			}
		}

		/// <summary>
		/// Turns inserted ids into loaded relationships. A null id sequence gives an empty list,
		/// and ids that resolve to nothing are dropped.
		/// </summary>
		private static IList<ActivityRealizePackageRship> GetInsertedBacklogs(RiaSession session, IEnumerable<EntityId> insertedEntityIds)
		{
			if (session == null)
			{
				throw new ArgumentNullException(nameof(session));
			}
			IList<ActivityRealizePackageRship> result = new List<ActivityRealizePackageRship>();
			if (insertedEntityIds == null)
			{
				return result;
			}
			foreach (EntityId entityId in insertedEntityIds.Where(EnitityPredicate))
			{
				ActivityRealizePackageRship relationship = session.QueryEntity<ActivityRealizePackageRship>(entityId);
				if (relationship == null)
				{
					continue;
				}
				result.Add(relationship);
			}

			return result;
		}

		private static bool EnitityPredicate(EntityId entityId)
		{
			// Null ids are excluded, and the type name must match exactly.
			return entityId != null && entityId.EntityTypeId == EntityFullName;
		}


		#endregion

		#region Members
		/// <summary>
		/// The type name is computed once and reused by the predicate for every id.
		/// </summary>
		private static readonly string EntityFullName = typeof(ActivityRealizePackageRship).FullName;

		#endregion
	}



    /// <summary>
    /// Class ActivityKanbanBoardSettingsPostImportService.
    /// </summary>
    /// <seealso cref="Ixtevo.Objectif.Components.CoreComponent.CoreServices.PostImportServices.KanbanBoardSettingsPostImportServiceBase{Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard, Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings.KanbanBoardStateGroupList, Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings.KanbanBoardStateGroup}" />
    public class ActivityKanbanBoardSettingsPostImportService : KanbanBoardSettingsPostImportServiceBase<KanbanBoard, KanbanBoardStateGroupList, KanbanBoardStateGroup>
    {
        /// <summary>
        /// Deserializes the settings.
        /// </summary>
        /// <param name="xmlSettings">The XML settings.</param>
        /// <returns>Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings.KanbanBoardStateGroupList.</returns>
        public override KanbanBoardStateGroupList DeserializeSettings(string xmlSettings)
        {
            // The settings XML is parsed by the static FromXml into a group list;
            // SerializeSettings writes it back through the matching ToXml.
            return KanbanBoardStateGroup.FromXml(xmlSettings);
        }

        /// <summary>
        /// Gets the state groups.
        /// </summary>
        /// <param name="groupList">The group list.</param>
        /// <returns>List&lt;Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings.KanbanBoardStateGroup&gt;.</returns>
        public override List<KanbanBoardStateGroup> GetStateGroups(KanbanBoardStateGroupList groupList)
        {
            // Returns the group list's own list, so changes made by the base class act on the
            // deserialized settings.
            return groupList.KanbanBoardStateGroups;
        }

        /// <summary>
        /// Gets the project groups.
        /// </summary>
        /// <param name="stateGroup">The state group.</param>
        /// <returns>List&lt;System.String&gt;.</returns>
        public override List<string> GetProjectGroups(KanbanBoardStateGroup stateGroup)
        {
            return stateGroup.ProjectGroupIds;
        }

        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <param name="contextKanbanBoard">The context kanban board.</param>
        /// <returns>System.String.</returns>
        public override string GetSettings(KanbanBoard contextKanbanBoard)
        {
            // The board's StateGroups property holds the raw XML string that DeserializeSettings
            // parses.
            return contextKanbanBoard.StateGroups;
        }

        /// <summary>
        /// Sets the project groups.
        /// </summary>
        /// <param name="stateGroup">The state group.</param>
        /// <param name="projectGroups">The project groups.</param>
        public override void SetProjectGroups(KanbanBoardStateGroup stateGroup, List<string> projectGroups)
        {
            // The list reference is replaced rather than copied into the existing list.
            stateGroup.ProjectGroupIds = projectGroups;
        }

        /// <summary>
        /// Serializes the settings.
        /// </summary>
        /// <param name="contextKanbanBoard">The context kanban board.</param>
        /// <param name="settings">The settings.</param>
        public override void SerializeSettings(KanbanBoard contextKanbanBoard, KanbanBoardStateGroupList settings)
        {
            // Writes back into StateGroups, the same property GetSettings reads.
            contextKanbanBoard.StateGroups = KanbanBoardStateGroup.ToXml(settings);
        }
    }
}
