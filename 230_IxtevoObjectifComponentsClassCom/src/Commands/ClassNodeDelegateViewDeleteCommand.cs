/*
 * Deletes a delegate shown inside a diagram class node, at menu position 700, after a localized
 * confirmation. When a lookup returns text starting with "@", English fallbacks are used for the
 * caption and question. The DeleteViewCmd base does the deletion.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(700)]
	public class ClassNodeDelegateViewDeleteCommand : DeleteViewCmd<ClassNodeDelegateViewModel>
	{
		protected override bool GetExecuteAsync(ClassNodeDelegateViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(ClassNodeDelegateViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(ClassNodeDelegateViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)LocalizationService.Localize("ClassNodeDelegateViewDeleteCommand_ConfirmCaption");
			if (text.StartsWith("@"))
			{
				text = "Delete element";
			}
			return text;
		}

		protected override string GetConfirmQuestion(ClassNodeDelegateViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)LocalizationService.Localize("ClassNodeDelegateViewDeleteCommand_ConfirmQuestion");
			if (text.StartsWith("@"))
			{
				text = "Are you sure you want to delete {0}?";
			}
			// The delegate's Name fills {0}. For example, a delegate named Handler gives "Are you
			// sure you want to delete Handler?" with the fallback.
			return string.Format(text, contextViewModel.Name);
		}

		public override void Execute(ClassNodeDelegateViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
