using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// Wird ausgeführt, sobald der Button "Remove Selected Text Bookmark" angeklickt wird. 
    /// Entfernt den selektierten Eintrag für eine Text-Eigenschaft in der Lesezeichen-Optionen-Liste.
    ///</summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRight((AccessKind)8)]
    public class PowerPointGenerationDialogRemoveSelectedTextPropertyBookmarkCommand : ViewModelCommand<PowerPointGenerationDialogModel>
    {
        public override void Execute(PowerPointGenerationDialogModel contextViewModel, object contextView)
        {
            // The null check covers direct Execute calls. Only the text selection is used, even
            // though all kinds share one mapping list.
            if (contextViewModel.SelectedTextPropertyBookmarkMapping is null)
            {
                return;
            }
            // The selection property is not reset here, so it depends on the model to update the
            // selection after the removal.
            contextViewModel.RemoveItemFromPowerPointBookmarkMappings(contextViewModel.SelectedTextPropertyBookmarkMapping);
        }

        public override bool CanExecute(PowerPointGenerationDialogModel contextViewModel)
        { return base.CanExecute(contextViewModel) && contextViewModel.SelectedTextPropertyBookmarkMapping is not null; }
    } // class PowerPointGenerationDialogRemoveSelectedTextPropertyBookmarkCommand
} // namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
