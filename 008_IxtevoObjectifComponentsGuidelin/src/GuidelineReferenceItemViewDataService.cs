/*
 * Maps guideline reference items, each pointing at an element, to and from their view data and
 * creates new items. Reading copies the element's id and name and, when the element has a
 * stereotype, its stereotype hierarchy; the owner id comes from the parent chapter. Writing
 * resolves the element again from the id alone and saves the item. Creation attaches the item to a
 * chapter or element parent, sets an empty name and the global stereotype, and copies
 * ParentChapter into Chapter.
 */
namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDataServices
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using RiaFramework.RiaFilter;
	using RiaFramework.RiaServices;
	using EntityComponent.EntityExtensions;

	using GuidelineEntityWrapper;
	using GuidelineViewDatas;

	using IDomainEntityWrapper = RiaFramework.RiaServices.IDomainEntityWrapper;
	using EntityId = RiaFramework.RiaViewData.EntityId;
	using Entities = EntityComponent.Entities;
	using RiaSession = RiaFramework.RiaServices.RiaSession;
	using SessionExtension = ServiceComponent.ServerExtensions.SessionExtension;

	public class GuidelineReferenceItemViewDataService : EntityViewDataServiceBase<GuidelineReferenceItemViewData, GuidelineReferenceItem>
	{
		protected override void CopyFromEntity(RiaSession session, GuidelineReferenceItemViewData resultViewData, object parentEntity, GuidelineReferenceItem sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.Element != null && sourceEntity.Element.StereoType != null)
			{
				// The hierarchy is only read when the element has a stereotype.
				resultViewData.StereoTypeHierarchy = sourceEntity.Element.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				if (sourceEntity.Element != null)
				{
					resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
					// ElementName is not read back in CopyToEntity; only ElementId drives the
					// write.
					resultViewData.ElementName = sourceEntity.Element.Name;
				}
				if (sourceEntity.ParentChapter != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentChapter);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

		}

		protected override void CopyToEntity(RiaSession session, GuidelineReferenceItem targetEntity, GuidelineReferenceItemViewData sourceViewData)
		{
			// The element is looked up by the stored id, so changing the reference means changing
			// ElementId in the view data.
			targetEntity.Element = EntityService.QueryEntity<Entities.IElement>(session, sourceViewData.ElementId);

			session.SaveOrUpdate(targetEntity);
		}

		protected override GuidelineReferenceItem CreateEntity(RiaSession session, object parentEntity, GuidelineReferenceItemViewData sourceViewData)
		{
			GuidelineReferenceItem result = CreateEntity(session, parentEntity);

			// this is a hack which hacks the element saver to create the new element at all
			// At the moment name setting is checked against the not set status, not
			// against the null value, which implies an immediate hang in the element saver.
			result.Name = string.Empty;

			result.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(GuidelineReferenceItem));

			// For a chapter parent, both ParentChapter and Chapter end up pointing at that
			// chapter. For an element parent, Chapter receives whatever ParentChapter holds, since
			// this code does not set it on that path.
			result.Chapter = result.ParentChapter;
			return result;
		}

		protected override GuidelineReferenceItem CreateEntity(RiaSession session, object parentEntity)
		{
			GuidelineReferenceItem result = null;
			// A chapter parent sets ParentChapter, an element parent sets Instance.Parent, and
			// wrappers are unwrapped and dispatched again; any other parent yields null.
			if (parentEntity is GuidelineChapter)
			{
				GuidelineChapter parentChapter = (GuidelineChapter)parentEntity;
				result = new GuidelineReferenceItem(session);
				result.ParentChapter = parentChapter;
			}
			else if (parentEntity is Entities.IElement)
			{
				Entities.IElement parentElement = (Entities.IElement)parentEntity;
				result = new GuidelineReferenceItem(session);
				result.Instance.Parent = parentElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
	}
}
