/*
 * Deletes a reference property after confirmation, using localized captions and questions with
 * English fallbacks. It performs the delete itself: DeleteViewModel sends a DeleteElement
 * operation for the DevianceContextEntityId element to the block service. The name and references
 * for the reference check are read through the same id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")]
    [CommandPosition(200)]
    public class ReferencePropertyCommandsDeleteCommand : GenericDeleteViewCmd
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
            string caption = LocalizationService.Localize("ReferencePropertyCommandsDeleteCommand_ConfirmCaption");
            // A localized value that begins with "@" counts as unresolved and is replaced by the
            // English text.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string caption = LocalizationService.Localize("ReferencePropertyCommandsDeleteCommand_ConfirmQuestion");
            if (caption.StartsWith("@"))
            {
                caption = "Are you sure you want to delete {0}?";
            }
            // For a ReferenceNodeViewModel, the name is read from its ReferenceProperty rather
            // than from the node. Any other view model goes through TryGetName.
            var name = contextViewModel is ReferenceNodeViewModel ? (contextViewModel as ReferenceNodeViewModel).ReferenceProperty.Name : contextViewModel.TryGetName();
            // A null name becomes "ReferenceProperty", giving "Are you sure you want to delete
            // ReferenceProperty?" with the default text.
            return String.Format(caption, name ?? "ReferenceProperty");
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(ViewModel contextViewModel, bool executeAsync)
        {
            // The operation input is a bare SimpleElementViewModel that carries the element id,
            // with null as the second Init argument.
            var input = new SimpleElementViewModel();
            input.Init(DevianceContextEntityId, null);
            // Two empty view model sequences are passed, so the call names no other view models.
            ViewModelService.ExecuteOperation(
                 "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService",
                 "DeleteElement",
                 input,
                 Enumerable.Empty<ViewModel>(),
                 Enumerable.Empty<ViewModel>(),
                 executeAsync);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Requests the reference check, whose data comes from TryGetElementNameAndReferences.
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
