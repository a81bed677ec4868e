/*
 * Maps MultiReviewComment entities to review-pane view data and back. The view data holds the
 * comment text and a nested ElementStateViewData built from the same comment entity. Saving writes
 * the text, applies the nested element state through ViewDataServiceFactory, then saves the
 * comment. New comments are attached to a MultiReview or an IElement parent, and wrapped parents
 * are unwrapped and passed back in.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{

    public class MultiReviewPaneCommentViewDataService : EntityViewDataServiceBase<MultiReviewPaneCommentViewData, MultiReviewComment>
    {
        protected override void CopyFromEntity(RiaSession session, MultiReviewPaneCommentViewData resultViewData, object parentEntity, MultiReviewComment sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Comment = sourceEntity.Comment;
                // The nested element state is queried from the comment entity itself, with the
                // same entityType and depth.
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
                // With no source entity, the nested element view is initialised from parentEntity.
                // This happens even when parentEntity is null, in which case no owner id is set.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, MultiReviewComment targetEntity, MultiReviewPaneCommentViewData sourceViewData)
        {
            targetEntity.Comment = sourceViewData.Comment;
            if (sourceViewData.Element != null)
            {
                // The nested element-state view data is applied to this same comment before it is
                // saved. A null Element leaves that state untouched.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override MultiReviewComment CreateEntity(RiaSession session, object parentEntity)
        {
            MultiReviewComment newComment = null;
            // MultiReview is checked first and returns at once, so a MultiReview parent never
            // reaches the IElement branch.
            if(parentEntity is MultiReview)
            {
                var multiReview = parentEntity as MultiReview;
                newComment = new MultiReviewComment();
                newComment.ParentMultiReview = multiReview;
                return newComment;
            }
            else if (parentEntity is IElement)
            {
                var parent = parentEntity as IElement;
                newComment = new MultiReviewComment();
                newComment.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance goes through the same checks; a parent of any other type
                // returns null.
                newComment = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newComment; 
        }
    }
}
