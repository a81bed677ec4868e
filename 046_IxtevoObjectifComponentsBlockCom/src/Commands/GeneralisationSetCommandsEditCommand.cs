/*
 * Edit command for GeneralisationSet elements. It opens a GeneralisationSetDialogModel through the
 * generic update-with-dialog base and forces the dialog read-only when the dialog model reports no
 * write access. Unlike the BlockValueType edit command, it defines no redirection check of its
 * own.
 */
#region Using Directives
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
#endregion


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Default command for the GeneralisationSet entity type at position 100; it requires Read and
	/// Write access combined as flags.
	/// </summary>
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet")]
	[CommandPosition(100)]
	[DefaultCommand]
	[CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
	public class GeneralisationSetCommandsEditCommand : GenericUpdateViewWithDialogCmd<GeneralisationSetDialogModel>
	{
		protected override bool GetExecuteAsync(ViewModel contextViewModel, GeneralisationSetDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void SetupDialog(ViewModel contextViewModel, GeneralisationSetDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);

			// Applied after the base setup; a dialog model without write access is opened
			// read-only, otherwise IsReadOnly is left as the base set it.
			if (!dialogModel.HasWriteAccessKind)
				dialogModel.IsReadOnly = true;
		}
	}
}
