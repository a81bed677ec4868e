/*
 * Opens a floating dialog for creating a stereotype under the stereotype list; the base class is
 * given "StereoTypes". The detail view model is initialized with the base dialog query depth and
 * flagged as new. Errors go to the error provider instead of propagating, and the wait cursor is
 * reset in finally.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(0)]
	public class SystemStereoTypesViewCreateStereoTypeCommand :
		CreateViewWithDialogCmd<SystemStereoTypesViewModel, StereoTypeDetailViewModel, SystemStereoTypeViewModel>
	{
		public SystemStereoTypesViewCreateStereoTypeCommand()
			: base("StereoTypes")
		{
		}

		public override void Execute(SystemStereoTypesViewModel contextViewModel, Object contextView)
		{
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
			try
			{
				var detailView = ViewModelService.InitViewModel<StereoTypeDetailViewModel>(contextViewModel, DialogModelQueryDepth);				
				detailView.IsNew = true;
				WpfViewService.PaneService.OpenFloatingPane(detailView, false);
			}
			catch (Exception exception)
			{
				ErrorProvider.Instance.AddError(exception);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
