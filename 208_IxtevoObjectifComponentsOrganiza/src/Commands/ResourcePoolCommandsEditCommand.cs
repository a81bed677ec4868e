/*
 * Opens the resource pool dialog as the default command for a pool. It needs only read access, and
 * SetupDialog turns the dialog read-only when the user lacks write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
	/// <summary>
	/// DefaultCommand makes this the action chosen by default for a ResourcePool.
	/// </summary>
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool")]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[CommandPosition(100)]
	[DefaultCommand]
	public class ResourcePoolCommandsEditCommand : GenericUpdateViewWithDialogCmd<ResourcePoolDialogModel>
	{
		protected override bool GetExecuteAsync(ViewModel contextViewModel, ResourcePoolDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void SetupDialog(ViewModel contextViewModel, ResourcePoolDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);
			// Read access is enough to open the dialog, so users without write access get a
			// view-only dialog instead.
			if (!dialogModel.HasWriteAccessKind)
			{
				dialogModel.IsReadOnly = true;
			}
		}
	}
}
