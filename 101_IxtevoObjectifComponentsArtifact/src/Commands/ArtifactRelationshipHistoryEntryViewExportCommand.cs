/*
 * Context command on an artifact relationship history entry that exports that entry's revision
 * through the revision service. It is available only to users who hold the SXMI export right. A
 * busy cursor is forced during the export and reset in a finally block, even when the export
 * throws.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels.Commands
{
    [CommandPositionAttribute(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ArtifactRelationshipHistoryEntryViewExportCommand : ViewModelCommand<ArtifactRelationshipHistoryEntryViewModel>
    {
		/// <summary>
		/// This is the export right that CanExecute requires, and CanExecute checks nothing else.
		/// </summary>
		private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

		
		#region Public methods 


        public override void Execute(ArtifactRelationshipHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ArtifactHistoryEntryViewModel));
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
		
		public override bool CanExecute(ArtifactRelationshipHistoryEntryViewModel contextViewModel)
		{
			// The result depends only on the user's export rights, not on the entry passed in.
			return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
		}
	    #endregion  Public methods 
    }
}
