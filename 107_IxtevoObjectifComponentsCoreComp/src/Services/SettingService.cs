/*
 * Saves view settings through the SettingService server operations. The SaveSettings overloads
 * narrow step by step, from any view model to ISettingsView to a sequence of settings. Null inputs
 * return silently, and exceptions from the server calls are swallowed, so callers never see a
 * failure. SaveSettingsAndQueryResult also copies the saved result back into the settings view
 * model it was given.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public static class SettingService
    {
        public static void SaveSettings(ViewModel contextViewModel, ViewModel viewWithSettings)
        {
            if (contextViewModel is null)
            {
                return;
            }

            // View models that do not implement ISettingsView are ignored.
            if (viewWithSettings is ISettingsView settingsView)
            {
                SaveSettings(contextViewModel, settingsView);
            }
        }

        public static void SaveSettings(ViewModel contextViewModel, ISettingsView settingsView)
        {
            if (contextViewModel is null || settingsView is null)
            {
                return;
            }

            SaveSettings(contextViewModel, settingsView.GetSettings());
        }

        public static void SaveSettings(ViewModel contextViewModel, IEnumerable<ViewModel> settings)
        {
            if (contextViewModel is null || settings is null)
            {
                return;
            }

            try
            {
                // Leaves out null and deleted entries. Because Where is deferred, the filter runs
                // again when the operation enumerates the sequence.
                var settingsCouldBeModified = settings.Where(vm => vm is not null && vm.ViewModelState != ViewModelState.Deleted);

                // Skips the server call when nothing is left. For example, [null, deleted] sends
                // nothing, while [edited, deleted] sends only the edited entry.
                var settingsAreEditedOrNew = settingsCouldBeModified.Any();
                if (settingsAreEditedOrNew)
                {
                    const string serviceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
                    const string operationId = "SaveSettings";
                    ViewModelService.ExecuteOperation(serviceId, operationId, contextViewModel, settingsCouldBeModified, Enumerable.Empty<ViewModel>(), false);
                }
            }
            catch
            {
                // NOTE: swallow exception and don't rethrow!!!
            }
        }

        public static void SaveSettingsAndQueryResult(ViewModel contextViewModel, ViewModel settingsViewModel)
        {
            if (contextViewModel is null || settingsViewModel is null)
            {
                return;
            }

            try
            {
                const string serviceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
                const string saveSettingsAndQueryResult = "SaveSettingsAndQueryResult";

                // The single settings view model is passed as the argument, with an empty result
                // list.
                var savedAndUpdatedSettingsViewModel = ViewModelService.ExecuteOperation(serviceId, saveSettingsAndQueryResult, contextViewModel, settingsViewModel, Enumerable.Empty<ViewModel>(), false);

                if (savedAndUpdatedSettingsViewModel is not null)
                {
                    // Copies the returned view data into the existing instance, so code holding a
                    // reference to settingsViewModel sees the saved values.
                    settingsViewModel.InternalCopyFromViewData(savedAndUpdatedSettingsViewModel.GetViewData<ViewData>());
                }
            }
            catch
            {
                // NOTE: swallow exception and don't rethrow!!!
            }
        }
    }
}
