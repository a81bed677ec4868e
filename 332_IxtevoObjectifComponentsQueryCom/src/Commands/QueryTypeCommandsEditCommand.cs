#region Using

using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// QueryTypeCommandsEditCommand
    /// </summary>
    [CommandPosition(100), GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryType"),
     CommandRequiredAccessRight(AccessKind.Write), DefaultCommand]
    public class QueryTypeCommandsEditCommand : GenericUpdateViewWithDialogCmd<QueryTypeDialogModel>
    {
        #region GenericEditCommandBase

        /// <summary>
        /// Gets a value indicating whether the elements should be loaded asynchronous.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <param name="inputViewModel">The input View Model.</param>
        /// <returns>True whether the elements should be loaded asynchronous, false otherwise.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, QueryTypeDialogModel inputViewModel)
        {
            // The base class decides asynchronous loading.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the QueryTypeCommandsEditCommand or GetDialog and showView(ces) function.
        /// </summary>
        /// <param name="contextViewModel">The context View Model</param>
        /// <param name="contextView">The context View</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Dialog handling is left to the base class.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Querying the dialog model
        /// </summary>
        /// <param name="contextViewModel">The context View Model</param>
        /// <returns>The requested dialog model</returns>
        public override QueryTypeDialogModel QueryDialog(ViewModel contextViewModel)
        {
            // Unlike the instance variant, passes DevianceContextEntityId so the operation loads
            // that query type.
            var dialogModel = ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, this.DevianceContextEntityId, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), false) as QueryTypeDialogModel;
            // A missing or wrongly typed result fails loudly here rather than surfacing later as a
            // null reference.
            if (dialogModel == null)
            {
                throw new Exception("Get QueryTypeDialogModel failed.");
            }
            // Parent is set before setup so the setup sees the dialog in its context.
            dialogModel.SetParentViewModel(contextViewModel);

            // Applies the read-only rule for users lacking write access.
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
            // Loads the existing query type for editing.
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

            // Users without write access may still view, but not change, the query type.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }

        #endregion
    }
}
