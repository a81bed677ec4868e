/*
 * Builds the pane view of a guideline chapter. It fills the chapter's text fields and converts its
 * further links and reference items into pane link and pane reference item view data. It overrides
 * only CopyFromEntity, so the pane-specific code covers reading alone.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDataServices
{
	using RiaFramework.RiaFilter;
	using RiaFramework.RiaServices;
	using RiaFramework.RiaViewData;
	using ServiceComponent.ServerExtensions;

	using GuidelineEntityWrapper;
	using GuidelineViewDatas;
	using System.Collections;

	public class GuidelinePaneChapterViewDataService : EntityViewDataServiceBase<GuidelinePaneChapterViewData, GuidelineChapter>
	{
		protected override void CopyFromEntity(RiaSession session, GuidelinePaneChapterViewData resultViewData, object parentEntity, GuidelineChapter sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Both child lists start empty and are replaced by fetched items only when a source
			// chapter exists.
			IEnumerable<GuidelineLink> furtherLinks = new List<GuidelineLink>();
			if (sourceEntity != null)
			{
				furtherLinks = GetItems(session, sourceEntity.FurtherLinks, "FurtherLinks", filter);
			}
			IEnumerable<GuidelineReferenceItem> references = new List<GuidelineReferenceItem>();
			if (sourceEntity != null)
			{
				references = GetItems(session, sourceEntity.ChildReferenceItems, "ChildReferenceItems", filter);
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// As in the editing service, grandchild counts are computed only at depth 1 and
				// are otherwise null.
				if (depth == 1)
				{
					EntityId id = EntityService.GetEntityId(session, sourceEntity);

					grandChildCounts = GetGrandChildCounts(session, id);
				}

				resultViewData.Position = sourceEntity.Position;
				resultViewData.Headline = sourceEntity.Headline;
				resultViewData.Subheadline = sourceEntity.Subheadline;
				resultViewData.Content = sourceEntity.Content;
				resultViewData.ElementLinkLabel = sourceEntity.ElementLinkLabel;
				resultViewData.LinkLabel = sourceEntity.LinkLabel;
				resultViewData.FurtherLinks = ViewDataServiceFactory.QueryViewDataCollection<GuidelinePaneLinkViewData>(session, furtherLinks, depth, filter, grandChildCounts);
				// Reference items land in References, although they are fetched through the
				// ChildReferenceItems property.
				resultViewData.References = ViewDataServiceFactory.QueryViewDataCollection<GuidelinePaneReferenceItemViewData>(session, references, depth, filter, grandChildCounts);

				if (sourceEntity.Guideline != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Guideline);
				}
			}
			else if (parentEntity != null)
			{
				// Without a source chapter, the result carries only the parent's id as its owner.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
	}
}
