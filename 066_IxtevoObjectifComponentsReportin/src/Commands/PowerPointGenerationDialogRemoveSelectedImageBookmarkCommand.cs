using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// Wird ausgeführt, sobald der Button "Remove Selected Image Mapping" angeklickt wird. 
    /// Entfernt den selektierten Eintrag für ein Bild in der Lesezeichen-Optionen-Liste.
    ///</summary>
    [CommandPosition(1200)]
    [CommandRequiredAccessRight((AccessKind)8)]
    public class PowerPointGenerationDialogRemoveSelectedImageBookmarkCommand : ViewModelCommand<PowerPointGenerationDialogModel>
    {
        public override void Execute(PowerPointGenerationDialogModel contextViewModel, object contextView)
        {
            // Without a selected image mapping there is nothing to remove, so a direct call does
            // nothing.
            if (contextViewModel.SelectedImageBookmarkMapping is null)
            {
                return;
            }
            // The mapping is removed from the shared list; the selection itself is not cleared by
            // this command.
            contextViewModel.RemoveItemFromPowerPointBookmarkMappings(contextViewModel.SelectedImageBookmarkMapping);
        }

        public override bool CanExecute(PowerPointGenerationDialogModel contextViewModel)
        { return base.CanExecute(contextViewModel) && contextViewModel.SelectedImageBookmarkMapping is not null; }
    } // class PowerPointGenerationDialogRemoveSelectedImageBookmarkCommand
} // namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
