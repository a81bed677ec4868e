/*
 * Adds an Excel import command for test cases to the file product view model. CanExecute passes
 * only when the base checks succeed, the user holds ArtefactImport rights and the context view
 * model is an Excel file. IsVisible reuses that result, so the command is hidden whenever it could
 * not run. Execute wraps the view model and view in an ExcelImportDialogCommandService and opens
 * its import dialog for the TestCase entity.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandContext("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel")]
	[CommandPosition(100)]
	[CommandRequiredAccessRight(AccessKind.All)]
	public class FileProductCommandsImportTestCaseFromExcelCommand : ExecuteCmd<ViewModel>
	{
		/// <summary>
		/// Service identifier handed to the ExecuteCmd base; the overridden Execute below opens the
		/// dialog itself and does not use it directly.
		/// </summary>
		protected override string ModelServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportDialogService";
			}
		}

		/// <summary>
		/// Operation name paired with ModelServiceId for the base class.
		/// </summary>
		protected override string OperationId
		{
			get
			{
				return "CreateDialogAndMappingsFromFile";
			}
		}

		private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT = ExportImportRights.ArtefactImport;

		public override bool IsVisible(ViewModel contextViewModel)
		{
			return CanExecute(contextViewModel);
		}

		/// <summary>
		/// Only the product view model that started the import is refreshed.
		/// </summary>
		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
		{
			return new List<ViewModel>(){contextViewModel};
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			var dialogService = new ExcelImportDialogCommandService(contextViewModel, contextView);
			dialogService.ShowExcelImportDialog(EntityNames.TestCase);
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			// Each check returns early, so the rights lookup and the Excel test run only after the
			// base checks pass.
			if (!base.CanExecute(contextViewModel))
				return false;

			if (!ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT))
			{
				return false;
			}

			// The final answer depends on the selected file being an Excel file, even with full
			// rights.
			return ExcelImportDialogCommandService.IsExcelFile(contextViewModel);
		}
	}
}
