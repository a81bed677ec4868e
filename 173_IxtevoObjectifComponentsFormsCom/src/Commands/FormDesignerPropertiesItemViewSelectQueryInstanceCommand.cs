/*
 * Opens an element selection dialog for a form designer properties item and applies the chosen
 * query instance. Every hook of the base SelectFromDialogAndProcessCmd, covering input, filters,
 * dialog setup, selection processing and availability, is forwarded to
 * FormDesignerSelectQueryHelper. The base command is given the core BrowserService's QueryBrowser
 * operation as its service and operation ids.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandPosition(2100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FormDesignerPropertiesItemViewSelectQueryInstanceCommand :
        SelectFromDialogAndProcessCmd<FormDesignerPropertiesItemViewModel, SelectElementDialogModel>
    {
        protected override ViewModel GetInputViewModel(FormDesignerPropertiesItemViewModel contextViewModel)
        {
            return FormDesignerSelectQueryHelper.GetInputViewModel(contextViewModel);
        }

        protected override IEnumerable<Filter> GetFilters(FormDesignerPropertiesItemViewModel contextViewModel)
        {
            return FormDesignerSelectQueryHelper.GetSelectQueryFilters(contextViewModel);
        }

        protected override void SetupDialog(FormDesignerPropertiesItemViewModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            FormDesignerSelectQueryHelper.SetupSelectQueryDialog(contextViewModel, dialogModel);
        }

        public override IEnumerable<ViewModel> ProcessSelection(FormDesignerPropertiesItemViewModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // Only the dialog's SelectedElement is handed to the helper; the view models it
            // returns are passed back to the base command.
            return FormDesignerSelectQueryHelper.ProcessSelectQuerySelection(contextViewModel, dialogModel.SelectedElement);
        }

        public override bool CanExecute(FormDesignerPropertiesItemViewModel contextViewModel)
        {
            return FormDesignerSelectQueryHelper.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Fixed ids of the core browser service and its QueryBrowser operation, returned to the
        /// base command as the service and operation it works with.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowser"; }
        }
    }
}
