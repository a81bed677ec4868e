/*
 * Moves the selected file reference one place earlier in the PowerPoint generation dialog list by
 * shifting position values, then hands them to the dialog model's position update.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
	[CommandPosition(500)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class PowerPointGenerationDialogMoveReferencedFileUpCommand
		: ViewModelCommand<PowerPointGenerationDialogModel>
	{
		public override void Execute(PowerPointGenerationDialogModel contextViewModel, object contextView)
		{
			// With nothing selected, no position changes at all.
			if (contextViewModel.SelectedFileReference == null)
			{
				return;
			}

			// Move one up
			contextViewModel.SelectedFileReference.Position--;

			// Move the others
			foreach (var otherFileReference in contextViewModel.PowerPointFileReferences
			                                                   .Where(r => r != contextViewModel
				                                                   .SelectedFileReference)
			                                                   .Where(r => r.Position >=
			                                                               contextViewModel.SelectedFileReference
			                                                                               .Position))
			{
				// Every other reference at or after the new position rises by one. With A1, B2, C3
				// and B selected, B becomes 1, A becomes 2 and C becomes 4, giving the order B, A,
				// C.
				otherFileReference.Position++;
			}

			contextViewModel.UpdateFileReferencePositions();
		}

		public override bool CanExecute(PowerPointGenerationDialogModel contextViewModel)
		{
			// The command is enabled only while a reference is selected, and Execute repeats the
			// null check.
			return base.CanExecute(contextViewModel) && contextViewModel.SelectedFileReference != null;
		}
	}
}
