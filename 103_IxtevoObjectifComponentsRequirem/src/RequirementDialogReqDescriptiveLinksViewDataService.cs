/*
 * Converts a requirement, or a requirement revision, into dialog view data that lists its
 * descriptive links, and writes edited links back. Reading gets the ChildReqDescriptiveLinks items
 * through GetItems with the caller's filter, and ViewDataServiceFactory turns them into child view
 * data. Writing saves the requirement and then syncs its owned link list. CreateEntity builds a
 * new requirement attached to whichever kind of parent it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	public class RequirementDialogReqDescriptiveLinksViewDataService : EntityAndRevisionViewDataServiceBase<RequirementDialogReqDescriptiveLinksViewData, Requirement, RequirementRevision>
	{
		protected override void CopyFromEntity(RiaSession session, RequirementDialogReqDescriptiveLinksViewData resultViewData, object parentEntity, Requirement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int sublevelDepth = Math.Max(0, depth - 1);

			if (sourceEntity != null)
			{
				GrandChildCounts sublevelInfo = null;
				// Grandchild counts are fetched only at depth 1. At any other depth, null is
				// passed on to the collection query.
				if (depth == 1)
				{
					EntityId id = EntityService.GetEntityId(session, sourceEntity);
					sublevelInfo = GetGrandChildCounts(session, id);
				}
				// The collection is requested under the property name "ChildReqDescriptiveLinks",
				// with the same filter that is then passed down to the child query.
				var child_childReqDescriptiveLinks = GetItems(session, sourceEntity.ChildReqDescriptiveLinks, "ChildReqDescriptiveLinks", filter);
				resultViewData.ChildReqDescriptiveLinks = ViewDataServiceFactory.QueryViewDataCollection<ReqDescriptiveUrlViewData>(session, child_childReqDescriptiveLinks, depth, filter, sublevelInfo);

				// The owner is resolved as in the diagram service: Package first, then
				// ParentAsPattern, and otherwise left unset.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Links load the same way as in CopyFromEntity, but the revision path sets no owner id.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, RequirementDialogReqDescriptiveLinksViewData resultViewData, object parentEntity, RequirementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int sublevelDepth = Math.Max(0, depth - 1);

			if (sourceEntity != null)
			{
				GrandChildCounts sublevelInfo = null;
				if (depth == 1)
				{
					EntityId id = EntityService.GetEntityId(session, sourceEntity);
					sublevelInfo = GetGrandChildCounts(session, id);
				}
				var child_childReqDescriptiveLinks = GetItems(session, sourceEntity.ChildReqDescriptiveLinks, "ChildReqDescriptiveLinks", filter);
				resultViewData.ChildReqDescriptiveLinks = ViewDataServiceFactory.QueryViewDataCollection<ReqDescriptiveUrlViewData>(session, child_childReqDescriptiveLinks, depth, filter, sublevelInfo);
			}
		}

		protected override void CopyToEntity(RiaSession session, Requirement targetEntity, RequirementDialogReqDescriptiveLinksViewData sourceViewData)
		{
			// The requirement itself is saved before its owned link list is reconciled with the
			// links in the view data.
			session.SaveOrUpdate(targetEntity);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildReqDescriptiveLinks, sourceViewData.ChildReqDescriptiveLinks);
		}

		protected override Requirement CreateEntity(RiaSession session, object parentEntity)
		{
			Requirement newEntity = null;
			// Parent kinds are tested in order, so a parent that passes more than one test takes
			// the first branch. For example, a parent that is both IPackage and IElement sets
			// Package.
			if (parentEntity is IPackage)
			{
				var package = parentEntity as IPackage;
				newEntity = new Requirement(session);
				newEntity.Package = package;
			}
			else if (parentEntity is Pattern)
			{
				var container = parentEntity as Pattern;
				newEntity = new Requirement(session);
				newEntity.ParentAsPattern = container;
			}
			else if (parentEntity is IElement)
			{
				var container = parentEntity as IElement;
				newEntity = new Requirement(session);
				newEntity.Instance.Parent = container;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return newEntity;
		}

		/// <summary>
		/// Reports true to the base class for every requirement handled by this service.
		/// </summary>
		protected override bool IgnoreVersionConflicts
		{
			get { return true; }
		}
	}
}
