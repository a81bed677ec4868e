using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    // ReSharper disable once InconsistentNaming
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ActivityActionElementDialogAddBlockCommand : SelectFromDialogAndProcessCmd<ActivityActionElementDialogModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// Returns the id of the model service the operation "<see cref="OperationId"/>"
        /// should be executed on.
        /// </summary>
        protected override string ModelServiceId
        {
            // The browser service supplies the element selection dialog.
            get { return ObjectifCoreViewComponentConstants.BrowserServiceId; }
        }

        /// <summary>
        /// Returns the id of the operation, which should be invoked.
        /// </summary>
        protected override string OperationId
        {
            // Operation that fills the selection dialog with elements.
            get { return "QueryBrowserForSelectElements"; }
        }

        /// <summary>
        /// Processes the selection
        /// </summary>
        /// <param name="contextViewModel">The context view-model</param>
        /// <param name="dialogModel">The dialog model that contains the selected view-model.</param>
        ///<returns>Returns the view-model should be opened in its main host</returns>
        public override IEnumerable<ViewModel> ProcessSelection(ActivityActionElementDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            //do nothing
            return null;
        }

        /// <summary>
        /// All dialog handling is in the base command; this override adds nothing.
        /// </summary>
        public override void Execute(ActivityActionElementDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
