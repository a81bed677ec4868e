/*
 * Deletes a delegate view at menu position 400 after a localized confirmation. When a lookup
 * returns text starting with "@", English fallbacks are used for the caption and question. The
 * DeleteViewCmd base carries out the deletion.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(400)]
	public class DelegateViewDeleteCommand : DeleteViewCmd<DelegateViewModel>
	{
		protected override bool GetExecuteAsync(DelegateViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(DelegateViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(DelegateViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)LocalizationService.Localize("DelegateViewDeleteCommand_ConfirmCaption");
			if (text.StartsWith("@"))
			{
				text = "Delete element";
			}
			return text;
		}

		protected override string GetConfirmQuestion(DelegateViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)LocalizationService.Localize("DelegateViewDeleteCommand_ConfirmQuestion");
			if (text.StartsWith("@"))
			{
				text = "Are you sure you want to delete {0}?";
			}
			// The delegate's Name fills {0}. For example, a delegate named Callback gives "Are you
			// sure you want to delete Callback?" with the fallback.
			return string.Format(text, contextViewModel.Name);
		}

		public override void Execute(DelegateViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
