/*
 * Three commands for one entry of a class's history: show, restore and export. Show gets a
 * ClassDialogModel through the overridden QueryViewModelToProceed, which always makes it
 * read-only. It then shows the dialog and removes the instance from ViewModelFactory in the
 * completion callback. Restore and Export hand the entry's ElementHistoryEntryView to
 * RevisionService under a busy cursor, which is reset in a finally block. Export is enabled only
 * when the user holds the SxmiExport right.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{	
	[CommandPosition(00)]
	[CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
	public class ClassHistoryEntryShowCommand : ProceedToNextViewCmd<ClassHistoryEntryModel, ClassDialogModel>
	{
		public override void Execute(ClassHistoryEntryModel contextViewModel, object contextView)
		{
			// Goes through this class's override, so a history dialog is always read-only before
			// it is shown.
			ClassDialogModel dialog = QueryViewModelToProceed(contextViewModel);

			ViewModelService.ViewService.ShowDialog(dialog, contextView, contextViewModel,
				delegate(DialogResult result)
				{
					// The callback ignores the DialogResult, so the dialog instance is removed
					// from the factory whatever result it gets.
					ViewModelFactory.RemoveViewModelInstanceFromFactory(dialog);
				});

		}

		public override ClassDialogModel QueryViewModelToProceed(ClassHistoryEntryModel contextViewModel)
		{
			ClassDialogModel dialog = base.QueryViewModelToProceed(contextViewModel);
			// Forced to true, so a past state shown from history can only be viewed, never edited.
			dialog.IsReadOnly = true;
			return dialog;
		}
	}

	[CommandPosition(100)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ClassHistoryEntryRestoreCommand : ViewModelCommand<ClassHistoryEntryModel>	{
        
        public override void Execute(ClassHistoryEntryModel contextViewModel, object contextView)
        {
            try
            {
                // Busy cursor tagged with the entry type; the finally block resets it even if the
                // restore throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof (ClassHistoryEntryModel));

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
    public class ClassHistoryEntryExportCommand : ViewModelCommand<ClassHistoryEntryModel>
    {
        private const Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights.SxmiExport;
        
        public override void Execute(ClassHistoryEntryModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof (ClassHistoryEntryModel));

                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(ClassHistoryEntryModel contextViewModel)
        {
            // The entry is not consulted; only the user's SxmiExport right decides whether export
            // is offered.
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
