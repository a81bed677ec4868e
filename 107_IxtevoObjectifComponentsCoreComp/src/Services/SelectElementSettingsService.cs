/*
 * Saves which element is selected in a browser as a setting, without waiting for the save. Both
 * methods build a new SelectElementSettingsViewModel holding the setting key and an element id.
 * They then send it through SaveFirstSelectElementsBrowserSetting on a background task, with the
 * selected item's parent as context. They differ only in the id stored: SaveAsync stores the
 * parent's EntityId, and SaveActualElementBySettingAsync stores the selected item's own EntityId.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public static class SelectElementSettingsService
    {
        public static void SaveAsync(ViewModel firstSelectedViewModel, string settingKey)
        {
            if (firstSelectedViewModel is null)
            {
                throw new ArgumentNullException("firstSelectedViewModel");
            }

            // A selection with no parent is skipped silently, because the parent is needed as the
            // context of the operation.
            if (firstSelectedViewModel.ParentViewModel is null)
            {
                return;
            }

            var settingsViewModel = new SelectElementSettingsViewModel();
            settingsViewModel.InitNew(null);
            settingsViewModel.SettingKey = settingKey;
            settingsViewModel.ParentElementId = firstSelectedViewModel.ParentViewModel.EntityId;
            // The task is started without being awaited, so the method returns before the save
            // runs. The token is None, so the task cannot be cancelled through it.
            TaskWrapper.Instance.StartNew(() =>
            {
                var viewModels = new List<ViewModel>();
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.SelectElementBrowserSettingsService",
                        "SaveFirstSelectElementsBrowserSetting", firstSelectedViewModel.ParentViewModel, settingsViewModel, viewModels, false);
            }, CancellationToken.None);
        }

        public static void SaveActualElementBySettingAsync(ViewModel firstSelectedViewModel, string settingKey)
        {
            if (firstSelectedViewModel is null)
            {
                throw new ArgumentNullException("firstSelectedViewModel");
            }

            if (firstSelectedViewModel.ParentViewModel is null)
            {
                return;
            }

            var settingsViewModel = new SelectElementSettingsViewModel();
            settingsViewModel.InitNew(null);
            settingsViewModel.SettingKey = settingKey;
            // Stores the selected element's own id, not its parent's id as SaveAsync does.
            settingsViewModel.ParentElementId = firstSelectedViewModel.EntityId;
            TaskWrapper.Instance.StartNew(() =>
            {
                // The result list stays empty and is never read.
                var viewModels = new List<ViewModel>();
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.SelectElementBrowserSettingsService",
                        "SaveFirstSelectElementsBrowserSetting", firstSelectedViewModel.ParentViewModel, settingsViewModel, viewModels, false);
            }, CancellationToken.None);
        }
    }
}
