/*
 * Three commands that act on one entry of a class diagram's history: show, restore and export.
 * Show queries the ClassDiagramWindowModel for the entry and opens it in the document content
 * host. It then records that window on the parent ClassDiagramHistoryDialogModel as
 * LastOpenedDiagram. Restore and Export pass the entry's ElementHistoryEntryView to
 * RevisionService while a busy cursor is shown. The cursor is reset in a finally block, so it
 * comes back even when the service throws. Export is enabled only when the user holds the
 * SxmiExport export/import right, whatever entry is selected.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{	
	[CommandPosition(00)]
	[CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
	public class ClassDiagramHistoryEntryShowCommand : ViewModelCommand<ClassDiagramHistoryEntryModel>	{
        
        public override void Execute(ClassDiagramHistoryEntryModel contextViewModel, object contextView)
        {
            ClassDiagramWindowModel diagramModel = QueryDiagramModel(contextViewModel);
            // As the other diagrams' history entries do: the revision opens activated, is not saved
            // in the layout, and is stamped with the revision's local date.
            WpfViewService.PaneService.OpenInDocumentContentHost(diagramModel, true, false, false, diagramModel.LocalRevisionDateTime);
            ((ClassDiagramHistoryDialogModel)contextViewModel.ParentViewModel).LastOpenedDiagram = diagramModel;
        }

        public ClassDiagramWindowModel QueryDiagramModel(ClassDiagramHistoryEntryModel contextViewModel)
        {
            return ViewModelService.QueryViewModel<ClassDiagramWindowModel>(contextViewModel);
        }
    }

	[CommandPosition(100)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ClassDiagramHistoryEntryRestoreCommand : ViewModelCommand<ClassDiagramHistoryEntryModel>	{
        
        public override void Execute(ClassDiagramHistoryEntryModel contextViewModel, object contextView)
        {
            try
            {
                // The override is tagged with the entry type; ResetOverrideCursor in the finally
                // block undoes it on every exit path.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof (ClassDiagramHistoryEntryModel));

                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }

    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ClassDiagramHistoryEntryExportCommand : ViewModelCommand<ClassDiagramHistoryEntryModel>
    {
        /// <summary>
        /// The single right checked by CanExecute below.
        /// </summary>
        private const Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights.SxmiExport;

        public override void Execute(ClassDiagramHistoryEntryModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof (ClassDiagramHistoryEntryModel));

                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(ClassDiagramHistoryEntryModel contextViewModel)
        {
            // The context view model is ignored, so availability depends only on the user's
            // export/import rights.
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
