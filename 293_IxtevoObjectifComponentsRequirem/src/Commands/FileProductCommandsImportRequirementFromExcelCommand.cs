/*
 * Adds a command to the file product view model that opens an Excel import dialog for
 * requirements. The command is offered only when three checks pass in order: the base command
 * checks, the artefact import right, and ExcelImportDialogCommandService recognising the context
 * view model as an Excel file. Running it wraps the context view model and view in an
 * ExcelImportDialogCommandService and asks that service for the dialog, naming the requirement
 * entity type as the import target.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands

{
	[CommandContext( "Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel" )]
	[CommandPosition( 100 )]
	[CommandRequiredAccessRight( AccessKind.Read )]
	public class FileProductCommandsImportRequirementFromExcelCommand : ExecuteCmd<ViewModel> {

		private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT = ExportImportRights.ArtefactImport;

		protected override string ModelServiceId {
			get
			{
				return "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportDialogService";
			}
		}
		protected override string OperationId {
			get
			{
				return "CreateDialogAndMappingsFromFile";
			}
		}
		/// <summary>
		/// Visibility follows CanExecute exactly, so the command is hidden whenever the rights or
		/// file-type check fails.
		/// </summary>
		public override bool IsVisible( ViewModel contextViewModel )
		{
			return this.CanExecute( contextViewModel );
		}

		public override bool CanExecute( ViewModel contextViewModel ) {
			if ( !base.CanExecute( contextViewModel ) ) {
				return false;
			}

			// The rights check comes after the base check and before the file-type test, so each
			// later check runs only when the earlier ones pass.
			if ( !ExportImportRightsService.HasNecessaryExportImportRights( NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT ) ) {
				return false;
			}

			return ExcelImportDialogCommandService.IsExcelFile( contextViewModel );
		}

		public override void Execute(ViewModel contextViewModel, object contextView) {
			var importDialogService = new ExcelImportDialogCommandService(contextViewModel, contextView);
			// The full type name passed here selects the entity type the dialog imports rows into.
			importDialogService.ShowExcelImportDialog( "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" );
		}
	}
}
