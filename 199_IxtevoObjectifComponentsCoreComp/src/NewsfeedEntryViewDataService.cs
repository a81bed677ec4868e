/*
 * Maps NewsfeedEntry entities to and from their view data. Reading copies the entry's fields and
 * takes the owner id from its Newsfeed, or from the parent when there is no entry. Writing first
 * reduces the excerpt to short plain text, then copies every field and saves the entry. New
 * entries are attached to a Newsfeed, reached either directly or through an IDomainEntityWrapper.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
   #region Class: NewsfeedEntryViewDataService

   /// <summary>
   /// Responsible for mapping instances between Entity and ViewData objects.
   /// </summary>
   public class NewsfeedEntryViewDataService :
      EntityViewDataServiceBase<NewsfeedEntryViewData, NewsfeedEntry>
   {
      /// <summary>
      /// Overrides the base setting with a constant true, independent of any entry's state.
      /// </summary>
      protected override bool IgnoreVersionConflicts
      {
         get
         {
            return true;
         }
      }

      protected override void CopyFromEntity(RiaSession session, NewsfeedEntryViewData resultViewData, object parentEntity, NewsfeedEntry sourceEntity, Type entityType, int depth,
                                              IEnumerable<Filter> filter)
      {
         if (sourceEntity != null)
         {

            resultViewData.NewsfeedPostId = sourceEntity.NewsfeedPostId;
            resultViewData.Title = sourceEntity.Title;
            resultViewData.PublicationDate = sourceEntity.PublicationDate;
            resultViewData.URL = sourceEntity.URL;
            resultViewData.Seen = sourceEntity.Seen;
            resultViewData.Categories = sourceEntity.Categories;
            resultViewData.Excerpt = sourceEntity.Excerpt;

            if (sourceEntity.Newsfeed != null)
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Newsfeed);
         }
         else if (parentEntity != null)
         {
            // With no entry yet, the parent entity becomes the owner.
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
         }
      }

      protected override void CopyToEntity(RiaSession session, NewsfeedEntry targetEntity, NewsfeedEntryViewData sourceViewData)
      {
         // The excerpt is converted from HTML via RTF to plain text and written back into the view
         // data itself, so the caller's object changes too.
         sourceViewData.Excerpt = RtfConverter.ConvertToPlainText(RtfConverter.ConvertFromHtml(sourceViewData.Excerpt, string.Empty, 1.0d));
         // Plain text over 255 characters is cut to 250 plus an ellipsis, so a 300-character
         // excerpt becomes 253 characters, while one of exactly 255 is kept whole.
         sourceViewData.Excerpt = sourceViewData.Excerpt.Length > 255 ? sourceViewData.Excerpt.Substring(0, 250) + "..." : sourceViewData.Excerpt;
         
         targetEntity.NewsfeedPostId = sourceViewData.NewsfeedPostId;
         targetEntity.Title = sourceViewData.Title;
         targetEntity.PublicationDate = sourceViewData.PublicationDate;
         targetEntity.URL = sourceViewData.URL;
         targetEntity.Seen = sourceViewData.Seen;
         targetEntity.Categories = sourceViewData.Categories;
         targetEntity.Excerpt = sourceViewData.Excerpt;

         session.SaveOrUpdate(targetEntity);
      }

      protected override NewsfeedEntry CreateEntity(RiaSession session, object parentEntity)
      {
         NewsfeedEntry instance = null;
         if (parentEntity is Newsfeed)
         {
            Newsfeed parent = (Newsfeed)parentEntity;
            instance = new NewsfeedEntry();
            parent.AddItemToNewsfeedEntries(instance);
         }
         else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
         {
            // Wrappers are unwrapped and the method recurses; any other parent type yields null.
            instance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
         }
         return instance;
      }
   }
   #endregion
}
