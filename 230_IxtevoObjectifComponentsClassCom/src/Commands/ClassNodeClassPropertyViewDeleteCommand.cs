/*
 * Deletes a class property shown inside a diagram class node, at menu position 700, after a
 * localized confirmation. When a lookup returns text starting with "@", English fallbacks are used
 * for the caption and question. The DeleteViewCmd base performs the deletion.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(700)]
	public class ClassNodeClassPropertyViewDeleteCommand : DeleteViewCmd<ClassNodeClassPropertyViewModel>
	{
		protected override bool GetExecuteAsync(ClassNodeClassPropertyViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(ClassNodeClassPropertyViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(ClassNodeClassPropertyViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)LocalizationService.Localize("ClassNodeClassPropertyViewDeleteCommand_ConfirmCaption");
			if (text.StartsWith("@"))
			{
				text = "Delete element";
			}
			return text;
		}

		protected override string GetConfirmQuestion(ClassNodeClassPropertyViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)LocalizationService.Localize("ClassNodeClassPropertyViewDeleteCommand_ConfirmQuestion");
			if (text.StartsWith("@"))
			{
				text = "Are you sure you want to delete {0}?";
			}
			// The property's Name fills {0}. For example, a property named Count gives "Are you
			// sure you want to delete Count?" with the fallback.
			return string.Format(text, contextViewModel.Name);
		}

		public override void Execute(ClassNodeClassPropertyViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
