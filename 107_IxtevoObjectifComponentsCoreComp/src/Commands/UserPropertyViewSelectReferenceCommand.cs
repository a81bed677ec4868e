using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    /// <summary>
    /// A command <see cref="ViewModelCommand{TContext}"/> to select the reference of a user property via viewmodel command pattern.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UserPropertyViewSelectReferenceCommand
        : ViewModelCommand<UserPropertyViewModel>
    {
        #region ICommand overrides

        /// <summary>
        /// The command will fire.
        /// </summary>
        /// <param name="contextViewModel">The context viewmodel.</param>
        /// <see cref="ICommand.CanExecute"/>
        public override bool CanExecute(UserPropertyViewModel contextViewModel)
        {
            // Only reference properties have a target to select.
            return contextViewModel != null && contextViewModel.PropertyTypetype == EntityComponent.EntityEnums.PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY;
        }

        /// <summary>
        /// Execute command via <see cref="SelectReferenceService"/>.
        /// </summary>
        /// <see cref="ICommand.Execute"/>
        public override void Execute(UserPropertyViewModel contextViewModel, object contextView)
        {
            // A null dialog means there is nothing to select, so no dialog is shown.
            var dialog = SelectReferenceService.QueryDialog(contextViewModel);

            if (dialog == null)
            {
                return;
            }

            try
            {
                // The selection is applied only when the dialog is confirmed.
                if (ViewModelService.ViewService.ShowDialog(dialog, contextView))
                {
                    SelectReferenceService.ProcessSelection(contextViewModel, dialog);
                }
            }
            finally
            {
                // The dialog view model is removed from the factory whether the dialog was
                // confirmed, cancelled or failed.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialog);
            }
        }

        #endregion
    }
}
