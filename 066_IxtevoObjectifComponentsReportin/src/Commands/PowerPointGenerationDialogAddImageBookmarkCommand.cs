/*
 * Adds a new image bookmark entry to the PowerPoint generation dialog's mapping list. Execute
 * requests an element-selection dialog for the Image kind from
 * PowerPointBookmarkMappingCommandService and shows it. Only on confirmation does ProcessSelection
 * append a mapping that carries the chosen element's id, name and kind. Once a dialog has been
 * obtained, its view model is removed from the factory whether the user confirms, cancels or an
 * exception occurs.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// Wird ausgeführt, sobald der Button "Add Image Bookmark" angeklickt wird. 
    /// Öffnet den Dialog zur Auswahl eines neuen Eintrags der Liste der Lesezeichen-Optionen.
    ///</summary>
    [CommandPosition(900)]
    [CommandRequiredAccessRight((AccessKind)8)]
    public class PowerPointGenerationDialogAddImageBookmarkCommand : ViewModelCommand<PowerPointGenerationDialogModel>
    {
        public override void Execute(PowerPointGenerationDialogModel contextViewModel, object contextView)
        {
            // A null dialog returns before the try block, so there is nothing to remove from the
            // factory.
            var dialogModel = QueryDialog(contextViewModel);
            if (dialogModel is null)
            {
                return;
            }

            try
            {
                // A false result means the dialog was cancelled and the mapping list stays
                // unchanged.
                var dialogResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

                if (dialogResult)
                {
                    // The returned mapping array is not used here; the entry has already been
                    // added to the list.
                    ProcessSelection(contextViewModel, dialogModel);
                }
            }
            finally
            {
                // Runs on every path after a dialog was obtained, including exceptions thrown by
                // ShowDialog or ProcessSelection.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            }
        }

        public IEnumerable<ViewModel> ProcessSelection(PowerPointGenerationDialogModel contextViewModel, SelectElementOrActivityFromProjectsDialogModel dialogModel)
        {
            // Confirming without choosing an element adds no entry.
            if (dialogModel.SelectedElement is null)
            {
                return null;
            }

            // The entry is created in the list first and then filled, so it exists even before its
            // fields are set.
            var newBookmarkMapping = contextViewModel.CreateItemInPowerPointBookmarkMappings(true);
            newBookmarkMapping.ContextElementId = dialogModel.SelectedElement.EntityId;
            newBookmarkMapping.ContextElementName = dialogModel.SelectedElement.TryGetName();
            // The enum is stored as a long, which tags this entry as an image bookmark within the
            // shared mapping list.
            newBookmarkMapping.BookmarkKind = (long)PowerPointBookmarkKind.Image;
            return new[] { newBookmarkMapping };
        }

        public SelectElementOrActivityFromProjectsDialogModel QueryDialog(PowerPointGenerationDialogModel contextViewModel)
        {
            // Null is passed as the current element because a new entry has none yet.
            return PowerPointBookmarkMappingCommandService.QuerySelectContextElementDialog(contextViewModel,
                                                                                           PowerPointBookmarkKind.Image, null);
        }
    } // class PowerPointGenerationDialogAddImageBookmarkCommand
} // namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
