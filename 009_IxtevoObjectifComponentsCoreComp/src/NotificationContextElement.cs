/*
 * Collects, once at construction, the display strings and flags that describe one element for a
 * mail notification. The constructor copies a few values straight from the element and hands every
 * derived value to NotificationContextElementInitializer, passing along the session and web
 * service URL for the lookups that need them. Only Uuid has a setter; every other property is
 * fixed once the constructor returns. A missing state or stereotype becomes an empty string
 * instead of null.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    public class NotificationContextElement
    {
        public System.Guid Uuid { get; set; }
        public EntityId EntityId { get; }
        public string Name { get; }
        public string ContextProjectName { get; }
        public string ContextOrgName { get; }
        public string CurrentStateName { get; }
        public string StereoTypeName { get; }
        public string ElementName { get; }
        public string Identifier { get; }
        public bool IsEntityTransient { get; }
        public string CreatingUserName { get; }
        public string ReviewerNames { get; }
        public string ParentElementToReviewName { get; }
        public string ElementToReviewIdentifier { get; }
        public string ElementToReviewStereotypeName { get; }
        public string WebLinkToContextElement { get; }
        public string WebLinkToElementToReview { get; }
        public string OwnerElementName { get; }
        public string SessionContextName { get; }
        public bool IsSessionContextProject { get; }

        public NotificationContextElement(RiaSession session, IElement contextElement, string webServiceUrl)
        {
            Uuid = contextElement.Uuid;
            // The null-conditional plus fallback means an element with no current state still
            // yields a usable empty string for mail templates.
            CurrentStateName = contextElement.CurrentState?.Name ?? string.Empty;
            StereoTypeName = contextElement.StereoType?.Name ?? string.Empty;
            // ElementName can differ from Name: for a review comment it is the review's name, and
            // for an unnamed depends relationship it is the server element's name.
            ElementName = NotificationContextElementInitializer.GetElementName(contextElement);
            Identifier = NotificationContextElementInitializer.GetIdentifier(session, contextElement);
            EntityId = EntityService.GetEntityId(session, contextElement);
            // Name is copied raw, so unlike ElementName it can stay null or empty for unnamed
            // relationships.
            Name = contextElement.Name;
            IsEntityTransient = contextElement.IsEntityTransient;
            // Empty unless the element is a Review or ReviewCommentRship; for a Review this is a
            // comma-separated list of its commenters.
            ReviewerNames = NotificationContextElementInitializer.GetReviewerNames(contextElement);
            CreatingUserName = NotificationContextElementInitializer.GetCreatingUserName(session, contextElement);
            ParentElementToReviewName = NotificationContextElementInitializer.GetParentElementToReviewName(contextElement);
            ElementToReviewIdentifier = NotificationContextElementInitializer.GetElementToReviewIdentifier(session, contextElement);
            ElementToReviewStereotypeName = NotificationContextElementInitializer.GetElementToReviewStereotypeName(contextElement);
            WebLinkToContextElement = NotificationContextElementInitializer.GetWebLinkToContextElement(session, contextElement, webServiceUrl);
            // Empty unless the element is a Review or ReviewCommentRship; otherwise an HTML anchor
            // to the element under review.
            WebLinkToElementToReview = NotificationContextElementInitializer.GetWebLinkToElementToReview(session, contextElement, webServiceUrl);
            // Owner may be null, which GetElementName turns into an empty string instead of
            // failing.
            OwnerElementName = NotificationContextElementInitializer.GetElementName(contextElement.Owner);
            ContextProjectName = NotificationContextElementInitializer.GetContextProjectName(session, contextElement);
            ContextOrgName = NotificationContextElementInitializer.GetContextOrgName(session, contextElement);
            SessionContextName = NotificationContextElementInitializer.GetSessionContextName(session, contextElement);
            // This flag and SessionContextName each ask the session for the context again, so they
            // reflect the same lookup as ContextProjectName.
            IsSessionContextProject = NotificationContextElementInitializer.GetIsSessionContextProject(session, contextElement);
        }
    }
}
