/*
 * Builds one HTML MailRequest per receiver, for element notifications and for stored system
 * notifications. For each receiver, NotificationTemplateFormatter produces the subject and body.
 * CreateBodyAsInlineHtml wraps the body in a MailTemplate copy with a language-specific footer and
 * a footer icon. Link-file attachments are added for the context element and, for reviews, for the
 * reviewed element. The footer icon bytes are kept in a static cache after the first successful
 * load. The language helpers derive DE or EN from project or organization region cultures, and two
 * of them memoise results in the outer session's extended data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;
using log4net;

namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    public class MailNotificationContentCreator
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(MailNotificationContentCreator));

        public static readonly string[] KnownPlaceholders = new[]
        {
            "<MAIL_PLACEHOLDER_DEFAULT>",
            "<MAIL_PLACEHOLDER_RECEIVER>",
            "<MAIL_PLACEHOLDER_CURRENTUSER>",
            "<MAIL_PLACEHOLDER_PROJECTNAME>",
            "<MAIL_PLACEHOLDER_ORGANIZATIONNAME>"
        };

        public static readonly string[] KnownPlaceholderForProperties = new[]
        {
            "<MAIL_PLACEHOLDER_NAME>",
            "<MAIL_PLACEHOLDER_STEREOTYPE>",
            "<MAIL_PLACEHOLDER_BEGINSTATE>",
            "<MAIL_PLACEHOLDER_ENDSTATE>",
            "<MAIL_PLACEHOLDER_WEBLINK>",
            "<MAIL_PLACEHOLDER_REPLYLINK>",
            "<MAIL_PLACEHOLDER_CREATINGUSER>"
        };

        public static readonly string KnownPlaceholderForIdentifier = "<MAIL_PLACEHOLDER_IDENTIFIER>";

        public static readonly string[] KnownPlaceholdersForReviewer = new[]
        {
            "<MAIL_PLACEHOLDER_REVIEWER>",
            "<MAIL_PLACEHOLDER_ELEMENTTOREVIEW>",
            "<MAIL_PLACEHOLDER_IDENTIFIEROFELEMENTTOREVIEW>",
            "<MAIL_PLACEHOLDER_STEREOTYPEOFELEMENTTOREVIEW>",
            "<MAIL_PLACEHOLDER_WEBLINKTOELEMENTTOREVIEW>"
        };

        public static readonly string KnownPlaceholderForDefaultext = "<MAIL_PLACEHOLDER_DEFAULT>";

        /// <summary>
        /// Process-wide cache of footer icon bytes. GetFooterIcon fills it from the configured logo
        /// file or from the embedded default logo, and skips both sources while it is non-null.
        /// Setting it back to null makes the next call load the icon again.
        /// </summary>
        public static byte[] MailFooterIcon = null;

        /// <summary>
        /// Iterator that yields one request per receiver, so each mail has a single recipient with
        /// its own formatting, links and language. Nothing runs until enumeration, and every new
        /// enumeration rebuilds all requests and formatters.
        /// </summary>
        public static IEnumerable<MailRequest> CreateMailRequests(RiaSession session, IElement contextElement, ReasonForSendingNotification reasonForSendingNotification,
            ITransitionType transition, string subjectConfiguration, string bodyConfiguration, IEnumerable<Receiver> receivers, string currentUserDisplayName, string currentUserEmail)
        {
            // Built on first enumeration from endpoint configuration. An invalid address makes
            // MailAddress throw before any request is yielded.
            var sender = new MailAddress(CurrentEndpoint.SenderMailAdress, CurrentEndpoint.SenderName);

            foreach (var receiver in receivers)
            {
                var systemNotificationSettings = receiver.GetSystemNotificationSettings(session);
                // A receiver without notification settings gets both link attachments and
                // hyperlinks switched on.
                bool generateLinkAttachmentsForSharedElements = (systemNotificationSettings?.GenerateLinkAttachmentsForSharedElements ?? true);
                bool generateHyperlinksForSharedElements = (systemNotificationSettings?.GenerateHyperlinksForSharedElements ?? true);
                // Pairs the context element with this receiver's web service URL, so different
                // receivers can get links to different endpoints.
                var notificationContextElement = new NotificationContextElement(session, contextElement, receiver.WebServiceUrl);

                // createWithoutLinks is the inverse of the hyperlink setting: true when the
                // receiver turned hyperlinks off.
                var nf = new NotificationTemplateFormatter(session, notificationContextElement, NotificationKind.Mail, reasonForSendingNotification, transition, subjectConfiguration, bodyConfiguration,
                    receiver, sender, currentUserDisplayName, currentUserEmail, createWithoutLinks: !generateHyperlinksForSharedElements);
                var subject = nf.GetSubject();

                string footerIconFileName;
                string htmlBody;
                byte[] footerIconAsByteArray;
                // The receiver's Language chooses only the footer text. The footer icon bytes and
                // name come back through the out parameters.
                CreateBodyAsInlineHtml(out footerIconAsByteArray, out footerIconFileName, out htmlBody, nf.GetBody(), receiver.Language);

                // An empty list is the default, so a request without attachments carries an empty
                // sequence, never null.
                IEnumerable<System.Net.Mail.Attachment> attachments = new List<Attachment>();
                // Deleted elements get no link attachments, whatever the receiver's setting.
                if (generateLinkAttachmentsForSharedElements && reasonForSendingNotification != ReasonForSendingNotification.ElementDeleted)
                {
                    // ToList runs link creation right away, but Select stays lazy. Each
                    // enumeration of the attachments makes new Attachment objects over new
                    // MemoryStreams built from the stored bytes.
                    attachments = GetAttachmentInfos(session, contextElement, receiver, session.GetDatabaseUserOrDefault()).ToList()
                        .Select(ai => new Attachment(new MemoryStream(ai.AttachmentContent), ai.AttachmentName));
                }
                // The entity id of the context element goes into the request. "html" marks the
                // body format.
                yield return new MailRequest(
                    EntityService.GetEntityId(session, contextElement),
                    reasonForSendingNotification, sender, new[] { receiver.MailAddress }, attachments,
                    subject, htmlBody, "html", footerIconAsByteArray, footerIconFileName);
            }
        }

        /// <summary>
        /// Same per-receiver flow for a stored SystemNotification. Differences: the subject
        /// configuration is null, the transition is loaded by id, and the context element is
        /// reloaded as an IElement for attachments.
        /// </summary>
        public static IEnumerable<MailRequest> CreateMailRequests(RiaSession session, SystemNotification systemNotification, IEnumerable<Receiver> receivers, string currentUserDisplayName, string currentUserEmail)
        {
            var sender = new MailAddress(CurrentEndpoint.SenderMailAdress, CurrentEndpoint.SenderName);

            foreach (var receiver in receivers)
            {
                var systemNotificationSettings = receiver.GetSystemNotificationSettings(session);
                bool generateLinkAttachmentsForSharedElements = (systemNotificationSettings?.GenerateLinkAttachmentsForSharedElements ?? true);
                bool generateHyperlinksForSharedElements = (systemNotificationSettings?.GenerateHyperlinksForSharedElements ?? true);
                // Queried again for every receiver inside the loop.
                var transition = EntityService.QueryEntity<ITransitionType>(session, systemNotification.TransitionId);

                // The notification's ContextElement goes to the formatter as it is, with no
                // per-receiver NotificationContextElement wrapper.
                var nf = new NotificationTemplateFormatter(session, systemNotification.ContextElement, NotificationKind.Mail, systemNotification.ReasonForSending, transition, null, systemNotification.SystemNotificationBodyConfiguration,
                    receiver, sender, currentUserDisplayName, currentUserEmail, createWithoutLinks: !generateHyperlinksForSharedElements);
                var subject = nf.GetSubject();

                string footerIconFileName;
                string htmlBody;
                byte[] footerIconAsByteArray;
                CreateBodyAsInlineHtml(out footerIconAsByteArray, out footerIconFileName, out htmlBody, nf.GetBody(), receiver.Language);

                // Reloaded by entity id because link creation needs an IElement, not the stored
                // context reference.
                var contextElement = EntityService.QueryEntity<IElement>(session, systemNotification.ContextElement.EntityId);
                IEnumerable<Attachment> attachments = new List<Attachment>();
                if (generateLinkAttachmentsForSharedElements && systemNotification.ReasonForSending != ReasonForSendingNotification.ElementDeleted)
                {
                    // Unlike the first overload, link files here are created with
                    // session.GetDatabaseUser(), not GetDatabaseUserOrDefault().
                    attachments = GetAttachmentInfos(session, contextElement, receiver, session.GetDatabaseUser()).ToList()
                        .Select(ai => new Attachment(new MemoryStream(ai.AttachmentContent), ai.AttachmentName));
                }
                yield return new MailRequest(systemNotification.ContextElement.EntityId,
                    systemNotification.ReasonForSending, sender, new[] { receiver.MailAddress }, attachments,
                    subject, htmlBody, "html", footerIconAsByteArray, footerIconFileName);
            }
        }

        /// <summary>
        /// Names are matched case-insensitively against region Culture strings with Enum.TryParse.
        /// So "de" gives DE and "en" gives EN, while "de-DE" does not parse.
        /// </summary>
        public enum Language
        {
            DE,
            EN
        }

        /// <summary>
        /// Works on a fresh copy of the template and replaces tokens one after another across the
        /// whole text. A "{{footer}}" or "{{footericon}}" that appears inside bodyContent is
        /// therefore replaced as well.
        /// </summary>
        public static void CreateBodyAsInlineHtml(out byte[] footerIconAsByteArray, out string fileName, out string htmlBody, string bodyContent, Language desiredLanguage)
        {
            var mailTemplate = new MailTemplate();
            mailTemplate.ReplaceKeywordWith("{{pagetitle}}", ProductInfo.ProductName);
            mailTemplate.ReplaceKeywordWith("{{body}}", bodyContent);
            mailTemplate.ReplaceKeywordWith("{{footer}}", GenerateFooter(desiredLanguage));
            // Runs before the icon token is replaced, because that token needs the returned file
            // name.
            GetFooterIcon(out footerIconAsByteArray, out fileName);
            // If fileName is null or empty, string.Replace removes the token instead of inserting
            // a name.
            mailTemplate.ReplaceKeywordWith("{{footericon}}", fileName);
            htmlBody = mailTemplate.ToString();
        }

        /// <summary>
        /// Returns the German sentence for DE and the English one for any other value.
        /// </summary>
        private static string GenerateFooter(Language desiredLanguage)
        {
            if (desiredLanguage == Language.DE)
            {
                return "Diese Benachrichtigung wurde automatisch generiert.";
            }
            return "This notification was automatically generated.";
        }

        /// <summary>
        /// Tries three sources in order: the cache, the configured logo file, then the embedded
        /// default logo. The first source that succeeds fills the cache. Callers always get a fresh
        /// copy of the cached array, so they cannot change the cache.
        /// </summary>
        private static void GetFooterIcon(out byte[] footerIconAsByteArray, out string fileName)
        {
            try
            {
                if (MailFooterIcon != null)
                {
                    _logger.InfoFormat("Mail-Logo {0} from Cache (Len={1})", CurrentEndpoint.MailFooterLogoFileName, MailFooterIcon.Length);
                    fileName = "MailFooterIcon";
                    // LINQ ToArray copies the cached bytes.
                    footerIconAsByteArray = MailFooterIcon.ToArray();
                }
                else if (!string.IsNullOrEmpty(CurrentEndpoint.MailFooterLogoFileName) && File.Exists(CurrentEndpoint.MailFooterLogoFileName))
                {
                    _logger.InfoFormat("Caching Mail-Logo {0}", CurrentEndpoint.MailFooterLogoFileName);
                    // The file is read only when the cache is empty. Later changes to the file are
                    // not picked up until MailFooterIcon is reset.
                    MailFooterIcon = File.ReadAllBytes(CurrentEndpoint.MailFooterLogoFileName);
                    fileName = "MailFooterIcon";
                    footerIconAsByteArray = MailFooterIcon.ToArray();
                }
                else
                {
                    _logger.InfoFormat("Caching Mail-Logo {0}", "Ixtevo.Objectif.Components.CoreComponent.MailNotificationService.Resources");
                    // Preset so both outputs stay assigned, as null, when the resource stream is
                    // missing.
                    fileName = null;
                    footerIconAsByteArray = null;
                    var resourceName = "Ixtevo.Objectif.Components.CoreComponent.MailNotificationService.Resources.ixteVo-Logo.png"; // default (if no Logo given)
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                    {
                        // If the resource is missing, the outputs stay null and nothing is cached,
                        // so the next call looks up the resource again.
                        if (stream != null)
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                stream.CopyTo(ms);
                                MailFooterIcon = ms.ToArray();
                                ms.Close();
                            }
                            stream.Close();
                            fileName = "MailFooterIcon";
                            footerIconAsByteArray = MailFooterIcon.ToArray();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged as a warning. It yields null bytes with an empty, non-null
                // file name.
                _logger.Warn(ex.Message, ex);
                footerIconAsByteArray = null;
                fileName = string.Empty;
            }
        }

        /// <summary>
        /// Builds ready System.Net.Mail attachments with the session's database user as link
        /// creator. It returns zero, one or two items: the context element first, then the reviewed
        /// element.
        /// </summary>
        public static IEnumerable<System.Net.Mail.Attachment> GetAttachments(RiaSession session, IElement contextElement, string webServiceUrl)
        {
            var result = new List<System.Net.Mail.Attachment>();

            var currentContextElementAttachment = GetAttachment(session, contextElement, webServiceUrl);
            if (currentContextElementAttachment != null)
            {
                result.Add(currentContextElementAttachment);
            }

            // when contextElement is a ReviewCommentRship or a Review we also need to add the link to the object that is reviewed
            IElement parentToReview = null;
            // A review comment relationship points to its Review's element under review. A Review
            // points directly to its own ParentElementToReview.
            var reviewCommentRship = contextElement as ReviewCommentRship;
            if (reviewCommentRship != null)
            {
                parentToReview = reviewCommentRship.Review.ParentElementToReview;
            }
            else
            {
                var review = contextElement as Review;
                if (review != null)
                {
                    parentToReview = review.ParentElementToReview;
                }
            }

            // Other element kinds leave parentToReview null, so they get at most the one
            // attachment for the element itself.
            if (parentToReview != null)
            {
                var parentToReviewAttachment = GetAttachment(session, parentToReview, webServiceUrl);
                if (parentToReviewAttachment != null)
                {
                    result.Add(parentToReviewAttachment);
                }
            }

            return result;
        }

        /// <summary>
        /// Receiver overload that passes on only the receiver's WebServiceUrl.
        /// </summary>
        public static IEnumerable<AttachmentInfo> GetAttachmentInfos(RiaSession session, IElement contextElement, Receiver receiver, DatabaseUser createdByUser)
        {
            return GetAttachmentInfos(session, contextElement, receiver.WebServiceUrl, createdByUser);
        }

        /// <summary>
        /// Same review handling as GetAttachments, but it returns raw bytes and names. Callers then
        /// decide when to build streams. createdByUser is passed on to the link creator.
        /// </summary>
        public static IEnumerable<AttachmentInfo> GetAttachmentInfos(RiaSession session, IElement contextElement, string webServiceUrl, DatabaseUser createdByUser)
        {
            var result = new List<AttachmentInfo>();

            var currentContextElementAttachment = GetAttachmentInfo(session, contextElement, webServiceUrl, createdByUser);
            if (currentContextElementAttachment != null)
            {
                result.Add(currentContextElementAttachment);
            }

            // when contextElement is a ReviewCommentRship or a Review we also need to add the link to the object that is reviewed
            IElement parentToReview = null;
            var reviewCommentRship = contextElement as ReviewCommentRship;
            if (reviewCommentRship != null)
            {
                parentToReview = reviewCommentRship.Review.ParentElementToReview;
            }
            else
            {
                var review = contextElement as Review;
                if (review != null)
                {
                    parentToReview = review.ParentElementToReview;
                }
            }

            if (parentToReview != null)
            {
                var parentToReviewAttachment = GetAttachmentInfo(session, parentToReview, webServiceUrl, createdByUser);
                if (parentToReviewAttachment != null)
                {
                    result.Add(parentToReviewAttachment);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null when LinkCreator cannot create a link file. Otherwise the MemoryStream
        /// belongs to the returned Attachment.
        /// </summary>
        private static System.Net.Mail.Attachment GetAttachment(RiaSession session, IElement contextElement, string webServiceUrl)
        {
            byte[] fileAsByteArray;
            string fileName;

            if (!LinkCreator.TryCreateLinkFileAsByteArray(session, contextElement, webServiceUrl, session.GetDatabaseUser(), out fileAsByteArray, out fileName))
            {
                return null;
            }
            return new System.Net.Mail.Attachment(new MemoryStream(fileAsByteArray), fileName);
        }

        /// <summary>
        /// Returns null when the link file cannot be created. Otherwise it returns the byte array
        /// with no stream wrapped around it.
        /// </summary>
        private static AttachmentInfo GetAttachmentInfo(RiaSession session, IElement contextElement, string webServiceUrl, DatabaseUser createdByUser )
        {
            byte[] fileAsByteArray;
            string fileName;

            if (!LinkCreator.TryCreateLinkFileAsByteArray(session, contextElement, webServiceUrl, createdByUser, out fileAsByteArray, out fileName))
            {
                return null;
            }
            return new AttachmentInfo() {AttachmentContent =  fileAsByteArray, AttachmentName = fileName};
        }

        /// <summary>
        /// Starts at the element's context and walks up owners while each one is a Project or
        /// Organization. The first region culture that parses to a Language wins. The result is DE
        /// when there is no context or no match. Example: a project with culture "fr" fails to
        /// parse, the walk moves to its owning organization, and "en" there gives EN.
        /// </summary>
        public static Language GetProjectLanguage(RiaSession session, IElement element)
        {
            Language result = Language.DE;
            IElement context;
            if (element.TryGetElementContext(session, out context))
            {
                while (context != null)
                {
                    var project = context as Project;
                    if (project != null)
                    {
                        // A failed TryParse writes default(Language), which is DE, into result.
                        // That equals the starting value, so the walk goes on unaffected.
                        if (project.GeographicalRegion != null && !string.IsNullOrEmpty(project.GeographicalRegion.Culture) &&
                            Enum.TryParse(project.GeographicalRegion.Culture, true, out result))
                        {
                            break;
                        }
                        context = context.Owner;
                        continue;
                    }
                    var organization = context as Organization;
                    if (organization != null)
                    {
                        if (organization.GeographicalRegion != null && !string.IsNullOrEmpty(organization.GeographicalRegion.Culture) &&
                            Enum.TryParse(organization.GeographicalRegion.Culture, true, out result))
                        {
                            break;
                        }
                        context = context.Owner;
                        continue;
                    }
                    // Any owner that is neither a project nor an organization ends the walk.
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Uncached GetProjectLanguage logic, resolved through the context from the element's
        /// HierarchicalOwnerId. The result is memoised per context id in the outer session.
        /// Failures to resolve the context id or to load the context return DE without caching.
        /// </summary>
        public static Language GetProjectLanguageWithCaching(RiaSession session, IElement element)
        {
            Language result = Language.DE;

            // Uses the outer session when there is one, so nested sessions share one cache
            // dictionary.
            var outerSession = session.OuterRiaSession ?? session;
            Dictionary<string, Language> cachedResults;
            if (!outerSession.TryGetExtendedSessionData("MailNotificationContentCreator_GetProjectLanguage", out cachedResults))
            {
                cachedResults = new Dictionary<string, Language>();
            }

            long contextId;
            ContextKind contextKind;
            if (!RiaContextService.TryGetContextId(element.HierarchicalOwnerId, out contextId, out contextKind))
            {
                return result;
            }

            // The key holds only the context id, so every element under the same project or
            // organization shares one entry.
            var key = contextId.ToString();
            if (cachedResults.ContainsKey(key))
            {
                return cachedResults[key];
            }

            var context = GetCurrentContext(session, contextId, contextKind);
            if (context == null)
            {
                return result;
            }

            // Null means no culture on the chain parsed. In that case the DE default stays and is
            // cached too.
            Language? language = GetLanguageFromContext(context);
            if (language.HasValue)
            {
                result = language.Value;
            }

            // Add is safe here because ContainsKey returned false above. The dictionary is then
            // stored back, which also registers a dictionary created on the first call.
            cachedResults.Add(key, result);
            outerSession.SetExtendedSessionData("MailNotificationContentCreator_GetProjectLanguage", cachedResults);

            return result;
        } 

        /// <summary>
        /// Returns the language of the user's own region in the element's context, or null. Null
        /// results are cached per user and context as well, except when the context id cannot be
        /// resolved or the context cannot be loaded.
        /// </summary>
        public static Language? GetUserLanguage(RiaSession session, DatabaseUser databaseUser, IElement element)
        {
            var outerSession = session.OuterRiaSession ?? session;
            Dictionary<string, Language?> cachedResults;
            if (!outerSession.TryGetExtendedSessionData("MailNotificationContentCreator_GetUserLanguage", out cachedResults))
            {
                cachedResults = new Dictionary<string, Language?>();
            }

            long contextId;
            ContextKind contextKind;
            if (!RiaContextService.TryGetContextId(element.HierarchicalOwnerId, out contextId, out contextKind))
            {
                return null;
            }

            // Joins user id and context id, for example user 7 in context 42 gives "7_42".
            var key = GetUserLanguageCacheKey(databaseUser, contextId);
            if (cachedResults.ContainsKey(key))
            {
                return cachedResults[key];
            }

            var context = GetCurrentContext(session, contextId, contextKind);
            if (context == null)
            {
                return null;
            }

            Language? language = GetLanguageFromUser(context, databaseUser);

            cachedResults.Add(key, language);
            outerSession.SetExtendedSessionData("MailNotificationContentCreator_GetUserLanguage", cachedResults);

            return language;
        }

        /// <summary>
        /// Looks only at the given context, without walking owners. For a project it uses the
        /// project user's User region. For an organization it uses the organization user's region.
        /// Any other kind gives null.
        /// </summary>
        private static Language? GetLanguageFromUser(IElement currentContext, DatabaseUser databaseUser)
        {
            GeographicalRegion geographicalRegion = null;
            Project project = currentContext as Project;
            if (project != null)
            {
                // If GetProjectUser returns null, the whole chain becomes null and the method
                // returns null.
                geographicalRegion = databaseUser.GetProjectUser(project)?.User.GeographicalRegion;
            }
            else
            {
                Organization organization = currentContext as Organization;
                if (organization != null)
                {
                    geographicalRegion = databaseUser.GetUser(organization)?.GeographicalRegion;
                }
            }

            if (geographicalRegion == null)
            {
                return null;
            }
            Language lang;
            // A null or empty culture makes TryParse return false, so the method returns null.
            if (!Enum.TryParse(geographicalRegion.Culture, true, out lang))
            {
                return null;
            }

            return lang;
        }

        /// <summary>
        /// Same owner walk as GetProjectLanguage, starting at the context itself. It returns null
        /// instead of DE when nothing parses, so callers can choose their own fallback.
        /// </summary>
        private static Language? GetLanguageFromContext(IElement context)
        {
            IElement currentContext = context;
            while (currentContext != null)
            {
                Project project = currentContext as Project;
                if (project != null)
                {
                    Language result;
                    if (project.GeographicalRegion != null && !string.IsNullOrEmpty(project.GeographicalRegion.Culture) &&
                        Enum.TryParse(project.GeographicalRegion.Culture, true, out result))
                    {
                        return result;
                    }
                    currentContext = currentContext.Owner;
                    continue;
                }
                Organization organization = currentContext as Organization;
                if (organization != null)
                {
                    Language result;
                    if (organization.GeographicalRegion != null && !string.IsNullOrEmpty(organization.GeographicalRegion.Culture) &&
                        Enum.TryParse(organization.GeographicalRegion.Culture, true, out result))
                    {
                        return result;
                    }
                    currentContext = currentContext.Owner;
                    continue;
                }
                break;
            }

            return null;
        }

        /// <summary>
        /// Loads the entity matching the context kind. Kinds other than Project and Organization
        /// give null.
        /// </summary>
        private static IElement GetCurrentContext(RiaSession session, long contextId, ContextKind contextKind)
        {
            IElement context = null;
            if (contextKind == ContextKind.Project)
            {
                context = EntityService.QueryEntity<Project>(session, contextId);
            }
            else if (contextKind == ContextKind.Organization)
            {
                context = EntityService.QueryEntity<Organization>(session, contextId);
            }
            return context;
        }

        private static string GetUserLanguageCacheKey(DatabaseUser databaseUser, long contextId)
        {
            return string.Format("{0}_{1}", databaseUser.Id, contextId);
        }
    }
}
