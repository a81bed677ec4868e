/*
 * Disconnects the import dialog by clearing the selected project, emptying the project list,
 * resetting the import status and marking the model as not connected.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewModels.Commands
{
	[CommandPosition(1500)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class BlueProductImportDialogDisconnectCommand : ViewModelCommand<BlueProductImportDialogModel>
	{
		public override void Execute(BlueProductImportDialogModel contextViewModel, object contextView)
		{
			contextViewModel.SelectedProjectId = 0;
			// The loop runs over a ToList copy, so removing each project does not change the
			// collection being enumerated.
			foreach (BlueProjectViewModel blueProjectViewModel in contextViewModel.BlueProjects.ToList())
			{
				contextViewModel.RemoveItemFromBlueProjects(blueProjectViewModel);
			}

			contextViewModel.ResetImportStatus();
			contextViewModel.IsConnected = false;
		}
	}
}
