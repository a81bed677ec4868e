/*
 * Offers a "remove" action for a depends-relationship link at menu position 2000, with its own
 * localization keys and English fallbacks for the caption and question. Unlike the delete command
 * beside it, it overrides neither DeleteViewModel nor the Execute flow, so the DeleteViewCmd base
 * decides what is removed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(2000)]
	public class ClassDependsRelationshipLinkViewDeleteSymbolCommand : DeleteViewCmd<ClassDependsRelationshipLinkViewModel>
	{
		protected override bool GetExecuteAsync(ClassDependsRelationshipLinkViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(ClassDependsRelationshipLinkViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(ClassDependsRelationshipLinkViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)LocalizationService.Localize("ClassDependsRelationshipLinkViewDeleteSymbolCommand_ConfirmCaption");
			// Text starting with "@" from the lookup is replaced by the English caption.
			if (text.StartsWith("@"))
			{
				text = "Remove element";
			}
			return text;
		}

		protected override string GetConfirmQuestion(ClassDependsRelationshipLinkViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)LocalizationService.Localize("ClassDependsRelationshipLinkViewDeleteSymbolCommand_ConfirmQuestion");
			if (text.StartsWith("@"))
			{
				text = "Are you sure you want to remove this ClassDependsRelationship?";
			}
			// The relationship name is substituted only if the localized question contains {0}.
			return string.Format(text, contextViewModel.DependsRelationship.DependsRelationshipName);
		}

		public override void Execute(ClassDependsRelationshipLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
