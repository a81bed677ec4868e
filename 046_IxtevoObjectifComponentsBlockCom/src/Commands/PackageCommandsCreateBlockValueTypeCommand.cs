/*
 * Provides a package command that, through the generic create-with-dialog base, opens a
 * BlockValueTypeDialogModel to create a block value type in the package. It is also offered on the
 * references control.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[CommandPosition(200)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
	[CommandCreatingTypes("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")]
	public class PackageCommandsCreateBlockValueTypeCommand : GenericCreateViewWithDialogCmd<BlockValueTypeDialogModel>, IGenericConfigurableCommand
	{
		protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockValueTypeDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <summary>
		/// Always true, so this command is offered on the references control.
		/// </summary>
		public override bool IsAvailableOnReferencesControl
		{
			get
			{
				return true;
			}
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			// Requires a context view model whose entity grants create access, and workspace menu
			// permission for this type or one of its sub-stereotypes; the null check comes before
			// EntityId is read.
			return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.EntityId.HasCreateAccessKind() && CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType");
		}
	}
}
