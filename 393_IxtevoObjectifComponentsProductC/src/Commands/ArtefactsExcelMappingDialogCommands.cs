/*
 * Two commands for the Excel mapping dialog act on its Master only after the CSV separator has
 * changed: one asks the import dialog service to rebuild the mappings from the file, the other
 * restores the separator locally. Both share the same CanExecute condition, so they are enabled
 * and disabled together.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(400), CommandRequiredAccessRight(default(RiaFramework.RiaAccessScopes.AccessKind))]
    public class ArtefactsExcelMappingDialogRefreshCommand : ViewModelCommand<ArtefactsExcelMappingDialogModel>
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportDialogService";
        private const string OperationId = "RefreshMappingsFromFile";

        public override void Execute(ArtefactsExcelMappingDialogModel contextViewModel, object contextView)
        {
            List<RiaFramework.RiaViewModel.ViewModel> inputViewModels = new List<RiaFramework.RiaViewModel.ViewModel>();
            // The context model is passed both as the target of the query and as its only input
            // view model, with an empty filter list.
            inputViewModels.Add(contextViewModel);
            //tell server to reload the excel file
            RiaFramework.RiaViewModel.ViewModelService.QueryViewModel(ModelServiceId, OperationId, contextViewModel,  inputViewModels, new List<RiaFramework.RiaFilter.Filter>(), false);
        }

        public override bool CanExecute(ArtefactsExcelMappingDialogModel contextViewModel)
        {
            // A missing Master disables the command instead of throwing; otherwise it is enabled
            // only while CsvSeparatorChanged is true.
            return (contextViewModel.Master != null && contextViewModel.Master.CsvSeparatorChanged);
        }
    }

    [CommandPosition(500), CommandRequiredAccessRight(default(RiaFramework.RiaAccessScopes.AccessKind))]
    public class ArtefactsExcelMappingDialogResetSeparatorCommand : ViewModelCommand<ArtefactsExcelMappingDialogModel> {
        public override void Execute(ArtefactsExcelMappingDialogModel contextViewModel, object contextView) {
            // Execute repeats the Master null check, so a call that bypasses CanExecute does
            // nothing rather than fail.
            if (contextViewModel.Master != null) {
                contextViewModel.Master.ResetSeparator();
            }
        }

        public override bool CanExecute(ArtefactsExcelMappingDialogModel contextViewModel) {
            return (contextViewModel.Master != null && contextViewModel.Master.CsvSeparatorChanged);
        }
    }
}
