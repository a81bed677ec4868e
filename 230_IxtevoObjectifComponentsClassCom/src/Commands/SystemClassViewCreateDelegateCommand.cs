/*
 * Creates a delegate under a system class through the delegate dialog, at menu position 1300,
 * passing "Delegates" to the base create flow. CanExecute adds a language check to the base check.
 * The command is available only when the class's assigned language knows delegate elements.
 */
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(1300)]
	public class SystemClassViewCreateDelegateCommand : CreateViewWithDialogCmd<SystemClassViewModel, DelegateDialogModel, DelegateViewModel>
	{
		public SystemClassViewCreateDelegateCommand()
			: base("Delegates")
		{
		}

		protected override bool GetExecuteAsync(SystemClassViewModel contextViewModel, DelegateDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(SystemClassViewModel contextViewModel, object contextView)
		{
			// The base flow initialises the dialog model against the owning class, so the new
			// delegate is created under it, and handles the dialog result.
			base.Execute(contextViewModel, contextView);
		}

		public override bool CanExecute(SystemClassViewModel contextViewModel)
		{
			// The base check runs first, so the language lookup is skipped when that check already
			// fails.
			if (!base.CanExecute(contextViewModel))
			{
				return false;
			}
			return LC.GetLanguage(contextViewModel.AssignedLanguage).KnowsElementsOfType(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const.LanguageElementType.DELEGATE);
		}
	}
}
