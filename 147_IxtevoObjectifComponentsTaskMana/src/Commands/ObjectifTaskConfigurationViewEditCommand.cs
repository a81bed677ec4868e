using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
	/// <summary>
	/// Needs only read access, so users without write access can still open the dialog and view the
	/// configuration.
	/// </summary>
	[CommandPosition(2000)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class ObjectifTaskConfigurationViewEditCommand : UpdateViewWithDialogCmd<ObjectifTaskConfigurationViewModel, ObjectifTaskConfigurationDialogModel>
	{
		public override void Execute(ObjectifTaskConfigurationViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <summary>
		/// Sets up the dialog.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="dialogModel">The dialog model.</param>
		protected override void SetupDialog(ObjectifTaskConfigurationViewModel contextViewModel, ObjectifTaskConfigurationDialogModel dialogModel)
		{
			// The base setup runs first; the read-only flag is then applied to the dialog it
			// prepared.
			base.SetupDialog(contextViewModel, dialogModel);
			// If we don't have write access, set the dialog to read-only.
			if (!dialogModel.HasWriteAccessKind)
			{
				dialogModel.IsReadOnly = true;
			}
		}
	}
}
