/*
 * Opens ClassPropertyCodeDialogModel for a class property view at menu position 600. Both
 * overrides only forward to UpdateViewWithDialogCmd, so the whole dialog flow comes from the base
 * class.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(600)]
	public class ClassPropertyViewCodeCommand : UpdateViewWithDialogCmd<ClassPropertyViewModel, ClassPropertyCodeDialogModel>
	{
		protected override bool GetExecuteAsync(ClassPropertyViewModel contextViewModel, ClassPropertyCodeDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ClassPropertyViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
