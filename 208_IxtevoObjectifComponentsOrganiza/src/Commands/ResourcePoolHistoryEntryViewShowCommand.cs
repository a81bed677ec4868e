/*
 * Shows a resource pool history entry in a read-only resource pool dialog. The command is enabled
 * only when the session allows revisions.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	[CommandPosition(200)]
    public class ResourcePoolHistoryEntryViewShowCommand : ViewModelCommand<ResourcePoolHistoryEntryViewModel>
	{
		public override bool CanExecute(ResourcePoolHistoryEntryViewModel contextViewModel)
	    {
			// With no session info the cast is never reached and the command is disabled.
			return base.CanExecute(contextViewModel)
			    && ViewModelService.SessionInfo != null
			    && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
	    }

		public override void Execute(ResourcePoolHistoryEntryViewModel contextViewModel, object contextView)
		{
			// Builds the dialog model for this entry and forces it read-only, so a historical
			// state cannot be edited. The close callback removes the model from the factory
			// whatever the dialog result.
			ResourcePoolDialogModel dialog = ViewModelService.QueryViewModel<ResourcePoolDialogModel>(contextViewModel);
			dialog.IsReadOnly = true;
			ViewModelService.ViewService.ShowDialog(dialog, contextView, contextViewModel, delegate (DialogResult result) { ViewModelFactory.RemoveViewModelInstanceFromFactory(dialog); });
		}
	}
}
