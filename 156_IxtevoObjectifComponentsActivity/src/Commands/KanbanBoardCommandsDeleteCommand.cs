/*
 * Deletes a kanban board through GenericDeleteViewCmd. Its overrides supply the localized
 * confirmation caption and question. They also look up the board's name and its references by
 * DevianceContextEntityId, using extension methods on the context view model.
 * DeleteWithReferencesCheck returns true, so the base command works with the references lookup
 * rather than the name-only one. The remaining overrides only forward to the base class.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Position 0 places this command before the other kanban board commands in this document,
    /// which use 100 to 600.
    /// </summary>
    [CommandPosition(0)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard")]

    public class KanbanBoardCommandsDeleteCommand : GenericDeleteViewCmd {

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel) {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(
            ViewModel contextViewModel, object contextView)
        {
            // The caption and the question come from two separate localization keys that are named
            // after this command.
            return LocalizationService.Localize("KanbanBoardCommandsDeleteCommand_ConfirmCaption");
        }

        protected override string GetConfirmQuestion(
            ViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("KanbanBoardCommandsDeleteCommand_ConfirmQuestion");
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The name is looked up for DevianceContextEntityId and not for the context view model's
        /// own entity.
        /// </summary>
        public override bool TryGetElementName(ViewModel contextViewModel, 
            out string elementName)
        {
            return contextViewModel.TryGetElementName(
                this.DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Always true, so every delete of a board goes through the reference check.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get { return true; }
        }

         /// <summary>
         /// References are returned as ElementReferenceInfo entries together with the element name.
         /// The bool result reports whether the lookup succeeded.
         /// </summary>
         public override bool TryGetElementNameAndReferences(
            ViewModel contextViewModel, out string elementName, 
            out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(
                this.DevianceContextEntityId, out elementName,
                out referenceNameWithStereoType);
        }


    }
}
