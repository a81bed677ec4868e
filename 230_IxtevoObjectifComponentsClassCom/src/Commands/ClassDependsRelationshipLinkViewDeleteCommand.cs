/*
 * Deletes the depends relationship behind a diagram link after a localized confirmation at menu
 * position 1900. Execute and DeleteViewModel both pass the link's DependsRelationship to the view
 * model service, not the link view model itself. Execute asks for confirmation first;
 * DeleteViewModel deletes at once.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(1900)]
	public class ClassDependsRelationshipLinkViewDeleteCommand : DeleteViewCmd<ClassDependsRelationshipLinkViewModel>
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
			string text = (string)(object)LocalizationService.Localize("ClassDependsRelationshipLinkViewDeleteCommand_ConfirmCaption");
			// When the localized text starts with "@", the built-in English caption is used
			// instead.
			if (text.StartsWith("@"))
			{
				text = "Delete element";
			}
			return text;
		}

		protected override string GetConfirmQuestion(ClassDependsRelationshipLinkViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)LocalizationService.Localize("ClassDependsRelationshipLinkViewDeleteCommand_ConfirmQuestion");
			if (text.StartsWith("@"))
			{
				text = "Are you sure you want to delete this ClassDependsRelationship?";
			}
			// The relationship name fills {0} only when the localized question has that
			// placeholder; the English fallback has none, so the name is not shown with it.
			return string.Format(text, contextViewModel.DependsRelationship.DependsRelationshipName);
		}

		public override void Execute(ClassDependsRelationshipLinkViewModel contextViewModel, object contextView)
		{
			// If the user declines, nothing is deleted.
			if (Confirm(contextViewModel, contextView))
			{
				bool executeAsync = GetExecuteAsync(contextViewModel);
				ViewModelService.DeleteViewModel(contextViewModel.DependsRelationship, executeAsync);
			}
		}

		public override void DeleteViewModel(ClassDependsRelationshipLinkViewModel contextViewModel, bool executeAsync)
		{
			// This path has no confirmation, unlike Execute.
			ViewModelService.DeleteViewModel(contextViewModel.DependsRelationship, executeAsync);
		}
	}
}
