/*
 * Reloads the license management view by running DatabaseUserService's
 * "QueryLicenseManagementView", with that view as the only input and the only view model to
 * refresh.
 */
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections.Generic;
using JetBrains.Annotations;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.None)]
    public class LicenseManagementViewRefreshCommand : ExecuteCmd<LicenseManagementViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";
        
        protected override string OperationId => "QueryLicenseManagementView";
        /// <summary>
        /// A new list is built on every call, holding just the context view model.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(LicenseManagementViewModel contextViewModel)
        {
            return new List<ViewModel>
                   {
                       contextViewModel
                   };
        }
        
        /// <summary>
        /// The parameter is marked CanBeNull, and the value is yielded without any check, so a null
        /// context becomes a null input.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels([CanBeNull] LicenseManagementViewModel contextViewModel)
        {
            yield return contextViewModel;
        }
    }
}
