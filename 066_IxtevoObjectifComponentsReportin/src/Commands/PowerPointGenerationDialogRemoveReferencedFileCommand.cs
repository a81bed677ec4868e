/*
 * Removes the selected file reference from the PowerPoint generation dialog model. The command is
 * enabled only while a reference is selected, and Execute does nothing when none is.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
	[CommandPosition(400)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class PowerPointGenerationDialogRemoveReferencedFileCommand
		: ViewModelCommand<PowerPointGenerationDialogModel>
	{
		public override void Execute(PowerPointGenerationDialogModel contextViewModel, object contextView)
		{
			if (contextViewModel.SelectedFileReference == null)
			{
				return;
			}

			contextViewModel.RemoveItemFromPowerPointFileReferences(contextViewModel.SelectedFileReference);
		}

		public override bool CanExecute(PowerPointGenerationDialogModel contextViewModel)
		{
			return base.CanExecute(contextViewModel) && contextViewModel.SelectedFileReference != null;
		}
	}
}
