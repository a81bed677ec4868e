using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// Wird ausgeführt, sobald der Button "Remove Selected Table Mapping" angeklickt wird. 
    /// Entfernt den selektierten Eintrag für eine Tabelle in der Lesezeichen-Optionen-Liste.
    ///</summary>
    [CommandPosition(1100)]
    [CommandRequiredAccessRight((AccessKind)8)]
    public class PowerPointGenerationDialogRemoveSelectedTableBookmarkCommand : ViewModelCommand<PowerPointGenerationDialogModel>
    {
        public override void Execute(PowerPointGenerationDialogModel contextViewModel, object contextView)
        {
            // Without a selected table mapping there is nothing to remove, so a direct call does
            // nothing.
            if (contextViewModel.SelectedTableBookmarkMapping is null)
            {
                return;
            }
            // The mapping is removed from the shared mapping list that also holds the text and
            // image entries.
            contextViewModel.RemoveItemFromPowerPointBookmarkMappings(contextViewModel.SelectedTableBookmarkMapping);
        }

        public override bool CanExecute(PowerPointGenerationDialogModel contextViewModel)
        { return base.CanExecute(contextViewModel) && contextViewModel.SelectedTableBookmarkMapping is not null; }
    } // class PowerPointGenerationDialogRemoveSelectedTableBookmarkCommand
} // namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
