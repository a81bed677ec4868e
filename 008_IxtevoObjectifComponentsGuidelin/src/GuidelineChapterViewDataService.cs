/*
 * Maps guideline chapters to and from their view data and creates new chapter entities. Reading
 * copies the chapter's text fields, then builds view-data collections for its further links and
 * child reference items. Grandchild counts are passed along only when the chapter is at the top of
 * the query. Writing copies the text fields back, saves the chapter, and then hands both child
 * lists to the factory with the chapter as their owner. Creation picks how to attach the new
 * chapter from the parent's type, unwrapping wrapper parents, then sets an empty name and the
 * global stereotype for the chapter type.
 */
namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDataServices
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using RiaFramework.RiaFilter;
	using RiaFramework.RiaServices;
	using RiaFramework.RiaViewData;

	using GuidelineEntityWrapper;
	using GuidelineViewDatas;

	using EntityId = RiaFramework.RiaViewData.EntityId;
	using GrandChildCounts = RiaFramework.RiaServices.GrandChildCounts;
	using IDomainEntityWrapper = RiaFramework.RiaServices.IDomainEntityWrapper;
	using RiaSession = RiaFramework.RiaServices.RiaSession;
	using Entities = EntityComponent.Entities;
	using SessionExtension = ServiceComponent.ServerExtensions.SessionExtension;

	public class GuidelineChapterViewDataService : EntityViewDataServiceBase<GuidelineChapterViewData, GuidelineChapter>
	{
		protected override void CopyFromEntity(RiaSession session, GuidelineChapterViewData resultViewData, object parentEntity, GuidelineChapter sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are looked up only at depth 1; at any other depth both
				// collection queries get null.
				if (depth == 1)
				{
					EntityId id = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, id);
				}
				resultViewData.Position = sourceEntity.Position;
				resultViewData.Headline = sourceEntity.Headline;
				resultViewData.Subheadline = sourceEntity.Subheadline;
				resultViewData.Content = sourceEntity.Content;
				resultViewData.ElementLinkLabel = sourceEntity.ElementLinkLabel;
				resultViewData.LinkLabel = sourceEntity.LinkLabel;
				// Both child lists are fetched by property name with the caller's filter, then
				// turned into view data at the same depth.
				IEnumerable<GuidelineLink> furtherLinks = GetItems(session, sourceEntity.FurtherLinks, "FurtherLinks", filter);
				IEnumerable<GuidelineReferenceItem> childReferenceItems = GetItems(session, sourceEntity.ChildReferenceItems, "ChildReferenceItems", filter);
				resultViewData.FurtherLinks = ViewDataServiceFactory.QueryViewDataCollection<GuidelineLinkViewData>(session, furtherLinks, depth, filter, grandChildCounts);
				resultViewData.ChildReferenceItems = ViewDataServiceFactory.QueryViewDataCollection<GuidelineReferenceItemViewData>(session, childReferenceItems, depth, filter, grandChildCounts);
				if (sourceEntity.Guideline != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Guideline);
				}
			}
			else if (parentEntity != null)
			{
				// With no source entity only the owner id is filled, taken from the parent, and
				// every other field is left untouched.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, GuidelineChapter targetEntity, GuidelineChapterViewData sourceViewData)
		{
			// Hack to get the Elementsaver to persist the changes.
			targetEntity.Name = string.Empty;
			targetEntity.Position = sourceViewData.Position;
			targetEntity.Headline = sourceViewData.Headline;
			targetEntity.Subheadline = sourceViewData.Subheadline;
			targetEntity.Content = sourceViewData.Content;
			targetEntity.ElementLinkLabel = sourceViewData.ElementLinkLabel;
			targetEntity.LinkLabel = sourceViewData.LinkLabel;

			// The chapter is saved before its owned lists, and it is passed as the owner of both.
			session.SaveOrUpdate(targetEntity);

			ViewDataServiceFactory.SaveOwnedEntityList<GuidelineLink, GuidelineLinkViewData>(session, targetEntity, targetEntity.FurtherLinks, sourceViewData.FurtherLinks);
			ViewDataServiceFactory.SaveOwnedEntityList<GuidelineReferenceItem, GuidelineReferenceItemViewData>(session, targetEntity, targetEntity.ChildReferenceItems, sourceViewData.ChildReferenceItems);
		}

		protected override GuidelineChapter CreateEntity(RiaSession session, object parentEntity, GuidelineChapterViewData sourceViewData)
		{
			// The parent-based overload must return a chapter here, since the name assignment
			// below dereferences it.
			GuidelineChapter result = CreateEntity(session, parentEntity);

			// this is a hack which hacks the element saver to create the new element at all
			// At the moment name setting is checked against the not set status, not
			// against the null value, which implies an immediate hang in the element saver.
			result.Name = string.Empty;

			result.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(GuidelineChapter));
			return result;
		}

		protected override GuidelineChapter CreateEntity(RiaSession session, object parentEntity)
		{
			GuidelineChapter result = null;
			// The Guideline check comes first, so a parent matching more than one branch is
			// attached as a guideline's chapter. A null parent passes neither type test and
			// reaches GetType, so callers must supply one.
			if (parentEntity is Guideline)
			{
				Guideline parentGuideline = (Guideline)parentEntity;
				result = new GuidelineChapter(session);
				result.Guideline = parentGuideline;
			}
			else if (parentEntity is Entities.IElement)
			{
				Entities.IElement elementParent = (Entities.IElement)parentEntity;
				result = new GuidelineChapter(session);
				result.Instance.Parent = elementParent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the same dispatch runs on its instance; for example,
				// a wrapper around a Guideline ends in the first branch. Anything else returns
				// null.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
	}
}
