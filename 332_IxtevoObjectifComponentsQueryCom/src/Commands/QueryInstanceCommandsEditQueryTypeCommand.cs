#region Using

using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// QueryInstanceCommandsEditQueryTypeCommand
    /// </summary>
    [CommandPosition(400), GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance"), CommandRequiredAccessRight(AccessKind.Write)]
    public class QueryInstanceCommandsEditQueryTypeCommand : GenericUpdateViewWithDialogCmd<QueryTypeDialogModel>
    {
        /// <summary>
        /// Executes the QueryInstanceCommandsEditQueryTypeCommand or GetDialog and showView(ces) function.
        /// </summary>
        /// <param name="contextViewModel">The context View Model</param>
        /// <param name="contextView">The context View</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Dialog handling is left to the base class; QueryDialog below supplies the model.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Gets a value indicating whether the elements should be loaded asynchronous.
        /// </summary>
        /// <returns>True whether the elements should be loaded asynchronous, false otherwise.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, QueryTypeDialogModel inputViewModel)
        {
            // The base class decides asynchronous loading.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Querying the dialog model
        /// </summary>
        /// <param name="contextViewModel">The context View Model</param>
        /// <returns>The requested dialog model</returns>
        public override QueryTypeDialogModel QueryDialog(ViewModel contextViewModel)
        {
            // The result is cast with "as", so an unexpected result type gives null and the next
            // line throws.
            var dialogModel = ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, new List<ViewModel>(), null, false) as QueryTypeDialogModel;
            // Parent is set before setup so the setup sees the dialog in its context.
            dialogModel.SetParentViewModel(contextViewModel);

            // Runs the access check that may make the dialog read-only.
            this.SetupDialog(contextViewModel, dialogModel);

            return dialogModel;
        }

        /// <summary>
        /// Gets the model service
        /// </summary>
        protected string ModelServiceId
        {
            // Must name the service that implements the operation below.
            get { return "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryTypeService"; }
        }

        /// <summary>
        /// Gets the operation
        /// </summary>
        protected string OperationId
        {
            // Loads the existing query type rather than creating a new one.
            get { return "QueryExisting"; }
        }

        /// <summary>
        /// Sets up the dialog model.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <param name="dialogModel">The dialog model.</param>
        protected override void SetupDialog(ViewModel contextViewModel, QueryTypeDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // Without write access the dialog opens read-only instead of being refused.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
