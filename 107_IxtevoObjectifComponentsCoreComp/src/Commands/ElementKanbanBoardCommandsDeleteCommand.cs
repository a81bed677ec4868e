/*
 * Delete command for an ElementKanbanBoard, built on GenericDeleteViewCmd, with most members
 * simply passing through to the base class. It supplies localized texts for the confirmation
 * caption and question. DeleteWithReferencesCheck is fixed to true. The element name, and the name
 * together with its references, are looked up through extension methods on the context view model,
 * both keyed by DevianceContextEntityId.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    /// <summary>
    /// Position 0 is the lowest of the commands for this entity type shown here: edit is 100, open
    /// is 200 and goto definition is 300.
    /// </summary>
    [CommandPosition(0)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard")]
    public class ElementKanbanBoardCommandsDeleteCommand : GenericDeleteViewCmd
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
            return LocalizationService.Localize("ElementKanbanBoardCommandsDeleteCommand_ConfirmCaption");
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("ElementKanbanBoardCommandsDeleteCommand_ConfirmQuestion");
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The key is DevianceContextEntityId from the base command, not the context view
            // model's own EntityId.
            return contextViewModel.TryGetElementName (DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Constant true. The reference list for this board comes from
        /// TryGetElementNameAndReferences below.
        /// </summary>
        public override bool DeleteWithReferencesCheck { get { return true; } }

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName,
            out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Uses the same key as TryGetElementName, so the name and the reference list describe
            // the same entity.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
