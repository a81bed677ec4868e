/*
 * Builds links that reopen an element in the client, either as a Bootloader/Load web URL or as a
 * small UTF-8 XML link file with a product-specific extension. Both paths first resolve a
 * ProductlineLink through TryCreateProductlineLink, which picks the context (the project or
 * organization itself, or the element's lead element) and the referenced element. The hyperlink
 * path then renders that link as query parameters, and the file path renders it as an XML
 * document. The DatabaseUser and Receiver overloads only reduce to the overloads that take the
 * web-service URL string. Each Try method reports failure by returning false rather than throwing.
 */
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using log4net;
using System;
using System.Text;
using System.Xml.Linq;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    public class LinkCreator
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(LinkCreator));
        
        /// <summary>
        /// Carries everything a link needs. TryCreateProductlineLink fills it once, and both the
        /// XML writer and the URL builder read it; the URL builder also edits WebServiceUrl in
        /// place.
        /// </summary>
        private class ProductlineLink
        {
            public Version ServerVersion { get; set; }
            public string ServiceEndpointAddress { get; set; }
            public string WebServiceUrl { get; set; }
            public string ContextName { get; set; }
            public EntityId Context { get; set; }
            public string ReferencedElementName { get; set; }
            public EntityId ReferencedElement { get; set; }
            public string CreatedByUser { get; set; }

            /// <summary>
            /// Null children passed to the XElement constructor are skipped, so ReferencedElement
            /// and CreatedByUser appear only when they are set. Any exception while building yields
            /// false and a null element.
            /// </summary>
            public bool TryCreateXElement(out XElement xElement)
            {
                try
                {
                    xElement = new XElement("ProductlineLink",
                        new XElement("ServerVersion", ServerVersion.ToString()),
                        new XElement("ServiceEndpointAddress", ServiceEndpointAddress),
                        new XElement("WebServiceUrl", WebServiceUrl),
                        new XElement("Context", new XAttribute("Name", ContextName), Context.ToXmlElement()),
                        ReferencedElement != null ? new XElement("ReferencedElement", new XAttribute("Name", ReferencedElementName), ReferencedElement.ToXmlElement()) : null,
                        !string.IsNullOrEmpty(CreatedByUser) ? new XElement("CreatedByUser", CreatedByUser) : null);
                    return true;
                }
                catch
                {
                    xElement = null;
                    return false;
                }
            }
        }

        private static bool TryCreateProductlineLink(RiaSession session, IElement contextElement, string webServiceUrl, out ProductlineLink productlineLink, DatabaseUser createdByUser)
        {
            productlineLink = null;
            // EntityId.EntityTypeId = Ixtevo.Objectif.Components.EntityComponent.Entities.Project etc
            EntityId contextEntityId = EntityService.GetEntityId(session, contextElement);
            // Only entities whose supertype is IElement can be linked. A null id or any other
            // supertype ends here with false and a null link.
            if (contextEntityId == null || contextEntityId.EntitySuperTypeId != typeof(IElement).FullName)
            {
                // should not occur
                return false;
            }

            try
            {
                EntityId contextLeadElementEntityId = null;
                string contextLeadElementName = null;
                // get LeadElement for page-context precedence
                IElement contextLeadElement = session.GetContextOrDefault(contextElement);
                if (contextLeadElement != null)
                {
                    contextLeadElementEntityId = EntityService.GetEntityId(session, contextLeadElement);
                    contextLeadElementName = contextLeadElement.Name;
                }

                // if the contextElement is a project or organization, we don't need a lead-element
                if (contextEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project" ||
                    contextEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
                {
                    // A project or organization is its own context and overrides any lead element
                    // found above. Its own name wins unless it is empty, in which case the lead
                    // element's name is kept.
                    contextLeadElementEntityId = contextEntityId;
                    var name = contextElement.Name;
                    contextLeadElementName = string.IsNullOrEmpty(name) ? contextLeadElementName : name;
                }

                // Without a context id or a context name the link cannot be rendered, so the
                // method gives up.
                if (contextLeadElementEntityId == null)
                {
                    // should not occur
                    return false;
                }
                if(contextLeadElementName == null || contextElement == null)
                {
                    return false;
                }

                var contextElementName = contextElement.Name;

                // so historically review-comment an issue-comments don't have a name, we need to take the name of the review (or issue)
                if (string.IsNullOrEmpty(contextElementName))
                {
                    // The review-name fallback applies only to ReviewCommentRship. Other nameless
                    // elements keep an empty name, which later makes the link file name "link".
                    if (contextElement is ReviewCommentRship reviewComment)
                    {
                        contextElementName = reviewComment.Review.Name;
                    }
                }

                // The base address of the current service endpoint becomes the
                // serviceEndpointAddress parameter and the ServiceEndpointAddress element.
                var endpointUrl = CurrentEndpoint.BaseAddress;

                //only set referenced element if it is not the project itself (products always contain the project itself as reference)
                EntityId referencedElement = null;
                // For example, for a comment under a lead element, Context is the lead's id and
                // ReferencedElement is the comment's id. For a project, Context already is the
                // project, so the referenced element stays null.
                if (contextEntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project" && contextEntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
                {
                    referencedElement = contextEntityId;
                }

                productlineLink = new ProductlineLink
                {
                    ServerVersion = ProductInfo.ProductVersion,
                    ServiceEndpointAddress = endpointUrl,
                    WebServiceUrl = webServiceUrl,
                    ContextName = contextLeadElementName,
                    Context = contextLeadElementEntityId,
                    ReferencedElementName = contextElementName,
                    ReferencedElement = referencedElement,
                    CreatedByUser = createdByUser != null ? createdByUser.FullName : null
                };

                return true;
            }
            catch (Exception e)
            {
                // This is the only place where a failure is logged; the other methods return false
                // without logging.
                _logger.Error("creating link failed", e);
                return false;
            }
        }

        private static bool TryCreateHyperlink(ProductlineLink productlineLink, out string webServiceUrl)
        {
            webServiceUrl = null;
            try
            {
                // A null or empty web-service URL produces no link and returns false.
                if (!string.IsNullOrEmpty(productlineLink.WebServiceUrl))
                {
                    // The slash is appended to the link object itself, not to a copy. For example,
                    // a WebServiceUrl of "srv" becomes "srv/", and the result starts with
                    // "srv/Bootloader/Load?serviceEndpointAddress=".
                    if (!(productlineLink.WebServiceUrl.Trim().EndsWith("/")))
                    {
                        productlineLink.WebServiceUrl += "/";  // add missing '/'
                    }

                    webServiceUrl = productlineLink.WebServiceUrl + "Bootloader/Load" + 
                            // neccessary information to open requested element in requested product (check function parsing these parameters in ClientExtension.Bootloader)
                            "?serviceEndpointAddress=" + productlineLink.ServiceEndpointAddress +
                            "&contextType=" + productlineLink.Context.EntityTypeId +
                            "&contextSuperType=" + productlineLink.Context.EntitySuperTypeId +
                            "&contextId=" + productlineLink.Context.Id +
                            "&contextVersion=" + productlineLink.Context.Version;

                    // The referenced-element parameters and createdByUser are added only when a
                    // referenced element exists. Project and organization links carry only the
                    // endpoint and context parameters.
                    if (productlineLink.ReferencedElement != null)
                    {
                        webServiceUrl = webServiceUrl +
                            // optional information, if it is null the context is wrapped in a project et.c.
                            "&referencedElementType=" + productlineLink.ReferencedElement.EntityTypeId +
                            "&referencedElementSuperType=" + productlineLink.ReferencedElement.EntitySuperTypeId +
                            "&referencedElementId=" + productlineLink.ReferencedElement.Id +
                            "&referencedElementVersion=" + productlineLink.ReferencedElement.Version +
                            "&createdByUser=" + Uri.EscapeDataString(productlineLink.CreatedByUser);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        public static bool TryCreateHyperlink(RiaSession session, IElement contextElement, DatabaseUser receiver, out string hyperLink, DatabaseUser createdByUser = null)
        {
            // The receiver is wrapped with Language.DE only to reach the Receiver overload. That
            // overload reads nothing but WebServiceUrl, so the language has no effect on the link.
            return TryCreateHyperlink(session, contextElement, new Receiver(receiver, MailNotificationContentCreator.Language.DE), out hyperLink, createdByUser);
        }
        public static bool TryCreateHyperlink(RiaSession session, IElement contextElement, Receiver receiver, out string hyperLink, DatabaseUser createdByUser = null)
        {
            return TryCreateHyperlink(session, contextElement, receiver.WebServiceUrl, out hyperLink, createdByUser);
        }
        public static bool TryCreateHyperlink(RiaSession session, IElement contextElement, string webServiceUrl, out string hyperLink, DatabaseUser createdByUser = null)
        {
            hyperLink = null;
            string webServiceUrlOfUser;
            try
            {
                // On this path a missing createdByUser defaults to the session's database user.
                // The link-file path passes createdByUser through unchanged.
                if (!TryCreateProductlineLink(session, contextElement, webServiceUrl, out ProductlineLink productlineLink, createdByUser ?? session.GetDatabaseUser()))
                {
                    return false;
                }

                // A link that resolves but has no web-service URL still fails here, and hyperLink
                // stays null.
                if (TryCreateHyperlink(productlineLink, out webServiceUrlOfUser))
                {
                    hyperLink = webServiceUrlOfUser;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        public static bool TryCreateLinkFileAsByteArray(RiaSession session, IElement contextElement, DatabaseUser receiver, DatabaseUser createdByUser, out byte[] linkFileBytes, out string fileName)
        {
            return TryCreateLinkFileAsByteArray(session, contextElement, new Receiver(receiver, MailNotificationContentCreator.Language.DE), createdByUser, out linkFileBytes, out fileName);
        }
        public static bool TryCreateLinkFileAsByteArray(RiaSession session, IElement contextElement, Receiver receiver, DatabaseUser createdByUser, out byte[] linkFileBytes, out string fileName)
        {
            return TryCreateLinkFileAsByteArray(session, contextElement, receiver.WebServiceUrl, createdByUser, out linkFileBytes, out fileName);
        }
        public static bool TryCreateLinkFileAsByteArray(RiaSession session, IElement contextElement, string webServiceUrl, DatabaseUser createdByUser, out byte[] linkFileBytes, out string fileName)
        {
            // On failure, callers get an empty array rather than null, and fileName stays null.
            linkFileBytes = new byte[0];
            fileName = null;

            try
            {
                // A null createdByUser is kept as null here, so the XML simply omits the
                // CreatedByUser element.
                if (!TryCreateProductlineLink(session, contextElement, webServiceUrl, out ProductlineLink productlineLink, createdByUser))
                {
                    return false;
                }

                if (!productlineLink.TryCreateXElement(out XElement xmlElement))
                {
                    return false;
                }

                // The file content is the serialized ProductlineLink element encoded as UTF-8,
                // with no XML declaration added by this code.
                linkFileBytes = Encoding.UTF8.GetBytes(xmlElement.ToString());
                if (!string.IsNullOrEmpty(productlineLink.ReferencedElementName))
                {
                    // replace illegal characters before saving as file.
                    fileName = Regex.Replace(productlineLink.ReferencedElementName, @"[\\/:*?""<>|]", string.Empty);
                    // A 60-character name is cut to its first 50 characters. The extension is
                    // appended afterwards, so the extension itself is never cut.
                    if (fileName.Length > 50) // limit the file name to 50 characters
                    {
                        fileName = fileName.Remove(50);
                    }
                }
                else
                {
                    // should not occur because usually it is an ReferencedElementName exist. (that also somewhere comment, etc exist)
                    fileName = "link";
                }

                fileName = fileName + GetFileExtension();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string GetFileExtension()
        {
            // Maps the running product's name to its link-file extension. Any name not listed
            // falls through to the default and gets .PlLink.
            switch (ProductInfo.ProductName)
            {
                case "in-STEP RED":
                    return ".irl";
                case "objectiF RM":
                    return ".rml";
                case "objectiF RPM":
                    return ".rpml";
                case "objectiF BA":
                    return ".obal";
                case "mTool":
                    return ".mtLink";
                case "Productline":
                default:
                    return ".PlLink";
            }
        }
    }
}
