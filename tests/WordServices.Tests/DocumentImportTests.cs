/*
 * Checks that a failed Word import reports the storage error and leaves no temp file behind. The
 * service first hands out a temp path. The test writes a one-paragraph Word file there with the
 * Open XML SDK. It then imports that file into a document whose content stream always throws.
 */
namespace WordServices.Tests
{
    using System.IO;

    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;

    using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
    using Ixtevo.Objectif.Components.WordComponent.WordServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// A Word file the user edited, imported back into its document through the server's temp folder.
    /// </summary>
    public class DocumentImportTests
    {
        /// <summary>A document whose content store cannot be written.</summary>
        private class UnwritableDocument : Ixtevo.Objectif.Components.EntityComponent.Entities.Document
        {
            /// <summary>
            /// Every request for the content stream throws, whatever the access mode, so any
            /// attempt to store the imported content fails with this message.
            /// </summary>
            public override Stream GetContentFileStream(FileAccess fileAccess)
            {
                throw new IOException("The content store is not available.");
            }
        }

        [Fact]
        public void AnImportWhoseContentCannotBeStored_ReportsTheErrorToTheUser()
        {
            var service = new DocumentationService();
            // The returned view data carries the temp file path, and the Word file is written to
            // that path before the import.
            var file = (DocumentContentViewData)service.ExecuteCommand("GetTempFilePathForWordFileImport", null, null, new ViewData[] { new DocumentContentViewData() }, null);
            using (var word = WordprocessingDocument.Create(file.FilePath, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                // A real, minimal Word file, so that the error the test sees comes from storing
                // the content rather than from reading the file.
                word.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new Run(new Text("Brakes must hold on slopes.")))));
            }

            // The same view data goes back in so the import reads the file written above, with the
            // unwritable document as its target.
            var result = (DocumentContentViewData)service.ExecuteCommand("ImportWordFileWithCustomization", null, new UnwritableDocument(), new ViewData[] { file }, null);

            // Only the start is checked, so the service may add text after the exception message.
            Assert.StartsWith("The content store is not available.", result.ErrorMessage);
            // The temp file must be gone even though the import failed.
            Assert.False(File.Exists(file.FilePath));
        }
    }
}
