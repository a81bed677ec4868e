/*
 * Converts a MultiReview entity to and from the dialog view data used to edit it, including its
 * child reviews, attachments and comments. CopyFromEntity copies the scalar fields and builds
 * nested view data for the element state, the attachments, the comments and the elements under
 * review, which it gathers from the entity's Reviews. With no source entity it fills in defaults
 * for a new multi review and takes the owner from the parent. CopyToEntity first pushes the due
 * date and review kind down to the existing Reviews, then writes the fields, saves, and syncs the
 * owned attachment and comment lists. AfterCopyToEntity then applies the added and removed
 * elements and reviewers through ReviewService.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class MultiReviewDialogDataService : EntityViewDataServiceBase<MultiReviewDialogData, MultiReview>
    {
		protected override void CopyFromEntity(RiaSession session, MultiReviewDialogData resultViewData, object parentEntity, MultiReview sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// provide child counts for the returned entity relevant for further processing of child entity relationships or behavioral aspects (e.g. lazy loading when depth is exhausted etc.)
			int nextDepth = Math.Max(0, depth - 1);

            IEnumerable<IElement> childReviewElements = new List<IElement>();
			if (sourceEntity != null)
			{
                childReviewElements = this.GetChildReviewElements(sourceEntity);
			}
			else
			{
				// Defaults for a new multi review: with this flag set, CopyToEntity will write the
				// chosen ReviewKind to every child review on save.
				resultViewData.ReviewKind = ReviewKind.Norm;
                resultViewData.ChangeReviewKindOfChildReviews = true;
			}

			if (sourceEntity != null)
			{
                // Only determine these child counts for the first entity, since all other entities will not need this information
				GrandChildCounts grandChildCounts = null;
				// At any other depth grandChildCounts stays null, and that null is what the two
				// collection queries below receive.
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

                var items_ChildMultiReviewAttachments = GetItems(session, sourceEntity.ChildMultiReviewAttachments, "ChildMultiReviewAttachments", filter);
                var items_ChildMultiReviewComments = GetItems(session, sourceEntity.ChildMultiReviewComments, "ChildMultiReviewComments", filter);
				// Built from the entity itself here, whereas the new-entity branch initialises it
				// from the parent instead.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter); 

				resultViewData.ChildMultiReviewAttachments = ViewDataServiceFactory.QueryViewDataCollection<MultiReviewAttachmentViewData>(session, items_ChildMultiReviewAttachments, depth, filter, grandChildCounts); 
                resultViewData.ChildMultiReviewComments = ViewDataServiceFactory.QueryViewDataCollection<MultiReviewCommentViewData>(session, items_ChildMultiReviewComments, depth, filter, grandChildCounts); 

				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter); 
			}

            // Runs for both existing and new entities, turning each ElementToReview into a
            // MultiReviewElementViewData.
            resultViewData.MultiReviewElements =  ViewDataServiceFactory.QueryViewDataCollection<MultiReviewElementViewData>(session, childReviewElements, depth, filter); 
        }

		protected override void CopyToEntity(RiaSession session, MultiReview targetEntity, MultiReviewDialogData sourceViewData)
		{
            bool changeReviewKind = sourceViewData.ChangeReviewKindOfChildReviews;
            bool changeDueDateOfReviews = (sourceViewData.DueDate != targetEntity.DueDate);

            // Review kind is pushed down only when the dialog flag is set, but the due date is
            // pushed whenever it differs from the stored one.
            if (changeDueDateOfReviews || changeReviewKind)
            {
                foreach (Review review in targetEntity.Reviews)
                {
                    if (changeReviewKind) { review.ReviewKind = sourceViewData.ReviewKind; }
                    if (changeDueDateOfReviews) { review.DueDate = sourceViewData.DueDate; }
                }
            }

			targetEntity.Content = sourceViewData.Content;
			targetEntity.DueDate = sourceViewData.DueDate;
			targetEntity.ReviewKind = sourceViewData.ReviewKind;
			targetEntity.IsNecessary = sourceViewData.IsNecessary;
			targetEntity.CumulativeReviewComments = sourceViewData.CumulativeReviewComments;
			targetEntity.Name = sourceViewData.Name;

			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
			}

			// The entity goes through SaveOrUpdate before its owned attachment and comment lists
			// are saved against it.
			session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildMultiReviewAttachments, sourceViewData.ChildMultiReviewAttachments);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildMultiReviewComments, sourceViewData.ChildMultiReviewComments);
        } 

        protected override void AfterCopyToEntity(RiaSession session, MultiReview targetEntity, MultiReviewDialogData sourceViewData)
		{
            // Element and reviewer additions and removals are applied here, through ReviewService,
            // rather than in CopyToEntity.
            this.UpdateChildReviews(session, targetEntity, sourceViewData);
        }

        /// <summary>
        /// Reviews without an ElementToReview are skipped, so three reviews with one missing
        /// element yield a list of two.
        /// </summary>
        private IEnumerable<IElement> GetChildReviewElements(MultiReview sourceEntity)
        {
            List<IElement> childReviewElements = new List<IElement>();
            foreach (Review review in sourceEntity.Reviews)
            {
                if (review.ElementToReview != null)
                {
                    childReviewElements.Add(review.ElementToReview);
                }
            }

            return childReviewElements;
        }

		/// <summary>
		/// An item whose WasAddedNew and WasRemoved flags are both set is added and then removed
		/// within the same pass.
		/// </summary>
		private void UpdateChildReviews(RiaSession session, MultiReview targetEntity, MultiReviewDialogData sourceViewData)
		{
			foreach (MultiReviewElementViewData item in sourceViewData.MultiReviewElements.Items)
			{
                if (item.WasAddedNew)
                {
                    ReviewService.AddChildReview(session, targetEntity, EntityService.QueryEntity<IElement>(session, item.ElementId));
                }

                if (item.WasRemoved)
                {
                    // item.Id must hold a decimal number that fits in a long, otherwise long.Parse
                    // throws.
                    long elementId = long.Parse(item.Id);
                    ReviewService.RemoveChildReview(session, targetEntity, elementId);
                }                                                                          
			}

            foreach (MultiReviewCommentViewData item in sourceViewData.ChildMultiReviewComments.Items)
            {
                if (item.WasAddedNew)
                {
                    // A new comment item is added by looking up the ProjectUser named by its
                    // ReviewerId.
                    ReviewService.AddReviewComment(session, targetEntity, EntityService.QueryEntity<ProjectUser>(session, item.ReviewerId));
                }

                if (item.WasRemoved)
                {
                    // Removal is keyed on the numeric id inside the reviewer's EntityId, not on an
                    // id of the comment item itself.
                    long reviewCommentId = long.Parse(item.ReviewerId.Id);
                    ReviewService.RemoveReviewComment(session, targetEntity, reviewCommentId);
                }
            }
        }

		/// <summary>
		/// Parent types are tested in the order Pattern, IPackage, IElement, and the first match
		/// wins. A wrapper is unwrapped with GetInstance and tested again recursively. Any other
		/// parent type gives null. An IElement parent takes the new review into its owned elements
		/// instead of through a parent property.
		/// </summary>
		protected override MultiReview CreateEntity(RiaSession session, object parentEntity)
		{
			MultiReview result = null;
				
			if (parentEntity is Pattern)
			{
				Pattern targetPattern = parentEntity as Pattern;
				result = new MultiReview
				{
					ParentAsPattern = targetPattern
				};
			}
			else if (parentEntity is IPackage)
			{
				IPackage targetPackage = parentEntity as IPackage;
				result = new MultiReview
				{
					ParentAsPackage = targetPackage
				};
			}
			else if (parentEntity is IElement)
			{
				IElement targetElement = parentEntity as IElement;
				result = new MultiReview();
				targetElement.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
        }
    }
}
