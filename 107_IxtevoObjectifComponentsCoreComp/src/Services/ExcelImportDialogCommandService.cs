/*
 * Opens an Excel import dialog for one or two artefacts and can check whether a view model names a
 * spreadsheet file. ShowExcelImportDialog builds one import-settings view model for the master
 * artefact and, if given, a second one for the detail artefact. It passes them to
 * ViewModelService.QueryViewModel using ModelServiceId and OperationId, with ContextViewModel as
 * context. If that returns a view model, it is shown as a dialog over ContextView; otherwise an
 * error is added to ErrorProvider. IsExcelFile stands apart and only inspects the name property of
 * the view model it is given.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    using ViewModels = RiaFramework.RiaViewModel.ViewModel;

    public class ExcelImportDialogCommandService
    {
        private ViewModels ContextViewModel { get; set; }
        private object ContextView { get; set; }
        /// <summary>
        /// The service and operation ids can be replaced through ModelServiceId and OperationId
        /// before ShowExcelImportDialog is called, because each call reads them at query time.
        /// </summary>
        private string _modelServiceId = "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportDialogService";
        private string _operationId = "CreateDialogAndMappingsFromFile";
        public ExcelImportDialogCommandService(ViewModels contextViewModel, object contextView)
        {
            ContextViewModel = contextViewModel;
            ContextView = contextView;
        }

        public string ModelServiceId
        {
            get { return _modelServiceId; }
            set { _modelServiceId = value; }
        }

        public string OperationId
        {
            get { return _operationId; }
            set { _operationId = value; }
        }

        public void ShowExcelImportDialog(string masterArtefactName)
        {
            // An empty detail name makes GetImportSettingsViewModel skip the detail entry, so the
            // list holds only the master settings.
            ShowExcelImportDialog(masterArtefactName, string.Empty);
        }

        public void ShowExcelImportDialog(string masterArtefactName, string detailArtefactName)
        {
            // A null or empty master name throws here, before any query runs.
            var businessObjectViewModels = GetImportSettingsViewModel(masterArtefactName, detailArtefactName);

            RiaFramework.RiaViewModel.ViewModel viewModel =
                RiaFramework.RiaViewModel.ViewModelService.QueryViewModel(ModelServiceId, OperationId,
                    ContextViewModel, businessObjectViewModels, Enumerable.Empty<RiaFramework.RiaFilter.Filter>(), false);
            // When no view model comes back, a localized error is reported and no dialog is shown.
            if (viewModel == null)
            {
                RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(
                    new Exception(LocalizationService.Localize("ArtefactsFromExcelDialogDataNotFound").ToString()));
                return;
            }

            RiaFramework.RiaViewModel.ViewModelService.ViewService.ShowDialog(viewModel, ContextView);
        }

        private static List<RiaFramework.RiaViewModel.ViewModel> GetImportSettingsViewModel(string masterArtefactName, string detailArtefactName)
        {
            var businessObjectViewModels = new List<RiaFramework.RiaViewModel.ViewModel>();
            if (string.IsNullOrEmpty(masterArtefactName))
                throw new Exception("There was no MasterArtefactName given! Debug here!");
            var artefactImportSettings = new ArtefactImportSettingViewModel { ArtefactName = masterArtefactName };
            // Each settings view model is initialised with InitNew before it is added to the list.
            artefactImportSettings.InitNew(null);
            businessObjectViewModels.Add(artefactImportSettings);

            // The list order is master first, then the optional detail, so it holds one or two
            // entries.
            if (!string.IsNullOrEmpty(detailArtefactName))
            {
                var artefactImportSettings2 = new ArtefactImportSettingViewModel { ArtefactName = detailArtefactName };
                artefactImportSettings2.InitNew(null);
                businessObjectViewModels.Add(artefactImportSettings2);
            }


            return businessObjectViewModels;
        }

        public static bool IsExcelFile(RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            // The Name property is looked up by reflection, so any view model type that exposes
            // one works. A null contextViewModel or a type without Name gives false.
            PropertyInfo property = contextViewModel?.GetType().GetProperty("Name");
            if(property == null)
                return false;

            var value = property.GetValue(contextViewModel, null);
            if (value == null)
                return false;

            var fileName = value.ToString().ToLowerInvariant();
            // Lower-casing makes the suffix check case-insensitive, so "Data.XLSX" becomes
            // "data.xlsx" and gives true, while "data.xlsm" gives false.
            return fileName.EndsWith(".xlsx") || fileName.EndsWith(".xls") || fileName.EndsWith(".csv");
        }
    }
}
