using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// Wird ausgeführt, sobald der Button "Remove Selected" im Dialog zur Auswahl eines Entity-/PropertyTypes für die PropertyTypes-Liste von Liniendiagramm- oder Balkendiagramm-Items angeklickt wird.
    /// Entfernt die selektierte Property-Zeile.
    ///</summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(0)]
    public class CalculatedPropertyChartItemConfigurationDialogRemoveSelectedPropertyTypeCommand : ViewModelCommand<CalculatedPropertyChartItemConfigurationDialogModel>
    {
        public override void Execute(CalculatedPropertyChartItemConfigurationDialogModel contextViewModel, object contextView)
        {
            // The null check guards direct Execute calls that bypass CanExecute.
            if (contextViewModel.SelectedProperty is not null)
            {
                contextViewModel.RemoveItemFromSelectedProperties(contextViewModel.SelectedProperty);
                // The selection is cleared after removal so that CanExecute turns false and the
                // button cannot point to a row that no longer exists.
                contextViewModel.SelectedProperty = null;
            }
        }

        /// <summary>
        /// Unlike the other commands, this check does not call base.CanExecute, so the base
        /// conditions are not applied here.
        /// </summary>
        public override bool CanExecute(CalculatedPropertyChartItemConfigurationDialogModel contextViewModel)
        { return contextViewModel is not null && contextViewModel.SelectedProperty is not null; }
    } // class CalculatedPropertyChartItemConfigurationDialogRemoveSelectedPropertyTypeCommand
} // namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
