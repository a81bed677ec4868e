namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers
{
    using System;
    using System.Linq;
    using CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// The costcenter helper.
    /// </summary>
    public static class CostCenterHelper
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CostCenterService";

        /// <summary>
        /// Refreshes the cost centers view.
        /// </summary>
        /// <param name="costCentersViewModel">cost centers ViewModel.</param>
        /// <returns>A costCentersView</returns>
        public static CostCentersViewModel RefreshCostCentersView(CostCentersViewModel costCentersViewModel)
        {
            if (costCentersViewModel == null)
            {
                // A null view model is rejected up front instead of being sent to the service.
                throw new Exception("costCentersViewModel is null");
            }

            // The view model is passed as context, as argument and as the object to refresh; the
            // result is cast and becomes null if the service returns another type.
            return ViewModelService.ExecuteOperation(ModelServiceId, "RefreshCostCenters", costCentersViewModel, new[] { costCentersViewModel }, new[] { costCentersViewModel }) as CostCentersViewModel;
        }

        /// <summary>
        /// Checks whether the current DatabaseUser is not a non-administrator
        /// and the attribute IsAdministrativeMode is true.
        /// </summary>
        /// <param name="viewModel">The viewmodel that has attribute IsAdministrativeMode.</param>
        /// <returns> false if the current Dbuser is not tagged as IsAdministrator,
        /// else true only if the attribute IsAdministrativeMode is true.</returns>
        public static bool IsAdministrativeMode(ViewModel viewModel)
        {
            // Only a known non-administrator is refused; with no active database user the check
            // falls through to the view model flag.
            if (ApplicationService.ActiveDatabaseUser != null && !ApplicationService.ActiveDatabaseUser.IsAdministrator)
            {
                return false;
            }

            var costcViewModel = viewModel as CostCentersViewModel;
            // Any view model that is not a CostCentersViewModel is never in administrative mode.
            return costcViewModel != null && costcViewModel.IsAdministrativeMode;
        }

        /// <summary>
        /// Initializes the cost center dialog.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>CostCenterDialogModel.</returns>
        public static CostCenterDialogModel InitializeCostCenterDialog(CostCentersViewModel contextViewModel)
        {
            var viewModel = new CostCenterDialogModel();
            // InitNew runs before the parent view is attached, so the dialog starts as a new cost
            // center.
            viewModel.InitNew();
            viewModel.CostCentersView = contextViewModel;
            return viewModel;
        }

        /// <summary>
        /// Informs if name already exists
        /// </summary>
        public static bool NameAlreadyExists(CostCenterDialogModel costCentersViewModel, string name)
        {
            // The cost center being edited is left out by EntityId, ignoring version, so keeping
            // its own name is not a duplicate. Names compare invariant case-insensitively, for
            // example "Sales" matches "SALES". A null dialog or missing parent view counts as no
            // duplicate.
            return costCentersViewModel != null &&
                   costCentersViewModel.CostCentersView != null &&
                   costCentersViewModel.CostCentersView.CostCenters.Any(
                       c => !c.EntityId.EqualsIgnoreVersion(costCentersViewModel.EntityId) && c.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Informs if shortname already exists
        /// </summary>
        public static bool ShortNameAlreadyExists(CostCenterDialogModel costCentersViewModel, string shortName)
        {
            // Same rule as for names, but cost centers without a short name are skipped because
            // short names are optional.
            return costCentersViewModel != null &&
                   costCentersViewModel.CostCentersView != null &&
                   costCentersViewModel.CostCentersView.CostCenters.Any(
                       c => !c.EntityId.EqualsIgnoreVersion(costCentersViewModel.EntityId) && c.ShortName != null && c.ShortName.Equals(shortName, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
