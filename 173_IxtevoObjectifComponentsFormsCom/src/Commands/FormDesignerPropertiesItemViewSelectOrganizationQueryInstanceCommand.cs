/*
 * Selects an organization element for a form designer property item and applies it. The
 * dialog-and-process flow comes from SelectFromDialogAndProcessCmd. This class fills in each step
 * by delegating to FormDesignerSelectQueryHelper: the input view model, the filters, the dialog
 * setup, the processing of the selection and CanExecute. The dialog model comes from the
 * BrowserService operation named below.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(2600)]
    public class FormDesignerPropertiesItemViewSelectOrganizationQueryInstanceCommand :
        SelectFromDialogAndProcessCmd<FormDesignerPropertiesItemViewModel, SelectOrganizationElementDialogModel>
    {
        protected override ViewModel GetInputViewModel(FormDesignerPropertiesItemViewModel contextViewModel)
        {
            return FormDesignerSelectQueryHelper.GetInputViewModel(contextViewModel);
        }

        protected override IEnumerable<Filter> GetFilters(FormDesignerPropertiesItemViewModel contextViewModel)
        {
            return FormDesignerSelectQueryHelper.GetSelectQueryFilters(contextViewModel);
        }

        protected override void SetupDialog(
            FormDesignerPropertiesItemViewModel contextViewModel,
            SelectOrganizationElementDialogModel dialogModel)
        {
            FormDesignerSelectQueryHelper.SetupSelectQueryDialog(contextViewModel, dialogModel);
        }

        public override IEnumerable<ViewModel> ProcessSelection(
            FormDesignerPropertiesItemViewModel contextViewModel,
            SelectOrganizationElementDialogModel dialogModel)
        {
            // Only the dialog's selected element reaches the helper, so nothing else on the dialog
            // model affects the result.
            return FormDesignerSelectQueryHelper.ProcessSelectQuerySelection(contextViewModel, dialogModel.SelectedElement);
        }

        public override bool CanExecute(FormDesignerPropertiesItemViewModel contextViewModel)
        {
            // Availability is decided entirely by the helper from the property item.
            return FormDesignerSelectQueryHelper.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Together with OperationId, this names the service operation that supplies the
        /// organization selection dialog. Both values are plain strings, so renaming the operation
        /// on the service side must be matched here.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryOrganizationBrowserForSelectElement";
    }
}
