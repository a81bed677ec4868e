/*
 * Deletes an extension point from a use case dialog without asking for confirmation. The command
 * can run only when the extension point's parent is a UseCaseDialogModel. Deletion takes the point
 * out of that parent's extension point list and then drops the view model from the factory.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(100)]
    [IsSessionContextIndependent]
    public class UseCaseExtensionPointViewDeleteCommand : DeleteViewCmd<UseCaseExtensionPointViewModel>
    {
        public override bool IsConfirmEnabled
        {
            get
            {
                return false;
            }
        }

        #region Public

        public override bool CanExecute(UseCaseExtensionPointViewModel contextViewModel)
        {
            // False for a null view model, a missing parent, or a parent of any other type.
            return GetParentViewModel(contextViewModel) != null; 
        }

        public override void DeleteViewModel(UseCaseExtensionPointViewModel contextViewModel, bool executeAsync)
        {
            // Relies on CanExecute having found a parent; with none, GetParentViewModel returns
            // null and this call throws.
            GetParentViewModel(contextViewModel).RemoveItemFromExtensionPoints(contextViewModel);
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
        }

        #endregion

        #region Private

        private UseCaseDialogModel GetParentViewModel(UseCaseExtensionPointViewModel contextViewModel)
        {
            if (contextViewModel != null && contextViewModel.ParentViewModel != null && contextViewModel.ParentViewModel is UseCaseDialogModel)
            {
                return contextViewModel.ParentViewModel as UseCaseDialogModel;
            }

            return null;
        }

        #endregion
    }
}
