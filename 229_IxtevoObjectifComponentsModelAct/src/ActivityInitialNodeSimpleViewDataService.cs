/*
 * Fills the simple view data for an activity initial node from either a live entity or one of its
 * revisions. Layout values and the stereotype are read from the wrapped Instance. Both copy
 * methods are overrides called by the base service, which supplies the session that EntityService
 * uses to turn referenced entities into ids. Only the live-entity path sets the owner id.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
	#region Using Directive(s)

	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
	using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
	using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using System;
	using System.Collections.Generic;

	#endregion

	public class ActivityInitialNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<ActivityInitialNodeSimpleViewData, ActivityInitialNode, ActivityInitialNodeRevision>
	{
		#region Protected Methods

		/// <summary>
		/// When sourceEntity is null, only OwnerEntityId is set, and it comes from parentEntity, so
		/// a node with no entity yet still records the owner it was placed under. With both null,
		/// the view data is left untouched.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ActivityInitialNodeSimpleViewData resultViewData, object parentEntity, ActivityInitialNode sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				// StereoTypeId and StereoTypeName are set together and only when a stereotype
				// exists; otherwise they keep whatever the view data already held.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.ActivityDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
				}
			}
			else if(parentEntity!=null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Mirrors CopyFromEntity for a revision, but never sets OwnerEntityId and does nothing at
		/// all when sourceEntity is null.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ActivityInitialNodeSimpleViewData resultViewData, object parentEntity, ActivityInitialNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
			}
		}

		#endregion
	}
}
