namespace Ixtevo.Objectif.Components.WordComponent.WordXaml
{
    using System;
    using Microsoft.VisualStudio.Tools.Applications;
    using System.IO;
    using System.Text;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.Objectif.Components.WordComponent.WordViewModels;
    using Ixtevo.Objectif.Components.WordComponent.WordConstants;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
    using System.Diagnostics;

    /// <summary>
    /// A class for generating significant content inside the Word document
    /// </summary>
    public class WordDocumentGenerator : IWordDocumentGenerator
    {
        /// <summary>
        /// Preparation from client
        /// </summary>
        public void GenerateDocument(ViewModel contextViewModel, ConversationData conversation, bool executeAsync)
        {
            // The service is addressed by type and method name, so renaming either on the server
            // breaks this call silently until it runs.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.WordComponent.WordServices.DocumentationService", "GenerateDocumentContent", contextViewModel, contextViewModel, null, executeAsync, conversation);
        }

        /// <summary>
        /// Customize the Word Document
        /// </summary>
        /// <param name="documentFullFileName">full path to the document needed to be customized </param>
        public void CustomizeWordDocument(string documentFullFileName)
        {
            try
            {
                string componentDirectory = WORDDOCUMENT.WORD_COMPONENT_DIRECTORY;
                if (String.IsNullOrEmpty(componentDirectory))
                {
                    // Without a component directory the add-in and template paths cannot be built;
                    // this is caught below and only traced.
                    throw new Exception("Can not determine WordComponent Directory.");
                }

                string addInName = Path.Combine(componentDirectory, WORDDOCUMENT.WORD_ADDIN_NAME);
                string documentCustomizedAssemblyFileName = addInName + ".dll";
                string documentCommonSolutionFileName = addInName + ".vsto";

                string baseTemplateFile = Path.Combine(componentDirectory, WORDDOCUMENT.BASE_TEMPLATE_FILE_NAME);

                // The .vsto manifest path must be absolute for this Uri constructor, which
                // requires the component directory to be an absolute path.
                Uri pManifestURI = new Uri(documentCommonSolutionFileName);
                Guid commonToolsCustomizationSolutionId;
                string[] errors;

                // The solution id is read from the base template, so every customized document
                // shares that template's id; the template is opened read-only and released before
                // the target file is touched.
                using (ServerDocument tempDocument = new ServerDocument(baseTemplateFile, FileAccess.Read))
                {
                    commonToolsCustomizationSolutionId = tempDocument.SolutionId;
                }

                // Any existing customization is removed first, so a document that already carries
                // one ends up with exactly one, pointing at this component's assembly and
                // manifest.
                if (ServerDocument.IsCustomized(documentFullFileName))
                {
                    ServerDocument.RemoveCustomization(documentFullFileName);
                }
                ServerDocument.AddCustomization(
                    documentFullFileName,
                    documentCustomizedAssemblyFileName,
                    commonToolsCustomizationSolutionId,
                    pManifestURI,
                    true,
                    out errors);
            }
            catch (Exception ex)
            {
                // Failures are traced and swallowed, so callers receive no exception and the
                // document stays as it was before the failing step.
                Trace.TraceError("{0}: {1}", ex, ex.Message);
            }
        }

        /// <summary>
        /// Uncustomize the document
        /// </summary>
        /// <param name="documentFullFileName">full path to the document needed to be uncustomized </param>
        public void UnCustomizeWordDocument(string documentFullFileName)
        {
            try
            {
                DocumentFactory documentFactory = new DocumentFactory();
                ITextDocument document = documentFactory.LoadTextDocument(documentFullFileName);
                document.UnCustomizeDocument();
                document.Save();
            }
            catch (Exception ex)
            {
                Trace.TraceError("{0}: {1}", ex, ex.Message);
            }
        }

        /// <summary>
        /// Create document from rtf template
        /// </summary>
        /// <param name="baseTemplate">rtf template path to be imported</param>
        /// <param name="targetFileName">name of the file need to be gerenated</param>
        public void CreateDocumentFromTemplate(string baseTemplate, string targetFileName)
        {
            if (!File.Exists(baseTemplate))
            {
                throw new Exception(String.Format("Template not found: {0}", baseTemplate));
            }

            // The target is always overwritten with the base template, whatever template path the
            // caller passed; only that path's existence is checked above.
            File.Copy(WORDDOCUMENT.BASE_TEMPLATE_FILE_FULL_NAME, targetFileName, true);
            this.CustomizeWordDocument(targetFileName);
        }

        /// <summary>
        /// Write customize Document to stream and save to file
        /// </summary>
        /// <param name="documentId">Document Id</param>
        /// <param name="documentContent">RTF Document Content</param>
        /// <param name="documentFileFullName">full path to the document</param>
        /// <param name="conversation">conversation data</param>
        public void StreamCustomizedWordDocumentToFile(EntityId documentId, string documentContent, string documentFileFullName, ConversationData conversation)
        {
            long dataLength;

            // FileMode.Create truncates an existing file, and the stream is closed before
            // customization so the file is not held open.
            using (FileStream destinationStream = new FileStream(documentFileFullName, FileMode.Create, FileAccess.Write))
            {
                // The returned length decides below whether the download is customized as-is or
                // replaced by the template.
                dataLength = ViewModelService.GetLargeData(destinationStream, documentId, documentContent, conversation);
            }

            // If the document has no data, create a new one from template and apply customization
            // to the file.
            // BIG IMPORTANT: If a word document does not have content in it, word will not try to invoke the add-in.
            // Therefore, we must write some content into the document, apply customization
            if (dataLength > 0)
            {
                this.CustomizeWordDocument(documentFileFullName);
            }
            else
            {
                // An empty file would never load the add-in, so a zero-length download is replaced
                // by a copy of the base template, which is then customized.
                CreateDocumentFromTemplate(
                    baseTemplate: WORDDOCUMENT.BASE_TEMPLATE_FILE_FULL_NAME,
                    targetFileName: documentFileFullName);
            }
        }

        public string GetRevisionWordDocumentFileName(ElementHistoryEntryViewModel elementHistoryEntry, string dataFormat)
        {
            // dataFormat is appended unchanged, so it must include its leading dot, as in ".docx".
            return $"{GetRevisionWordDocumentName(elementHistoryEntry)}{dataFormat}";
        }

        /// <summary>
        /// Get revision document name
        /// </summary>
        /// <param name="elementHistoryEntry">HistoryEntryViewModel instance</param>
        /// <returns>return the revision document name corresponding to that HistoryEntryViewModel</returns>
        public string GetRevisionWordDocumentName(ElementHistoryEntryViewModel elementHistoryEntry)
        {
            return GetRevisionWordDocumentName(elementHistoryEntry.Name, elementHistoryEntry.Date);
        }

        /// <summary>
        /// Get revision document name
        /// </summary>
        public string GetRevisionWordDocumentName(string name, DateTime time)
        {
            int year = time.Year;
            int month = time.Month;
            int day = time.Day;
            int hour = time.Hour;
            int min = time.Minute;
            int sec = time.Second;

            // Name (yyyy-MM-dd HH.mm.ss)
            return $"{name} ({year:D4}-{month:D2}-{day:D2} {hour:D2}.{min:D2}.{sec:D2})";
        }

        /// <summary>
        /// Write Document to File
        /// </summary>
        /// <param name="rtfContent">RTF Content</param>
        /// <param name="documentFileFullName">full path to the document</param>
        public void StreamRtfToFile(string rtfContent, string documentFileFullName)
        {
            // The RTF text is encoded as UTF-8 bytes before loading, so characters outside ASCII
            // reach the loader as multi-byte sequences.
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(rtfContent)))
            {
                DocumentFactory documentFactory = new DocumentFactory();
                ITextDocument document = documentFactory.LoadTextDocument(stream);
                // List repair runs before saving so the written file contains the repaired lists.
                DocumentFactory.RepairLists(document);
                document.SaveAs(documentFileFullName);
                // Customization runs after SaveAs so the add-in is attached to the file just
                // written rather than to the in-memory document.
                CustomizeWordDocument(documentFileFullName);
            }
        }
    }
}
