/*
 * Shows the form edit dialog for a history entry as read-only. The command is available only when
 * the session allows creating revisions.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandRequiredAccessRight( AccessKind.Read )]
    [CommandPosition( 100 )]
    [IsSessionContextIndependent]
    public class FormEditHistoryEntryViewShowCommand : ProceedToNextViewCmd<FormEditHistoryEntryViewModel, FormEditDialogModel>
    {
        public override bool CanExecute( FormEditHistoryEntryViewModel contextViewModel )
        {
            // Same session check as the create-revision command: when CreateRevisions is false,
            // the command is disabled.
            return base.CanExecute( contextViewModel ) && ( (ObjectifSessionInfo)ViewModelService.SessionInfo ).CreateRevisions;
        }

        /// <summary>
        /// The dialog model is queried with the history entry view model as its context and marked
        /// read-only before it is shown.
        /// </summary>
        public override FormEditDialogModel QueryViewModelToProceed( FormEditHistoryEntryViewModel contextViewModel )
        {
            FormEditDialogModel viewModelToShow = ViewModelService.QueryViewModel<FormEditDialogModel>( contextViewModel );
            viewModelToShow.IsReadOnly = true;
            return viewModelToShow;
        }

        protected override void ShowView( FormEditDialogModel viewModelToShow )
        {
            // The dialog is shown without an owner view. Its callback ignores the result and
            // removes the dialog model from the view model factory on every close.
            ViewModelService.ViewService.ShowDialog( viewModelToShow, null, null,
            delegate (DialogResult result)
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory( viewModelToShow, true );
            } );
        }
    }
}
