/*
 * Delete command for a customized view type, built on DeleteViewCmd. It supplies a localized
 * confirmation caption and a question that names the view type. Before the base deletion it closes
 * every pane whose view model's QueryId matches the deleted entity, ignoring version.
 * GetExecuteAsync, CanExecute and Execute only defer to the base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    [CommandPosition(1300)]
    public class CustomizedViewTypeViewDeleteCommand : DeleteViewCmd<CustomizedViewTypeViewModel>
    {
        protected override bool GetExecuteAsync(CustomizedViewTypeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(CustomizedViewTypeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(CustomizedViewTypeViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("CustomizedViewTypeViewDeleteCommand_ConfirmCaption");
        }

        protected override string GetConfirmQuestion(CustomizedViewTypeViewModel contextViewModel, object contextView)
        {
            // The localized text is used as a format string, with {0} receiving the view type's
            // Name.
            return string.Format(LocalizationService.Localize("CustomizedViewTypeViewDeleteCommand_ConfirmQuestion"),
                                 contextViewModel.Name);
        }

        public override void Execute(CustomizedViewTypeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(CustomizedViewTypeViewModel contextViewModel, bool executeAsync)
        {
            // Panes are closed first, so no pane stays open on a view model whose QueryId refers
            // to the deleted entity; EqualsIgnoreVersion matches any version of that id.
            foreach (ViewModel viewModel in ViewModelFactory.GetViewModels(cur => cur.QueryId != null && cur.QueryId.EqualsIgnoreVersion(contextViewModel.EntityId)))
            {
                WpfViewService.PaneService.ClosePanesInDocumentContentHost(viewModel);
            }
            // The base deletion runs only after the affected panes are closed.
            base.DeleteViewModel(contextViewModel, executeAsync);
        }
    }
}
