/*
 * Static helpers, each deriving one display value for a notification from an element, plus the
 * session's context lookup or the entity service where needed. Many return string.Empty when the
 * element's type or context does not apply. Review-related values go through the private
 * GetParentElementToReview, which resolves the reviewed element for a Review or a
 * ReviewCommentRship and yields null for anything else. Identifiers are read by reflection from
 * the entity wrapper's "Identifier" property, so any wrapper type that has one works.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    public static class NotificationContextElementInitializer
    {
        public static string GetElementName(IElement contextElement)
        {
            if (contextElement == null) return string.Empty;
            string elementName = contextElement.Name;
            // A review comment always takes its review's name, even if it has a name of its own;
            // the depends fallback applies only when the element's own name is null or empty.
            if (contextElement is ReviewCommentRship reviewCommentRship)
                elementName = reviewCommentRship.Review.Name;
            else if (string.IsNullOrEmpty(elementName) && contextElement is IDependsRelationship dependsRelationship)
                elementName = dependsRelationship.ServerElement.Name;
            return elementName;
        }

        public static string GetContextProjectName(RiaSession session, IElement contextElement)
        { 
            return session.GetContextOrDefault(contextElement) is Project contextProject ? contextProject.Name : string.Empty;
        }

        public static string GetContextOrgName(RiaSession session, IElement contextElement)
        {
            IElement context = session.GetContextOrDefault(contextElement);
            // A Project context gives its parent organization, an Organization context is used as
            // is, and any other or missing context gives an empty name.
            Organization contextOrg = (context as Project)?.ParentOrganization ?? context as Organization;
            return contextOrg?.Name ?? string.Empty;
        }
        
        public static string GetIdentifier(RiaSession session, IElement contextElement)
        {
            // The stored entity is tried first; only when that query returns null is a wrapper
            // built from the in-memory element by its subtype name.
            object contextWrapper = EntityService.QueryEntity(session, EntityService.GetEntityId(session, contextElement));
            if (contextWrapper is null)
            {
                if (contextElement is IDomainElement domainElement)
                {
                    contextWrapper = EntityService.GetWrapperInstance(session, domainElement.SubtypeName, domainElement);
                }
                else if (contextElement is IDomainDependency domainDependency)
                {
                    contextWrapper = EntityService.GetWrapperInstance(session, domainDependency.SubtypeName, contextElement);
                }
            }
            
            var identifier = string.Empty;
            if (contextWrapper != null)
            {
                // Reflection keeps this type-agnostic: a wrapper without an Identifier property
                // leaves the result empty, and a non-string value becomes null through the as
                // cast.
                var identifierProperty = contextWrapper.GetType().GetProperty("Identifier");
                if (identifierProperty != null)
                {
                    identifier = identifierProperty.GetValue(contextWrapper) as string;
                }

                return identifier;
            }
            return identifier;
        }
        
        public static string GetSessionContextName(RiaSession session, IElement contextElement)
        {
            return session.GetContextOrDefault(contextElement)?.Name ?? string.Empty;
        }
        
        public static bool GetIsSessionContextProject(RiaSession session, IElement contextElement)
        {
            return session.GetContextOrDefault(contextElement) is Project;
        }
        
        public static string GetCreatingUserName(RiaSession session, IElement contextElement)
        {
            try
            {
                // A transient element has no recorded editors, so the session's database user
                // stands in; a persisted element takes the first editor or creator returned.
                var user = contextElement.IsEntityTransient
                    ? session.GetDatabaseUserOrDefault()
                    : contextElement.GetEditorsOrCreator(session, true, new List<long>()).FirstOrDefault();
                return user == null ? string.Empty : user.FullName;
            }
            catch (Exception)
            {
                // Any failure while resolving the user degrades to an empty name rather than
                // stopping the notification.
                return String.Empty;
            }
        }

        public static string GetReviewerNames(IElement contextElement)
        {
            var reviewerNames = string.Empty;
            if (contextElement is Review review)
            {
                var allReviewCommentRships = review.ReviewComments;
                // Reviewers with any missing link in the user chain or an empty full name are
                // dropped; duplicates are not removed, so a reviewer with two comments is listed
                // twice.
                var savedReviewers = allReviewCommentRships.Select(r => r.Reviewer).Where(r => r != null && r.User != null && r.User.DatabaseUser != null && !String.IsNullOrEmpty(r.User.DatabaseUser.FullName));
                var nameArray = savedReviewers.Select(r => r.User.DatabaseUser.FullName);
                // With no qualifying reviewers, String.Join over an empty sequence gives an empty
                // string.
                reviewerNames = String.Join(", ", nameArray);
            }
            if (contextElement is ReviewCommentRship reviewComment)
            {
                var reviewer = reviewComment.Reviewer;
                if (reviewer != null && reviewer.User != null && reviewer.User.DatabaseUser != null && !String.IsNullOrEmpty(reviewer.User.DatabaseUser.FullName))
                    reviewerNames = reviewer.User.DatabaseUser.FullName;
            }
            return reviewerNames;
        }

        public static string GetParentElementToReviewName(IElement contextElement)
        {
            var elementToReviewName = string.Empty;
            // Only Review and ReviewCommentRship elements produce a name here; every other type
            // returns empty.
            if (contextElement is Review review) elementToReviewName = review.ParentElementToReview.Name;
            if (contextElement is ReviewCommentRship reviewComment)
                elementToReviewName = reviewComment.Review.ParentElementToReview.Name;
            return elementToReviewName;
        }

        public static string GetElementToReviewIdentifier(RiaSession session, IElement contextElement)
        {
            var elementToReview = GetParentElementToReview(contextElement);
            var elementToreviewIdentifier = string.Empty;

            if (elementToReview != null)
            {
                var elementToReviewWrapper = EntityService.QueryEntity(session, EntityService.GetEntityId(session, elementToReview));
                // Unlike GetIdentifier, there is no wrapper fallback: a null query result leaves
                // the identifier empty.
                var identifierProperty = elementToReviewWrapper?.GetType().GetProperty("Identifier");
                if (identifierProperty != null)
                {
                    elementToreviewIdentifier = identifierProperty.GetValue(elementToReviewWrapper) as string;
                }
            }
            return elementToreviewIdentifier;
        }

        public static string GetElementToReviewStereotypeName(IElement contextElement)
        {
            var elementToReview = GetParentElementToReview(contextElement);
            var elementToreviewStereotypeName = string.Empty;
            if (elementToReview != null)
            {
                elementToreviewStereotypeName = elementToReview.StereoType.Name;
            }
            return elementToreviewStereotypeName;

        }

        /// <summary>
        /// Shared resolver for the review helpers: a Review gives its ParentElementToReview, a
        /// comment gives its review's one, anything else gives null.
        /// </summary>
        private static IElement GetParentElementToReview(IElement contextElement)
        {
            IElement elementToReview = null;
            if (contextElement is Review review)
                elementToReview = review.ParentElementToReview;
            if (contextElement is ReviewCommentRship reviewComment)
                elementToReview = reviewComment.Review.ParentElementToReview;
            return elementToReview;
        }
        
        public static string GetWebLinkToElementToReview(RiaSession session, IElement contextElement, string webServiceUrl)
        {
            var elementToReview = GetParentElementToReview(contextElement);
            var hyperlinkToParentElementToReview = string.Empty;
            //Caution! This execution flow may seem logical as long as Reviews are only available for DomainElements and Projects like the Log/Prot verification 
            //But what if someday someone will have the idea to create a Review for DomainDependecies or Organizations? 
            //The execute flow will fail and we have to work on a generic Review-Element to Web-View of a Link
            if (elementToReview != null && LinkCreator.TryCreateHyperlink(session, elementToReview, webServiceUrl, out var hyperlink))
            {
                // Both the URL and the link text are HTML-encoded so the anchor can be embedded in
                // mail HTML; the text follows GetElementName's naming rules.
                hyperlinkToParentElementToReview = $"<a href=\"{WebUtility.HtmlEncode(hyperlink)}\">{WebUtility.HtmlEncode(GetElementName(elementToReview))}</a>";
            }
            
            return hyperlinkToParentElementToReview;
        }

        public static string GetWebLinkToContextElement(RiaSession session, IElement contextElement, string webServiceUrl)
        {
            // The success flag is ignored, so the result is whatever TryCreateHyperlink puts in
            // the out parameter, a bare URL rather than an anchor.
            LinkCreator.TryCreateHyperlink(session, contextElement, webServiceUrl, out var webLinkToContextElement);
            return webLinkToContextElement;
        }
    }
}
