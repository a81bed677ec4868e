using System;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    /// <summary>
    /// A dynamic command that asks for its input in a dialog before it runs: the dialog model comes
    /// from the query delegate and, once confirmed, goes to the execute delegate. Without a dialog
    /// model it runs directly where the command allows that.
    /// </summary>
    public class DynamicExecuteWithDialogCmd : DynamicViewModelCommand
    {
        private readonly Func<ViewModel, ViewModel> _queryDialog;
        private readonly Action<ViewModel, ViewModel> _execute;
        private readonly Func<ViewModel, bool> _canExecuteWithoutDialog;

        public DynamicExecuteWithDialogCmd(string id, string name, byte[] icon, Func<ViewModel, ViewModel> queryDialog, Action<ViewModel, ViewModel> execute,
                                           Func<ViewModel, bool> canExecuteWithoutDialog, EntityId devianceEntityId)
            : base(id, name, icon, null, devianceEntityId)
        {
            _queryDialog = queryDialog;
            _execute = execute;
            _canExecuteWithoutDialog = canExecuteWithoutDialog;
        }

        public DynamicExecuteWithDialogCmd(string id, string name, string iconName, Func<ViewModel, ViewModel> queryDialog, Action<ViewModel, ViewModel> execute,
                                           Func<ViewModel, bool> canExecuteWithoutDialog, EntityId devianceEntityId, string stereoTypeHierarchy = null)
            : base(id, name, null, iconName, devianceEntityId, stereoTypeHierarchy)
        {
            _queryDialog = queryDialog;
            _execute = execute;
            _canExecuteWithoutDialog = canExecuteWithoutDialog;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var dialogModel = _queryDialog?.Invoke(contextViewModel);
            var proceed = dialogModel == null
                ? _canExecuteWithoutDialog == null || _canExecuteWithoutDialog(contextViewModel)
                : ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

            if (proceed)
            {
                _execute?.Invoke(contextViewModel, dialogModel);
            }
        }
    }
}
