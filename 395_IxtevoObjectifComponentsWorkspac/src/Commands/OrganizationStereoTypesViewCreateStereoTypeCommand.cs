/*
 * Opens a new stereotype detail view in a floating pane from the organization stereotypes list.
 * The cursor is forced into a wait state while this runs. The detail view model is initialized
 * from the list view model and flagged as new. Any exception goes to the error provider instead of
 * reaching the caller.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	using System;


	[CommandPosition(200)]
	public class OrganizationStereoTypesViewCreateStereoTypeCommand : CreateViewWithDialogCmd<OrganizationStereoTypesViewModel, StereoTypeDetailViewModel, SystemStereoTypeViewModel>
	{
		public OrganizationStereoTypesViewCreateStereoTypeCommand() : base("StereoTypes") { }

		public override void Execute(OrganizationStereoTypesViewModel contextViewModel, object contextView)
		{
		    ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

            try
			{
				// DialogModelQueryDepth comes from the base command and is passed through
				// unchanged.
				StereoTypeDetailViewModel viewModel = ViewModelService.InitViewModel<StereoTypeDetailViewModel>(contextViewModel, DialogModelQueryDepth);
                viewModel.IsNew = true;
				WpfViewService.PaneService.OpenFloatingPane(viewModel);
			}
			catch (Exception e)
			{
				ErrorProvider.Instance.AddError(e);
			}
			finally
			{
                // This runs in finally, so the wait cursor is reset whether opening the pane
                // succeeds or throws.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
	}
}
