/*
 * Carries out document operations behind a single string-dispatched entry point. These operations
 * create documents and their sub-document trees from templates, regenerate document content with
 * rendered diagrams, bring Word files back in through the system temp folder, export PDFs, and
 * manage the description document linked to an element. Creation walks the template tree top-down,
 * making one child Document per sub-template. Generation walks the document tree bottom-up, so
 * each child is written before its parent. Generation shares one list of finished documents and
 * one template cache across the whole tree, and keeps the localization culture switched to the
 * document's region until it returns. The Word import expects GetTempFilePathForWordFileImport to
 * be called first, then ImportWordFileWithCustomization on that path; DeleteDocumentTempFile
 * removes both the .docx file and its .tmp counterpart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Commands;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.WordComponent.WordConstants;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Color = System.Drawing.Color;

namespace Ixtevo.Objectif.Components.WordComponent.WordServices
{
    public class DocumentationService : IModelService
    {
        /// <summary>
        /// Service id and operation names passed to ModelServiceFactory.ExecuteCommand; after a
        /// successful import the Unlock operation is sent with the same context entity and input
        /// view data.
        /// </summary>
        private const string LockServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";
        private const string LockServiceOperationId = "Lock";
        private const string UnlockServiceOperationId = "Unlock";
        /// <summary>
        /// Names of custom Word document properties. The import compares systemUuid with the
        /// current project's Uuid and entityId with the XML form of the target EntityId, then
        /// strips both from the file before storing it.
        /// </summary>
        private const string CustomWordPropertyNameSystemUuid = "systemUuid";
        private const string CustomWordPropertyNameEntityId = "entityId";

        /// <summary>
        /// Picks the handler by exact, case-sensitive match on operationId. The typed handlers
        /// receive only the first input view data, cast to the type they expect; an unknown id
        /// throws instead of returning null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "CreateDocumentFromTemplate")
            {
                result = CreateDocumentFromTemplate(session, contextEntity, (DocumentDialogData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "GenerateDocumentContent")
            {
                result = GenerateDocumentContent(session, contextEntity, (DocumentViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "DeleteDocumentTempFile")
            {
                result = DeleteDocumentTempFile(session, contextEntity, (DocumentContentViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "GetTempFilePathForWordFileImport")
            {
                result = GetTempFilePathForWordFileImport(session, contextEntity, (DocumentContentViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "ImportWordFileWithCustomization")
            {
                result = ImportWordFileWithCustomization(session, contextEntity, (DocumentContentViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "ExportDocumentAsPdf")
            {
                result = ExportDocumentAsPdf(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetElementDescriptionDocument")
            {
                result = GetElementDescriptionDocument(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateElementDescriptionDocument")
            {
                result = CreateElementDescriptionDocument(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteElementDescriptionDocument")
            {
                result = DeleteElementDescriptionDocument(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "IsDocumentEmpty")
            {
                result = IsDocumentEmpty(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        /// <summary>
        /// Builds a new Document from a template, stores the template content as the document's
        /// content, then recreates the template's reference bookmarks and its whole sub-template
        /// tree beneath the new document. Returns null; the result is the persisted entities.
        /// </summary>
        public ViewData CreateDocumentFromTemplate(RiaSession session, object contextEntity, DocumentDialogData inputViewData, IEnumerable<Filter> filter)
        {

            // All four lookups run before the null check, so a missing template is reported only
            // after the stereotypes and context element have been queried.
            DocumentTemplate documentTemplateEntity = EntityService.QueryEntity<DocumentTemplate>(session, inputViewData.DocumentTemplateId);
            IElement contextEntityEntity = EntityService.QueryEntity<IElement>(session, inputViewData.ContextElementId);
            IStereoType defaultStereOType = EntityService.QueryEntity<IStereoType>(session, inputViewData.Element.StereoTypeId);
            IStereoType contextStereotype = EntityService.QueryEntity<IStereoType>(session, inputViewData.ContextStereoTypeId);

            if (documentTemplateEntity == null)
            {
                throw new Exception(String.Format("Dokumenten-Template {0} könnte nicht gefunden werden.", inputViewData.DocumentTemplateName));
            }

            DocumentFactory docFactory = new DocumentFactory();
            ITextDocument textDocument;

            // The template is parsed completely while the stream is open; the stream is closed
            // before the new document is created, and an empty template stops the operation before
            // any entity is saved.
            using (Stream templateContentStream = documentTemplateEntity.GetTemplateContentFileStream(FileAccess.Read))
            {
                if (templateContentStream.Length == 0)
                {
                    throw new Exception($"The document template {documentTemplateEntity.Name} has no content. Please edit.");
                }
                textDocument = docFactory.LoadTextDocument(templateContentStream);
            }

            ObjectifSessionInfo objectifSessionInfo = session.SessionInfo as ObjectifSessionInfo;
            // Stamps the current user, or an empty name when the session has no
            // ObjectifSessionInfo, and the UTC time. The third argument, which GenerateDocument
            // passes as its dontChangeModified flag, is true here.
            textDocument.UpdateDocumentProperties(objectifSessionInfo?.UserName ?? string.Empty, DateTime.UtcNow, true);

            Document documentEntity = new Document
            {
                Name = inputViewData.Name,
                StereoType = defaultStereOType,
                DataFormat = documentTemplateEntity.DataFormat,
                ContextElement = contextEntityEntity,
                ContextStereoType = contextStereotype,
                DocumentTemplateUid = documentTemplateEntity.Uuid,
                Checksum = string.Empty
            };

            // Where the document is attached depends on the runtime type of the context: a
            // package, a pattern or a parent document. Any other context leaves the document
            // without a package or parent.
            if (contextEntity is IPackage)
            {
                var package = (IPackage)contextEntity;
                documentEntity.Package = package;

                // Only packages sorted by position give the new element a slot, one past the
                // highest existing position.
                if (documentEntity.Package.PackageSortKind == PackageSortKind.Position)
                {
                    documentEntity.SetPosition(documentEntity.Package.GetMaxElementPosition() + 1);
                }
            }
            else if (contextEntity is Pattern)
            {
                var pattern = (Pattern)contextEntity;
                documentEntity.ParentAsPattern = pattern;
            }
            else if (contextEntity is Document)
            {
                var documentOwner = (Document)contextEntity;
                documentEntity.ParentDocument = documentOwner;
                // Under a parent document the new document goes after its siblings. For example,
                // siblings at positions 1 and 3 plus one without a position give maxPosition 3 and
                // a new position of 4. A parent with no positioned children yields position 1.
                if (documentEntity.ElementPosition == null)
                {
                    long maxPosition = 0;
                    for (int i = 0; i < documentEntity.ParentDocument.OwnedElements.Count; i++)
                    {
                        if (documentEntity.ParentDocument.OwnedElements[i].ElementPosition != null && documentEntity.ParentDocument.OwnedElements[i].ElementPosition.Position > maxPosition)
                        {
                            maxPosition = documentEntity.ParentDocument.OwnedElements[i].ElementPosition.Position;
                        }
                    }
                    ElementPosition elementPosition = new ElementPosition
                    {
                        Position = maxPosition + 1
                    };
                    documentEntity.ElementPosition = elementPosition;
                }
            }

            // The document is saved and flushed before its content stream is opened. Only after
            // the content is written are bookmarks and sub-documents created that refer to it as
            // their parent.
            session.SaveOrUpdate(documentEntity);
            session.Flush();
            using (Stream contentStream = documentEntity.GetContentFileStream(FileAccess.Write))
            {
                textDocument.CopyToStream(contentStream, documentEntity);
            }

            CopyReferenceBookmarks(session, documentTemplateEntity, documentEntity);
            CreateDocumentsFromSubTemplates(session, docFactory, documentTemplateEntity, defaultStereOType, documentEntity);

            return null;
        }

        /// <summary>
        /// Recursively mirrors a template's child templates as child documents of parentDocument,
        /// depth-first. Each new document becomes the parent for its own template's children. A
        /// null template ends the recursion.
        /// </summary>
        public static void CreateDocumentsFromSubTemplates(RiaSession session, IDocumentFactory documentFactory, DocumentTemplate documentTemplate, IStereoType documentDefaultStereoType, Document parentDocument)
        {
            // DocCom: Recursiv for sub-documents (SubTemplate)
            if (documentTemplate == null)
            {
                return;
            }

            // Direct child templates and compositions are handled in one loop. A composition
            // stands for the template it points to, but keeps its own position.
            var templateEntities = new List<IElement>();
            templateEntities.AddRange(documentTemplate.ChildTemplates);
            templateEntities.AddRange(documentTemplate.ChildTemplateCompositions);

            foreach (var templateEntity in templateEntities)
            {
                var childTemplateEntity = templateEntity is DocumentTemplate
                    ? templateEntity as DocumentTemplate
                    : (templateEntity as DocumentTemplateComposition).ChildTemplate;

                // The position comes from the child template or composition element itself, so the
                // generated children keep the order defined on the parent template.
                long desiredPosition = templateEntity.ElementPosition.Position;

                ITextDocument textDocument;
                using (Stream templateContentStream = childTemplateEntity.GetTemplateContentFileStream(FileAccess.Read))
                {
                    if (templateContentStream.Length == 0)
                    {
                        throw new Exception($"The document template {childTemplateEntity.Name} has no content. Please edit.");
                    }
                    textDocument = documentFactory.LoadTextDocument(templateContentStream);
                }

                // DataFormat is taken from the parent template, not the child. ContextStereoType
                // falls back to the parent template's stereotype when the child template has none.
                Document documentEntity = new Document
                {
                    Name = childTemplateEntity.Name,
                    StereoType = documentDefaultStereoType,
                    DataFormat = documentTemplate.DataFormat,
                    ParentDocument = parentDocument,
                    ContextStereoType = childTemplateEntity.ContextStereoType ?? documentTemplate.ContextStereoType,
                    Checksum = string.Empty
                };

                var childElementpositino = new ElementPosition
                {
                    Element = documentEntity,
                    Position = desiredPosition,
                };
                documentEntity.ElementPosition = childElementpositino;

                session.SaveOrUpdate(documentEntity);
                session.Flush();

                using (Stream contentStream = documentEntity.GetContentFileStream(FileAccess.Write))
                {
                    textDocument.CopyToStream(contentStream, documentEntity);
                }

                CopyReferenceBookmarks(session, childTemplateEntity, documentEntity);
                // Lets the parent document record composition variables for this child before the
                // child's own sub-templates are expanded.
                parentDocument.UpdateDocumentCompositionVariables(session, childTemplateEntity, documentEntity);
                CreateDocumentsFromSubTemplates(session, documentFactory, childTemplateEntity, documentDefaultStereoType, documentEntity);
            }
        }


        /// <summary>
        /// Resolves the document either from the context entity or by querying the input's
        /// EntityId. A document that cannot be found is reported as a version conflict between
        /// users, not as a plain error.
        /// </summary>
        public ViewData GenerateDocumentContent(RiaSession session, object contextEntity, DocumentViewData inputViewData, IEnumerable<Filter> filter)
        {
            Document documentEntity = contextEntity as Document ?? EntityService.QueryEntity<Document>(session, inputViewData.EntityId);

            if (documentEntity == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            return GenerateDocumentContent(session, documentEntity, documentEntity.ContextElement);
        }

        /// <summary>
        /// Switches the localization culture to the one derived from the document's geographical
        /// region for the whole generation. The finally block restores the previous culture even
        /// when generation throws. The list and the cache created here are shared by every document
        /// in the tree.
        /// </summary>
        internal static ViewData GenerateDocumentContent(RiaSession session, Document document, IElement contextElement)
        {
            CultureInfo tempOldCulture = LocalizationManager.Instance.CurrentCulture;
            try
            {
                LanguageService.SetLocalizationCultureFromContextGeographicalRegion(session, document);
                List<Document> generatedAndSavedDocumentsInSession = new List<Document>();
                Dictionary<DocumentTemplate, ITextDocument> cachedTemplates =
                    new Dictionary<DocumentTemplate, ITextDocument>();

                GenerateDocumentWithAllSubDocuments(session, document, contextElement, generatedAndSavedDocumentsInSession, cachedTemplates);
            }
            finally
            {
                LocalizationManager.Instance.CurrentCulture = tempOldCulture;
            }
            return null;
        }

        /// <summary>
        /// Post-order traversal: child documents first, then documents reached through
        /// compositions, then this document. Each child is generated against its own
        /// ContextElement, while the root uses the contextElement it was given.
        /// </summary>
        private static void GenerateDocumentWithAllSubDocuments(RiaSession session, Document documentEntity, IElement contextElement, List<Document> generatedAndSavedDocumentsInSession, Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            // Generate for all child documents
            foreach (Document childDocument in documentEntity.ChildDocuments)
            {
                GenerateDocumentWithAllSubDocuments(session, childDocument, childDocument.ContextElement, generatedAndSavedDocumentsInSession, cachedTemplates);
            }

            // Generate for all document compositions
            foreach (DocumentComposition documentComposition in documentEntity.ChildDocumentCompositions)
            {
                GenerateDocumentWithAllSubDocuments(session, documentComposition.ChildDocument, documentComposition.ChildDocument.ContextElement, generatedAndSavedDocumentsInSession, cachedTemplates);
            }

            // Generate this element
            GenerateDocument(session, documentEntity, contextElement, generatedAndSavedDocumentsInSession, cachedTemplates);

            // Requests an automatic revision of each generated document when the transaction
            // commits.
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, documentEntity, false, true);
        }

        /// <summary>
        /// Produces the content through the entity wrapper when the context resolves to one,
        /// otherwise through the element itself. It then replaces each diagram placeholder with a
        /// rendered PNG, updates the document properties, writes the result to the document's
        /// content stream, flushes and records the document as done.
        /// </summary>
        private static void GenerateDocument(RiaSession session, Document documentEntity, IElement contextElement, List<Document> generatedAndSavedDocumentsInSession, Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            ITextDocument textDocument;

            if (DocumentationExtension.ContextIsEntityWrapper(session, contextElement, out IDomainEntityWrapper entityWrapper))
            {
                textDocument = entityWrapper.GenerateDocumentContent(session, documentEntity, false, generatedAndSavedDocumentsInSession, cachedTemplates);
            }
            else
            {
                textDocument = contextElement.GenerateDocumentContent(session, documentEntity, false, generatedAndSavedDocumentsInSession, cachedTemplates);
            }

    
            // Render Diagrams
            _logger.InfoFormat("Rendering diagrams: Culture: {0}", CultureInfo.CurrentUICulture.IetfLanguageTag);
            // Every variable whose key starts with the diagram bookmark prefix holds an XML
            // fragment that describes which diagram to render into the image shape of the same
            // name.
            foreach (KeyValuePair<string, string> kvp in textDocument.GetVariables().Where(kvp => kvp.Key.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_DIAGRAM_PREFIX)))
            {
                XElement valueElement = XElement.Parse(kvp.Value);
                XElement diagramIdElement = valueElement.Element(OFFICEDOCUMENT.XML_TAG_DIAGRAM_GRAPHIC_ID);
                if (diagramIdElement == null)
                {
                    // The diagram id and the view name are required. A missing element aborts
                    // generation of the whole document tree.
                    throw new Exception("No diagram id found.");
                }

                XElement viewNameElement = valueElement.Element(OFFICEDOCUMENT.XML_TAG_DIAGRAM_VIEW_NAME);
                if (viewNameElement == null)
                {
                    throw new Exception("No diagram view name found.");
                }

                XElement allowUpscalingElement = valueElement.Element(
                    OFFICEDOCUMENT.XML_TAG_IMAGE_ALLOW_UPSCALING);
                // Upscaling is off when the element is absent. bool.Parse accepts only "true" or
                // "false" in any letter case and throws on any other value.
                bool allowUpscaling = allowUpscalingElement != null && bool.Parse(allowUpscalingElement.Value);

                ITextDocument editTextDocument = textDocument;
                // The entity type is looked up from the view name, so the same view name string
                // serves both as the view data type id and as the source of the entity type.
                EntityId entityId = new EntityId(ViewDataServiceFactory.GetEntityTypeFromViewDataTypeId(session, viewNameElement.Value), diagramIdElement.Value);
                ViewDataId viewDataId = new ViewDataId(viewNameElement.Value, entityId);
                ViewData viewData = ViewDataServiceFactory.QueryViewData(
                    session,
                    viewDataId,
                    (int)ViewDataQueryOption.DeepClone
                );

                XElement deleteVariableElement = valueElement.Element(OFFICEDOCUMENT.XML_TAG_DELETEVARIABLE);

                _logger.InfoFormat("Rendering diagram: {0}", viewData.ViewDataId);
                // Renders the diagram as PNG, formatted with the current UI culture's IETF tag,
                // which the region switch in GenerateDocumentContent has set for this generation.
                using (MemoryStream ms = DiagramRenderService.RenderDiagramAsBitmapMemoryStream(viewData, BitmapEncoderKind.PngBitmap, 1, -1, -1, ScalingPriorityKind.Resolution, CultureInfo.CurrentUICulture.IetfLanguageTag))
                {
                    _logger.InfoFormat("UpdateImageShapeByName for diagram: {0}", viewData.ViewDataId);
                    // The rendered bytes replace the image of the shape named after the variable
                    // key; allowUpscaling decides whether a smaller bitmap may be enlarged to fit.
                    editTextDocument.UpdateImageShapeByName(kvp.Key, ms.ToArray(), allowUpscaling);
                    ms.Close();
                }
                _logger.InfoFormat("Rendering diagram done: {0}", viewData.ViewDataId);

                // The placeholder variable is removed only when the XML requests it; otherwise it
                // stays in the document and is rendered again on the next generation.
                if (deleteVariableElement != null && bool.Parse(deleteVariableElement.Value))
                {
                    editTextDocument.RemoveVariable(kvp.Key);
                }
            }
            _logger.Info("Rendering diagrams done");

            ObjectifSessionInfo objectifSessionInfo = session.SessionInfo as ObjectifSessionInfo;
            // When the document's built-in Author is one of a fixed set of names, the modified
            // information is left unchanged. The same set is checked in ExportDocumentAsPdf.
            bool dontChangeModified =
                textDocument.UnderlyingDocument.BuiltInDocumentProperties.Author == "Alex Sample" ||
                textDocument.UnderlyingDocument.BuiltInDocumentProperties.Author == "Robin Example" ||
                textDocument.UnderlyingDocument.BuiltInDocumentProperties.Author == "Kim Tester" ||
                textDocument.UnderlyingDocument.BuiltInDocumentProperties.Author == "Chris Demo" ||
                textDocument.UnderlyingDocument.BuiltInDocumentProperties.Author == "Chris.Demo" ||
                textDocument.UnderlyingDocument.BuiltInDocumentProperties.Author == "Sam Placeholder" ||
                textDocument.UnderlyingDocument.BuiltInDocumentProperties.Author == "Jordan Muster" ||
                textDocument.UnderlyingDocument.BuiltInDocumentProperties.Author == "Taylor Beispiel";
            textDocument.UpdateDocumentProperties(objectifSessionInfo?.UserName ?? string.Empty, DateTime.UtcNow, dontChangeModified);

            using (Stream contentStream = documentEntity.GetContentFileStream(FileAccess.Write))
            {
                textDocument.CopyToStream(contentStream, documentEntity);
            }

            // The flush follows the content write, and the document joins the shared list only
            // after its content has been stored.
            session.Flush();
            generatedAndSavedDocumentsInSession.Add(documentEntity);
        }

        /// <summary>
        /// Creates one DocumentReference under targetDocument for each reference on the template,
        /// copying its bookmark name, name, stereotype and server element. The references are saved
        /// but not flushed here.
        /// </summary>
        public static void CopyReferenceBookmarks(RiaSession session, DocumentTemplate sourceTemplate, Document targetDocument)
        {
            foreach (DocumentTemplateReference templateReference in sourceTemplate.ChildDocumentTemplateReferences)
            {
                DocumentReference docReference = new DocumentReference
                {
                    Owner = targetDocument,
                    ParentDocument = targetDocument,
                    BookmarkName = templateReference.BookmarkName,
                    Name = templateReference.Name,
                    StereoType = templateReference.StereoType,
                    ServerElement = templateReference.ServerElement
                };
                session.SaveOrUpdate(docReference);
            }
        }


        /// <summary>
        /// Removes an uploaded Word file and the .tmp file with the same base name that
        /// Path.GetTempFileName created in GetTempFilePathForWordFileImport. A null input or a path
        /// outside the temp folder does nothing and returns a result with no error.
        /// </summary>
        public ViewData DeleteDocumentTempFile(RiaSession session, object contextEntity, DocumentContentViewData inputViewData, IEnumerable<Filter> filter)
        {
            var resultViewModel = new DocumentContentViewData();

            try
            {
                if (inputViewData != null && IsInTempFolder(inputViewData.FilePath))
                {
                    if (File.Exists(inputViewData.FilePath))
                    {
                        File.Delete(inputViewData.FilePath);
                    }

                    // Checks the temp folder again on the derived path, because the string replace
                    // produces a second path that is deleted independently.
                    string tmpFilePath = inputViewData.FilePath.Replace(".docx", ".tmp");
                    if (IsInTempFolder(tmpFilePath) && File.Exists(tmpFilePath))
                    {
                        File.Delete(tmpFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                resultViewModel.ErrorMessage = ex.Message + ex.StackTrace;
            }

            return resultViewModel;
        }

        /// <summary>
        /// True only when the fully resolved path lies under the user's temp folder. Resolving the
        /// path first means relative segments such as ".." are collapsed before the comparison.
        /// </summary>
        private static bool IsInTempFolder(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            string tempFolder = Path.GetFullPath(Path.GetTempPath());
            // The trailing separator makes sure a sibling folder does not match by prefix. For
            // example, with the temp folder C:\Temp\, the path C:\TempOther\a.docx fails the
            // check, while C:\Temp\a.docx passes. The comparison ignores case.
            if (!tempFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                tempFolder += Path.DirectorySeparatorChar;
            }

            return Path.GetFullPath(path).StartsWith(tempFolder, StringComparison.OrdinalIgnoreCase);
        }

        public ViewData GetTempFilePathForWordFileImport(RiaSession session, object contextEntity, DocumentContentViewData inputViewData, IEnumerable<Filter> filter)
        {
            // GetTempFileName creates an empty .tmp file on disk and returns its path. Only the
            // returned string is changed to end in .docx, so the .tmp file stays until
            // DeleteDocumentTempFile removes it.
            string filePath = Path.GetTempFileName().Replace(".tmp", ".docx");

            return new DocumentContentViewData { FilePath = filePath };
        }

        /// <summary>
        /// Replaces the content of the context document with a Word file from the temp folder.
        /// First it checks that the file belongs to this entity and project and is unprotected.
        /// Then it strips the identifying properties, stores the bytes with a checksum and unlocks
        /// the entity.
        /// </summary>
        public ViewData ImportWordFileWithCustomization(RiaSession session, object contextEntity, DocumentContentViewData inputViewData, IEnumerable<Filter> filter)
        {

            DocumentFactory documentFactory = new DocumentFactory();
            DocumentContentViewData resultViewModel;

            // The location is checked before the file is opened, so a path outside the temp folder
            // is neither loaded nor deleted.
            if (!IsInTempFolder(inputViewData.FilePath))
            {
                return new DocumentContentViewData { ErrorMessage = "Die Word-Datei liegt nicht im temporären Verzeichnis." };
            }

            ITextDocument textDocument = documentFactory.LoadTextDocument(inputViewData.FilePath);

            // Check template for correctness
            CheckWordFileForSystemAndEntityId(session, inputViewData, textDocument, out resultViewModel);

            // A failed check deletes the temp file and returns the check result, leaving the
            // stored document content untouched.
            if (!string.IsNullOrWhiteSpace(resultViewModel.ErrorMessage))
            {
                DeleteDocumentTempFile(session, contextEntity, inputViewData, filter);

                return resultViewModel;
            }

            Document documentEntity = (Document)contextEntity;

            try
            {
                // The identifying properties are removed and the file is saved back to the same
                // temp path. The stored content therefore no longer carries them.
                textDocument.RemoveDocumentProperty(CustomWordPropertyNameEntityId);
                textDocument.RemoveDocumentProperty(CustomWordPropertyNameSystemUuid);

                textDocument.SaveAs(inputViewData.FilePath);

                using (FileStream documentStream = new FileStream(inputViewData.FilePath, FileMode.Open, FileAccess.Read))
                {
                    using (Stream contentStream = documentEntity.GetContentFileStream(FileAccess.Write))
                    {
                        // The target stream is sized to the file length before copying. The
                        // checksum is computed from the saved file before its bytes are copied
                        // into the document's content.
                        contentStream.SetLength(documentStream.Length);
                        documentStream.SetDocumentChecksum(documentEntity);
                        documentStream.CopyTo(contentStream);
                    }
                }

                session.SaveOrUpdate(documentEntity);
                // Unlocks the document only after the new content has been written and the entity
                // saved. An exception before this point leaves the unlock unsent and is reported
                // in ErrorMessage.
                ModelServiceFactory.ExecuteCommand(session, LockServiceId, UnlockServiceOperationId, contextEntity, new[] { inputViewData }, filter);
            }
            catch (Exception e)
            {
                resultViewModel.ErrorMessage = e.Message + e.StackTrace;
            }

            // The temp file is deleted on both the success path and the error path. The value
            // returned is the result of that cleanup, unless the import itself reported an error.
            var cleanupResult = (DocumentContentViewData)DeleteDocumentTempFile(session, contextEntity, inputViewData, filter);
            if (string.IsNullOrWhiteSpace(resultViewModel.ErrorMessage))
            {
                resultViewModel = cleanupResult;
            }

            return resultViewModel;
        }

        /// <summary>
        /// Runs three independent checks that each overwrite ErrorMessage, so when several fail the
        /// last one wins: protection, then foreign system, then foreign entity. A blank or missing
        /// property skips its check.
        /// </summary>
        private static void CheckWordFileForSystemAndEntityId(RiaSession session, DocumentContentViewData inputViewData, ITextDocument textDocument, out DocumentContentViewData processInfoViewModel)
        {
            processInfoViewModel = new DocumentContentViewData();
            string entityId = textDocument.ReadDocumentProperty(CustomWordPropertyNameEntityId);
            if (!string.IsNullOrWhiteSpace(entityId) && entityId != inputViewData.EntityId.ToXmlElement().ToString())
            {
                processInfoViewModel.ErrorMessage = "Die Word-Datei gehört nicht zu dem zu ändernden Datensatz";
            }

            var systemUuid = textDocument.ReadDocumentProperty(CustomWordPropertyNameSystemUuid);
            if (!string.IsNullOrWhiteSpace(systemUuid))
            {
                if (systemUuid != session.GetProject().Uuid.ToString())
                {
                    processInfoViewModel.ErrorMessage = "Die Word-Datei gehört zu einem anderen System";
                }
            }

            // Any protection type other than "NoProtection" rejects the file, whatever the other
            // checks found.
            if (textDocument.GetProtectionTypeAsString() != "NoProtection")
            {
                processInfoViewModel.ErrorMessage = "Die Word-Datei ist geschützt. Der Vorgang wird abgebrochen.";
            }
            
        }

        /// <summary>
        /// Converts the stored content of a Document to a PDF in a new temp file and returns that
        /// file's path and the document's name. A context that is not a Document returns null. This
        /// method does not delete the temp file.
        /// </summary>
        public ViewData ExportDocumentAsPdf(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var documentEntity = contextEntity as Document;
            if (documentEntity == null)
            {
                return null;
            }

            var tempPath = Path.GetTempFileName();

            // FileMode.Create truncates the empty file that GetTempFileName has just created.
            using (var fileStream = new FileStream(tempPath, FileMode.Create))
            {
                using (Stream contentStream = documentEntity.GetContentFileStream(FileAccess.Read))
                {
                    DocumentFactory documentFactory = new DocumentFactory();
                    ITextDocument textDocument = documentFactory.LoadTextDocument(contentStream);

                    // Change friendly names of authors in ModifiedBy and Author
                    string author = textDocument.ReadDocumentProperty("Author");
                    string lastModifiedBy = textDocument.ReadDocumentProperty("LastSavedBy");
                    if (author == "Alex Sample" || author == "Robin Example" || author == "Kim Tester" ||
                        author == "Chris Demo" || author == "Chris.Demo" || author == "Sam Placeholder" || author == "Jordan Muster" ||
                        author == "Taylor Beispiel")
                    {
                        textDocument.SetDocumentProperty("Author", "ixteVo GmbH");
                    }
                    if (lastModifiedBy == "Alex Sample" || lastModifiedBy == "Robin Example" || lastModifiedBy == "Kim Tester" ||
                        lastModifiedBy == "Chris Demo" || lastModifiedBy == "Chris.Demo" || lastModifiedBy == "Sam Placeholder" ||
                        lastModifiedBy == "Jordan Muster" || lastModifiedBy == "Taylor Beispiel")
                    {
                        textDocument.SetDocumentProperty("LastSavedBy", "ixteVo GmbH");
                    }

                    using (var pdfStream = DocumentConverter.ToPdf(textDocument))
                    {
                        // The converter's stream is rewound first, because CopyTo copies only from
                        // the current position.
                        pdfStream.Seek(0, SeekOrigin.Begin);
                        pdfStream.CopyTo(fileStream);
                    }
                }
            }

            return new FileInfoViewData
            {
                FilePath = tempPath,
                Name = documentEntity.Name
            };
        }

        /// <summary>
        /// Returns the primary view data of the element's describing document, or null when the
        /// context is not an element or has no describing document.
        /// </summary>
        public ViewData GetElementDescriptionDocument(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IElement documentOwner = contextEntity as IElement;
            if (documentOwner == null)
            {
                return null;
            }

            if (documentOwner.DescribingDocument == null)
            {
                return null;
            }

            return ViewDataServiceFactory.QueryViewData<DocumentViewData>(session, documentOwner.DescribingDocument, (int)ViewDataQueryOption.Primary);
        }

        /// <summary>
        /// Finds the description template for an element's stereotype in the session's current
        /// context. If the stereotype has none, it walks up the super-stereotype chain. For
        /// example, stereotype B with super A and no matching settings for B yields A's template,
        /// if A has one. A null context or a missing stereotype returns null.
        /// </summary>
        private static DocumentTemplate GetDocumentTemplateFromElement(RiaSession session, IElement element)
        {
            IElement context = session.GetContextOrDefault();

            if (context == null)
            {
                return null;
            }

            IStereoType stereotype = element.StereoType;

            if (stereotype == null)
            {
                return null;
            }

            DocumentTemplate documentTemplate = GetDocumentTemplateFromStereotype(context, stereotype);

            while (documentTemplate == null && stereotype.SuperStereotype != null)
            {
                stereotype = stereotype.SuperStereotype;
                documentTemplate = GetDocumentTemplateFromStereotype(context, stereotype);
            }

            return documentTemplate;
        }

        /// <summary>
        /// Uses the first stereotype setting whose Project or Organization is the given context,
        /// and from it the first description template. A null context never matches, because a
        /// setting must have a non-null project or organization to qualify.
        /// </summary>
        private static DocumentTemplate GetDocumentTemplateFromStereotype(IElement context, IStereoType stereotype)
        {
            var stereotypeSettings = stereotype.StereotypeSettings;

            if (stereotypeSettings == null)
            {
                return null;
            }

            var relevantSettings = stereotypeSettings.FirstOrDefault(s => (s.Project != null && s.Project == context) || (s.Organization != null && s.Organization == context));
            if (relevantSettings == null)
            {
                return null;
            }

            var stereotypeDescriptionTemplate = relevantSettings.DescriptionTemplates.FirstOrDefault();

            if (stereotypeDescriptionTemplate == null)
            {
                return null;
            }

            return stereotypeDescriptionTemplate.DescriptionDocumentTemplate;
        }

        /// <summary>
        /// Returns the element's existing description document, or creates one, links it as the
        /// element's DescribingDocument and returns it. Content is copied from a description
        /// template only when one is found; otherwise the document is saved without writing any
        /// content.
        /// </summary>
        public ViewData CreateElementDescriptionDocument(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IElement documentOwner = contextEntity as IElement;
            if (documentOwner == null)
            {
                return null;
            }

            // An existing description document is returned as a SubTree query, while a newly
            // created one is returned as a Primary query.
            if (documentOwner.DescribingDocument != null)
            {
                return ViewDataServiceFactory.QueryViewData<DocumentViewData>(session, documentOwner.DescribingDocument, (int)ViewDataQueryOption.SubTree);
            }

            // Check if there is an appliable documenttemplate
            DocumentTemplate descriptionDocTemplate = GetDocumentTemplateFromElement(session, documentOwner);

            // Create Document
            Document documentEntity = new Document
            {
                Name = documentOwner.Uuid.ToString(),
                Owner = documentOwner,
                StereoType = session.GetGlobalStereoTypeByType(typeof(Document)),
                DataFormat = descriptionDocTemplate != null ? descriptionDocTemplate.DataFormat : Path.GetExtension(WORDDOCUMENT.BASE_TEMPLATE_FILE_NAME),
                ContextElement = documentOwner,
                ContextStereoType = documentOwner.StereoType,
                Checksum = string.Empty
            };

            if (documentEntity.Package != null && documentEntity.Package.PackageSortKind == PackageSortKind.Position)
            {
                documentEntity.SetPosition(documentEntity.Package.GetMaxElementPosition() + 1);
            }

            // Saved before the template branch, so the document exists even when no template
            // applies. The flush inside the branch persists the template Uuid before the content
            // stream is opened.
            session.Save(documentEntity);

            if (descriptionDocTemplate != null)
            {
                documentEntity.DocumentTemplateUid = descriptionDocTemplate.Uuid;
                session.Flush();

                using (Stream templateContentStream = descriptionDocTemplate.GetTemplateContentFileStream(FileAccess.Read))
                {
                    if (templateContentStream.Length == 0)
                    {
                        throw new Exception($"The document template {descriptionDocTemplate.Name} has no content. Please edit.");
                    }

                    ITextDocument textDocument = new DocumentFactory().LoadTextDocument(templateContentStream);
                    ObjectifSessionInfo objectifSessionInfo = session.SessionInfo as ObjectifSessionInfo;
                    textDocument.UpdateDocumentProperties(objectifSessionInfo?.UserName ?? string.Empty, DateTime.UtcNow, true);

                    using (Stream contentStream = documentEntity.GetContentFileStream(FileAccess.Write))
                    {
                        textDocument.CopyToStream(contentStream, documentEntity);
                    }
                }
            }

            // The owner link is set last. A template with empty content throws before this line,
            // so the owner does not point to the new document in that case.
            documentOwner.DescribingDocument = documentEntity;
            session.SaveOrUpdate(documentOwner);
            return ViewDataServiceFactory.QueryViewData<DocumentViewData>(session, documentEntity, (int)ViewDataQueryOption.Primary);
        }

        /// <summary>
        /// Unlinks and deletes an element's description document; returns null in every case.
        /// </summary>
        public ViewData DeleteElementDescriptionDocument(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IElement documentOwner = contextEntity as IElement;
            if (documentOwner == null)
            {
                return null;
            }

            // When called on a document, the deletion targets the description document of that
            // document's ContextElement, not the document itself.
            if (documentOwner as Document != null)
            {
                documentOwner = (documentOwner as Document).ContextElement;
            }

            Document documentEntity = documentOwner.DescribingDocument;

            if (documentEntity == null)
            {
                return null;
            }

            // The owner's reference is cleared and saved before the document is deleted, so the
            // owner is not left pointing at a deleted entity.
            documentOwner.DescribingDocument = null;

            session.SaveOrUpdate(documentOwner);
            session.Delete(documentEntity);

            return null;
        }

        /// <summary>
        /// Regenerates the document's content in memory, without storing it. The document counts as
        /// empty when it contains no special nodes and its normalized text is blank or equal to the
        /// normalized text of its stereotype's description template. A non-Document context returns
        /// false.
        /// </summary>
        public ViewData IsDocumentEmpty(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var documentEntity = contextEntity as Document;
            if (documentEntity == null)
            {
                return new ResultViewData { BooleanResult = false };
            }

            List<Document> generatedAndSavedDocumentsInSession = new List<Document>();
            Dictionary<DocumentTemplate, ITextDocument> cachedTemplates = new Dictionary<DocumentTemplate, ITextDocument>();

            ITextDocument textDocument;

            if (DocumentationExtension.ContextIsEntityWrapper(session, documentEntity.ContextElement, out IDomainEntityWrapper entityWrapper))
            {
                textDocument = entityWrapper.GenerateDocumentContent(session, documentEntity, false, generatedAndSavedDocumentsInSession, cachedTemplates);
            }
            else
            {
                textDocument = documentEntity.ContextElement.GenerateDocumentContent(session, documentEntity, false, generatedAndSavedDocumentsInSession, cachedTemplates);
            }

            // Any table, cell, shape, comment, footnote, header or footer, formula or special
            // character makes the document count as not empty, whatever its text.
            if (HasDocumentSpcialNodeTypes(textDocument))
            {
                return new ResultViewData { BooleanResult = false };
            }

            string content = GetDocumentContent(textDocument.UnderlyingDocument.Range.Text);
            // The template is resolved from ContextStereoType alone, without walking super
            // stereotypes as GetDocumentTemplateFromElement does. No matching template gives an
            // empty string, so only blank text counts as empty.
            string contentTemplate = GetContentFromTemplate(session, documentEntity);
            
            if (content.Equals(string.Empty) || content.Equals(contentTemplate))
            {
                return new ResultViewData { BooleanResult = true };
            }
            return new ResultViewData { BooleanResult = false };
        }

        /// <summary>
        /// Counts each node type over the whole tree, because the second argument makes
        /// GetChildNodes search deeply. The first type found returns true.
        /// </summary>
        private static bool HasDocumentSpcialNodeTypes(ITextDocument textDocument)
        {
            if (textDocument.UnderlyingDocument.GetChildNodes(Aspose.Words.NodeType.Cell, true).Count != 0)
            {
                return true;
            }

            if (textDocument.UnderlyingDocument.GetChildNodes(Aspose.Words.NodeType.Comment, true).Count != 0)
            {
                return true;
            }

            if (textDocument.UnderlyingDocument.GetChildNodes(Aspose.Words.NodeType.Footnote, true).Count != 0)
            {
                return true;
            }

            if (textDocument.UnderlyingDocument.GetChildNodes(Aspose.Words.NodeType.HeaderFooter, true).Count != 0)
            {
                return true;
            }

            if (textDocument.UnderlyingDocument.GetChildNodes(Aspose.Words.NodeType.OfficeMath, true).Count != 0)
            {
                return true;
            }

            if (textDocument.UnderlyingDocument.GetChildNodes(Aspose.Words.NodeType.Shape, true).Count != 0)
            {
                return true;
            }

            if (textDocument.UnderlyingDocument.GetChildNodes(Aspose.Words.NodeType.SpecialChar, true).Count != 0)
            {
                return true;
            }

            if (textDocument.UnderlyingDocument.GetChildNodes(Aspose.Words.NodeType.Table, true).Count != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads the description template for the document's context stereotype and normalizes its
        /// text the same way GetDocumentContent does. A missing stereotype or template returns an
        /// empty string.
        /// </summary>
        private static string GetContentFromTemplate(RiaSession session, Document documentEntity)
        {
            var context = session.GetContextOrDefault();
            if (documentEntity.ContextStereoType == null)
            {
                return "";
            }
            var documentTemplate = GetDocumentTemplateFromStereotype(context, documentEntity.ContextStereoType);

            if (documentTemplate == null)
            {
                return "";
            }
            string templateContent;
            using (Stream templateContentStream = documentTemplate.GetTemplateContentFileStream(FileAccess.Read))
            {
                templateContent = new DocumentFactory().LoadTextDocument(templateContentStream).UnderlyingDocument.Range.Text.Replace("\r", "").Replace("\f", "").Replace(" ", "");
            }
            return templateContent;
        }

        /// <summary>
        /// Strips only carriage returns, form feeds and spaces, so text that differs only in
        /// paragraph breaks, page breaks or spacing compares equal. For example, "My Title\r\f"
        /// becomes "MyTitle". Tabs and other whitespace are kept.
        /// </summary>
        public static string GetDocumentContent(string content)
        {
            return content.Replace("\r", "").Replace("\f", "").Replace(" ", "");
        }

        /// <summary>
        /// Logger for the class, named after the declaring type; used to trace diagram rendering in
        /// GenerateDocument.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
