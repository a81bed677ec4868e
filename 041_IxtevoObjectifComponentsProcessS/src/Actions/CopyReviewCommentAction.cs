/*
 * Appends the element's current review comment to a running history, both on the element itself
 * and on its parent review. It handles the two comment kinds, ReviewCommentRship and
 * MultiReviewComment. IsValid offers the action only inside a project and only for matching
 * stereotypes. GetAction describes an action with no parameters. ExecuteAction checks the runtime
 * type of the context element and calls the matching CopyReviewComment overload. The two overloads
 * do the same steps and change only in-memory properties.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using static Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.SessionExtension;
using static Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common.StateMachineParameterDataHelper;
using log4net;
using static Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IElementExtension;
using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
using static Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IStereoTypeExtension;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
    public class CopyReviewCommentAction : BaseAction
    {
        /// <summary>
        /// The same string is used as the configuration Id in GetAction, so the two must stay
        /// equal.
        /// </summary>
        public override string Name => "CopyReviewCommentAction";

        public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            if (stateMachine.GetElementContext() is not Project)
            {
                // Das eingefügte Statemachine ist außerhalb eines Projektes, also nicht valide
                return false;
            }

            // Sub-stereotypes also match. At least one context stereotype must qualify, so an
            // empty sequence gives false.
            return contextStereoTypes.Any(s => s.IsStereotypeOrSubStereotypeOf("ReviewComment")
                || s.IsStereotypeOrSubStereotypeOf("MultiReviewComment"));
        }

        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
        {
            // No static or input parameters are offered. AllowMultiple is false, so the action can
            // be configured only once per place.
            var action = new ProcessConfigurationTypeData()
            {
                Id = this.Name,
                FullTypeName = this.GetType().FullName,
                AllowMultiple = false,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
                InputParameter = new ViewDataCollection<InputParameterData>()
            };

            return action;
        }

        public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
        {
            // Any other element type falls through both branches and nothing is changed.
            if (contextElement is ReviewCommentRship reviewCommentRship)
            {
                CopyReviewComment(session, reviewCommentRship);
            }
            else if (contextElement is MultiReviewComment multiReviewComment)
            {
                CopyReviewComment(session, multiReviewComment);
            }
        }

        /// <summary>
        /// Builds one entry and appends it to two histories. The comment's own history gets "time
        /// (state): comment". The review's history also gets the session user's full name after the
        /// time. Entries are separated by a blank line, and the first entry has no leading newline.
        /// For example, state "Open" and comment "ok" give "&lt;time&gt; (Open): ok".
        /// </summary>
        public void CopyReviewComment(RiaSession session, ReviewCommentRship reviewCommentRship)
        {

            if (reviewCommentRship == null)
            {
                return;
            }
            // Holds " (StateName)" with a leading space, or stays empty when there is no current
            // state, so the entry just reads "time: comment".
            string stale = string.Empty;
            if (reviewCommentRship.CurrentState != null)
            {
                stale = $" ({reviewCommentRship.CurrentState.Name})";
            }
            if (string.IsNullOrEmpty(reviewCommentRship.CumulativeReviewComments))
            {
                // The "g" format gives local date and time in short form, laid out by the current
                // culture.
                reviewCommentRship.CumulativeReviewComments = $"{DateTime.Now:g}{stale}: {reviewCommentRship.Comment}";
            }
            else
            {
                reviewCommentRship.CumulativeReviewComments += $"{Environment.NewLine}{Environment.NewLine}{DateTime.Now:g}{stale}: {reviewCommentRship.Comment}";
            }

            // Review is dereferenced without a null check. The element's own history has already
            // been extended before this point.
            if (string.IsNullOrEmpty(reviewCommentRship.Review.CumulativeReviewComments))
            {
                reviewCommentRship.Review.CumulativeReviewComments = $"{DateTime.Now:g} - {session.GetDatabaseUser().FullName}{stale}: {reviewCommentRship.Comment}";
            }
            else
            {
                reviewCommentRship.Review.CumulativeReviewComments += $"{Environment.NewLine}{Environment.NewLine}{DateTime.Now:g} - {session.GetDatabaseUser().FullName}{stale}: {reviewCommentRship.Comment}";
            }
        }

        /// <summary>
        /// Same steps as the ReviewCommentRship overload. Here the parent history is on
        /// MultiReview.
        /// </summary>
        public void CopyReviewComment(RiaSession session, MultiReviewComment multiReviewComment)
        {

            if (multiReviewComment == null)
            {
                return;
            }
            string stale = string.Empty;
            if (multiReviewComment.CurrentState != null)
            {
                stale = $" ({multiReviewComment.CurrentState.Name})";
            }
            if (string.IsNullOrEmpty(multiReviewComment.CumulativeReviewComments))
            {
                multiReviewComment.CumulativeReviewComments = $"{DateTime.Now:g}{stale}: {multiReviewComment.Comment}";
            }
            else
            {
                multiReviewComment.CumulativeReviewComments += $"{Environment.NewLine}{Environment.NewLine}{DateTime.Now:g}{stale}: {multiReviewComment.Comment}";
            }

            if (string.IsNullOrEmpty(multiReviewComment.MultiReview.CumulativeReviewComments))
            {
                multiReviewComment.MultiReview.CumulativeReviewComments = $"{DateTime.Now:g} - {session.GetDatabaseUser().FullName}{stale}: {multiReviewComment.Comment}";
            }
            else
            {
                multiReviewComment.MultiReview.CumulativeReviewComments += $"{Environment.NewLine}{Environment.NewLine}{DateTime.Now:g} - {session.GetDatabaseUser().FullName}{stale}: {multiReviewComment.Comment}";
            }
        }
    }
}
