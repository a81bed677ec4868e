/*
 * Deletes an element group through the generic delete command. It supplies its own confirmation
 * caption and question and turns on the reference check. The element name and its references are
 * resolved from DevianceContextEntityId through the view model extension methods.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(800)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup")]
    public class ElementGroupCommandsDeleteCommand : GenericDeleteViewCmd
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
            string caption = LocalizationService.Localize("ElementGroupCommandsDeleteCommand_ConfirmCaption");
            // A localized text starting with "@" is replaced by the built-in English caption; the
            // question below follows the same rule.
            if (caption.StartsWith("@"))
                caption = "Delete Group";
            return caption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string question = LocalizationService.Localize("ElementGroupCommandsDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
                question = "Are you sure you want to delete the group?";
            return question;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Looks the name up for DevianceContextEntityId, not for contextViewModel's own id; the
        /// return value tells whether a name was found.
        /// </summary>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            return contextViewModel.TryGetElementName(this.DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Always true for element groups, requesting the base command's reference check before
        /// deletion.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get { return true; }
        }

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Fills the group name and the reference list, again keyed by DevianceContextEntityId.
            return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
