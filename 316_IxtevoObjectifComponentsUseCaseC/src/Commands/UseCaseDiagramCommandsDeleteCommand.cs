namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Implements the command 'Delete' for owning context 'Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram' and possibly derived contexts.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(600)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
    public class UseCaseDiagramCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// Gets a value indicating whether or not this command should be executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">The context view model for this command.</param>
        /// <returns>True if the command should be executed asynchronously.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // Kept as an override so that the async choice can be changed for this command alone.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Determines whether the command can be performed or not.
        /// </summary>
        /// <param name="contextViewModel">
        /// The view model this command is performed for.
        /// </param>
        /// <returns>
        /// True if command can be performed, false otherwise.
        /// </returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Kept as an override so that extra conditions for this command can be added here.
            return base.CanExecute(contextViewModel);
        }

        // Localization Keys defined for 'UseCaseDiagramCommandsDeleteCommand' in 'Resources'
        //
        // UseCaseDiagramCommandsDeleteCommand_ConfirmCaption
        // UseCaseDiagramCommandsDeleteCommand_ConfirmQuestion

        /// <summary>
        /// Gets the confirmation caption for the message box.
        /// </summary>
        /// <param name="contextViewModel">The context view model for this command.</param>
        /// <param name="contextView">The context view for this command.</param>
        /// <returns>The localized string or a fallback string if the communication with the localization server fails.</returns>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            string caption = LocalizationService.Localize("UseCaseDiagramCommandsDeleteCommand_ConfirmCaption");
            // A result that starts with "@" is treated as an unresolved key, and the English text
            // below is used instead, so the dialog never shows a raw key.
            if (caption.StartsWith("@"))
            {
                // The fallback text is fixed and not localized; change it together with the
                // resource entry.
                caption = "Delete Use Case Diagram";
            }

            return caption;
        }

        /// <summary>
        /// Gets the confirmation question for the message box.
        /// </summary>
        /// <param name="contextViewModel">The context view model for this command.</param>
        /// <param name="contextView">The context view for this command.</param>
        /// <returns>The localized string or a fallback string if the communication with the localization server fails.</returns>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            // The key must match the resource name listed above, or the fallback question below
            // will always be shown.
            string question = LocalizationService.Localize("UseCaseDiagramCommandsDeleteCommand_ConfirmQuestion");
            // A result starting with "@" means the lookup failed, as with the caption.
            if (question.StartsWith("@"))
            {
                // A fixed English fallback, so the confirmation still appears when no localized
                // text is available.
                question = "Are you sure you want to delete the use case diagram?";
            }

            return question;
        }

        /// <summary>
        /// Perform the command.
        /// </summary>
        /// <param name="contextViewModel">
        /// Data wrappers to use from the RiA Framework.
        /// </param>
        /// <param name="contextView">
        /// Data wrappers to use from the RiA Framework.
        /// </param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {            
            // Delegates to the base delete flow, which uses the confirmation caption and question
            // defined in this class.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Determines, inside a ViewModel, the name of the element resp. the proposed way from the diagram.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel context.</param>
        /// <param name="elementName">The localized element name.</param>
        /// <returns>True, if successfull, otherwise false.</returns>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The element name is looked up by DevianceContextEntityId, not by the view model's
            // own data; a false return means no name could be determined.
            return ViewModelExtension.TryGetElementName(contextViewModel: contextViewModel,
                                                        entityId: this.DevianceContextEntityId,
                                                        elementName: out elementName);
        }
        
        /// <summary>
        /// Flag to signal that the deletion shall be accompanied with a reference check.
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;
        
        /// <summary>
        /// Determines, inside a ViewModel, the name of the element resp. the proposed way from the diagram.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel context.</param>
        /// <param name="elementName">The localized element name.</param>
        /// <param name="referenceNameWithStereoType">The localized references names with stereotypes.</param>
        /// <returns>True, if successfull, otherwise false.</returns>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // References are collected for the check that DeleteWithReferencesCheck enables; both
            // out values come from the extension call, and a false return means they could not be
            // determined.
            return ViewModelExtension.TryGetElementNameAndReferences(contextViewModel: contextViewModel,
                                                                     entityId: this.DevianceContextEntityId,
                                                                     elementName: out elementName,
                                                                     referenceNameWithStereoType: out referenceNameWithStereoType);
        }
        // no manual modifications beyond this point
    }
}
