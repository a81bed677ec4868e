using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	/// <summary>
	/// Delete command for package diagrams
	/// </summary>
	[CommandPosition(300)]
	[GenericeCommandForEntityType(typeof(Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram))]
	public class PackageDiagramCommandsDeleteCommand : GenericDeleteViewCmd
	{
        /// <summary>
        /// Gets a value indicating whether the <see cref="ModelService"/> operation should be executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">The current <see cref="ViewModel"/> instance which describes the context of the <see cref="ICommand"/>.</param>
        /// <returns>Returns true if the <see cref="ModelService"/> operation should be executed asynchronously, otherwise false.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Determines whether the command can be executed in the current context.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        /// <summary>
        /// Gets the title of the confirmation dialog.
        /// </summary>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            string caption = LocalizationService.Localize("PackageDiagramCommandsDeleteCommand_ConfirmCaption");
            // A result starting with "@" is taken to mean the key was not found, so an English
            // default is used instead.
            if (caption.StartsWith("@"))
            {
                caption = "Delete Package Diagram";
            }

            return caption;
        }

        /// <summary>
        /// Gets the question of the confirmation dialog.
        /// </summary>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string question = LocalizationService.Localize("PackageDiagramCommandsDeleteCommand_ConfirmQuestion");
            // Same fallback as the caption: a leading "@" means no localized text was found.
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the package diagram?";
            }

            return question;
        }

	    public override void Execute(ViewModel contextViewModel, object contextView)
	    {
	        base.Execute(contextViewModel, contextView);
	    }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            return ViewModelExtension.TryGetElementName(contextViewModel, DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// True makes the delete first look for references to the diagram, so the user sees them
        /// before confirming.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get { return true; }
        }

        /// <summary>
        /// Gives the diagram's name and the elements that refer to it for the reference check.
        /// </summary>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return ViewModelExtension.TryGetElementNameAndReferences(contextViewModel, DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
