/*
 * Defines the delete command for activity diagrams, built on the generic delete command. It
 * supplies the confirmation caption and question and resolves the element name and its references
 * through the context view model. References are always checked before deletion. The execute,
 * can-execute and async hooks simply return or call the base behaviour.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    /// <summary>
    /// Position 300 places it after the edit (100) and open (200) commands registered for the same
    /// entity type.
    /// </summary>
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
    public class ActivityDiagramCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// Returns the base decision unchanged.
        /// </summary>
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
            // If the localized text starts with "@", a fixed English caption is used instead, so
            // the dialog never shows the raw "@" text.
            string caption = LocalizationService.Localize("ActivityDiagramCommandsDeleteCommand_ConfirmCaption");
            if (caption.StartsWith("@")) caption = "Delete Activity Diagram";
            return caption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            // Uses the same "@" fallback as the caption, here with a fixed English question.
            string question = LocalizationService.Localize("ActivityDiagramCommandsDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@")) question = "Are you sure you want to delete the activity diagram?";
            return question;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }   

        /// <summary>
        /// Looks the name up by DevianceContextEntityId on the context view model rather than
        /// taking it from the view model itself.
        /// </summary>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Always true, so the base delete flow takes the reference-checking path and uses
        /// TryGetElementNameAndReferences below.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the element name together with the list of references, each as an
        /// ElementReferenceInfo, for the entity identified by DevianceContextEntityId.
        /// </summary>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
