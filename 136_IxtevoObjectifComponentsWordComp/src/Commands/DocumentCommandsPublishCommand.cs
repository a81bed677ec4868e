/*
 * Lets the user save a document to a local file picked in a save dialog, either as PDF or as the
 * stored Word content. For a .pdf target, a Word service operation produces a temporary export,
 * its bytes are streamed into the local file, and a core service operation then deletes the
 * temporary file. Any other extension streams the document's stored content directly and then
 * post-processes the written file. Both paths share one read-only conversation that is committed
 * on success; if any step throws, it is rolled back and a localized error is reported instead of
 * rethrowing.
 */
using System;
using System.Linq;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    /// <summary>
    /// ViewModelCommand, um eine Dokument als Pdf zu exportieren
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [DefaultCommand(ClientKind = ClientKind.RiaOpen | ClientKind.RiaWpf)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Document")]
	public class DocumentCommandsPublishCommand : GenericViewModelCommand
	{
	    /// <summary>
	    /// The two service ids name the services that ExecuteOperation addresses, and the two
	    /// operation ids select the operation run on each of them.
	    /// </summary>
	    private const String CORE_MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
        private const String WORD_MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.WordComponent.WordServices.DocumentationService";
	    private const String DELETE_OPERATION_ID = "DeleteTmpFile";
	    private const String EXPORT_OPERATION_ID = "ExportDocumentAsPdf";

		/// <summary>
		/// Exportiert ein Dokument als Pdf
		/// </summary>
		/// <param name="contextViewModel">
		/// Das Dokument
		/// </param>
		/// <param name="contextView">
		/// Der Anzeigeort der Schaltflaeche, ueber die das Kommando gestartet wird.
		/// </param>
		public override void Execute(ViewModel contextViewModel, Object contextView)
		{
            // The context view model's name seeds the dialog's file name, and null becomes empty.
            // The dialog writes the chosen full path back into caption through the ref parameter,
            // and every later step uses caption as the target path.
            var caption = contextViewModel.TryGetName() ?? String.Empty;
		    if (WpfViewService.ApplicationService.ShowSaveFileDialog("PDF (*.pdf)|*.pdf|Word (*.docx)|*.docx", ref caption))
            {
                // A single conversation covers the export, the download, the delete or the content
                // query, so one commit or rollback settles all of them.
                var conversation = ViewModelService.StartConversation(ConversationMode.ReadOnly);

                try
                {
                    // The extension match ignores case, so "Report.PDF" takes the PDF branch.
                    // Every other extension, including .docx from the dialog filter, takes the
                    // content branch.
                    if(Path.GetExtension(caption).Equals(".pdf", StringComparison.InvariantCultureIgnoreCase))
		            {
		                var dummy = Enumerable.Empty<ViewModel>();
		                // The export runs for DevianceContextEntityId, and an empty sequence is
		                // passed as the last argument. The result is cast to FileInfoViewModel,
		                // whose FilePath identifies the temporary export for the download below.
		                var tempFile = (FileInfoViewModel)ViewModelService.ExecuteOperation(WORD_MODEL_SERVICE_ID, EXPORT_OPERATION_ID, contextViewModel, base.DevianceContextEntityId, contextViewModel, dummy);
                        // FileMode.Create truncates an existing file at the chosen path instead of
                        // failing.
                        using (var fs = new FileStream(caption, FileMode.Create, FileAccess.Write))
                        {
                            ViewModelService.GetLargeData(fs, tempFile.FilePath, conversation);
                        }
		                // This runs only after the using block has finished writing the local
		                // file, so the temporary export is still present while it is being
		                // downloaded.
		                ViewModelService.ExecuteOperation(CORE_MODEL_SERVICE_ID, DELETE_OPERATION_ID, tempFile, tempFile, dummy);
		            }
		            else
		            {
                        // The content view model is queried so that its Content property can
                        // identify the stored blob passed to GetLargeData.
                        var document = ViewModelService.QueryViewModel<DocumentContentViewModel>(this.DevianceContextEntityId, 0, conversation);
		                using (var fs = new FileStream(caption, FileMode.Create, FileAccess.Write))
                        {
                            ViewModelService.GetLargeData(fs, this.DevianceContextEntityId, document.Content, conversation);
                        }
		                // This runs after the using block has disposed the FileStream, so the file
		                // is closed when it is modified in place.
		                WordViewService.DocumentGenerator.UnCustomizeWordDocument(caption);
		            }
                    ViewModelService.CommitConversation(conversation);
                }
                catch (Exception)
                {
                    // The message includes caption, which at this point holds the chosen target
                    // path.
                    var msg = LocalizationService.BuildMessage("WordComponent_Exceptions_UnableToShowDocument", caption);
                    ErrorProvider.Instance.AddError(new GeneralError(msg, ""));
                    ViewModelService.RollbackConversation(conversation);
                }
            }
		}
	}
}
