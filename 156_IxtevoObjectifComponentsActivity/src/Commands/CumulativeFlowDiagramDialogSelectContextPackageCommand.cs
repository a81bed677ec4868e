/*
 * Lets the user pick the package that scopes the cumulative flow diagram, through the browser
 * dialog of SelectFromDialogAndProcessCmd. SetupDialog restricts selection to the system package
 * view model type with write access, and GetInputViewModel preloads the current package.
 * GetFilters admits only packages. ProcessSelection validates the choice and stores its id and
 * name on the dialog model. It then refreshes StateNamesFromExistingDataPoints through the
 * cumulative flow diagram service, and the state-name commands read that same value.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CumulativeFlowDiagramDialogSelectContextPackageCommand : SelectFromDialogAndProcessCmd<CumulativeFlowDiagramDialogModel, SelectElementDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowser"; }
        }

        /// <summary>
        /// Compared with the selected entity's EntityTypeId, which must match the IPackage type id
        /// exactly.
        /// </summary>
        private string PackageTypeFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"; }
        }

        private string PackageViewModelTypeFullName
        {
            get { return "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel"; }
        }

        private string CumulativeFlowDiagramServiceId
        {
            get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.CumulativeFlowDiagramService"; }
        }

        /// <summary>
        /// The service and operation that recalculate state names from existing data points after a
        /// new package is stored.
        /// </summary>
        private string CalculateStateNamesOperationId
        {
            get { return "CalculateStateNamesFromExisitingDataPoints"; }
        }

        protected override void SetupDialog(CumulativeFlowDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            dialogModel.AddValidViewModelTypeByFullName(PackageViewModelTypeFullName);

            dialogModel.RequiredAccessKind = AccessKind.Write;

            // When a package is already set, the browser is expanded to it.
            if (contextViewModel.ContextPackageId != null)
            {
                BrowserService.ExpandSelectProjectElementBrowser(dialogModel, contextViewModel.ContextPackageId);
            }
        }

        protected override ViewModel GetInputViewModel(CumulativeFlowDiagramDialogModel contextViewModel)
        {
            // Preloads the current package id, which may be null.
            var dialogInput = new QueryBrowserInfoModel() { PreLoadedEntityId = contextViewModel.ContextPackageId };
            dialogInput.InitNew(null);
            return dialogInput;
        }

        public override IEnumerable<ViewModel> ProcessSelection(CumulativeFlowDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            ViewModel contextPackage = dialogModel.SelectedElement;
            // No selection clears the context package. Unlike the activity command, this sets the
            // name to null, and the data point state names are not recalculated.
            if (contextPackage == null || contextPackage.EntityId == null)
            {
                contextViewModel.ContextPackageId = null;
                contextViewModel.ContextPackageName = null;
                return Enumerable.Empty<ViewModel>();
            }
            // A non-package entity raises a localized exception before any field changes.
            if (contextPackage.EntityId.EntityTypeId != PackageTypeFullName)
            {
                throw(new Exception(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("CumulativeFlowDiagramDialog_Exceptions_ContextIsNotPackage")));
            }
            // The same package in any version changes nothing and the service is not called.
            if (contextViewModel.ContextPackageId != null&& contextViewModel.ContextPackageId.EqualsIgnoreVersion(contextPackage.EntityId))
            {
                return Enumerable.Empty<ViewModel>();
            }
            contextViewModel.ContextPackageId = contextPackage.EntityId;
            contextViewModel.ContextPackageName = contextPackage.TryGetName();

            // Called after the id is stored, so the service sees the new package.
            GetStateNamesFromExisitingDataPoints(contextViewModel);

            return Enumerable.Empty<ViewModel>();
        }

        protected override IEnumerable<Filter> GetFilters(CumulativeFlowDiagramDialogModel contextViewModel)
        {
            // A single filter over all IElement collections that admits only IPackage entities.
            yield return new Filter() { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*", Condition = new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" } };
        }

        private void GetStateNamesFromExisitingDataPoints(CumulativeFlowDiagramDialogModel contextViewModel)
        {
            var resultModel =
                ViewModelService.ExecuteOperation(CumulativeFlowDiagramServiceId, CalculateStateNamesOperationId, contextViewModel, contextViewModel) as ResultViewModel;
            // Any result that is not a ResultViewModel leaves the previous state names in place.
            if (resultModel == null) return;

            contextViewModel.StateNamesFromExistingDataPoints = resultModel.StringResult;
        }
    }
}
