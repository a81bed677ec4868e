/*
 * Maps a Newsfeed and its entries to and from view data. Reading copies the subscription and
 * retrieval fields and loads the filtered entries, mapping them as a child collection.
 * AfterCopyFromEntity recomputes the two flags against the system-wide subscription. Writing fills
 * a missing last retrieval date, saves the feed and then syncs its owned entry list. New feeds
 * belong to a DatabaseUser and start with today's date as their first retrieval.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
   #region Class: NewsfeedViewDataService

   /// <summary>
   /// Responsible for mapping instances between Entity and ViewData objects.
   /// </summary>
   public class NewsfeedViewDataService :
      EntityViewDataServiceBase<NewsfeedViewData, Newsfeed>
   {
      protected override bool IgnoreVersionConflicts
      {
         get
         {
            return true;
         }
      }

      protected override void CopyFromEntity(RiaSession session, NewsfeedViewData resultViewData, object parentEntity, Newsfeed sourceEntity, Type entityType, int depth,
                                              IEnumerable<Filter> filter)
      {
         if (sourceEntity != null)
         {
            GrandChildCounts grandChildCounts = null;

            // Grandchild counts are fetched only at depth 1; at deeper levels null is passed on to
            // the collection query.
            if (depth == 1)
            {
               EntityId id = EntityService.GetEntityId(session, sourceEntity);
               grandChildCounts = GetGrandChildCounts(session, id);
            }

            resultViewData.SubscribeToNewsfeed = sourceEntity.SubscribeToNewsfeed;
            resultViewData.LastRetrievalOfNewsfeed = sourceEntity.LastRetrievalOfNewsfeed;
            resultViewData.FirstRetrievalOfNewsfeed = sourceEntity.FirstRetrievalOfNewsfeed;
            resultViewData.ShowLatestUnseenEntryOnStartUp = sourceEntity.ShowLatestUnseenEntryOnStartUp;
 
            // Entries come through GetItems with the caller's filter, and the same depth and
            // filter then go on to QueryViewDataCollection.
            IEnumerable<NewsfeedEntry> newsfeedEntries = GetItems<NewsfeedEntry>(session, sourceEntity.NewsfeedEntries, "NewsfeedEntries", filter);
         
            resultViewData.NewsfeedEntries = ViewDataServiceFactory.QueryViewDataCollection<NewsfeedEntryViewData>(session, newsfeedEntries, depth, filter, grandChildCounts);

            if (sourceEntity.DatabaseUser != null)
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
         }
         else if (parentEntity != null)
         {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
         }
      }

      protected override void AfterCopyFromEntity(RiaSession session, NewsfeedViewData resultViewData, object parentEntity, Newsfeed sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
      {
         // The feed is subscribed only if the feed wants it (or there is no feed) and
         // NewsfeedService reports the system subscribed. No feed plus a subscribed system gives
         // true; a feed with SubscribeToNewsfeed false gives false either way.
         resultViewData.SubscribeToNewsfeed = (sourceEntity == null || sourceEntity.SubscribeToNewsfeed) && NewsfeedService.SystemSubscribedToNewsfeed(session);
         // With no feed, showing the latest unseen entry defaults to true.
         resultViewData.ShowLatestUnseenEntryOnStartUp = sourceEntity == null || sourceEntity.ShowLatestUnseenEntryOnStartUp;
      }

      protected override void CopyToEntity(RiaSession session, Newsfeed targetEntity, NewsfeedViewData sourceViewData)
      {

         // DateTime.MinValue marks an unset last retrieval, which then takes the first retrieval
         // date; the view data itself is changed.
         if(sourceViewData.LastRetrievalOfNewsfeed == DateTime.MinValue)
         {
            sourceViewData.LastRetrievalOfNewsfeed = sourceViewData.FirstRetrievalOfNewsfeed;
         }
         targetEntity.SubscribeToNewsfeed = sourceViewData.SubscribeToNewsfeed;
         targetEntity.LastRetrievalOfNewsfeed = sourceViewData.LastRetrievalOfNewsfeed;
         targetEntity.FirstRetrievalOfNewsfeed = sourceViewData.FirstRetrievalOfNewsfeed;
         targetEntity.ShowLatestUnseenEntryOnStartUp = sourceViewData.ShowLatestUnseenEntryOnStartUp;

         session.SaveOrUpdate(targetEntity);

         // Owned entries are synced after the feed itself has been saved.
         ViewDataServiceFactory.SaveOwnedEntityList<NewsfeedEntry, NewsfeedEntryViewData>(session, targetEntity, targetEntity.NewsfeedEntries, sourceViewData.NewsfeedEntries);
      }

      protected override Newsfeed CreateEntity(RiaSession session, object parentEntity, NewsfeedViewData sourceViewData)
      {
         // Delegates parent handling to the two-argument overload, then stamps today's local date
         // at midnight as the first retrieval.
         Newsfeed instance = CreateEntity(session, parentEntity);

         instance.FirstRetrievalOfNewsfeed = System.DateTime.Now.Date;

         return instance;
      }

      protected override Newsfeed CreateEntity(RiaSession session, object parentEntity)
      {
         Newsfeed instance = null;
         if (parentEntity is DatabaseUser)
         {
            DatabaseUser parent = (DatabaseUser)parentEntity;
            instance = new Newsfeed();
            instance.DatabaseUser = parent;
         }

         else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
         {
            // A wrapped parent is unwrapped and retried; other types give null.
            instance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
         }
         return instance;
      }
   }
   #endregion
}
