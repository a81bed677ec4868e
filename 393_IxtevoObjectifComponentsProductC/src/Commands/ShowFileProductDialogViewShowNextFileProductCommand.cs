/*
 * Asks the ProductService model service to run its GetNextShowFileProductDialog operation for a
 * ShowFileProductDialogViewModel. How the call is made, and whether it runs asynchronously, is
 * left to the ExecuteCmd base. The only view model this class lists for refresh is the dialog
 * itself.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(500)]
    public class ShowFileProductDialogViewShowNextFileProductCommand : ExecuteCmd<ShowFileProductDialogViewModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ProductService"; }
        }

        protected override string OperationId
        {
            // The operation name is the only thing that sets this command apart from the
            // previous-file command, which uses the same service.
            get { return "GetNextShowFileProductDialog"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ShowFileProductDialogViewModel contextViewModel)
        {
            // A new one-item list is built on each call, and no parent or other view model is
            // included.
            return new List<ViewModel>() { contextViewModel };
        }

        public override void Execute(ShowFileProductDialogViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override bool GetExecuteAsync(ShowFileProductDialogViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
    }
}
