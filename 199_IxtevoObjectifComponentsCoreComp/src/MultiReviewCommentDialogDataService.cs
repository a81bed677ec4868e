/*
 * Converts a MultiReviewComment entity into the comment dialog's view data and back, and creates
 * new comments under a parent. Reading fills the comment's own fields and copies the owning
 * multi-review's content, due date, id, kind and name. It also adds element-state view data and
 * the multi-review's attachment list. With no entity, it only records the parent as owner and
 * initialises element state. Writing copies back the comment text and element state and then
 * saves. Creation picks the parent link from the parent's runtime type, unwrapping wrapper objects
 * first.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class MultiReviewCommentDialogDataService : EntityViewDataServiceBase<MultiReviewCommentDialogData, MultiReviewComment>
    {
        protected override void CopyFromEntity(RiaSession session, MultiReviewCommentDialogData resultViewData, object parentEntity, MultiReviewComment sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childReferenceDepth = Math.Max(0, depth - 1);
            // Starts as an empty list so the attachment query at the end always gets a collection,
            // even when there is no comment or the comment has no multi-review.
            IEnumerable<MultiReviewAttachmentRship> multiReviewAttachments = new List<MultiReviewAttachmentRship>();
            if (sourceEntity != null && sourceEntity.MultiReview != null)
            {
                multiReviewAttachments = sourceEntity.MultiReview.ChildMultiReviewAttachments;
            }
            if (sourceEntity != null)
            {
                // Grandchild counts are requested only for the top-level call at depth 1; nested
                // calls skip the lookup.
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, id);
                }

                resultViewData.IsNecessary = sourceEntity.IsNecessary;
                resultViewData.Comment = sourceEntity.Comment;
                resultViewData.CumulativeReviewComments = sourceEntity.CumulativeReviewComments;
                if (sourceEntity.MultiReview != null)
                {
                    resultViewData.MultiReviewContent = sourceEntity.MultiReview.Content;
                    resultViewData.MultiReviewDueDate = sourceEntity.MultiReview.DueDate;
                    resultViewData.MultiReviewId = EntityService.GetEntityId(session, sourceEntity.MultiReview);
                    resultViewData.MultiReviewReviewKind = sourceEntity.MultiReview.ReviewKind;
                    resultViewData.MultiReviewName = sourceEntity.MultiReview.Name;
                }
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);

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
                // With no comment yet, element state is initialised from the parent instead of
                // being queried from an entity.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
            // Runs in both branches; for a new comment the list is still the empty default, so the
            // view data holds no attachments.
            resultViewData.MultiReviewAttachments = ViewDataServiceFactory.QueryViewDataCollection<MultiReviewAttachmentViewData>(session, multiReviewAttachments, depth, filter);
        }

        protected override void CopyToEntity(RiaSession session, MultiReviewComment targetEntity, MultiReviewCommentDialogData sourceViewData)
        {
            // Only the comment text flows back; the necessity flag, cumulative comments and
            // multi-review fields are filled on read but never written here.
            targetEntity.Comment = sourceViewData.Comment;

            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }
            session.SaveOrUpdate(targetEntity);

        }

        protected override MultiReviewComment CreateEntity(RiaSession session, object parentEntity)
        {
            MultiReviewComment createdEntity = null;

            // Parent types are tested in order and the first match wins; a parent matching none of
            // them leaves the result null.
            if (parentEntity is MultiReview)
            {
                MultiReview parentMultiReview = (MultiReview)parentEntity;
                createdEntity = new MultiReviewComment();
                createdEntity.ParentMultiReview = parentMultiReview;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                createdEntity = new MultiReviewComment();
                createdEntity.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and its inner instance goes through the same checks, so
                // a wrapped MultiReview gets the same link as a bare one.
                createdEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return createdEntity;
        }
    }
}
