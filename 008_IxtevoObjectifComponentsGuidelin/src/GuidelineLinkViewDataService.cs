/*
 * Maps guideline links to and from their view data and creates new link entities. Reading copies
 * the URL and the instance name, and sets the owner id from the link's chapter, or from the parent
 * when there is no link. Writing normalises the name, copies the URL and name onto the entity and
 * saves it. Creation attaches the new link to a chapter or element parent, unwrapping wrapper
 * parents, then sets an empty name and the global link stereotype.
 */
namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDataServices
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using RiaFramework.RiaFilter;
	using RiaFramework.RiaServices;

	using GuidelineEntityWrapper;
	using GuidelineViewDatas;

	using IDomainEntityWrapper = RiaFramework.RiaServices.IDomainEntityWrapper;
	using EntityId = RiaFramework.RiaViewData.EntityId;
	using RiaSession = RiaFramework.RiaServices.RiaSession;
	using Entities = EntityComponent.Entities;
	using SessionExtension = ServiceComponent.ServerExtensions.SessionExtension;

	public class GuidelineLinkViewDataService : EntityViewDataServiceBase<GuidelineLinkViewData, GuidelineLink>
	{
		protected override void CopyFromEntity(RiaSession session, GuidelineLinkViewData resultViewData, object parentEntity, GuidelineLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Url = sourceEntity.Url;
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Chapter != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Chapter);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, GuidelineLink targetEntity, GuidelineLinkViewData sourceViewData)
		{
			// Hack to get the Elementsaver to persist the changes.
			if (string.IsNullOrEmpty(sourceViewData.Name))
			{
				// A null name becomes an empty string and an empty one is kept as it is. The view
				// data object itself is changed, not only the entity.
				sourceViewData.Name = string.Empty;
			}

			targetEntity.Url = sourceViewData.Url;
			// The name goes to the entity's Instance, the same place CopyFromEntity reads it from.
			targetEntity.Instance.Name = sourceViewData.Name;

			session.SaveOrUpdate(targetEntity);
		}

		protected override GuidelineLink CreateEntity(RiaSession session, object parentEntity, GuidelineLinkViewData sourceViewData)
		{
			GuidelineLink result = CreateEntity(session, parentEntity);

			// this is a hack which hacks the element saver to create the new element at all
			// At the moment name setting is checked against the not set status, not
			// against the null value, which implies an immediate hang in the element saver.
			result.Name = string.Empty;

			result.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(GuidelineLink));

			return result;
		}

		protected override GuidelineLink CreateEntity(RiaSession session, object parentEntity)
		{
			GuidelineLink result = null;
			// A chapter parent is tested before an element parent; a null parent fails both tests
			// and reaches GetType.
			if (parentEntity is GuidelineChapter)
			{
				GuidelineChapter parentChapter = (GuidelineChapter)parentEntity;
				result = new GuidelineLink(session);
				result.Chapter = parentChapter;
			}
			else if (parentEntity is Entities.IElement)
			{
				Entities.IElement elementParent = (Entities.IElement)parentEntity;
				result = new GuidelineLink(session);
				result.Instance.Parent = elementParent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrappers are unwrapped and dispatched again; an unmatched parent yields null,
				// which the view-data overload then dereferences.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
	}
}
