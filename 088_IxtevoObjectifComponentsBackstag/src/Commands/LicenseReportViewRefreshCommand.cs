/*
 * Refreshes the license report by running DatabaseUserService's QueryLicenseReportView operation.
 * The report view model serves both as the only input and as the only view model to refresh.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(0)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class LicenseReportViewRefreshCommand : ExecuteCmd<LicenseReportViewModel>
    {
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "QueryLicenseReportView";
            }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(LicenseReportViewModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(LicenseReportViewModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }
        public override void Execute(LicenseReportViewModel contextViewModel, object? contextView)
        {
            // Calls the base Execute with false as the second argument. The result is only cast
            // and discarded: a result of another type throws InvalidCastException, while null
            // passes the cast.
            var _ = (LicenseReportViewModel)Execute(contextViewModel, false);
        }
    }
}
