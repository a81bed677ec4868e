/*
 * Compares two versions of a file from a file product's history in Word. Execute picks the two
 * versions from the selection, downloads both into one folder through DownloadService, and hands
 * the two paths to CompareDocuments, which dispatches the Word work to the view service.
 * OpenDocument drives the Word interop objects: it opens both files hidden, builds a new
 * comparison document at word granularity, closes the sources, shows Word and saves the comparison
 * under the original document's path. CanExecute allows one or two selected entries, matching the
 * two branches Execute accepts.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands {
    using System;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using System.IO;
    using Microsoft.Office.Interop.Word;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Compare two selected documents in word
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(default(RiaFramework.RiaAccessScopes.AccessKind))]
    [IsSessionContextIndependent()]
    public class FileProductHistoryDialogCompareDocumentsCommand : ViewModelCommand<FileProductHistoryDialogModel> {
        public override void Execute(FileProductHistoryDialogModel contextViewModel, object contextView) {
            string docPath1;
            string fileName1;
            string fileName2;
            // The query is lazy, so every Count, First and Last below enumerates HistoryEntries
            // again and sees the selection as it is at that moment.
            var selectedEntries = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);
            // With two selected entries the first and last selected ones are compared, in the
            // order they appear in HistoryEntries.
            if (selectedEntries.Count() == 2) {
                docPath1 = Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services.DownloadService.TryDownloadFileForDocumentCompare(selectedEntries.First().EntityId, selectedEntries.Last().EntityId, out fileName1, out fileName2);
            } else if (selectedEntries.Count() == 1) {
                // With one selected entry it is compared against the dialog's own entity,
                // contextViewModel.EntityId.
                docPath1 = Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services.DownloadService.TryDownloadFileForDocumentCompare(selectedEntries.First().EntityId, contextViewModel.EntityId, out fileName1, out fileName2);
            }
            else { throw new ArgumentException("childrenToCompare"); }
            // Both names are joined to the single folder returned by the download, so the two
            // files must sit side by side; for example folder C:\Temp\x with a.docx and b.docx
            // gives C:\Temp\x\a.docx and C:\Temp\x\b.docx.
            fileName1 = Path.Combine(docPath1, fileName1);
            fileName2 = Path.Combine(docPath1, fileName2);

            var sessionInfo = (ObjectifSessionInfo)RiaFramework.RiaViewModel.ViewModelService.SessionInfo;

            CompareDocuments(fileName1, fileName2, sessionInfo.ContextEntityId.Id, sessionInfo.ContextName);
        }

        public override bool CanExecute(FileProductHistoryDialogModel contextViewModel) {

            if (contextViewModel == null)
                return false;

            string extension = Path.GetExtension(contextViewModel.Name);
            var selectedEntriesCount = contextViewModel.HistoryEntries.Where(i => i.IsSelected).Count();
            // The command is disabled while a revision command is running and for zero or more
            // than two selected entries.
            return (contextViewModel != null) && !contextViewModel.IsRevisionCommandWorking && (selectedEntriesCount == 1 || selectedEntriesCount == 2);
        }

        #region helper
        public void CompareDocuments(string originalDocumentFilePath, string revisedDocumentFilePath, string systemId, string systemName) {
            RiaFramework.RiaViewModel.ViewModelService.ViewService.Dispatch(new System.Action(() => {
                // If either downloaded file is missing, the comparison is skipped without any
                // error being reported.
                if (!File.Exists(originalDocumentFilePath) || !File.Exists(revisedDocumentFilePath)) {
                    return;
                }

                // The try covers the inner Dispatch call; an exception caught here is reported as
                // a GeneralError built from the localisation key and the exception message.
                try {
                    RiaFramework.RiaViewModel.ViewModelService.ViewService.Dispatch(new System.Action(() => {
                        OpenDocument(originalDocumentFilePath, revisedDocumentFilePath);
                    }));
                } catch (System.Exception ex) {
                    var localizedMessage = string.Format("_MESSAGE_|WordComponent_Exceptions_UnableToCompareDocuments");
                    ErrorProvider.Instance.AddError(new GeneralError(localizedMessage, ex.Message));
                }
            }));
        }

        #region Microsoft Word comparison

        private static bool OpenDocument(string originalDocumentFilePath, string revisedDocumentFilePath) {
            // Word is started through COM from a class id and kept invisible while the documents
            // are opened and compared.
            Application wordApplication = (Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
            wordApplication.Visible = false;

            object visible = true;
            object supress = false;
            object filePath = originalDocumentFilePath;
            object missing = System.Type.Missing;
            // The original is opened with false in the read-only and add-to-recent-files positions
            // and true in the Visible position; the revised document passes Missing for Visible.
            Document originalDocument = wordApplication.Documents.Open(ref filePath, ref missing, ref supress,
                ref supress, ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref visible, ref missing, ref missing, ref missing,
                ref missing);

            filePath = revisedDocumentFilePath;
            Document revisedDocument = wordApplication.Documents.Open(ref filePath, ref missing, ref supress,
                ref supress, ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing);

            Document mergedDocument;
            // wdCompareDestinationNew puts the differences into a new document and leaves both
            // inputs unchanged, so they can be closed right after.
            mergedDocument = wordApplication.CompareDocuments(originalDocument, revisedDocument,
                WdCompareDestination.wdCompareDestinationNew,
                WdGranularity.wdGranularityWordLevel,
                true,   // compare formatting
                true,   // compare case
                true,   // compare whitespace
                true,   // compare tables
                true,   // compare headers
                true,   // compare footnotes
                true,   // compare textboxes
                true,   // compare fields
                true,   // compare comments
                true,   // compare-moves
                string.Empty, //revised author name
                true  // ignore comparison warnings
                );

            // Only the two source documents are closed; the merged document stays open.
            originalDocument.Close(ref missing, ref missing, ref missing);
            revisedDocument.Close(ref missing, ref missing, ref missing);

            // Word becomes visible only after the sources are closed, so the comparison result is
            // the only document shown by this instance.
            wordApplication.Visible = true;

            object fileName = originalDocumentFilePath;
            object formatType = System.Type.Missing;
            object lockComments = System.Type.Missing;
            object password = System.Type.Missing;
            object addToRecentFiles = System.Type.Missing;
            object writePassword = System.Type.Missing;
            object readOnlyRecommended = System.Type.Missing;
            object embedTrueTypeFonts = System.Type.Missing;
            object saveNativePictureFormat = System.Type.Missing;
            object saveFormsData = System.Type.Missing;
            object saveAsAOCELetter = System.Type.Missing;
            object encoding = System.Type.Missing;
            object insertLineBreaks = System.Type.Missing;
            object allowSubstitutions = System.Type.Missing;
            object lineEnding = System.Type.Missing;
            object addBiDiMarks = System.Type.Missing;

            // The merged document is saved to originalDocumentFilePath, replacing the downloaded
            // original file with the comparison result; every other SaveAs option is left at
            // Missing.
            mergedDocument.SaveAs(ref fileName,
                ref formatType, ref lockComments,
                ref password, ref addToRecentFiles, ref writePassword,
                ref readOnlyRecommended, ref embedTrueTypeFonts, ref saveNativePictureFormat, ref saveFormsData,
                ref saveAsAOCELetter, ref encoding, ref insertLineBreaks, ref allowSubstitutions, ref lineEnding,
                ref addBiDiMarks);
            // The method returns true whenever it finishes; failures surface as exceptions from
            // the interop calls.
            return true;
        }

        #endregion
        #endregion helper
    }
}
