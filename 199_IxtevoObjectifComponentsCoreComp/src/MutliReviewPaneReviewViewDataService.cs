/*
 * Maps a Review into a row of the multi-review pane and creates reviews under an element or a
 * multi-review. Reading fills the review's kind and name and its current state's icon, id and
 * name. It also fills the reviewed element's id and name, with its stereotype's id, name and
 * hierarchy. It adds the owner id and the current project user's review comment at one level less
 * depth. Without a review, only the parent's id is recorded as owner. Writing takes no field from
 * the view data and only saves the review.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class MutliReviewPaneReviewViewDataService : EntityViewDataServiceBase<MutliReviewPaneReviewViewData, Review>
    {
        protected override void CopyFromEntity(RiaSession session, MutliReviewPaneReviewViewData resultViewData, object parentEntity, Review sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childReferenceDepth = Math.Max(0, depth - 1);
            ReviewCommentRship currentProjectUserReviewComment = null;
            // The null-conditional chain leaves the hierarchy unset when the review, its reviewed
            // element or that element's stereotype is missing.
            if (sourceEntity?.ElementToReview?.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.ElementToReview.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                // Null for a new review, which later leaves CurrentProjectUserReviewComment unset.
                currentProjectUserReviewComment = ReviewService.GetCurrentProjectUserReviewComment(session, sourceEntity);
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are requested only for the top-level call at depth 1.
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, id);
                }

                resultViewData.ReviewKind = sourceEntity.ReviewKind;
                resultViewData.Name = sourceEntity.Name;
                // Without a current state, the icon, id and name of the state keep their defaults.
                if (sourceEntity.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
                }
                if (sourceEntity.ElementToReview != null)
                {
                    resultViewData.ElementToReviewId = EntityService.GetEntityId(session, sourceEntity.ElementToReview);
                    resultViewData.ElementToReviewName = sourceEntity.ElementToReview.Name;

                    if (sourceEntity.ElementToReview.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.ElementToReview.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.ElementToReview.StereoType.Name;
                    }
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            if (currentProjectUserReviewComment != null)
            {
                // Queried one level shallower than this row: depth 2 gives 1, and depth 1 or 0
                // gives 0.
                resultViewData.CurrentProjectUserReviewComment = ViewDataServiceFactory.QueryViewData<ReviewCommentViewData>(session, currentProjectUserReviewComment, childReferenceDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, Review targetEntity, MutliReviewPaneReviewViewData sourceViewData)
        {
            // No value is read from the view data; the review is only saved as it stands.
            session.SaveOrUpdate(targetEntity);
        }

        protected override Review CreateEntity(RiaSession session, object parentEntity)
        {
            Review createdEntity = null;

            // IElement is tested before MultiReview, so a parent that is both is linked as the
            // element to review; a parent matching neither branch nor the wrapper check leaves the
            // result null.
            if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                createdEntity = new Review();
                createdEntity.ParentElementToReview = parentElement;
            }
            else if (parentEntity is MultiReview)
            {
                MultiReview parentMultiReview = (MultiReview)parentEntity;
                createdEntity = new Review();
                createdEntity.ParentMultiReview = parentMultiReview;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and its inner instance goes through the same checks, so
                // a wrapped element or multi-review gets the same link as a bare one.
                createdEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return createdEntity;
        }
    }
}
