/*
 * Stores, per database user and setting key, the Uuid of a parent element: ExecuteCommand routes
 * its one known operation to SaveFirstSelectElementsBrowserSetting, which finds or creates the
 * user's SelectElementSettings for that key and saves the parent's Uuid in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public class SelectElementBrowserSettingsService : IModelService
    {
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "SaveFirstSelectElementsBrowserSetting")
            {
                result = SaveFirstSelectElementsBrowserSetting(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        public ViewData SaveFirstSelectElementsBrowserSetting(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A first input of any other type, or no input at all, ends the call without saving
            // anything.
            if (!(inputViewDatas.FirstOrDefault() is SelectElementSettingsViewData settingsViewData))
            {
                return null;
            }

            var parentElement = EntityService.QueryEntity<IElement>(session, settingsViewData.ParentElementId);
            // A parent with an empty Uuid leaves the stored setting unchanged.
            if (parentElement.Uuid == Guid.Empty)
            {
                return null;
            }

            var databaseUser = SessionExtension.GetDatabaseUser(session);
            // Searches the user's existing settings for one with the same key; if several share
            // it, only the first is updated.
            var settings = databaseUser
                .GetSelectElementSettings(session)
                .FirstOrDefault(s => s.SettingKey == settingsViewData.SettingKey);
            if (settings == null)
            {
                // A new record gets an empty name, the global stereotype for
                // SelectElementSettings, the key and the owning user before its first save.
                settings = new SelectElementSettings(session);
                settings.Name = string.Empty;
                settings.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(SelectElementSettings));
                settings.SettingKey = settingsViewData.SettingKey;
                settings.DatabaseUser = databaseUser;
            }

            settings.ParentElementUuid = parentElement.Uuid.ToString();
            // SaveOrUpdate inserts a new record or updates the found one, so a second save under
            // the same key overwrites ParentElementUuid instead of adding a record; the reply is
            // always null.
            session.SaveOrUpdate(settings);

            return null;
        }
    }
}
