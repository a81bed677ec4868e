/*
 * Creates an uninterpreted text field under a system class through
 * ClassUninterpretedTextFieldDialogModel, at menu position 1600, passing "UninterpretedTextFields"
 * to the base. It adds no language check, so its availability is the base CanExecute alone.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(1600)]
	public class SystemClassViewCreateUninterpretedTextFieldCommand : CreateViewWithDialogCmd<SystemClassViewModel, ClassUninterpretedTextFieldDialogModel, ClassUninterpretedTextFieldViewModel>
	{
		public SystemClassViewCreateUninterpretedTextFieldCommand()
			: base("UninterpretedTextFields")
		{
		}

		public override void Execute(SystemClassViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override bool GetExecuteAsync(SystemClassViewModel contextViewModel, ClassUninterpretedTextFieldDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}
	}
}
