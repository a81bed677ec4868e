/*
 * Puts the diagram shown in a process state machine diagram window onto the clipboard as a
 * picture, with read access required and menu position 1000.
 */
#region Using Directives

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

#endregion

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>
	/// Copy the currently displayed diagram view to the clip board as picture.
	/// </summary>
	[CommandPosition(1000)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class ProcessStateMachineDiagramWindowCopyAsPictureCommand : ViewModelCommand<ProcessStateMachineDiagramWindowModel>
	{
		#region Methods

		/// <inheritdoc />
		public override void Execute(ProcessStateMachineDiagramWindowModel contextViewModel, object contextView)
		{
			// The window model itself is passed as the diagram to render, and the view argument is
			// not used.
			DiagramService.Export.RenderDiagramToClipboard(contextViewModel);
		}

		#endregion
	}
}
