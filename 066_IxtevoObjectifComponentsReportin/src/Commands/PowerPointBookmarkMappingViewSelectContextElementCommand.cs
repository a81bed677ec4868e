/*
 * Lets the user choose or clear the context element of one existing PowerPoint bookmark mapping
 * entry through a selection dialog. The class overrides the inherited select-from-dialog command:
 * QueryDialog obtains the dialog from PowerPointBookmarkMappingCommandService, and
 * ProcessSelection writes the confirmed choice back into the same mapping view model. The entry's
 * own bookmark kind and current element id flow into the dialog request. The chosen element's id
 * and name flow back out of it. The mapping's property is reset after every processed selection.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// Wird ausgeführt, sobald der Button zur Anzeige des Dialogs angeklickt wird, 
    /// welcher zur Auswahl des Kontextelements eines Lesezeichen-Eintrags der PowerPointBookmarkMapping-Liste dient.
    /// </summary>
    [CommandPosition(1500)]
    [CommandRequiredAccessRight(0)]
    public class PowerPointBookmarkMappingViewSelectContextElementCommand : SelectFromDialogAndProcessCmd<PowerPointBookmarkMappingViewModel, SelectElementOrActivityFromProjectsDialogModel>
    {
        protected override string ModelServiceId { get => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        protected override string OperationId { get => "QueryBrowserForSelectElementOrActivityFromProjects"; }

        public override IEnumerable<ViewModel> ProcessSelection(PowerPointBookmarkMappingViewModel contextViewModel, SelectElementOrActivityFromProjectsDialogModel dialogModel)
        {
            // A confirmed dialog with no selected element clears both id and name together, so the
            // entry never keeps a name without an id or the reverse.
            if (dialogModel.SelectedElement is null)
            {
                contextViewModel.ContextElementId = null;
                contextViewModel.ContextElementName = null;
            }
            else
            {

                // Id and name come from the same selected element, keeping the pair consistent;
                // TryGetName supplies the display name.
                contextViewModel.ContextElementId = dialogModel.SelectedElement.EntityId;
                contextViewModel.ContextElementName = dialogModel.SelectedElement.TryGetName();
               
            }
            // This runs in both branches, so any property tied to the previous context element is
            // reset, even when the selection was cleared.
            contextViewModel.ClearProperty();
            // No further view models are reported back from this selection.
            return null;
        }

        public override SelectElementOrActivityFromProjectsDialogModel QueryDialog(PowerPointBookmarkMappingViewModel contextViewModel)
        {
            // The entry's own kind and its current ContextElementId are passed, which may be null
            // if no element has been set yet.
            return PowerPointBookmarkMappingCommandService.QuerySelectContextElementDialog(contextViewModel, 
                                                                                           contextViewModel.BookmarkKindAsEnum, 
                                                                                           contextViewModel.ContextElementId);
        }

        /// <summary>
        /// The override only delegates, so the base behaviour is unchanged.
        /// </summary>
        public override void Execute(PowerPointBookmarkMappingViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    } // class PowerPointBookmarkMappingViewSelectContextElementCommand
} // namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
