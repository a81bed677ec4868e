/*
 * Lets the user pick the package under which derived requirements are created. The browser is
 * limited to IPackage elements, and ProcessSelection stores the chosen package or clears both id
 * and name when the selection is anything else. Unlike the other wizard commands, it has no
 * BeginExecute and its Execute only defers to the base command.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// 100 * 19 evaluates to 1900, the last of this wizard's commands.
    /// </summary>
    [CommandPosition(100 * 19)]
    [CommandRequiredAccessRight()]
    public class DeriveRequirementsFromProjectDialogSelectTargetPackageForRequirementsCommand : SelectFromDialogAndProcessCmd<DeriveRequirementsFromProjectDialogModel, SelectElementDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryElementBrowserAndPreloadFirstInput"; }
        }

        public override IEnumerable<ViewModel> ProcessSelection(DeriveRequirementsFromProjectDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // No selection, or a selected element whose type is not IPackage, yields false through
            // the null-conditional chain.
            var isSelectionPackage = dialogModel.SelectedElement?.EntityId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";

            if (!isSelectionPackage)
            {
                // Id and name are cleared together so the dialog never shows a name without a
                // matching target.
                contextViewModel.RequirementsTargetPackageId = null;
                contextViewModel.RequirementsTargetPackageName = null;

                return null;
            }

            // The dialog model takes both id and name from the selected element.
            contextViewModel.SetRequirementsTargetPackage(dialogModel.SelectedElement);

            return null;
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(DeriveRequirementsFromProjectDialogModel contextViewModel)
        {
            return contextViewModel.GetSelectQueryInputModel();
        }

        public override void Execute(DeriveRequirementsFromProjectDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// A single filter lets every collection through but keeps only IPackage elements.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(DeriveRequirementsFromProjectDialogModel contextViewModel)
        {
            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" }
            };

            return new[] { filter };
        }

        protected override void SetupDialog(DeriveRequirementsFromProjectDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // Only system package view models are accepted as a choice.
            dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel");

            // With no earlier target package the browser opens unexpanded. Otherwise it expands to
            // the previously chosen package.
            if (contextViewModel.RequirementsTargetPackageId == null)
            {
                return;
            }

            BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.RequirementsTargetPackageId);
        }
    }
}
