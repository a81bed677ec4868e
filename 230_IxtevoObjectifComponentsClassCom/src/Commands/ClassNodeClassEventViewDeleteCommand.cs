/*
 * Deletes a class event shown inside a diagram class node, at menu position 700, after a localized
 * confirmation. When a lookup returns text starting with "@", English fallbacks are used for the
 * caption and question. The remaining steps come from the DeleteViewCmd base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(700)]
	public class ClassNodeClassEventViewDeleteCommand : DeleteViewCmd<ClassNodeClassEventViewModel>
	{
		protected override bool GetExecuteAsync(ClassNodeClassEventViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(ClassNodeClassEventViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(ClassNodeClassEventViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)LocalizationService.Localize("ClassNodeClassEventViewDeleteCommand_ConfirmCaption");
			if (text.StartsWith("@"))
			{
				text = "Delete element";
			}
			return text;
		}

		protected override string GetConfirmQuestion(ClassNodeClassEventViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)LocalizationService.Localize("ClassNodeClassEventViewDeleteCommand_ConfirmQuestion");
			if (text.StartsWith("@"))
			{
				text = "Are you sure you want to delete {0}?";
			}
			// The event's Name fills {0}. For example, an event named Loaded gives "Are you sure
			// you want to delete Loaded?" with the fallback.
			return string.Format(text, contextViewModel.Name);
		}

		public override void Execute(ClassNodeClassEventViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
