/*
 * Saves and restores a user's ordering of tabs in a form tab control as a serialized
 * TabPositionSettings string, with one entry per control Name. HandleTabItemReordered records each
 * page's original and current index after a reorder. GetTabItemAtPosition uses that record to map
 * a display position back to one of the stored tabs. A saved ordering is applied only while the
 * control's TabOrderHash still matches the hash stored with it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Settings;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors;

using Ixtevo.RiaFramework.RiaViewModel;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Behaviors
{
    public class FormTabControlReorderItemBehavior : TabControlReorderItemBehaviorBase
    {
        #region Protected methods

        /// <summary>
        /// Returns null unless the data context is a form tab control view model. Example: a saved
        /// entry with CurrentPosition 0 and OriginalPosition 2 makes position 0 show the tab whose
        /// original position is 2. Without a usable entry, the tab whose original position equals
        /// curPosition is returned.
        /// </summary>
        protected override TabItem GetTabItemAtPosition(List<TabItem> storedTabItems, string tabControlSettings, int curPosition, ViewModel dataContext)
        {
            FormControlTabControlViewModel tabControl = dataContext as FormControlTabControlViewModel;

            if (tabControl == null)
            {
                return null;
            }

            TabControlSetting tabControlSetting = TabPositionSettings.Deserialize(tabControlSettings)
                                                                     .TabControls.FirstOrDefault(
                                                                         control => control.Name == tabControl.Name);

            TabPositionSetting tabPositionSetting = tabControlSetting
                                                        ?.TabPositions.FirstOrDefault(cur => cur.CurrentPosition == curPosition);
            
            // A missing control entry or a differing TabOrderHash discards the saved position, so
            // an ordering saved for another tab order is not applied.
            if (tabControlSetting == null
                || tabControl.TabOrderHash != tabControlSetting.TabOrderHash)
            {
                tabPositionSetting = null;
            }

            int targetIndex = tabPositionSetting != null
                                  ? (int)tabPositionSetting.OriginalPosition
                                  : curPosition;

            return storedTabItems.FirstOrDefault(cur => GetTabItemOriginalPosition(cur) == targetIndex);
        }

        protected override void HandleTabItemReordered(TabControl tabControl)
        {
            FormControlTabControlViewModel designerTabControl = tabControl.DataContext as FormControlTabControlViewModel;
            TabPositionSettings settings = TabPositionSettings.Deserialize(GetTabPositionSettings(designerTabControl));

            if (designerTabControl == null)
            {
                return;
            }

            // Three cases follow: no settings at all, settings with no entry for this control
            // name, or an existing entry, whose hash is refreshed and whose positions are rebuilt
            // from scratch.
            TabControlSetting currentTabControlSetting;
            if (settings == null)
            {
                settings = new TabPositionSettings
                               {
                                   TabControls = new List<TabControlSetting>
                                                     {
                                                         new TabControlSetting(designerTabControl.Name, designerTabControl.TabOrderHash)
                                                     }
                               };

                currentTabControlSetting = settings.TabControls.First();
                currentTabControlSetting.TabPositions = new List<TabPositionSetting>();
            }
            else
            {
                currentTabControlSetting = settings.TabControls.FirstOrDefault(control => control.Name == designerTabControl.Name);

                // there is no settings yet
                if (currentTabControlSetting == null)
                {
                    currentTabControlSetting = new TabControlSetting(designerTabControl.Name, designerTabControl.TabOrderHash)
                    {
                        TabPositions = new List<TabPositionSetting>()
                    };

                    settings.TabControls.Add(currentTabControlSetting);
                }
                else
                {
                    currentTabControlSetting.TabOrderHash = designerTabControl.TabOrderHash;
                    currentTabControlSetting.TabPositions.Clear();
                }
            }

            // Only tabs whose DataContext is a tab page view model are recorded, each as name,
            // original index and current index within Items.
            foreach (TabItem item in tabControl.Items.OfType<TabItem>())
            {
                long originalIndex = GetTabItemOriginalPosition(item);
                long currentIndex = tabControl.Items.IndexOf(item);

                FormControlTabPageViewModel pageViewModel = item.DataContext as FormControlTabPageViewModel;
                if (pageViewModel != null)
                {
                    currentTabControlSetting.TabPositions.Add(new TabPositionSetting(pageViewModel.Name, originalIndex, currentIndex));
                }
            }

            // When no page was recorded, the stored value is set to null rather than to settings
            // with an empty list.
            if (currentTabControlSetting.TabPositions.Count > 0)
            {
                SetTabPositions(designerTabControl, settings.Serialize());
            }
            else
            {
                SetTabPositions(designerTabControl, null);
            }
        }

        #endregion
    }
}
