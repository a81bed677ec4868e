/*
 * Serves a user's newsfeed to the client through three operations selected by ExecuteCommand:
 * querying it, and inserting or updating one and returning its freshly queried view data. Static
 * helpers read global settings to decide whether newsfeed subscription is on, treating missing
 * settings as subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
	public class NewsfeedService : IModelService
	{
        #region IModelService implementation

        /// <summary>
        /// Unknown operation ids throw rather than returning null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "QueryNewsfeed")
            {
                result = QueryNewsfeed(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InsertNewsfeedAndQueryResult")
            {
                result = InsertNewsfeedAndQueryResult(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateNewsfeedAndQueryResult")
            {
                result = UpdateNewsfeedAndQueryResult(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        #endregion

        public ViewData QueryNewsfeed(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only a DatabaseUser context is supported; anything else yields null instead of an
            // error.
            var user = contextEntity as DatabaseUser;
            if (user == null)
            {
                return null;
            }

            var newsfeed = user.Newsfeed;

            if (newsfeed == null)
            {
                // A user without a newsfeed gets a newly initialised NewsfeedViewData built for
                // that user.
                return ViewDataServiceFactory.InitViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.NewsfeedViewData>(session, user, 1, Enumerable.Empty<Filter>());
            }

            return ViewDataServiceFactory.QueryViewData<NewsfeedViewData>(session, newsfeed, 32767);
        }

        public static bool SystemSubscribedToNewsfeed(RiaSession session)
        {
            // All GlobalSettingGroup rows are loaded and filtered in memory by name.
            var settingsGroup = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>()
                .List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "NewsfeedSettingsGroup");

            return SubscribedToNewsfeed(settingsGroup, "SubscribeToNewsfeed");
        }

        /// <summary>
        /// Returns true when the group or the named setting is missing; otherwise the value must
        /// parse as "true" or "false" (case-insensitive), and other text makes bool.Parse throw.
        /// </summary>
        public static bool SubscribedToNewsfeed(GlobalSettingGroup settingsGroup, string settingName)
        {
            if (settingsGroup == null)
            {
                return true;
            }

            var setting = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == settingName);

            return setting == null || bool.Parse(setting.Value);
        }

        public ViewData InsertNewsfeedAndQueryResult(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input view data is used; anything that is not a NewsfeedViewData is
            // rejected.
            var newInputViewData = inputViewDatas.FirstOrDefault() as NewsfeedViewData;
            if (newInputViewData == null)
            {
                throw new ArgumentException("inputViewData must be of type NewsfeedViewData");
            }

            EntityId id = ViewDataServiceFactory.InsertViewData(session, newInputViewData);
            var newsfeed = EntityService.QueryEntity<Newsfeed>(session, id);
            ViewData queryResult = ViewDataServiceFactory.QueryViewData<NewsfeedViewData>(session, newsfeed, 1);
            // Copying the InstanceId lets the caller match the returned view data to the one it
            // sent.
            queryResult.InstanceId = newInputViewData.InstanceId;

            return queryResult;
        }

        public ViewData UpdateNewsfeedAndQueryResult(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var newInputViewData = inputViewDatas.FirstOrDefault() as NewsfeedViewData;
            if (newInputViewData == null)
            {
                throw new ArgumentException("inputViewData must be of type NewsfeedViewData");
            }

            ViewDataServiceFactory.UpdateViewData(session, newInputViewData);
            // The entity is reloaded by the input's EntityId so the result reflects the state
            // after the update.
            var newsfeed = EntityService.QueryEntity<Newsfeed>(session, newInputViewData.EntityId);
            ViewData queryResult = ViewDataServiceFactory.QueryViewData<NewsfeedViewData>(session, newsfeed, 1);
            queryResult.InstanceId = newInputViewData.InstanceId;

            return queryResult;
        }
    }
}
