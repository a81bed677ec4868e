/*
 * Deletes a DocumentTemplate after a confirmation whose caption and question come from
 * localization, with fixed English fallback text. It turns on the base reference check and answers
 * name and reference lookups against DevianceContextEntityId rather than the view model's own
 * entity. GetExecuteAsync, CanExecute and Execute only forward to the base command.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
    /// <summary>
    /// Implements the delete DocumentTemplate semantic object command.
    /// </summary>
    //varGenerationIgnoreBegin
#pragma warning disable

    [CommandPosition(700)]
    [GenericeCommandForEntityType(typeof(DocumentTemplate))]
    public class DocumentTemplateCommandsDeleteCommand : GenericDeleteViewCmd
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
            var caption = (string)LocalizationService.Localize("DocumentTemplateCommandsDeleteCommand_ConfirmCaption");
            // A localized result beginning with "@" is replaced by the fixed English caption; any
            // other text is returned unchanged.
            if (caption.StartsWith("@"))
            {
                caption = "Delete Document Template";
            }

            return caption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var question = (string)LocalizationService.Localize("DocumentTemplateCommandsDeleteCommand_ConfirmQuestion");
            // Uses the same rule as the caption: text starting with "@" gives way to the English
            // question.
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the document template?";
            }

            return question;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // Resolves the name through the ViewModel extension using the command's context entity
            // id, not the entity of contextViewModel itself.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Turns on the base command's reference check for document templates; the referencing
        /// elements come from TryGetElementNameAndReferences.
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Returns the element name together with each reference and its stereotype, looked up
            // by the same context entity id.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }

    //varGenerationIgnoreEnd
}
