/*
 * Builds per-user grid settings view data for three activity views by looking up a stored settings
 * record whose ViewUuid is the caller's id joined to the customized view type's owner id. Each
 * method returns null when no customized view type is given. When a stored record matches the key
 * exactly, view data is queried from it. Otherwise a new default object owned by the current
 * user's entity is built. The two requirement methods also reuse column settings from any stored
 * record whose ViewUuid merely contains the owner id; the backlog method has no such fallback.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
    /// <summary>
    /// Holds only internal static factory methods; each method searches just the passed-in list for
    /// stored records and keeps no state between calls.
    /// </summary>
    class ActivityQuerySettingsService
    {
        /// <summary>
        /// Returns null without a customized view type. An exact ViewUuid match is turned into view
        /// data through ViewDataServiceFactory, and a miss yields new settings with the grid
        /// expanded and empty grouping.
        /// </summary>
        internal static RequirementsBacklogPackageSettingsViewData CreateRequirementBacklogPackageSettings(RiaSession session, CustomizedViewType customizedViewType, User currentUser, string id, IList<ActivityBacklogItemSettings> availableSettings)
        {
            if (customizedViewType == null)
            {
                return null;
            }
            // The key is the id, an underscore, then the owner id; for id "backlog" and owner id 7
            // the key is "backlog_7", and both lookups below depend on this shape.
            var viewUuid = id + "_" + customizedViewType.Owner.Id;
            //Select the data from the DB
            var SettingsFromDB = availableSettings.FirstOrDefault(setting => setting.ViewUuid == viewUuid);
            if (SettingsFromDB == null)
            {
                // The fallback search takes any record whose ViewUuid contains the owner id's text
                // anywhere, not only after the underscore; FirstOrDefault picks the first such
                // record in list order.
                var invalidOrOldSettings = availableSettings.FirstOrDefault(setting => setting.ViewUuid.Contains(customizedViewType.Owner.Id.ToString()));
                //Create new default settings if there are no invalid or old settings
                if (invalidOrOldSettings == null)
                {
                    return new RequirementsBacklogPackageSettingsViewData
                    {
                        OwnerEntityId = EntityService.GetEntityId(session, currentUser),
                        ViewUuid = viewUuid,
                        ColumnSettings = "",
                        GridExpanded = true,
                        GroupByColumnSettings = ""
                    };
                }
                //Create new settings and take the column settings from the invalid or old settings
                else
                {
                    // Only the column layout is carried over from the partial match; grouping is
                    // reset to empty, and the new object uses the current key rather than the old
                    // record's key.
                    return new RequirementsBacklogPackageSettingsViewData
                    {
                        OwnerEntityId = EntityService.GetEntityId(session, currentUser),
                        ViewUuid = viewUuid,
                        ColumnSettings = invalidOrOldSettings.ColumnSettings,
                        GridExpanded = true,
                        GroupByColumnSettings = ""
                    };
                }
            }
            //Execute the query => return RequirementsBacklogPackageSettingsViewData
            return ViewDataServiceFactory.QueryViewData<RequirementsBacklogPackageSettingsViewData>(session, SettingsFromDB);
        }

        //Requirements scheduling activity settings
        internal static RequirementsSchedulingActivitySettingsViewData CreateRequirementsSchedulingActivitySettings(RiaSession session, CustomizedViewType customizedViewType, User currentUser, string id, IList<ActivityBacklogItemSettings> availableSettings)
        {
            // Uses the same exact-key lookup and partial-match fallback as the backlog package
            // method above, but produces scheduling activity view data.
            if (customizedViewType == null)
            {
                return null;
            }
            var viewUuid = id + "_" + customizedViewType.Owner.Id;
            //Select the data from the DB
            var SettingsFromDB = availableSettings.FirstOrDefault(setting => setting.ViewUuid == viewUuid);
            if (SettingsFromDB == null)
            {
                var invalidOrOldSettings = availableSettings.FirstOrDefault(setting => setting.ViewUuid.Contains(customizedViewType.Owner.Id.ToString()));
                //Create new default settings if there are no invalid or old settings
                if (invalidOrOldSettings == null)
                {
                    return new RequirementsSchedulingActivitySettingsViewData
                    {
                        OwnerEntityId = EntityService.GetEntityId(session, currentUser),
                        ViewUuid = viewUuid,
                        ColumnSettings = "",
                        GridExpanded = true,
                        GroupByColumnSettings = ""
                    };
                }
                //Create new settings and take the column settings from the invalid or old settings
                else
                {
                    // As in the package method, the partial match contributes its ColumnSettings
                    // only.
                    return new RequirementsSchedulingActivitySettingsViewData
                    {
                        OwnerEntityId = EntityService.GetEntityId(session, currentUser),
                        ViewUuid = viewUuid,
                        ColumnSettings = invalidOrOldSettings.ColumnSettings,
                        GridExpanded = true,
                        GroupByColumnSettings = ""
                    };
                }
            }
            //Execute the query => return RequirementsSchedulingActivitySettingsViewData
            return ViewDataServiceFactory.QueryViewData<RequirementsSchedulingActivitySettingsViewData>(session, SettingsFromDB);
        }

        //ActivityBacklogSettingsViewData CreateActivityBacklogSettings
        internal static ActivityBacklogSettingsViewData CreateActivityBacklogSettings(RiaSession session, CustomizedViewType customizedViewType, User currentUser, string id, IList<ActivityBacklogSettings> availableSettings)
        {
            // There is no partial-match fallback here: a miss on the exact key always produces
            // defaults with the grid headers expanded.
            if (customizedViewType == null)
            {
                return null;
            }
            // Uses the same "id_ownerId" key as the requirement methods, so records saved under
            // another id for this owner are ignored.
            var viewUuid = id + "_" + customizedViewType.Owner.Id;
            //Select the data from the DB
            var SettingsFromDB = availableSettings.FirstOrDefault(setting => setting.ViewUuid == viewUuid);
            if (SettingsFromDB == null)
            {
                //Create new default settings
                return new ActivityBacklogSettingsViewData
                {
                    OwnerEntityId = EntityService.GetEntityId(session, currentUser),
                    ViewUuid = viewUuid,
                    GridHeadersExpanded = true
                };
            }
            //Execute the query => return ActivityBacklogSettingsViewData
            return ViewDataServiceFactory.QueryViewData<ActivityBacklogSettingsViewData>(session, SettingsFromDB);
        }
    }
}
