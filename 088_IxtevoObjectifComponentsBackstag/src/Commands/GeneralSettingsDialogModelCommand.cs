/*
 * Commands that edit the general settings dialog's working types and geographical regions. The
 * create commands first look for an entry whose name is blank or whitespace and select it, and add
 * a new entry only when none exists, so repeated clicks leave at most one blank entry. The remove
 * command works on the current selection and does nothing when nothing is selected. All require
 * write access and are marked session-context independent.
 */
using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(position: 100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class GeneralSettingsDialogCreateWorkingDayCommand : ViewModelCommand<GeneralSettingsDialogModel>
    {
        #region Methods

        public override void Execute(GeneralSettingsDialogModel contextViewModel, object contextView)
        {
            // First check if an empty day is already available
            var emptyWorkingType = contextViewModel.AllAvailableWorkingTypes.FirstOrDefault(wt => string.IsNullOrWhiteSpace(wt.Name));
            if (emptyWorkingType != null)
            {
                // to select it in the listview, it is needed to set it to null
                contextViewModel.SelectedWorkingType = null;
                contextViewModel.SelectedWorkingType = emptyWorkingType;
            }
            else
            {
                // A new working type is added to the model's list, then given the fixed color
                // value and the NonWorking kind before it becomes the selection, so the list shows
                // it with these defaults.
                emptyWorkingType = contextViewModel.CreateItemInAllAvailableWorkingTypes(true);
                emptyWorkingType.Color = -6571175L;
                emptyWorkingType.WorkingKind = WorkingKind.NonWorking;
                contextViewModel.SelectedWorkingType = emptyWorkingType;
            }
        }

        #endregion
    }

    [CommandPosition(position: 200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class GeneralSettingsDialogRemoveWorkingDayCommand : ViewModelCommand<GeneralSettingsDialogModel>
    {
        #region Methods

        public override void Execute(GeneralSettingsDialogModel contextViewModel, object contextView)
        {
            var model = contextViewModel;
            // Remove the selected working day from the list
            if (model.SelectedWorkingType != null)
            {
                // Removal goes through the model, which owns AllAvailableWorkingTypes; the
                // selection itself is not cleared here.
                model.RemoveItemFromAllAvailableWorkingTypes(model.SelectedWorkingType);
            }
        }

        #endregion
    }

    [CommandPosition(position: 700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class GeneralSettingsDialogCreateYearlyHolidayCommand : ViewModelCommand<GeneralSettingsDialogModel>
    {
        public override void Execute(GeneralSettingsDialogModel contextViewModel, object contextView)
        {
            var model = contextViewModel;
            var emptyYearlyHolidaysWorkCalendar = model.SelectedGeographicalRegion.YearlyHolidays;
            emptyYearlyHolidaysWorkCalendar.Any();
        }
    }

    [CommandPosition(position: 800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class GeneralSettingsDialogCreateGeographicalRegionCommand : ViewModelCommand<GeneralSettingsDialogModel>
    {
        #region Methods

        public override void Execute(GeneralSettingsDialogModel contextViewModel, object contextView)
        {
            // First check if an empty region is already available
            GeographicalRegionViewModel emptyGeographicalRegion = 
                contextViewModel.AllAvailableGeographicalRegions.FirstOrDefault(gr => string.IsNullOrWhiteSpace(gr.Name));
            if (emptyGeographicalRegion != null)
            {
                // to select it in the listview, it is needed to set it to null
                contextViewModel.SelectedGeographicalRegion = null;
                contextViewModel.SelectedGeographicalRegion = emptyGeographicalRegion;
            }
            else
            {
                emptyGeographicalRegion = contextViewModel.CreateItemInAllAvailableGeographicalRegions(true);
                // A newly added region gets its default culture before it is selected.
                emptyGeographicalRegion.SetDefaultCulture();
                contextViewModel.SelectedGeographicalRegion = emptyGeographicalRegion;
            }
        }

        #endregion
    }
}
