using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Defines delete commands for a given internal block diagram.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
    [CommandPosition(300)]
    public class InternalBlockDiagramCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// Specifies if the model service has to be invoked in a separate thread.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns><c>true</c> if service is invoked in a separate thread, <c>false</c> otherwise.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // Threading is decided entirely by the base delete command.
            bool executeAsync = base.GetExecuteAsync(contextViewModel);
            return executeAsync;
        }

        /// <summary>
        /// Specifies if this command can execute against the context view model.
        /// </summary>
        /// <param name="contextViewModel">The related context view model.</param>
        /// <returns><b>True</b> if the command can execute against the context view model. <b>False</b> otherwise.</returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // No additional conditions beyond the base delete rules.
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Gets the confirm caption.
        /// </summary>
        /// <param name="contextViewModel">The related context view model.</param>
        /// <param name="contextView">The related context view.</param>
        /// <returns>The confirm caption.</returns>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" is taken as an unresolved resource key, and the English
            // fallback is used instead.
            string confirmCaption = LocalizationService.Localize("InternalBlockDiagramCommandsDeleteCommand_ConfirmCaption");
            // This assumes Localize returns a non-null string; a null would throw here.
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete Internal Block Diagram";
            }
            return confirmCaption;
        }

        /// <summary>
        /// Gets the confirm question.
        /// </summary>
        /// <param name="contextViewModel">The related context view model.</param>
        /// <param name="contextView">The related context view.</param>
        /// <returns>The confirm question.</returns>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            // Same unresolved-key rule as the caption: a leading "@" falls back to the built-in
            // question.
            string confirmQuestion = LocalizationService.Localize("InternalBlockDiagramCommandsDeleteCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete the internal block diagram?";
            }
            return confirmQuestion;
        }

        /// <summary>
        /// Executes command.
        /// </summary>
        /// <param name="contextViewModel">Related context view model</param>
        /// <param name="contextView">Related context view</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The base flow asks for confirmation using the caption and question above before
            // deleting.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Determine whether the navigation path can be retrieved and return out the object name.
        /// </summary>
        /// <param name="contextViewModel">The related context view model.</param>
        /// <param name="elementName">The element name is output by this method.</param>
        /// <returns>True if navigation path can be retrieved and element name is found, otherwise false</returns>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The name is looked up from the context entity ID; returning false tells the base
            // flow the name could not be found.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Should the delete operation be with reference check?
        /// </summary>
        /// <value><c>true</c> if [delete with reference check]; otherwise, <c>false</c>.</value>
        public override bool DeleteWithReferencesCheck
        {
            // Always true, so the base delete gathers references through
            // TryGetElementNameAndReferences before removing the diagram.
            get { return true; }
        }

        /// <summary>
        /// Gets the element name and references.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="elementName">Name of the element.</param>
        /// <param name="referenceNameWithStereoType">Type of the reference name with stereo.</param>
        /// <returns>returns element name and reference information</returns>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out System.Collections.Generic.IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Supplies the element name together with the referencing elements, which the base
            // delete uses during its reference check.
            return contextViewModel.TryGetElementNameAndReferences(
                DevianceContextEntityId, out elementName,out referenceNameWithStereoType);
        }
    }
}
