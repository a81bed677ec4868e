/*
 * Fills the pane view of a guideline link with its URL and instance name. The owner id comes from
 * the link's chapter or, when no link is given, from the parent entity. Only the read method is
 * overridden.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDataServices
{
	using RiaFramework.RiaFilter;
	using RiaFramework.RiaServices;
	using RiaFramework.RiaViewData;
	using ServiceComponent.ServerExtensions;

	using GuidelineEntityWrapper;
	using GuidelineViewDatas;
	public class GuidelinePaneLinkViewDataService : EntityViewDataServiceBase<GuidelinePaneLinkViewData, GuidelineLink>
	{
		protected override void CopyFromEntity(RiaSession session, GuidelinePaneLinkViewData resultViewData, object parentEntity, GuidelineLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Url = sourceEntity.Url;
				resultViewData.Name = sourceEntity.Instance.Name;

				// A link without a chapter leaves the owner id unset.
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
	}
}
