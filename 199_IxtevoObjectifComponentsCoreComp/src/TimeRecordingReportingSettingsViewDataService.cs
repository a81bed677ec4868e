/*
 * Supplies the view-data service for TimeRecordingReportingSettingsViewData, whose copy step sets
 * nothing, together with a private helper that reads a boolean global setting by name.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  /// <summary>
  /// Provides access to ViewData classes.
  /// </summary>
  public class TimeRecordingReportingSettingsViewDataService : EntityViewDataServiceBase<TimeRecordingReportingSettingsViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, TimeRecordingReportingSettingsViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
    }

    /// <summary>
    /// Returns false when the group is null or holds no setting with exactly this name. Otherwise
    /// the setting's text is parsed with bool.Parse, which accepts "True" or "false" in any letter
    /// case and throws FormatException for any other text.
    /// </summary>
    private static bool GetBoolSettingValue(GlobalSettingGroup timeRecordingReportingSettingsGroup, string settingName)
    {
      if (timeRecordingReportingSettingsGroup == null)
        return false;

      // If several settings share the name, FirstOrDefault takes the first one.
      GlobalSetting setting = timeRecordingReportingSettingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == settingName);

      return (setting != null) && bool.Parse(setting.Value);
    }
  }
}
