/*
 * Commands that remove a geographical region or a yearly holiday, and one that imports yearly
 * holidays from an iCal file into the selected region. The import reads the file at the model's
 * FilePath, parses it into working days, and lets the user pick days in a dialog. The chosen days
 * are grouped by the year of their start date into one block of VEVENT text per year, and each
 * block is written into the region's YearlyHolidays entry for that year, creating the entry when
 * needed. When the region already has an EntityId, an import-to-projects dialog is prepared first
 * with all projects selected; the chosen days are added to it and it is shown last.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(position: 900)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class GeneralSettingsDialogRemoveGeographicalRegionCommand : ViewModelCommand<GeneralSettingsDialogModel>
    {
        #region Methods

        public override void Execute(GeneralSettingsDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedGeographicalRegion != null)
            {
                // A region still in use is never removed; the user gets an error box instead and
                // the model is left unchanged.
                if (contextViewModel.SelectedGeographicalRegion.IsInUse)
                {
                    var error = LocalizationService.Localize("GeneralSettings_Exception_Caption_RegionInUse");
                    var description = LocalizationService.Localize("GeneralSettings_Exception_RegionInUse");
                    ViewModelService.ViewService.ShowErrorMessageBox(description, error, contextView);
                    return;
                }

                contextViewModel.RemoveItemFromAllAvailableGeographicalRegions(contextViewModel.SelectedGeographicalRegion);
            }
        }

        #endregion
    }

    [CommandPosition(position: 1000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class GeneralSettingsDialogRemoveYearlyHolidayCommand : ViewModelCommand<GeneralSettingsDialogModel>
    {
        #region Methods

        public override void Execute(GeneralSettingsDialogModel contextViewModel, object contextView)
        {
            var model = contextViewModel;
            YearlyHolidaysViewModel selectedYearlyHoliday = model.SelectedYearlyHoliday;
            if (selectedYearlyHoliday != null)
            {
                // The holiday is removed from the selected region's collection, so a region must
                // be selected whenever a holiday is.
                model.SelectedGeographicalRegion.RemoveItemFromYearlyHolidays(selectedYearlyHoliday);
            }
        }

        #endregion
    }

    [CommandPosition(position: 1100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class GeneralSettingsDialogSelectYearlyHolidaysFromICalCommand : ViewModelCommand<GeneralSettingsDialogModel>
    {
        #region Methods

        public override void Execute(GeneralSettingsDialogModel contextViewModel, object contextView)
        {
            var model = contextViewModel;
            // The null-conditional covers both a null model and a missing region selection.
            if (model?.SelectedGeographicalRegion == null)
            {
                return;
            }

            ImportRegionHolidaysDialogModel importHolidaysModel = null;
            // A region without an EntityId gets no import dialog; only its YearlyHolidays entries
            // are updated below.
            if (model.SelectedGeographicalRegion.EntityId != null)
            {
                importHolidaysModel = InitializeImportRegionHolidaysDialog(model);
            }

            // A missing file ends the command with an error box, even if the import dialog model
            // was already queried above.
            if (!System.IO.File.Exists(model.FilePath))
            {
                ViewModelService.CursorService.ResetOverrideCursor();
                var error = LocalizationService.Localize("UpdateSaveICal_Exception_ErrorCaption");
                var description = LocalizationService.Localize("UpdateSaveICal_Exception_CannotOpenFile_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(description, error, contextView);
                return;
            }

            var yearlyHolidaysActualSet = new YearlyHolidaysImportDialogModel();

            string iCalAsString;
            // The whole file is read into a single string before parsing.
            using (var reader = new System.IO.StreamReader(model.FilePath))
            {
                iCalAsString = reader.ReadToEnd();
            }

            yearlyHolidaysActualSet.AllICalImportWorkingDays =
                Helpers.YearlyHolidaysICalSerializer.YearlyHolidaysICalAsStringToWorkingDays(iCalAsString);
            // Zero parsed days is reported as a damaged or empty file, and no dialog opens.
            if (yearlyHolidaysActualSet.AllICalImportWorkingDays.Count == 0)
            {
                ViewModelService.CursorService.ResetOverrideCursor();
                var error = LocalizationService.Localize("UpdateSaveICal_Exception_ErrorCaption");
                var description = LocalizationService.Localize("UpdateSaveICal_Exception_FileDamagedOrEmpty_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(description, error, contextView);
                return;
            }

            // Continues only when the dialog returns true; the user's choices are the IsSelected
            // flags on the parsed working days.
            if (ViewModelService.ViewService.ShowDialog(yearlyHolidaysActualSet, this))
            {
                // Temporary holder with one YearlyHolidaysViewModel per distinct start-date year,
                // collecting that year's concatenated iCal events.
                var actualYearlyHolidaysBag = new ViewModelCollection<YearlyHolidaysViewModel>();
                YearlyHolidaysViewModel yearlyHolidaysEntry = null;


                foreach (var iCalImportWorkingDay in yearlyHolidaysActualSet.AllICalImportWorkingDays)
                {
                    // An entry is made for the year of every parsed day, selected or not. For days
                    // 2024-12-25 selected and 2025-01-01 unselected, the bag holds 2024 with one
                    // event and 2025 with an empty string.
                    var existsEntry =
                        actualYearlyHolidaysBag.Any(vmc => vmc.Year == iCalImportWorkingDay.StartDate.Year);

                    if (!existsEntry)
                    {
                        // entry is not available, we have to create it
                        yearlyHolidaysEntry = new YearlyHolidaysViewModel();
                        yearlyHolidaysEntry.Year = iCalImportWorkingDay.StartDate.Year;
                        yearlyHolidaysEntry.HolidaysAsICal = string.Empty;
                        actualYearlyHolidaysBag.Add(yearlyHolidaysEntry);
                        // After creation the entry exists, so the next condition depends only on
                        // IsSelected.
                        existsEntry = true;
                    }

                    if (existsEntry && iCalImportWorkingDay.IsSelected)
                    {
                        // there was an entry, so we kann simply add our data
                        yearlyHolidaysEntry = null;
                        // The entry is found by start year only, so a day that ends in the next
                        // year is still stored under its start year.
                        yearlyHolidaysEntry = actualYearlyHolidaysBag.Where(vmc => vmc.Year == iCalImportWorkingDay.StartDate.Year).First();
                        if (yearlyHolidaysEntry != null)
                        {
                            // Each selected day is appended as an all-day VEVENT with CRLF line
                            // ends and dates in yyyyMMdd form; for example a start date of
                            // 2024-12-25 gives DTSTART;VALUE=DATE:20241225.
                            yearlyHolidaysEntry.HolidaysAsICal +=
                            string.Concat(
                                    "BEGIN:VEVENT\r\n", 
                                    "SUMMARY:", iCalImportWorkingDay.Description, "\r\n", 
                                    "DTSTART;VALUE=DATE:", iCalImportWorkingDay.StartDate.ToString("yyyyMMdd"), "\r\n", 
                                    "DTEND;VALUE=DATE:", iCalImportWorkingDay.EndDate.ToString("yyyyMMdd"), "\r\n",
                                    "END:VEVENT\r\n"
                                );
                        }

                        // Initialize also the WorkingType ViewModel of the WorkingDayViewModel because we need valid ids
                        iCalImportWorkingDay.InitNew(null);
                        // The working type is initialized a second time only while it is still in
                        // the Added state.
                        if (iCalImportWorkingDay.WorkingType.ViewModelState == ViewModelState.Added)
                        {
                            iCalImportWorkingDay.WorkingType.InitNew(null);
                        }

                        if (importHolidaysModel != null)
                        {
                            // Selected days go to the import dialog only when that dialog was
                            // created for a region with an EntityId.
                            importHolidaysModel.AddItemToSelectedHolidays(iCalImportWorkingDay);
                        }
                    }
                }

                // Then we have to update the YearlyHolidaysViewModel's
                foreach (var yearlyHolidaysViewModelEntry in actualYearlyHolidaysBag)
                {
                    // Looks up the region's existing entry for the same year.
                    var existingHolidayIndex = model.SelectedGeographicalRegion.YearlyHolidays.FirstOrDefault(
                                yh => yh.Year == yearlyHolidaysViewModelEntry.Year);

                    // A new region entry is created only for non-blank text. An existing entry is
                    // overwritten even with an empty string, so a year whose days were all
                    // deselected ends up with no holidays.
                    if (existingHolidayIndex == null && !string.IsNullOrWhiteSpace(yearlyHolidaysViewModelEntry.HolidaysAsICal))
                    {
                        existingHolidayIndex = model.SelectedGeographicalRegion.CreateItemInYearlyHolidays(true);
                        existingHolidayIndex.Year = yearlyHolidaysViewModelEntry.Year;
                    }

                    if (existingHolidayIndex != null)
                    {
                        existingHolidayIndex.HolidaysAsICal = yearlyHolidaysViewModelEntry.HolidaysAsICal;
                    }
                }

                if (importHolidaysModel != null)
                {
                    // Shown only after the region's holidays are updated; its result is not
                    // checked.
                    ViewModelService.ViewService.ShowDialog(importHolidaysModel, null);
                }
            }
        }

        /// <summary>
        /// Builds the import dialog model through the service, with the selected region as context.
        /// Returns null when the result is not that type; otherwise every project is preselected,
        /// the region is set, and import into user calendars is switched on.
        /// </summary>
        private ImportRegionHolidaysDialogModel InitializeImportRegionHolidaysDialog(GeneralSettingsDialogModel generalSettingsDialogModel)
        {
            var dialogModel = ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ImportHolidaysService",
                "QueryImportRegionHolidaysDialog",
                generalSettingsDialogModel.SelectedGeographicalRegion,
                new List<ViewModel>())
                                    as ImportRegionHolidaysDialogModel;

            if (dialogModel == null)
            {
                return null;
            }

            foreach (var projects in dialogModel.Projects)
            {
                // Select all projects
                projects.IsSelected = true;
            }

            dialogModel.SelectedGeographicalRegion = generalSettingsDialogModel.SelectedGeographicalRegion;
            dialogModel.ImportHolidaysToUserCalendars = true;
            return dialogModel;
        }

        #endregion
    }
}
