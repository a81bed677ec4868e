/*
 * Fills the earned value settings dialog from an activity and writes dialog edits back to it.
 * Reading gathers the revision points of the first root activity of the activity's project and
 * copies the project's calculation mode and planning revision point. It then hands those points to
 * the factory for ProjectPlanRevisionViewData. Writing detaches, swaps or updates the project
 * depending on how the dialog's ProjectId compares with the current one, then saves the activity.
 * New activities are linked to whichever kind of parent is passed in before an identifier is
 * generated for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using IElement = Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
	/// <summary>
	/// <para>
	/// Provides ViewData (de-)serialization for entities of type <see cref="Activity"/>.
	/// </para>
	///
	/// <para>
	/// The ViewData type is <see cref="EarnedValueCalculationSettingsDialogData"/>.
	/// </para>
	/// </summary>
	public class EarnedValueCalculationSettingsDialogDataService : EntityViewDataServiceBase<EarnedValueCalculationSettingsDialogData,Activity>
	{
        #region EntityViewDataServiceBase<EarnedValueCalculationSettingsDialogData,Activity> overrides

		protected override void CopyFromEntity(RiaSession session, EarnedValueCalculationSettingsDialogData resultViewData, Object parentEntity, Activity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
			Int32 childDepth = Math.Max(0, depth - 1);
			// Starts empty, so the revision point collection at the end is empty when there is no
			// source, no project or no root activity.
			IEnumerable<RevisionPoint> teste =  new List<RevisionPoint>();

			if (sourceEntity != null)
			{
				var project = sourceEntity.Project;
				if (project != null && project.RootActivities.FirstOrDefault() != null) {
					// The fixed range from 1800 to 2100 spans the revisions of the first root
					// activity; they are sorted by revision point id, highest first, and that
					// order carries into the view data list.
					List<ActivityRevision> rev = project.RootActivities.FirstOrDefault().GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1))
						.OrderByDescending(ar => ar.ActivityRevisionPointId).ToList();

					List<RevisionPoint> listaRevPoint = new List<RevisionPoint>();
					foreach (var item in rev)
					{
						// One query per revision, keyed by the point id as text with version 0;
						// two revisions that share a point id put the same point in the list
						// twice.
						listaRevPoint.Add(session.QueryEntity<RevisionPoint>(new EntityId(typeof(RevisionPoint), item.ActivityRevisionPointId.ToString(), 0L)));
					}

					teste = listaRevPoint;
				}
			}


			if (sourceEntity != null)
			{
				// Grandchild counts are requested only when exactly one level is asked for.
				if (depth == 1)
				{
					EntityId ownerId = session.GetEntityId(sourceEntity);
					this.GetGrandChildCounts(session, ownerId);
				}

				// Without a project, the mode, planning revision point and ProjectId keep whatever
				// values the view data already had.
				if (sourceEntity.Project != null)
				{
					resultViewData.EarnedValueCalculationMode = sourceEntity.Project.EarnedValueCalculationMode;
					resultViewData.PlanningRevisionPointId = sourceEntity.Project.PlanningRevisionPoint;
					resultViewData.ProjectId = session.GetEntityId(sourceEntity.Project);
				}

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
			else if (parentEntity != null)
			{
				// With no source entity, the owner falls back to the parent.
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}

			resultViewData.ProjectPlanRevisionPoints = ViewDataServiceFactory.QueryViewDataCollection<ProjectPlanRevisionViewData>(session, teste, depth, filter);

		}

		protected override void CopyToEntity(RiaSession session, Activity targetEntity, EarnedValueCalculationSettingsDialogData sourceViewData)
		{

	        // Current project id, or null when there is no project; it is compared below with the
	        // dialog's ProjectId.
	        EntityId teste = targetEntity.Project == null ? null : session.GetEntityId(targetEntity.Project);

	        // A null ProjectId detaches the project; a ProjectId that differs beyond its version
	        // loads and attaches that project without touching its settings.
	        if (sourceViewData.ProjectId == null)
	        {
		        targetEntity.Project = null;
	        }
	        else if (!sourceViewData.ProjectId.EqualsIgnoreVersion(teste))
	        {
		        targetEntity.Project = session.QueryEntity<Project>(sourceViewData.ProjectId);
	        }
	    
			else if (teste == sourceViewData.ProjectId)
			{
                // Reached when both ids name the same project; the mode and planning revision
                // point are written and saved only when the == comparison also holds, otherwise a
                // version conflict is thrown.
                targetEntity.Project.EarnedValueCalculationMode = sourceViewData.EarnedValueCalculationMode;
                targetEntity.Project.PlanningRevisionPoint = sourceViewData.PlanningRevisionPointId;
                session.SaveOrUpdate(targetEntity.Project);
            }
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

            // The activity is saved in every branch that does not throw.
            session.SaveOrUpdate(targetEntity);
		}

		protected override Activity CreateEntity(RiaSession session, Object parentEntity, EarnedValueCalculationSettingsDialogData sourceViewData)
		{
			// The parent link is set before the identifier is generated, so the generator receives
			// the activity with its parent in place.
			var temp = CreateEntity(session, parentEntity);
			temp.Identifier = GenerateActivityIdentifier(session, temp);
			return temp;
		}

		#endregion

		#region EntityViewDataServiceBase<EarnedValueCalculationSettingsDialogData,Activity> overloads

		protected override Activity CreateEntity(RiaSession session, Object parentEntity)
		{
			Activity res = null;

			// Parent kinds are tested in this order: an Activity, Project or Pattern sets the
			// matching parent property, an IElement takes the activity into its owned elements,
			// and a wrapper is unwrapped and tried again; any other parent yields null.
			if (parentEntity is Activity)
			{
				Activity activity = (Activity)parentEntity;
				res = new Activity();
				res.Parent = activity;
			}
			else if (parentEntity is Project)
			{
				Project project = (Project)parentEntity;
				res = new Activity();
				res.ParentAsProject = project;
			}
			else if (parentEntity is Pattern)
			{
				Pattern pattern = (Pattern)parentEntity;
				res = new Activity();
				res.ParentAsPattern = pattern;
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				res = new Activity();
				element.AddItemToOwnedElements(res);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				res = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return res;
		}

		#endregion

		#region helper methods

        private static string GenerateActivityIdentifier(RiaSession session, Activity activity)
        {
            // The identifier is derived from the activity's stereotype together with the activity
            // itself.
            return IdentifierGeneration.GenerateIdentifier(session, activity.StereoType, activity, true);
        }

		#endregion

	}
}
