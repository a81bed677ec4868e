using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Command for opening a ActivityDialog view from the <see cref="ActivityHistoryEntryViewModel"/>
    /// </summary>
    [CommandPositionAttribute(600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent()]
    public class ActivityHistoryEntryViewShowDialogCommand : ProceedToNextViewCmd<ActivityHistoryEntryViewModel, ActivityDialogModel>
    {
        /// <summary>
        /// Executes the ActivityDialog view command
        /// </summary>
        /// <param name="contextViewModel">ActivityHistoryEntryViewModel that provides the context</param>
        public override void Execute(ActivityHistoryEntryViewModel contextViewModel, object contextView)
        {
            // All the work happens in the base class, which queries through
            // QueryViewModelToProceed and shows through ShowView.
            base.Execute(contextViewModel, contextView);
        }
        /// <summary>
        /// Queries the <see cref="ActivityDialogModel"/>.
        /// </summary>
        /// <param name="contextViewModel">ActivityHistoryEntryViewModel that provides the context</param>
        /// <returns>ActivityDialogModel that provides the next view</returns>
        public override ActivityDialogModel QueryViewModelToProceed(ActivityHistoryEntryViewModel contextViewModel)
        {
            // The dialog model is queried from the history entry view model itself, not from an
            // element id.
            ActivityDialogModel ActivityDialogModel1 = ViewModelService.QueryViewModel<ActivityDialogModel>(
                contextViewModel);
            // Dialogs opened from history are always read-only.
            ActivityDialogModel1.IsReadOnly = true;
            return ActivityDialogModel1;
        }

        /// <summary>
        /// Opens the ActivityDialogModel view and displays it.
        /// </summary>
        /// <param name="viewModelToShow">ActivityDialogModel that provides the next view</param>
        protected override void  ShowView(ActivityDialogModel viewModelToShow)
        {
            ViewService.ShowDialog(viewModelToShow, null, null, result =>
            {
                // The instance is removed from the factory when the dialog closes, so a later open
                // builds a fresh model.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
            });
        }
    }
}
