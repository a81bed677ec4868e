/*
 * Builds the multi-review pane's view data from a MultiReview, saves it back, and creates new
 * multi-reviews under a pattern, package or element. Reading copies the review's own fields and
 * turns its child reviews and attachments into view-data collections. It adds element view data
 * and, when the current project user has a comment on it, that comment at one level less depth. At
 * depth 1 the grandchild counts are fetched once and handed to both child collection queries.
 * Writing updates element data, saves the multi-review, then syncs both owned child lists from the
 * view data.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class MultiReviewPaneDataService : EntityViewDataServiceBase<MultiReviewPaneData, MultiReview>
    {
        protected override void CopyFromEntity(RiaSession session, MultiReviewPaneData resultViewData, object parentEntity, MultiReview sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // One level below the caller, floored at zero: depth 3 gives 2, while depth 1 and 0
            // both give 0; only the user's comment is queried at this depth.
            int childReferenceDepth = Math.Max(0, depth - 1);
            MultiReviewComment currentProjectUserMultiReviewComment = null;
            if (sourceEntity != null)
            {
                // Looked up ahead of the main branch so the comment can be attached after it;
                // stays null for a new multi-review, which leaves Comment unset.
                currentProjectUserMultiReviewComment = ReviewService.GetCurrentProjectUserReviewComment(session, sourceEntity);
            }

            if (sourceEntity != null)
            {
                // Stays null unless this is the top-level call, so nested calls pass null counts
                // into both child collection queries.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

                resultViewData.Content = sourceEntity.Content;
                resultViewData.DueDate = sourceEntity.DueDate;
                resultViewData.ReviewKind = sourceEntity.ReviewKind;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.CumulativeReviewComments = sourceEntity.CumulativeReviewComments;
                // GetItems receives each collection with its property name and the filter, and its
                // result, not the raw entity collection, is what becomes the child view data.
                var childReviews = GetItems(session, sourceEntity.ChildReviews, "ChildReviews", filter);
                var childMultiReviewAttachments = GetItems(session, sourceEntity.ChildMultiReviewAttachments, "ChildMultiReviewAttachments", filter);
                resultViewData.Reviews = ViewDataServiceFactory.QueryViewDataCollection<MutliReviewPaneReviewViewData>(session, childReviews, depth, filter, grandChildCounts);
                resultViewData.ChildMultiReviewAttachments = ViewDataServiceFactory.QueryViewDataCollection<MultiReviewAttachmentViewData>(session, childMultiReviewAttachments, depth, filter, grandChildCounts);
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);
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
                // With no multi-review yet, element data is initialised from the parent and the
                // child collections stay unset.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }

            if (currentProjectUserMultiReviewComment != null)
            {
                resultViewData.Comment = ViewDataServiceFactory.QueryViewData<MultiReviewPaneCommentViewData>(session, currentProjectUserMultiReviewComment, childReferenceDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, MultiReview targetEntity, MultiReviewPaneData sourceViewData)
        {
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // The multi-review is saved first; only then are its owned reviews and attachments
            // synced, each view-data list against its matching entity collection.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildReviews, sourceViewData.Reviews);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildMultiReviewAttachments, sourceViewData.ChildMultiReviewAttachments);
        }

        protected override MultiReview CreateEntity(RiaSession session, object parentEntity)
        {
            MultiReview createdEntity = null;

            // Checks run in order, so a Pattern parent never reaches the package or element
            // branches; a parent matching none of them leaves the result null.
            if (parentEntity is Pattern)
            {
                Pattern parentPattern = (Pattern)parentEntity;
                createdEntity = new MultiReview();
                createdEntity.ParentAsPattern = parentPattern;
            }
            else if (parentEntity is IPackage)
            {
                IPackage parentPackage = (IPackage)parentEntity;
                createdEntity = new MultiReview();
                createdEntity.ParentAsPackage = parentPackage;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                createdEntity = new MultiReview();
                // Unlike the other branches, an element parent takes the new multi-review into its
                // owned elements instead of a parent property being set on it.
                parentElement.AddItemToOwnedElements(createdEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and its inner instance is dispatched through the same
                // type checks.
                createdEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return createdEntity;
        }
    }
}
