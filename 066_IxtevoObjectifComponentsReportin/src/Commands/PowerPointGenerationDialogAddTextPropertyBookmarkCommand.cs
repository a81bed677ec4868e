/*
 * Adds a new text-property bookmark entry to the PowerPoint generation dialog's mapping list.
 * Execute fetches an element-selection dialog for the TextProperty kind from
 * PowerPointBookmarkMappingCommandService and shows it. Only a confirmed dialog with a selected
 * element makes ProcessSelection append a mapping with that element's id and name and the
 * TextProperty kind. Whatever the outcome, the dialog view model is removed from the factory once
 * it has been obtained.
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
    /// Wird ausgeführt, sobald der Button "Add Text Property Bookmark" zum Anlegen eines neuen Lesezeichens für eine Text-Eigenschaft angeklickt wird. 
    /// Öffnet den Dialog zur Auswahl eines neuen Eintrags der Liste der Lesezeichen-Optionen.
    ///</summary>
    [CommandPosition(700)]
    [CommandRequiredAccessRight((AccessKind)8)]
    public class PowerPointGenerationDialogAddTextPropertyBookmarkCommand : ViewModelCommand<PowerPointGenerationDialogModel>
    {
        public override void Execute(PowerPointGenerationDialogModel contextViewModel, object contextView)
        {
            // The dialog is requested for the TextProperty kind with no current element.
            var dialogModel = QueryDialog(contextViewModel);
            // On a null dialog the command ends quietly, before any cleanup is needed.
            if (dialogModel is null)
            {
                return;
            }

            try
            {
                // The boolean result tells confirm from cancel; on cancel no entry is added.
                var dialogResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

                if (dialogResult)
                {
                    // Only the side effect matters here; the returned array is ignored.
                    ProcessSelection(contextViewModel, dialogModel);
                }
            }
            finally
            {
                // The finally block guarantees removal even if showing the dialog or processing
                // the selection throws.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            }
        }

        public IEnumerable<ViewModel> ProcessSelection(PowerPointGenerationDialogModel contextViewModel, SelectElementOrActivityFromProjectsDialogModel dialogModel)
        {
            // Without a selected element there is nothing to map, so the method returns null and
            // adds nothing.
            if (dialogModel.SelectedElement is null)
            {
                return null;
            }

            // The new entry joins the same mapping list used by the image and table add commands.
            var newBookmarkMapping = contextViewModel.CreateItemInPowerPointBookmarkMappings(true);
            newBookmarkMapping.ContextElementId = dialogModel.SelectedElement.EntityId;
            newBookmarkMapping.ContextElementName = dialogModel.SelectedElement.TryGetName();
            // Storing the TextProperty kind as a long marks this entry as a text-property bookmark
            // among the mixed entries.
            newBookmarkMapping.BookmarkKind = (long)PowerPointBookmarkKind.TextProperty;
            return new[] { newBookmarkMapping };
        }
        public SelectElementOrActivityFromProjectsDialogModel QueryDialog(PowerPointGenerationDialogModel contextViewModel)
        {
            // Null is passed because a newly added entry has no context element yet.
            return PowerPointBookmarkMappingCommandService.QuerySelectContextElementDialog(contextViewModel, 
                                                                                           PowerPointBookmarkKind.TextProperty, null);
        }
    } // class PowerPointGenerationDialogAddTextPropertyBookmarkCommand
} // namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
