/*
 * Interface for a command that builds a dialog view model from a context view model, inserts or
 * cancels that dialog model, and runs with a callback that receives a view model.
 */
using System;

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    public interface IGenericCreateViewWithDialogCommand : IGenericViewModelCommand
    {
        ViewModel InitDialog(ViewModel contextViewModel);
        void InsertDialogModel(ViewModel contextViewModel, ViewModel dialogModel, bool executeAsync);
        void Execute(ViewModel contextViewModel, object contextView, Action<ViewModel> processResultAction);
        void OnCancelDialog(ViewModel dialogModel);
        bool IsAvailableOnReferencesControl { get; }
	}
}
