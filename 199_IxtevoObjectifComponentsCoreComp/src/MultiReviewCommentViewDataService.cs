/*
 * Converts between MultiReviewComment entities and MultiReviewCommentViewData rows. CopyFromEntity
 * copies the comment text, the necessity flag, the reviewer and the state into view fields.
 * CopyToEntity writes back the flag and the reviewer, then saves. New comments are made in two
 * stages: the parent-only CreateEntity chooses the parent link, and the view-data overload adds
 * the name, the review link and the stereotype.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    public class MultiReviewCommentViewDataService : EntityViewDataServiceBase<MultiReviewCommentViewData, MultiReviewComment>
    {
        protected override void CopyFromEntity(RiaSession session, MultiReviewCommentViewData resultViewData, object parentEntity, MultiReviewComment sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Null-conditional chain: if the reviewer, its user or the database user is
                // missing, the full name becomes null instead of throwing.
                resultViewData.DatabaseUserFullName = sourceEntity.Reviewer?.User?.DatabaseUser?.FullName;
            }

            if (sourceEntity != null)
            {
                resultViewData.IsNecessary = sourceEntity.IsNecessary;
                resultViewData.Comment = sourceEntity.Comment;

                // The reviewer ID is set only when a reviewer exists; the state fields below
                // follow the same rule independently.
                if (sourceEntity.Reviewer != null)
                {
                    resultViewData.ReviewerId = EntityService.GetEntityId(session, sourceEntity.Reviewer);
                }

                if (sourceEntity.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // Without a comment entity, the owner ID comes from the parent the new comment
                // would belong to.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, MultiReviewComment targetEntity, MultiReviewCommentViewData sourceViewData)
        {
            targetEntity.IsNecessary = sourceViewData.IsNecessary;
            // The reviewer is resolved from ReviewerId in the same session before the entity is
            // saved or updated.
            targetEntity.Reviewer = EntityService.QueryEntity<ProjectUser>(session, sourceViewData.ReviewerId);

            session.SaveOrUpdate(targetEntity);
        }

        protected override MultiReviewComment CreateEntity(RiaSession session, object parentEntity, MultiReviewCommentViewData sourceViewData)
        {
            // Depends on the parent-only overload, which returns null for an unrecognised parent;
            // the Name assignment would then throw NullReferenceException.
            MultiReviewComment returnValue = this.CreateEntity(session, parentEntity);

            returnValue.Name = string.Empty;
            // MultiReview mirrors ParentMultiReview, so a comment created under a review links to
            // it through both properties. The stereotype is the global one registered for
            // MultiReviewComment.
            returnValue.MultiReview = returnValue.ParentMultiReview;

            returnValue.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(MultiReviewComment));

            return returnValue;
        }

        protected override MultiReviewComment CreateEntity(RiaSession session, object parentEntity)
        {
            MultiReviewComment multiReviewComment = null;

            // Parent types are tested in order: MultiReview first, then IElement, then a wrapper
            // that is unwrapped with GetInstance and passed back into this method.
            if (parentEntity is MultiReview parentMultiReview)
            {
                multiReviewComment = new MultiReviewComment { ParentMultiReview = parentMultiReview };
            }
            else if (parentEntity is IElement element)
            {
                multiReviewComment = new MultiReviewComment { Parent = element };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A null parentEntity reaches this GetType call and throws NullReferenceException;
                // any other type leaves the result null.
                multiReviewComment = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return multiReviewComment;
        }
    }
}
