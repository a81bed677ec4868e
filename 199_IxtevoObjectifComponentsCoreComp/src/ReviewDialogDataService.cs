/*
 * Maps Review entities and their stored revisions to ReviewDialogData for the review dialog, and
 * maps edited dialog data back. CopyFromEntity reads a live review, or sets defaults from the
 * parent when there is no review yet. CopyFromEntityRevision reads the same fields from a
 * historical revision. CopyToEntity writes the editable fields back, passes the review to the
 * session, then saves its child comments and attachments. CreateEntity builds a new review linked
 * to an element or a multi-review parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class ReviewDialogDataService : EntityAndRevisionViewDataServiceBase<ReviewDialogData, Review, ReviewRevision>
	{
		/// <summary>
		/// A null sourceEntity means the dialog is for a review that does not exist yet, so only
		/// defaults and parent-derived values are filled in.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ReviewDialogData resultViewData,
												object parentEntity, Review sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// New reviews start with the name "Review" and the Potential kind; an existing review
			// overwrites both in the next block.
			if (sourceEntity == null)
			{
				resultViewData.Name = "Review";
				resultViewData.ReviewKind = ReviewKind.Potential;
			}
			if (sourceEntity != null)
			{
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are looked up only at depth 1 and shared by both child
                // collections; at any other depth null is passed to them.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Content = sourceEntity.Content;
				resultViewData.DueDate = sourceEntity.DueDate;
				resultViewData.ReviewKind = sourceEntity.ReviewKind;
				resultViewData.IsNecessary = sourceEntity.IsNecessary;
                resultViewData.CumulativeReviewComments = sourceEntity.CumulativeReviewComments;
                resultViewData.Name = sourceEntity.Name;
				// Child comments and attachments are narrowed by GetItems using their property
				// names and the filters before being turned into view data.
				IEnumerable<ReviewCommentRship> childReviewComments = GetItems<ReviewCommentRship>(session, sourceEntity.ChildReviewComments, "ChildReviewComments", filter);
				IEnumerable<ReviewAttachment> childReviewAttachments = GetItems<ReviewAttachment>(session, sourceEntity.ChildReviewAttachments, "ChildReviewAttachments", filter);
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
				resultViewData.ChildReviewComments = ViewDataServiceFactory.QueryViewDataCollection<ReviewCommentViewData>(session, childReviewComments, depth, filter, grandChildCounts);
				resultViewData.ChildReviewAttachments = ViewDataServiceFactory.QueryViewDataCollection<ReviewAttachmentViewData>(session, childReviewAttachments, depth, filter, grandChildCounts);
				// Without an owner, OwnerEntityId is left as the view data already had it.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				// For a new review, the parent becomes the owner, and element state is initialized
				// from the parent rather than queried.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		/// <summary>
		/// CumulativeReviewComments is read in CopyFromEntity but never written back here.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, Review targetEntity, ReviewDialogData sourceViewData)
		{
			targetEntity.Content = sourceViewData.Content;
			targetEntity.DueDate = sourceViewData.DueDate;
			targetEntity.ReviewKind = sourceViewData.ReviewKind;
			targetEntity.IsNecessary = sourceViewData.IsNecessary;
			targetEntity.Name = sourceViewData.Name;
			// A dialog without element state leaves the entity's element data untouched.
			if (sourceViewData.Element != null)
				ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
			// The review is handed to the session before its owned lists are saved, because both
			// list saves take targetEntity as their owner.
			session.SaveOrUpdate(targetEntity);

			ViewDataServiceFactory.SaveOwnedEntityList<ReviewCommentRship, ReviewCommentViewData>(session, targetEntity, targetEntity.ChildReviewComments, sourceViewData.ChildReviewComments);
			ViewDataServiceFactory.SaveOwnedEntityList<ReviewAttachment, ReviewAttachmentViewData>(session, targetEntity, targetEntity.ChildReviewAttachments, sourceViewData.ChildReviewAttachments);
		}
		/// <summary>
		/// Any parent that is not an IElement, MultiReview or IDomainEntityWrapper yields null. A
		/// null parent fails both type tests and then throws at the GetType call.
		/// </summary>
		protected override Review CreateEntity(RiaSession session, object parentEntity)
		{
			Review newReview = null;
			if (parentEntity is IElement)
			{
				IElement owningElement = (IElement)parentEntity;
				newReview = new Review();
				newReview.ParentElementToReview = owningElement;
			}
			else if (parentEntity is MultiReview)
			{
				MultiReview owningMultiReview = (MultiReview)parentEntity;
                newReview = new Review();
				newReview.ParentMultiReview = owningMultiReview;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrappers are unwrapped and the inner instance is run through the same checks, so
				// a wrapped element gets the same link as a bare one.
				newReview = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return newReview;
		}

		/// <summary>
		/// Unlike CopyFromEntity, a null revision sets no defaults. The element state is queried
		/// without an entity type, and no owner id is filled in.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session,
			ReviewDialogData resultViewData, object parentEntity, ReviewRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// As for live reviews, grandchild counts are fetched only at depth 1 and given to
				// both child collections.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}

				resultViewData.Content = sourceEntity.Content;
				resultViewData.DueDate = sourceEntity.DueDate;
				resultViewData.ReviewKind = sourceEntity.ReviewKind;
				resultViewData.IsNecessary = sourceEntity.IsNecessary;
				resultViewData.CumulativeReviewComments = sourceEntity.CumulativeReviewComments;
				resultViewData.Name = sourceEntity.Name;
				IEnumerable<ReviewCommentRshipRevision> childReviewComments = GetItems<ReviewCommentRshipRevision>(session, sourceEntity.ChildReviewComments, "ChildReviewComments", filter);
				IEnumerable<ReviewAttachmentRevision> childReviewAttachments = GetItems<ReviewAttachmentRevision>(session, sourceEntity.ChildReviewAttachments, "ChildReviewAttachments", filter);
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, depth, filter);
				resultViewData.ChildReviewComments = ViewDataServiceFactory.QueryViewDataCollection<ReviewCommentViewData>(session, childReviewComments, depth, filter, grandChildCounts);
				resultViewData.ChildReviewAttachments = ViewDataServiceFactory.QueryViewDataCollection<ReviewAttachmentViewData>(session, childReviewAttachments, depth, filter, grandChildCounts);
			}
		}
	}
}
