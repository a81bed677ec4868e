/*
 * Deletes a class event view after a confirmation at menu position 300. The caption and question
 * come from localization keys, with English fallbacks used when the lookup returns text starting
 * with "@". Running the deletion and the GetExecuteAsync and CanExecute checks are left to the
 * DeleteViewCmd base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(300)]
	public class ClassEventViewDeleteCommand : DeleteViewCmd<ClassEventViewModel>
	{
		protected override bool GetExecuteAsync(ClassEventViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(ClassEventViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(ClassEventViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)LocalizationService.Localize("ClassEventViewDeleteCommand_ConfirmCaption");
			if (text.StartsWith("@"))
			{
				text = "Delete element";
			}
			return text;
		}

		protected override string GetConfirmQuestion(ClassEventViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)LocalizationService.Localize("ClassEventViewDeleteCommand_ConfirmQuestion");
			if (text.StartsWith("@"))
			{
				text = "Are you sure you want to delete {0}?";
			}
			// With the fallback, an event named Changed gives "Are you sure you want to delete
			// Changed?".
			return string.Format(text, contextViewModel.Name);
		}

		public override void Execute(ClassEventViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
