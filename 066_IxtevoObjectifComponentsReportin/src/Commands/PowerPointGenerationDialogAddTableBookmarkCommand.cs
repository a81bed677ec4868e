/*
 * Adds a new table bookmark entry to the PowerPoint generation dialog's mapping list. Execute asks
 * PowerPointBookmarkMappingCommandService for an element-selection dialog of kind Table and shows
 * it. After confirmation, ProcessSelection appends a mapping holding the selected element's id,
 * name and the Table kind. This command's access-right attribute is 0, unlike the image and
 * text-property add commands.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// Wird ausgeführt, sobald der Button "Add Table Bookmark" angeklickt wird. 
    /// Öffnet den Dialog zur Auswahl eines neuen Eintrags der Liste der Lesezeichen-Optionen.
    ///</summary>
    [CommandPosition(800)]
    [CommandRequiredAccessRight(0)]
    public class PowerPointGenerationDialogAddTableBookmarkCommand : ViewModelCommand<PowerPointGenerationDialogModel>
    {
        public override void Execute(PowerPointGenerationDialogModel contextViewModel, object contextView)
        {
            // If no dialog comes back, the method returns before the try block and nothing needs
            // to be cleaned up.
            var dialogModel = QueryDialog(contextViewModel);
            if (dialogModel is null)
            {
                return;
            }

            try
            {
                // Only a true result leads to a new entry; a cancelled dialog leaves the list as
                // it was.
                var dialogResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

                if (dialogResult)
                {
                    // The returned array is discarded because creating the item has already placed
                    // it in the mapping list.
                    ProcessSelection(contextViewModel, dialogModel);
                }
            }
            finally
            {
                // The dialog view model is removed from the factory on confirm, cancel and
                // exception alike.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            }
        }

        public IEnumerable<ViewModel> ProcessSelection(PowerPointGenerationDialogModel contextViewModel, SelectElementOrActivityFromProjectsDialogModel dialogModel)
        {
            // A confirmed dialog with no selected element yields no entry and a null result.
            if (dialogModel.SelectedElement is null)
            {
                return null;
            }

            // The item is added to the shared PowerPointBookmarkMappings list, the same list that
            // holds image and text-property entries.
            var newBookmarkMapping = contextViewModel.CreateItemInPowerPointBookmarkMappings(true);
            newBookmarkMapping.ContextElementId = dialogModel.SelectedElement.EntityId;
            newBookmarkMapping.ContextElementName = dialogModel.SelectedElement.TryGetName();
            // The Table kind, stored as a long, is what distinguishes this entry from the other
            // kinds in that list.
            newBookmarkMapping.BookmarkKind = (long)PowerPointBookmarkKind.Table;
            return new[] { newBookmarkMapping };
        }
        public SelectElementOrActivityFromProjectsDialogModel QueryDialog(PowerPointGenerationDialogModel contextViewModel)
        {
            // There is no existing element to preselect, so null is passed alongside the Table
            // kind.
            return PowerPointBookmarkMappingCommandService.QuerySelectContextElementDialog(contextViewModel,
                                                                                           PowerPointBookmarkKind.Table, null);
        }
    } // class PowerPointGenerationDialogAddTableBookmarkCommand
} // namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
