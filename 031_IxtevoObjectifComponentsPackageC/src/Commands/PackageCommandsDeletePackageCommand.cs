/*
 * Deletes a package through the generic delete base. It supplies the confirmation caption and
 * question, and it turns on the reference check before deleting. Element names and references are
 * looked up with ViewModelExtension using DevianceContextEntityId. Execution, CanExecute and the
 * async choice all stay with the base.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;
	using System.Collections.Generic;

	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(500)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
	public class PackageCommandsDeletePackageCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericDeleteViewCmd
	{
		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
		{
			string confirmCaption = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("PackageCommandsDeletePackageCommand_ConfirmCaption");
			// A localized text beginning with "@" is treated as not translated and replaced by the
			// English caption, for example a result such as "@PackageCommands..." becomes "Delete
			// Package".
			if (confirmCaption.StartsWith("@"))
			{
				confirmCaption = "Delete Package";
			}
			return confirmCaption;
		}

		protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
		{
			string question = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("PackageCommandsDeletePackageCommand_ConfirmQuestion");
			// Same fallback as the caption: a result beginning with "@" gives the fixed English
			// question.
			if (question.StartsWith("@"))
			{
				question = "Are you sure you want to delete the package?";
			}
			return question;
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
		{
			// Looks up the name shown to the user from the context and DevianceContextEntityId; a
			// false return means no name was found.
			return ViewModelExtension.TryGetElementName(contextViewModel, this.DevianceContextEntityId, out elementName);
		}

		/// <summary>
		/// True makes the base use TryGetElementNameAndReferences instead of the plain name lookup.
		/// </summary>
		public override bool DeleteWithReferencesCheck { get { return true; } }

		public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
		{
			// Returns the name together with each referencing element and its stereotype, so
			// references can be shown before the delete.
			return ViewModelExtension.TryGetElementNameAndReferences(contextViewModel, this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
		}
	}
}
