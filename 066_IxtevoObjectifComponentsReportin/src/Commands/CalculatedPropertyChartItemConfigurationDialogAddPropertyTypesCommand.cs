using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// Wird ausgeführt, sobald der Button zur Anzeige des Dialogs angeklickt wird, 
    /// welcher zur Auswahl eines Entity-/PropertyTypes für die PropertyTypes-Liste eines Balken-/Liniendiagramms dient.
    /// Nachdem dieser Dialog bestätigt wurde, werden die ausgewählten Typen als neue Properties an den Dialog angehangen.
    ///</summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(0)]
    public class CalculatedPropertyChartItemConfigurationDialogAddPropertyTypesCommand : SelectFromDialogAndProcessCmd<CalculatedPropertyChartItemConfigurationDialogModel, SelectEntityNamesDialogModel>
    {
        protected override string ModelServiceId { get => "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardChartItemService"; }
        protected override string OperationId { get => "QuerySelectPropertyTypeDialogForCalculatedPropertyChartItemProperty"; }

        /// <summary>
        /// Names that are already selected are skipped, so a name picked twice or already present
        /// never produces a duplicate row. The method always returns null because nothing is handed
        /// back to the caller.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(CalculatedPropertyChartItemConfigurationDialogModel contextViewModel, SelectEntityNamesDialogModel dialogModel)
        {
            foreach (var entityViewModel in dialogModel.GetSelectedChildren(true).OfType<EntityNameViewModel>())
            {
                if (!contextViewModel.SelectedProperties.Any(p => p.Name == entityViewModel.Name))
                {
                    // Only the Name of the new row is set here; every other field keeps whatever
                    // CreateItemInSelectedProperties gives it.
                    contextViewModel.CreateItemInSelectedProperties(true).Name = entityViewModel.Name;
                }
            }
            return null;
        }

        public override void Execute(CalculatedPropertyChartItemConfigurationDialogModel contextViewModel, object contextView)
        {
            // Without a context element id the server query could not be addressed, so the command
            // silently ends before any dialog is opened.
            if (contextViewModel.ContextElementId == null)
            {
                return;
            }

            base.Execute(contextViewModel, contextView);
        }

        public override SelectEntityNamesDialogModel QueryDialog(CalculatedPropertyChartItemConfigurationDialogModel contextViewModel)
        {
            var dialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                                                                contextViewModel,
                                                                contextViewModel.ContextElementId,
                                                                contextViewModel,
                                                                Enumerable.Empty<ViewModel>()) as SelectEntityNamesDialogModel;

            // Bereits zugewiesene Typen aus SelectedProperties hier zunächst weglassen, da diese nicht noch einmal ausgewählt werden können.
            if (dialogModel is not null)
            {
                // alle EntityNameViewModels der SelectEntityNamesDialogModel-Liste abarbeiten
                foreach (var entityViewModel in dialogModel.EntityNames.ToList<EntityNameViewModel>())
                {
                    // wenn EntityNameViewModel auch in der SelectedProperties-Liste vorhanden ist, wieder aus der SelectEntityNamesDialogModel-Liste entfernen
                    if (contextViewModel.SelectedProperties.Any(p => p.Name == entityViewModel.Name))
                    {
                        // The list is copied with ToList before the loop, because removing items
                        // from EntityNames while enumerating it directly would break the
                        // enumeration.
                        dialogModel.RemoveItemFromEntityNames(entityViewModel);
                    }
                }
            }
            // May return null when the server answer is not a SelectEntityNamesDialogModel; the
            // base command is then expected to skip showing a dialog.
            return dialogModel;
        }

        public override bool CanExecute(CalculatedPropertyChartItemConfigurationDialogModel contextViewModel)
        { return base.CanExecute(contextViewModel) && contextViewModel.ContextElementId != null; }
    } // class CalculatedPropertyChartItemConfigurationDialogAddPropertyTypesCommand
} // namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
