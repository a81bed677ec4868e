using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	/// <summary>
	/// Context-menu command on a system class that opens the class event dialog. It is offered only
	/// when the assigned language has class event elements.
	/// </summary>
	[CommandPosition(1500)]
	public class SystemClassViewCreateClassEventCommand : CreateViewWithDialogCmd<SystemClassViewModel, ClassEventDialogModel, ClassEventViewModel>
	{
		public SystemClassViewCreateClassEventCommand()
			: base("ClassEvents")
		{
		}

		/// <summary>
		/// Passes through to the base, so asynchronous execution follows the base default.
		/// </summary>
		protected override bool GetExecuteAsync(SystemClassViewModel contextViewModel, ClassEventDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(SystemClassViewModel contextViewModel, object contextView)
		{
			// The base flow initialises the class event dialog model under the owning class, so
			// whatever the dialog creates belongs to it, and handles the dialog result.
			base.Execute(contextViewModel, contextView);
		}

		public override bool CanExecute(SystemClassViewModel contextViewModel)
		{
			if (!base.CanExecute(contextViewModel))
			{
				return false;
			}
			// The base checks run first. After they pass, the language's support for class events
			// decides whether the command is available.
			return LC.GetLanguage(contextViewModel.AssignedLanguage).KnowsElementsOfType(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const.LanguageElementType.EVENT);
		}
	}
}
