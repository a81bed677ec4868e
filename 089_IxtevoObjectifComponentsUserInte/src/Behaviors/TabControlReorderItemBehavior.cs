/*
 * Saves and restores the user's tab order for a TabControl as a serialized TabControlSettings
 * string. After a reorder, each TabItem's original position and current index are recorded, and
 * the serialized list is passed to SetTabPositions with the data context. When restoring,
 * GetTabItemAtPosition maps each current slot back to the stored tab whose original position was
 * saved for that slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class TabControlReorderItemBehavior : TabControlReorderItemBehaviorBase
    {
        protected override TabItem GetTabItemAtPosition(List<TabItem> storedTabItems, string tabControlSettings, int curPosition, ViewModel dataContext)
        {
            TabPositionSetting positionSetting = TabControlSettings.Deserialize(tabControlSettings).TabPositions.FirstOrDefault(cur => cur.CurrentPosition == curPosition);
            // Example: the setting (original 2, current 0) makes slot 0 return the tab originally
            // at position 2. A slot with no setting returns the tab with the same original
            // position, or null if none matches.
            var targetIndex = positionSetting != null ? positionSetting.OriginalPosition : curPosition;


            return storedTabItems.FirstOrDefault(cur => GetTabItemOriginalPosition(cur) == targetIndex);
        }

        protected override void HandleTabItemReordered(TabControl tabControl)
        {
            ViewModel dataContext = tabControl.DataContext as ViewModel;

            TabControlSettings tabControlSettings = new TabControlSettings();
            tabControlSettings.TabPositions = new List<TabPositionSetting>();
            foreach (TabItem tabItem in tabControl.Items.OfType<TabItem>())
            {
                var originalControlPosition = GetTabItemOriginalPosition(tabItem);
                var curControlPosition = tabControl.Items.IndexOf(tabItem);

                tabControlSettings.TabPositions.Add(new TabPositionSetting(originalControlPosition, curControlPosition));
            }

            // When the TabControl holds no TabItem, null is stored instead of an empty list.
            if (tabControlSettings.TabPositions.Count > 0)
            {
                SetTabPositions(dataContext, tabControlSettings.Serialize());
            }
            else
            {
                SetTabPositions(dataContext, null);
            }
        }
    }
}
