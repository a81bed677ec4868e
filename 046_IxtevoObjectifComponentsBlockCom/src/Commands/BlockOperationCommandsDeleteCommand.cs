/*
 * Deletes a BlockOperation through the generic delete command, with confirmation texts taken from
 * localization and a reference check before deletion. Element names and references come from
 * context view model extensions looked up by DevianceContextEntityId, and the remaining overrides
 * defer to the base.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Removes a Block operation or a related element.
    /// </summary>
    [CommandPosition(0)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation")]
    public class BlockOperationCommandsDeleteCommand : GenericDeleteViewCmd
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        #region Confirm messages
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            var caption = LocalizationService.Localize("BlockOperationCommandsDeleteCommand_ConfirmCaption");
            // A localized result beginning with "@" is treated as unresolved, so the fixed English
            // caption is used instead.
            if (caption.StartsWith("@"))
            {
                caption = "Delete Operation";
            }
            return caption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var question = LocalizationService.Localize("BlockOperationCommandsDeleteCommand_ConfirmQuestion");
            // Same "@" fallback as the caption, giving the default question text.
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the operation?";
            }
            return question;
        }
        #endregion

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The result and the name come unchanged from the context view model's extension,
            // looked up by DevianceContextEntityId.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Returning true turns on the reference check, for which the override below supplies the
        /// element name and the referencing elements with their stereotypes.
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
