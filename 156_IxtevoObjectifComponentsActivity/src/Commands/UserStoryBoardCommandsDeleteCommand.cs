/*
 * Deletes a user story board after a localized confirmation. Most overrides defer to the generic
 * delete command. What this class adds is the confirmation caption and question text, and looking
 * up the element name and its references by DevianceContextEntityId rather than by the context
 * view model's own entity.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Front-End command that deletes the user story board.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard")]
    public class UserStoryBoardCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // Defers to the base class unchanged.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <inheritdoc />
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            // Caption and question are both taken from localized resources and don't depend on the
            // context.
            return LocalizationService.Localize("UserStoryBoardCommandsDeleteCommand_ConfirmCaption");
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("UserStoryBoardCommandsDeleteCommand_ConfirmQuestion");
        }

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc />
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The name is resolved for DevianceContextEntityId through an extension on the context
            // view model. The returned bool reports whether a name was found.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <inheritdoc />
        public override bool DeleteWithReferencesCheck => true;

        /// <inheritdoc />
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Like TryGetElementName, this also returns references to the element as
            // ElementReferenceInfo items, keyed by DevianceContextEntityId.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
