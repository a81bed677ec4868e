/*
 * Opens the history dialog of the selected Block or Block revision. The base command supplies the
 * BlockHistoryDialogModel. This class adds highlighting when the context entity is a
 * RevisionEntityId, shows the model as a dialog and frees it from the ViewModelFactory afterwards.
 * The command is enabled only when the session allows revisions.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Shows the History of the selected Block based on its <see cref="RiaFramework.RiaViewData.ElementId"/> in the context.
    /// </summary>
    [CommandPosition(2000)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.List)]
    [IsSessionContextIndependent()]
    public class BlockCommandsShowHistoryCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericProceedToNextViewCmd<global::Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockHistoryDialogModel>
    {
        public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Returns the very instance built by the base. For a revision context, its entries are
        /// first passed through HighlightNewestEntryBeforeRevision.
        /// </summary>
        public override global::Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockHistoryDialogModel QueryViewModelToProceed(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            var blockHistory = base.QueryViewModelToProceed(contextViewModel);
            // A missing history, or a context that is not a revision, is returned without highlighting.
            if (blockHistory == null || DevianceContextEntityId is not RevisionEntityId revisionId)
            {
                return blockHistory;
            }

            // if it triggered from a RevisionEntityId, highlight the newest history entry before this Revision
            HistoryDialogService.HighlightNewestEntryBeforeRevision(blockHistory.HistoryEntries.Select(he => he.ElementHistoryEntryView), revisionId);

            return blockHistory;
        }

        /// <summary>
        /// The parameter is nullable, and a null model, from the query above or from the base, ends
        /// the command without a dialog.
        /// </summary>
        protected override void ShowView(global::Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockHistoryDialogModel? viewModelToShow)
        {
            if (viewModelToShow == null)
            {
                return;
            }

            // Removes the dialog model from the ViewModelFactory when the dialog is closed.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (DialogResult result) =>
            {
                // Cleanup runs in the close callback, so the model stays registered for as long as
                // the dialog is open.
                global::Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, withChildren: true);
            });
        }

        /// <summary>
        /// Enabled only when the base check passes and the session's CreateRevisions flag is set.
        /// The base is checked first, so the session is not read for commands that are already
        /// disabled.
        /// </summary>
        public override bool CanExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }

            // The cast requires SessionInfo to be an ObjectifSessionInfo, and any other type
            // throws InvalidCastException here.
            var sessionInfo = (global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo)Ixtevo.RiaFramework.RiaViewModel.ViewModelService.SessionInfo;
            return sessionInfo.CreateRevisions;
        }
    }
}
