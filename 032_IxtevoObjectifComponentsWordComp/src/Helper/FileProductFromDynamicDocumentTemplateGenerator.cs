/*
 * Renders a document template for a model element and stores the result as a file product in the
 * template's target directory. The element is checked against the template's stereotype first. The
 * document is then generated in a separate snapshot transaction that is always rolled back, and
 * its bytes are copied into a memory stream. Those bytes are written to an existing file product
 * with the same name, or to a new one, converted to PDF when the export format requires it. The
 * MD5 checksum and size are recorded afterwards. The collection overload filters the elements and
 * calls the single-element version for each match.
 */
namespace Ixtevo.Objectif.Components.WordComponent.WordServices.Helper
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;

    public static class FileProductFromDynamicDocumentTemplateGenerator
    {        
        /// <summary>
        /// Returns without doing anything when the template has no target directory or the
        /// element's stereotype is neither the template's stereotype nor a sub-stereotype of it.
        /// </summary>
        public static void CreateFileProductFromAvailableDocumentTemplate(RiaSession session, EntityId availableDocumentTemplateId, EntityId contextElementEntityId)
        {
            var template = EntityService.QueryEntity<AvailableDocumentTemplateForStereotype>(session, availableDocumentTemplateId);
            if (template.TargetDirectoryProduct == null)
            {
                return;
            }
            var entity = EntityService.QueryEntity<IElement>(session, contextElementEntityId);
            if (!entity.StereoType.IsStereotypeOrSubStereotypeOf(template.StereoType))
            {
                return;
            }

            using (var documentStream = new MemoryStream())
            {               
                // The generated name becomes the file name plus an extension; for example, a
                // document named "Report" with PDF export is stored as "Report.pdf".
                GenerateDocumentStream(session, availableDocumentTemplateId, contextElementEntityId, documentStream, out string documentName);
                bool isPdf = template.ExportFormat == FileExtensionKind.PDF;
                string extension = isPdf ? ".pdf" : ".docx";
                string fileName = documentName + extension;
                // A file product whose name matches exactly is reused and its content overwritten;
                // otherwise a new one is created in the target directory.
                FileProduct targetFileProduct = template.TargetDirectoryProduct.FileProducts.FirstOrDefault(f => f.Name == fileName) ?? CreateFileProductFromDocument(session, template.TargetDirectoryProduct, fileName);
                WriteDocumentContentToFileProduct(session, documentStream, targetFileProduct, isPdf);
            } 
        }

        /// <summary>
        /// The stereotype check here is repeated by the single-element overload, which also queries
        /// the template again for each element.
        /// </summary>
        public static void CreateFileProductFromAvailableDocumentTemplate(RiaSession session, EntityId availableDocumentTemplateId, IEnumerable<IElement> contextElements)
        {
            var template = EntityService.QueryEntity<AvailableDocumentTemplateForStereotype>(session, availableDocumentTemplateId);
            foreach (var contextElement in contextElements)
            {
                if (contextElement.StereoType.IsStereotypeOrSubStereotypeOf(template.StereoType))
                {
                    CreateFileProductFromAvailableDocumentTemplate(session, availableDocumentTemplateId, EntityService.GetEntityId(session, contextElement));
                }
            }
        }

        private static void GenerateDocumentStream(RiaSession session, EntityId availableDocumentTemplateId, EntityId contextElementEntityId, MemoryStream outputContentStream, out string documentName)
        {
            documentName = string.Empty;
            // A separate session derived from the caller's is used, so rolling it back in the
            // finally block discards the changes made while generating, even on an exception; the
            // bytes already copied into the output stream remain.
            using (var threadSession = new RiaSession(session))
            {
                threadSession.BeginTransaction(System.Data.IsolationLevel.Snapshot);
                try
                {
                    var availableDocumentTemplate = EntityService.QueryEntity<AvailableDocumentTemplateForStereotype>(threadSession, availableDocumentTemplateId);
                    if (availableDocumentTemplate == null)
                    {
                        // A missing template is reported as an entity version conflict.
                        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict, "Context entity of dynamic document template does not exist");
                    }
                    var contextElement = EntityService.QueryEntity<IElement>(threadSession, contextElementEntityId);
                    var document = DocumentFromDocumentTemplateGenerator.CreateDocumentFromDocumentTemplate(threadSession, availableDocumentTemplate, contextElement);
                    documentName = document.Name;
                    using (var documentStream = document.GetContentFileStream(FileAccess.Read))
                    {
                        documentStream.CopyTo(outputContentStream);
                    }
                }
                finally
                {
                    threadSession.Rollback();
                }
            }
        }

        private static FileProduct CreateFileProductFromDocument(RiaSession session, DirectoryProduct targetDirectory, string name)
        {
            // The size of zero and the empty checksum are placeholders until
            // WriteDocumentContentToFileProduct fills them in.
            DateTime now = DateTime.Now;
            var fileProduct = new FileProduct
            {
                Name = DragDropService.GetFileProductNewName(targetDirectory, name),
                StereoType = session.GetGlobalStereoTypeByType(typeof(FileProduct)),
                FileSizeInBytes = 0,
                Checksum = string.Empty,
                FileAccessDate = now,
                FileModificationDate = now,
                FileCreationDate = now,
                ParentDirectoryProduct = targetDirectory
            };
            // Saved and flushed before returning so the caller can open the new entity's content
            // stream.
            session.Save(fileProduct);
            session.Flush();
            return fileProduct;
        }

        private static void WriteDocumentContentToFileProduct(RiaSession session, Stream documentContent, FileProduct fileProduct, bool isPdf)
        {
            using (var fileProductStream = fileProduct.GetFileStream("Content", false, FileAccess.ReadWrite))
            {
                // Rewinding is needed because GenerateDocumentStream leaves the memory stream
                // positioned at its end after CopyTo.
                documentContent.Seek(0, SeekOrigin.Begin);
                if (isPdf)
                {
                    CopyAsPdf(documentContent, fileProductStream);
                }
                else
                {
                    documentContent.CopyTo(fileProductStream);
                }
                // Rewinds the file stream so that MD5 hashes every written byte; BitConverter
                // renders the hash as hyphen-separated hex pairs.
                fileProductStream.Position = 0;
                using (MD5 md5 = MD5.Create())
                {
                    fileProduct.Checksum = BitConverter.ToString(md5.ComputeHash(fileProductStream));
                }
                // The size is taken from the written stream, so for PDF export it is the size of
                // the converted file.
                fileProduct.FileSizeInBytes = fileProductStream.Length;
            }
            // The checksum and size changes are persisted only here, after the content stream has
            // been closed.
            session.Save(fileProduct);
            session.Flush();

        }

        private static void CopyAsPdf(Stream documentStream, Stream fileProductStream)
        {
            var documentFactory = new DocumentFactory();
            // Loads the generated Word content as a text document and converts it; the result is
            // rewound before copying because the converter may leave it positioned at its end.
            var pdfStream = DocumentConverter.ToPdf(documentFactory.LoadTextDocument(documentStream));
            pdfStream.Seek(0, SeekOrigin.Begin);
            pdfStream.CopyTo(fileProductStream);
        }
    }
}
