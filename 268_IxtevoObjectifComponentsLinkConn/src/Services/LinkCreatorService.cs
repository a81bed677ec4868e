/*
 * Turns a selected element into a ProductlineLink and shares it in one of three ways. It can copy
 * the web hyperlink to the clipboard, save the link as a file at a path picked in a save dialog,
 * or put it into an .oft email template that is then opened. Each of these three share methods
 * first calls TryCreateProductlineLink, which needs an active project or organization and resolves
 * the target element through a LinkHelperService operation. GetProductlineLinks builds links for
 * many view models in one server call. Failures are logged and reported through OutputProvider or
 * ErrorProvider, and the result is false or empty rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoEmail;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewModels.Services
{
    /// <summary>
    /// A service for creating link files and mails with links.
    /// </summary>
    public static class LinkCreatorService
    {
        #region private fields
        
        private static readonly ILog _logger = LogManager.GetLogger(typeof(LinkCreatorService));

        /// <summary>
        /// These ids are compared with EntityTypeId and EntitySuperTypeId. Projects and
        /// organizations act as link contexts, and only entities whose super type matches the
        /// element id can be linked.
        /// </summary>
        private const string ProjectTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
        private const string OrganizationTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization";
        private const string ElementSuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
        #endregion


        #region Version property

        /// <summary>
        /// Read once, when the class is first used, and stamped into every ProductlineLink built
        /// here as ServerVersion.
        /// </summary>
        private static readonly Version ApplicationVersion = RiaServiceConnection.ApplicationVersion;
        #endregion


        #region public methods


        /// <summary>
        /// Tries to create an link mail, with a link to an element.
        /// </summary>
        /// <param name="contextViewModel">View model at which the element is placed.</param>
        public static bool TryCreateLinkMail(ViewModel contextViewModel, EntityId devianceContextEntityId, IGeographicalRegion geographicalRegion = null)
        {
            // Declared outside the try so that finally can delete the temp link file. It stays
            // null if a failure happens before the path is built, and then nothing is deleted.
            string tempTargetFilePath = null;
            string randomTempFileName = null;
            try
            {
                ProductlineLink productlineLink;
                if (!TryCreateProductlineLink(contextViewModel, devianceContextEntityId, out productlineLink, geographicalRegion))
                {
                    OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("ShareArtefact_Messages_CreateProductlineLinkSavedFailed"));
                    return false;
                }


                // create link only if possible
                string hyperlink;
                // A missing hyperlink does not stop the mail: only an info message is added, and
                // the body below is built with whatever hyperlink then holds.
                if (!HyperlinkCreator.TryCreateHyperlink(productlineLink, out hyperlink))
                {
                    OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.BuildMessage("ShareArtefact_Messages_NoWebUrl_HyperlinkCopyToClipboardFailed"));
                }

                // Create file name from element name
                string artefactName = null;
                if (!string.IsNullOrEmpty(productlineLink.ReferencedElementName))
                {
                    // Invalid filename characters are stripped and the name is cut to 50
                    // characters; a 70-character name keeps its first 50. A null or empty element
                    // name leaves artefactName null, which string.Join treats as empty, so the
                    // file names below are just their extensions.
                    artefactName = CleanFileName(productlineLink.ReferencedElementName);

                    if (artefactName.Length > 50)
                    {
                        artefactName = artefactName.Remove(50);
                    }
                }

                // Get temp folder path and create it if necessary
                string tempFolderPath = Path.GetTempPath();
                if (!Directory.Exists(tempFolderPath))
                {
                    Directory.CreateDirectory(tempFolderPath);
                }                                

                // The link file and the .oft template share the element-based base name in the
                // temp folder, so mailing the same element again reuses the same two paths.
                tempTargetFilePath = Path.Combine(tempFolderPath, string.Join(string.Empty, artefactName, LinkFileInfo.GetFileExtension()));

                // create temp filename for mail file
                randomTempFileName = Path.Combine(tempFolderPath, string.Join(string.Empty, artefactName, ".oft"));
               
               
                byte[] linkFileBytes;
                // On failure linkFileBytes is an empty array rather than null, so the MemoryStream
                // below can still be constructed.
                TryCreateLinkFileAsByteArray(productlineLink, out linkFileBytes);

                // create email subject
                var emailSubject = LocalizationService.Localize("_MESSAGE_|ShareArtefact_Messages_LinkMail_Message_Subject|" + productlineLink.ReferencedElementName);

                using (var stream = new MemoryStream(linkFileBytes))
                {
                    // Write file bytes to stream
                    stream.Write(linkFileBytes, 0, linkFileBytes.Length);

                    // create email body
                    string mailBody = CreateMailBody(artefactName, productlineLink, hyperlink);

                    // save mail file as oft
                    if (OutlookEmailService.TrySaveEmailAsOFT(randomTempFileName, emailSubject, mailBody, tempTargetFilePath, stream))
                    {
                        // Opens the saved template through the shell with the program associated
                        // with .oft files. If saving fails, nothing opens and the method still
                        // returns true.
                        Process.Start(randomTempFileName);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged with its detail, shown to the user as a localized error,
                // and turned into false.
                _logger.Error("ShareArtefact_Messages_CreateLinkMailFailed: " + ex.Message, ex);
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("ShareArtefact_Messages_CreateLinkMailFailed"));
                return false;
            }
            finally
            {
                // Cleanup
                // Delete temp link file

                if (!string.IsNullOrEmpty(tempTargetFilePath) && File.Exists(tempTargetFilePath))
                {
                    // Only the temp link file is deleted here; the .oft path is not touched.
                    File.Delete(tempTargetFilePath);
                }
            }
        }


        /// <summary>
        /// Builds the mail text one line at a time: a header, a line naming the creating user and
        /// the artefact, one context line, an empty line, then the hyperlink line. Each localized
        /// line is a message key followed by its arguments, all joined with pipes.
        /// </summary>
        public static string CreateMailBody(string artefactName, ProductlineLink productlineLink, string hyperlink)
        {
            var builder = new StringBuilder();
            builder.AppendLine(LocalizationService.Localize("ShareArtefact_Messages_LinkMail_Message_Body_Header"));

            builder.AppendLine(LocalizationService.Localize("_MESSAGE_|ShareArtefact_Messages_LinkMail_Message_Body_Content|" + productlineLink.CreatedByUser + "|" + artefactName));

            // The tests run in order. An active project picks the project wording even when the
            // link's context is an organization. The organization wording needs no active project.
            // The combined wording is used only when neither the workspace nor the context type
            // matches.
            if (WorkspaceService.GetActiveProject() != null || productlineLink.Context.EntityTypeId == ProjectTypeId)
            {
                builder.AppendLine(LocalizationService.Localize("_MESSAGE_|ShareArtefact_Messages_LinkMail_Message_Body_Project|" + productlineLink.ContextName));
            }
            else if (WorkspaceService.GetActiveOrganization() != null || productlineLink.Context.EntityTypeId == OrganizationTypeId)
            {
                builder.AppendLine(LocalizationService.Localize("_MESSAGE_|ShareArtefact_Messages_LinkMail_Message_Body_Organisation|" + productlineLink.ContextName));
            }
            else
            {
                builder.AppendLine(LocalizationService.Localize("_MESSAGE_|ShareArtefact_Messages_LinkMail_Message_Body_OrgProj|" + productlineLink.ContextName));
            }

            builder.AppendLine(string.Empty);
            builder.AppendLine(LocalizationService.Localize("_MESSAGE_|ShareArtefact_Messages_LinkMail_Message_Body_Link|" + hyperlink));

            return builder.ToString();
        }
        /// <summary>
        /// Copies the link's web hyperlink to the clipboard and reports success. If link creation
        /// fails, the hyperlink cannot be built, or an exception occurs, an error is added and
        /// false is returned.
        /// </summary>
        public static bool TrySaveArtefactAsHyperlink(ViewModel contextViewModel, EntityId devianceContextEntityId, IGeographicalRegion geographicalRegion = null)
        {
            try
            {
                ProductlineLink productlineLink;
                if (!TryCreateProductlineLink(contextViewModel, devianceContextEntityId, out productlineLink, geographicalRegion))
                {
                    OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("ShareArtefact_Messages_CreateProductlineLinkSavedFailed"));
                    return false;
                }

                string hyperlink;
                if (HyperlinkCreator.TryCreateHyperlink(productlineLink, out hyperlink))
                {
                    // Passing false means the clipboard is not asked to keep the data after the
                    // application exits.
                    Clipboard.SetDataObject(new DataObject(DataFormats.StringFormat, hyperlink), false);
                    OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.BuildMessage("ShareArtefact_Messages_HyperlinkCopyToClipboardSucceeded"));
                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("ShareArtefact_Messages_NoWebUrl_HyperlinkCopyToClipboardFailed: " + ex.Message, ex);
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("ShareArtefact_Messages_NoWebUrl_HyperlinkCopyToClipboardFailed"));
                return false;
            }

            // Reached only when TryCreateHyperlink fails. It reports the same message as the
            // exception path.
            OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("ShareArtefact_Messages_NoWebUrl_HyperlinkCopyToClipboardFailed"));
            return false;
        }


        /// <summary>
        /// Splitting on every invalid filename character and joining the pieces with nothing
        /// deletes those characters. For example, on Windows "Plan: A/B" becomes "Plan AB".
        /// </summary>
        private static string CleanFileName(string fileName)
        {
            return string.Join(string.Empty, fileName.Split(Path.GetInvalidFileNameChars()));
        }

        /// <summary>
        /// Lets the user choose where to save a link file, proposing the cleaned element name
        /// capped at 50 characters, and then writes the link's XML there.
        /// </summary>
        public static bool TrySaveArtefactAsLinkFile(ViewModel contextViewModel, EntityId devianceContextEntityId, IGeographicalRegion geographicalRegion = null)
        {
            try
            {
                ProductlineLink productlineLink;
                if (!TryCreateProductlineLink(contextViewModel, devianceContextEntityId, out productlineLink, geographicalRegion))
                {
                    OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("ShareArtefact_Messages_CreateProductlineLinkSavedFailed"));
                    return false;
                }

                string artefactName = null;
                if (!string.IsNullOrEmpty(productlineLink.ReferencedElementName))
                {
                    artefactName = CleanFileName(productlineLink.ReferencedElementName);

                    if (artefactName.Length > 50)
                    {
                        artefactName = artefactName.Remove(50);
                    }
                }

                var fileExtension = LinkFileInfo.GetFileExtension();
                var filter = string.Format("Link files (*{0})|*{0}", LinkFileInfo.GetFileExtension());

                // After the dialog, artefactName is used as the full target path. Cancelling
                // returns false without any message.
                if (!WpfViewService.ApplicationService.ShowSaveFileDialog(filter, ref artefactName))
                {
                    return false;
                }

                if (string.IsNullOrWhiteSpace(artefactName))
                {
                    OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("ShareArtefact_Messages_NoFilePath_LinkFileSavedFailed"));
                    return false;
                }

                // The extension is appended only when the chosen name lacks it, so a bare name
                // gets the extension and a name that already ends with it is kept as is.
                if (!artefactName.EndsWith(fileExtension))
                {
                    artefactName += fileExtension;
                }

                byte[] linkFileBytes;
                // Unlike the mail path, a failure here stops the save.
                // TryCreateLinkFileAsByteArray has already reported the error.
                if (!TryCreateLinkFileAsByteArray(productlineLink, out linkFileBytes))
                {
                    return false;
                }

                // FileMode.Create overwrites any existing file at the chosen path.
                using (var stream = new FileStream(artefactName, FileMode.Create, FileAccess.ReadWrite))
                {
                    stream.Write(linkFileBytes, 0, linkFileBytes.Length);
                    stream.Flush();
                    stream.Close();
                }

                OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.BuildMessage("ShareArtefact_Messages_LinkFileSavedSucceeded"));

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("ShareArtefact_Messages_LinkFileSavedFailed: " + ex.Message, ex);
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("ShareArtefact_Messages_LinkFileSavedFailed"));
                return false;
            }
        }

        /// <summary>
        /// Builds a link for the entity id seen from contextViewModel. The context defaults to the
        /// active project, or else the active organization. When the id is itself a project or
        /// organization, the view model's entity and name become the context instead. Any failure
        /// returns false and leaves productlineLink null; only exceptions are logged.
        /// </summary>
        public static bool TryCreateProductlineLink(ViewModel contextViewModel, EntityId devianceContextEntityId, out ProductlineLink productlineLink, IGeographicalRegion geographicalRegion = null)
        {
            productlineLink = null;
            // The preconditions fail with no log or message: both arguments must be non-null, and
            // the id's super type must be the element type.
            if (contextViewModel == null || devianceContextEntityId == null ||
                devianceContextEntityId.EntitySuperTypeId != ElementSuperTypeId)
            {
                return false;
            }
            try
            {
                var owner = WorkspaceService.GetActiveProject() ?? WorkspaceService.GetActiveOrganization();
                if (owner == null)
                {
                    // This is thrown and caught below, so a missing workspace context ends up
                    // logged and returned as false.
                    throw new Exception("No active context");
                }
                
                var context = owner.EntityId;
                var contextName = owner.TryGetName();

                // Take a project id linked from its own view model: the context becomes that view
                // model's EntityId, and its name replaces the owner's name unless it is null or
                // empty.
                if (devianceContextEntityId.EntityTypeId == ProjectTypeId || devianceContextEntityId.EntityTypeId == OrganizationTypeId)
                {
                    context = contextViewModel.EntityId;

                    string name = contextViewModel.TryGetName();
                    contextName = string.IsNullOrEmpty(name) ? contextName : name;
                }


                // The view model's EntityId may be null; in that case the method ends here with
                // false.
                if (context == null)
                {
                    return false;
                }

                string referencedElementName = null;
                // The view model's own name is used only when it represents the requested entity.
                // Otherwise the name starts null and may be filled from the resolved link below.
                if (contextViewModel.EntityId == devianceContextEntityId)
                {
                    referencedElementName = contextViewModel.TryGetName();
                }

                // Asks LinkHelperService for the target element of the relationship. A null
                // result, or one of another type, leaves the link as built from the id alone.
                var elementLinkViewModel =
                        ViewModelService.ExecuteOperation(
                            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LinkHelperService",
                            "GetTargetElementOfRelationship", contextViewModel,
                            devianceContextEntityId, contextViewModel.ParentViewModel, Enumerable.Empty<ViewModel>(),
                            false) as ElementLinkViewModel;
                
                var url = ApplicationService.ApplicationSettings.WebServiceUrl;
                // A region with a non-empty default access URL overrides the configured web
                // service URL.
                if (geographicalRegion != null && !string.IsNullOrEmpty(geographicalRegion.DefaultWebserviceAccessUrl))
                {
                    url = geographicalRegion.DefaultWebserviceAccessUrl;
                }

                productlineLink = new ProductlineLink()
                {
                    ServerVersion = ApplicationVersion,
                    ServiceEndpointAddress = ApplicationService.ConnectedEndpointBaseAddress,
                    Context = context,
                    ContextName = contextName,
                    ReferencedElementName = referencedElementName,
                    WebServiceUrl = url,
                    CreatedByUser = ApplicationService.ActiveDatabaseUser.FullName,
                };

                // A project or organization id is carried only as the Context. A link to one has
                // no ReferencedElement unless the resolved link supplies one below.
                if (devianceContextEntityId.EntityTypeId != ProjectTypeId && devianceContextEntityId.EntityTypeId != OrganizationTypeId)
                {
                    productlineLink.ReferencedElement = devianceContextEntityId;
                }

                if (elementLinkViewModel == null)
                {
                    return true;
                }


                // A resolved link replaces the referenced element with its ContextEntityId when
                // that is present. It always replaces the name, even with null.
                if (elementLinkViewModel.ContextEntityId != null)
                {
                    productlineLink.ReferencedElement = elementLinkViewModel.ContextEntityId;
                }

                productlineLink.ReferencedElementName = elementLinkViewModel.Name;

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("TryCreateProductlineLink Failed: " + ex.Message, ex);
                productlineLink = null;
                return false;
            }
        }

        /// <summary>
        /// Builds one link for each element link the server returns for the given view models, all
        /// under the active project or organization. Project and organization targets become their
        /// own context. Returns an empty sequence when no view model qualifies, no context is
        /// active, or anything throws.
        /// </summary>
        public static IEnumerable<ProductlineLink> GetProductlineLinks(IEnumerable<ViewModel> viewModels)
        {
            try
            {
                var emptyResult = Enumerable.Empty<ProductlineLink>();

                // Only element view models
                var list = viewModels
                    .Where(vm => vm.EntityId != null && vm.EntityId.EntitySuperTypeId == ElementSuperTypeId).Distinct().ToList();

                if (!list.Any())
                {
                    return emptyResult;
                }

                // Convert to query viewmodels
                var viewModelsToSearch = new List<ViewModel>();
                foreach (ViewModel viewModel in list)
                {
                    // Each element is wrapped in a query view model keyed by its entity id.
                    var queryViewModel = new QueryElementLinkViewModel();
                    queryViewModel.Init(viewModel.EntityId, null);

                    // Very important, entity path is generated from parent
                    if (viewModel.ParentViewModel != null && viewModel.ParentViewModel.EntityId != null)
                    {
                        queryViewModel.ParentViewModelEntityId = viewModel.ParentViewModel.EntityId;
                    }

                    viewModelsToSearch.Add(queryViewModel);
                }

                var owner = WorkspaceService.GetActiveProject() ?? WorkspaceService.GetActiveOrganization();
                if (owner == null)
                {
                    // Without an active context only a warning is logged, and the user gets no
                    // message.
                    _logger.Warn("Invalid Operation GetProductlineLinks without context.");
                    return emptyResult;
                }

                var context = owner.EntityId;
                var contextName = owner.TryGetName();

                var elementLinks =
                        ViewModelService.ExecuteOperation(
                            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LinkHelperService",
                            "GetElementLinks", owner, viewModelsToSearch, Enumerable.Empty<ViewModel>(), false) as ElementLinksViewModel;

                if (elementLinks == null)
                {
                    // A null result, or one of another type, yields a new empty list.
                    return new List<ProductlineLink>();
                }

                // Create productline links
                var list2 = new List<ProductlineLink>();
                foreach (var elementLink in elementLinks.ElementLinks)
                {
                    // ReferencedElement falls back to the element link's own EntityId when its
                    // ContextEntityId is null. The URL is always the configured one, with no
                    // region override.
                    var productlineLink = new ProductlineLink()
                    {
                        ServerVersion = ApplicationVersion,
                        ServiceEndpointAddress = ApplicationService.ConnectedEndpointBaseAddress,
                        ReferencedElement = elementLink.ContextEntityId ?? elementLink.EntityId,
                        ReferencedElementName = elementLink.Name,
                        WebServiceUrl = ApplicationService.ApplicationSettings.WebServiceUrl,
                        CreatedByUser = ApplicationService.ActiveDatabaseUser.FullName,
                        Context = context,
                        ContextName = contextName
                    };

                    // A project or organization is its own context (ContextEntityId is null for one that is linked directly)
                    if (productlineLink.ReferencedElement.EntityTypeId == ProjectTypeId || productlineLink.ReferencedElement.EntityTypeId == OrganizationTypeId)
                    {
                        productlineLink.Context = productlineLink.ReferencedElement;
                        productlineLink.ContextName = elementLink.Name;
                    }

                    list2.Add(productlineLink);
                }

                return list2;
            }
            catch (Exception ex)
            {
                _logger.Error("TryCreateProductlineLink Failed: " + ex.Message, ex);
                return Enumerable.Empty<ProductlineLink>();
            }
        }

        /// <summary>
        /// Writes the link's XML straight to filePath through XElement.Save. A failed
        /// TryCreateXElement returns false with no message, while an exception is logged and
        /// reported.
        /// </summary>
        public static bool TryCreateAndSaveLinkFile(ProductlineLink productlineLink, string filePath)
        {
            try
            {
                XElement productlineLinkXElement;
                if (!productlineLink.TryCreateXElement(out productlineLinkXElement))
                {
                    return false;
                }

                productlineLinkXElement.Save(filePath);
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("TryCreateAndSaveLinkFile Failed: " + ex.Message, ex);
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("ShareArtefact_Messages_LinkFileSavedFailed"));
                return false;
            }
        }

        /// <summary>
        /// Returns the link's XML text as UTF-8 bytes. Unlike XElement.Save, ToString writes no XML
        /// declaration, so these bytes can differ from what TryCreateAndSaveLinkFile writes for the
        /// same link.
        /// </summary>
        public static bool TryCreateLinkFileAsByteArray(ProductlineLink productlineLink, out byte[] linkFileBytes)
        {
            try
            {
                XElement productlineLinkXElement;
                if (!productlineLink.TryCreateXElement(out productlineLinkXElement))
                {
                    ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.Localize("ShareArtefact_Messages_LinkFileSavedFailed"), string.Empty));
                    // Each failure hands back an empty array instead of null, so callers can read
                    // Length or wrap the bytes in a stream without a null check.
                    linkFileBytes = new byte[]{};
                    return false;
                }

                linkFileBytes = Encoding.UTF8.GetBytes(productlineLinkXElement.ToString());
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("TryCreateLinkFileAsByteArray Failed: " + ex.Message, ex);
                ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.Localize("ShareArtefact_Messages_LinkFileSavedFailed"), string.Empty));
                linkFileBytes = new byte[] { };
                return false;
            }
        }
        #endregion
    }
}
