/*
 * Holds the current scaled-cost settings, grid columns and view-type settings in public fields so
 * they travel together; it has no behavior of its own.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices.Costs
{
    public class ScaledCostContext
    {
        public ScaledCostSettingsViewData CurrentSetting;

        public List<GridColumnViewData> GridColumns;

        public CustomizedViewTypeSettingsViewData CurrentViewSettings;
    }
}
