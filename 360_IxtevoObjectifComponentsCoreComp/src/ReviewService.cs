/*
 * Serves review operations for the RIA framework. ExecuteCommand maps an operation id to one of
 * four handlers, and static helpers create, find and delete Reviews and reviewer comments under a
 * MultiReview. A MultiReview holds child Reviews, one per reviewed element. AddChildReview gives a
 * new child Review a ReviewCommentRship for each reviewer already commenting on the parent, and
 * AddReviewComment gives an added reviewer one on each existing child. Current-user lookups
 * resolve the session's project and then its project user, returning null when either is missing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    /// <summary>
    /// The class keeps no fields; every handler works only on the session, context entity and
    /// inputs passed to it.
    /// </summary>
    public class ReviewService : IModelService
    {
        public ViewData QueryReviewCommentDialogForCurrentUser(RiaSession session, object contextEntity, 
                IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The context may be the Review itself or a ReviewCommentRship, whose Review is then
            // used, so the dialog can be opened from either.
            var contextReview = contextEntity as Review;
            if (contextReview == null && contextEntity is ReviewCommentRship) {
                contextReview = ((ReviewCommentRship)contextEntity).Review;
            }
            // The project is resolved before the user lookup because GetProjectUser needs it;
            // without a project the result is null rather than an exception.
            var project = session.GetProjectOrDefault();
            if (project == null) {
                return null;
            }
            var currentProjectUser = session.GetDatabaseUser().GetProjectUser(project);
            if (contextReview == null || currentProjectUser == null) {
                return null;
            }
            // The current user is matched by reference against ChildReviewComments, so a user who
            // is not a reviewer of this review gets null and no dialog.
            var reviewCommentRship = contextReview.ChildReviewComments.FirstOrDefault(c => c.Reviewer == currentProjectUser);
            if (reviewCommentRship == null) {
                return null;
            }
            return session.QueryViewData<ReviewCommentDialogData>(reviewCommentRship);
        }

        /// <summary>
        /// Dispatch uses exact, case-sensitive string comparison; any other id throws, so a new
        /// operation needs both a method and a branch here.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
                IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData outputViewData = null;
            if (operationId == "QueryReviewCommentDialogForCurrentUser") {
                outputViewData = QueryReviewCommentDialogForCurrentUser(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "QueryMultiReviewCommentDialogForCurrentUser") {
                outputViewData = QueryMultiReviewCommentDialogForCurrentUser(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "UpdateMultiReview") {
                outputViewData = UpdateMultiReview(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "AddElementsToMultiReview") {
                outputViewData = AddElementsToMultiReview(session, contextEntity, inputViewDatas, filter);
            } else {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return outputViewData;
        }

        public ViewData QueryMultiReviewCommentDialogForCurrentUser(RiaSession session, object contextEntity, 
                IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A MultiReviewComment context is resolved to its parent MultiReview. Unlike the
            // single-review query, any other context type throws instead of returning null.
            var contextMultiReview = contextEntity as MultiReview;
            if (contextMultiReview == null && contextEntity is MultiReviewComment) {
                contextMultiReview = ((MultiReviewComment)contextEntity).MultiReview;
            }
            if (contextMultiReview == null) {
                throw new ArgumentException("contextEntity must be of type MultiReview or MultiReviewComment");
            }
            var reviewComment = GetCurrentProjectUserReviewComment(session, contextMultiReview);
            if (reviewComment == null) {
                return null;
            }
            return session.QueryViewData<MultiReviewCommentDialogData>(reviewComment);
        }

        public ViewData UpdateMultiReview(RiaSession session, object contextEntity, 
                IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only a MultiReview context is accepted. If the current user has no comment the
            // result is null; otherwise a MultiReviewPaneData input must be present or this
            // throws, and then the user's MultiReviewComment is saved.
            var contextMultiReview = contextEntity as MultiReview;
            if (contextMultiReview == null) {
                throw new ArgumentException("contextEntity must be of type MultiReview");
            }
            var reviewComment = GetCurrentProjectUserReviewComment(session, contextMultiReview);
            if (reviewComment == null) {
                return null;
            }
            var multiReviewPaneData = inputViewDatas.OfType<MultiReviewPaneData>().FirstOrDefault();
            if (multiReviewPaneData == null) {
                throw new ArgumentException("inputViewData must be of type MultiReviewPaneData");
            }
            session.SaveOrUpdate(reviewComment);
            return null;
        }

        public ViewData AddElementsToMultiReview(RiaSession session, object contextEntity,
                IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contextMultiReview = contextEntity as MultiReview;
            if (contextMultiReview == null) {
                throw new ArgumentException("contextEntity must be of type MultiReview");
            }
            // Reviews without an element are skipped so ElementToReview.Id can be read. The ids
            // are held as strings to compare with EntityId.Id, and the query is lazy, so it is
            // re-run on every Contains call.
            var reviewedElementIds = contextMultiReview.Reviews.Where(r => r.ElementToReview != null).Select(r => r.ElementToReview.Id.ToString());
            // DistinctBy keeps one input per view data Id, so an element listed twice in the input
            // gets one review, not two.
            foreach (var vd in inputViewDatas.DistinctBy(v => v.Id)) {
                // An input adds a review only if it names an entity, that entity's type is in
                // ValidEntityTypes, and no child review targets it yet. Inputs for elements 5, 5
                // and 7, with 7 already reviewed, add one review for 5.
                if (vd.EntityId != null &&
                        MultiReviewConstants.ValidEntityTypes.Contains(vd.EntityId.EntityTypeId) &&
                        !reviewedElementIds.Contains(vd.EntityId.Id)) {
                    AddChildReview(session, contextMultiReview, session.QueryEntity<IElement>(vd.EntityId));
                }
            }
            return null;
        }

        public static void AddChildReview(RiaSession session, MultiReview targetEntity, IElement element)
        {
            var childReview = new Review();
            // An element named Spec gives the review the name Review 'Spec'.
            childReview.Name = "Review '" + element.Name + "'";
            childReview.StereoType = session.GetGlobalStereoTypeByName("Review");
            // Kind, due date and necessity are copied once from the parent when the review is
            // created.
            childReview.ReviewKind = targetEntity.ReviewKind;
            childReview.DueDate = targetEntity.DueDate;
            childReview.IsNecessary = targetEntity.IsNecessary;
            childReview.ElementToReview = element;
            childReview.ParentMultiReview = targetEntity;
            // The review is saved first, and the relationships that point to it are created after.
            session.SaveOrUpdate(childReview);

            foreach (var reviewComment in targetEntity.MultiReviewComments) {
                // Parent comments with no reviewer are skipped, so every relationship created here
                // has a reviewer.
                if (reviewComment.Reviewer != null) {
                    CreateReviewCommentRship(session, childReview, reviewComment.Reviewer);
                }
            }
        }

        public static void CreateReviewCommentRship(RiaSession session, Review review, ProjectUser reviewer)
        {
            var reviewCommentRship = new ReviewCommentRship();
            // The same review becomes both Owner and Review of the relationship.
            reviewCommentRship.Name = string.Empty;
            reviewCommentRship.StereoType = session.GetGlobalStereoTypeByType(typeof(ReviewCommentRship));
            reviewCommentRship.Reviewer = reviewer;
            reviewCommentRship.Owner = review;
            reviewCommentRship.Review = review;
            session.SaveOrUpdate(reviewCommentRship);
        }

        public static void RemoveChildReview(RiaSession session, MultiReview targetEntity, long elementId)
        {
            // Only the first review whose element has this id is deleted; if none matches, nothing
            // happens.
            var childReview = targetEntity.Reviews.FirstOrDefault(r => r.ElementToReview.Id == elementId);
            if (childReview != null) {
                session.Delete(childReview);
            }
        }

        public static void AddReviewComment(RiaSession session, MultiReview targetEntity, ProjectUser reviewer)
        {
            foreach (Review review in targetEntity.Reviews) {
                // Reviewers are compared by Id, so a review where this reviewer already has a
                // comment is skipped, and calling this twice creates no duplicates.
                if (!review.ReviewComments.Select(rc => rc.Reviewer.Id).Contains(reviewer.Id)) {
                    CreateReviewCommentRship(session, review, reviewer);
                }
            }
        }

        public static void RemoveReviewComment(RiaSession session, MultiReview targetEntity, long reviewerId)
        {
            foreach (Review review in targetEntity.Reviews) {
                // On each child review the reviewer's first comment is deleted, and reviews
                // without one are skipped. The reviewer's comment on the parent MultiReview is
                // deleted afterwards.
                var comment = review.ReviewComments.FirstOrDefault(c => c.Reviewer.Id == reviewerId);
                if (comment != null) {
                    session.Delete(comment);
                }
            }

            MultiReviewComment multiReviewComment = targetEntity.ChildMultiReviewComments
                .FirstOrDefault(c => c.Reviewer.Id == reviewerId);
            if (multiReviewComment != null) {
                session.Delete(multiReviewComment);
            }
        }

        /// <summary>
        /// This returns null when there is no project, no project user, no multiReview, or no
        /// matching entry in ChildMultiReviewComments.
        /// </summary>
        public static MultiReviewComment GetCurrentProjectUserReviewComment(RiaSession session, MultiReview multiReview)
        {
            var project = session.GetProjectOrDefault();
            if (project == null) {
                return null;
            }
            var currentProjectUser = session.GetDatabaseUser().GetProjectUser(project);
            if (multiReview == null || currentProjectUser == null) {
                return null;
            }
            return multiReview.ChildMultiReviewComments.FirstOrDefault(c => c.Reviewer == currentProjectUser);
        }

        /// <summary>
        /// This overload searches ReviewComments and returns null in the same cases as the
        /// MultiReview overload.
        /// </summary>
        public static ReviewCommentRship GetCurrentProjectUserReviewComment(RiaSession session, Review review)
        {
            var project = session.GetProjectOrDefault();
            if (project == null) {
                return null;
            }
            var currentProjectUser = session.GetDatabaseUser().GetProjectUser(project);
            if (review == null || currentProjectUser == null) {
                return null;
            }
            return review.ReviewComments.FirstOrDefault(c => c.Reviewer == currentProjectUser);
        }
    }
}
