/*
 * Fills the pane view of a guideline reference item from the element it points at: the stereotype
 * hierarchy, the element's name and id, and its stereotype's id and name. The owner id comes from
 * the item's parent chapter, or from the parent entity when no item is given.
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

	using EntityId = RiaFramework.RiaViewData.EntityId;
	using RiaSession = RiaFramework.RiaServices.RiaSession;

	public class GuidelinePaneReferenceItemViewDataService : EntityViewDataServiceBase<GuidelinePaneReferenceItemViewData, GuidelineReferenceItem>
	{
		protected override void CopyFromEntity(RiaSession session, GuidelinePaneReferenceItemViewData resultViewData, object parentEntity, GuidelineReferenceItem sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.Element != null && sourceEntity.Element.StereoType != null)
			{
				// The hierarchy is only read when the element has a stereotype, as the check below
				// allows for a null stereotype.
				resultViewData.StereoTypeHierarchy = sourceEntity.Element.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				// With no referenced element, the name and ids stay unset and only the owner id
				// may be filled.
				if (sourceEntity.Element != null)
				{
					resultViewData.Name = sourceEntity.Element.Name;
					resultViewData.ReferencedElementId = EntityService.GetEntityId(session, sourceEntity.Element);

					// An element without a stereotype yields a name and an id but no stereotype id
					// or name, matching the hierarchy check above.
					if (sourceEntity.Element.StereoType != null)
					{
						resultViewData.ReferencedElementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Element.StereoType);

						resultViewData.StereoTypeName = sourceEntity.Element.StereoType.Name;
					}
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
	}
}
