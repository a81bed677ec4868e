/*
 * Lets the user pick an ICS directory product for a project dialog and writes the choice into that
 * dialog's ICS file settings. GetFilters limits the browsed elements to packages or directory
 * products, and SetupDialog registers only the directory product view model type as valid.
 * ProcessSelection then copies the selected element's name and entity id, clears both when nothing
 * is selected, and reports an error for an invalid selection.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    [CommandPosition(5000), CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectDialogSelectIcsDirectoryCommand : SelectFromDialogAndProcessCmd<ProjectDialogModel, SelectElementDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowser"; }
        }

        public override IEnumerable<ViewModel> ProcessSelection(ProjectDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // Every path returns null, so the method hands back no view models; its only effect is
            // on the ICS file settings.
            ViewModel selectedViewModel = dialogModel.SelectedElement;
            if (selectedViewModel != null)
            {
                // An invalid selection adds a localized error and returns before the settings are
                // touched, so the previous name and id stay in place.
                if (!dialogModel.SelectionIsValid)
                {
                    ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.BuildMessage("UseCaseComponent_Exceptions_ArchitecturePackageTypeMismatch"), string.Empty));
                    return null;
                }
                contextViewModel.IcsFileSettingsView.IcsDirectoryProductName = selectedViewModel.TryGetName();
                contextViewModel.IcsFileSettingsView.IcsDirectoryProductId = selectedViewModel.EntityId;
            }
            else
            {
                // An empty selection clears the stored product, dropping any earlier choice.
                contextViewModel.IcsFileSettingsView.IcsDirectoryProductName = null;
                contextViewModel.IcsFileSettingsView.IcsDirectoryProductId = null;
            }

            return null;
        }

        public override void Execute(ProjectDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override IEnumerable<Filter> GetFilters(ProjectDialogModel contextViewModel)
        {
            Filter filter = new Filter();
            filter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            filter.CollectionName = "*";

            // The first subcondition carries no operator and the second is joined with OR, so an
            // element matches when it is an IPackage or a DirectoryProduct.
            CombinedCondition con1 = new CombinedCondition();

            con1.AddSubCondition(new PredicateCondition
            {
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                PredicateType = "IsOfType"
            });

            con1.AddSubCondition(new PredicateCondition
            {
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
                PredicateType = "IsOfType",
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            filter.Condition = con1;
            return new[] { filter };
        }

        protected override void SetupDialog(ProjectDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // Only this view model type is registered as valid, although the filter also admits
            // packages. It is added before the base setup runs.
            dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.DirectoryProductViewModel");
            base.SetupDialog(contextViewModel, dialogModel);
        }
    }
}
