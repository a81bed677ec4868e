/*
 * Saves a value property dialog, then asks the block service to refresh the initial value
 * properties of the owning block. The parent decides the save path. A block node or a block goes
 * through DialogSaveService with different owner collection names; anything else is inserted or
 * updated directly. BeginExecute runs Execute on a background task and hands exceptions to
 * ErrorProvider.
 */
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ValuePropertyDialogSaveCommand : ViewModelCommand<ValuePropertyDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(ValuePropertyDialogModel contextViewModel, object contextView)
        {
            // Block node parents are checked first and get an empty owner collection name; block
            // parents use ValueProperties.
            if (contextViewModel.ParentViewModel is BlockNodeViewModel)
            {
                DialogSaveService.Execute<ValuePropertyViewModel>(contextViewModel, contextViewModel.ParentViewModel,
                    new DialogSaveServiceOptions() {OwnerCollectionPropertyName = ""});
            }
            else if (contextViewModel.ParentViewModel is BlockViewModel)
            {
                DialogSaveService.Execute<ValuePropertyViewModel>(contextViewModel, contextViewModel.ParentViewModel,
                    new DialogSaveServiceOptions() {OwnerCollectionPropertyName = "ValueProperties"});
            }
            else
            {
                // Without a block parent, the property is inserted when it has no EntityId yet and
                // updated otherwise; only this path clears IsDirty here.
                if (contextViewModel.EntityId == null)
                {
                    ViewModelService.InsertViewModelAndQueryResult<ValuePropertyViewModel>(contextViewModel);
                }
                else
                {
                    ViewModelService.UpdateViewModel(contextViewModel, false);
                }

                contextViewModel.IsDirty = false;
            }

            // For a node, the owning block is taken from its Block property, so both parent kinds
            // refresh the block itself.
            if (contextViewModel.ParentViewModel is BlockNodeViewModel blockNodeViewModel)
            {
                UpdateInitialValueProperties(blockNodeViewModel.Block);
            }
            else if (contextViewModel.ParentViewModel is BlockViewModel blockViewModel)
            {
                UpdateInitialValueProperties(blockViewModel);
            } 
        
            IsWorking = false;
            // The view is closed only when one was supplied, so Execute also works without a
            // window.
            if (contextView != null)
            {
                ViewModelService.ViewService.CloseView(contextView);
            }
        }

        /// <summary>
        /// Runs the block service's UpdateInitialValueProperties with the block as both context and
        /// target and an empty scope list.
        /// </summary>
        private void UpdateInitialValueProperties(ViewModel block)
        {
            ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService",
                "UpdateInitialValueProperties",
                block,
                block,
                Enumerable.Empty<ViewModel>(),
                true);
        }

        /// <summary>
        /// IsWorking stays true until the continuation, which clears it even after a fault.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            var task = Task.Factory.StartNew(() => { Execute((ValuePropertyDialogModel) contextViewModel, contextView); });

            task.ContinueWith((c) =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var exception in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
