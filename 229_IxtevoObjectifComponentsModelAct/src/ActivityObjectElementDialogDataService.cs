/*
 * Maps a ModelActivityElement entity to and from ActivityObjectElementDialogData for an element
 * dialog. Reading fills name, note, nested element view data and owner id; for a new entry it
 * instead initializes the element data from the parent. After reading, the offered stereotype list
 * is narrowed to the ModelActivityObject branch. Writing forces the element kind to Action, stores
 * the dialog settings, copies name and note, updates the nested element data and saves.
 * CreateEntity attaches a new element to an activity or an owning element, or unwraps a wrapper
 * and tries again.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    public class ActivityObjectElementDialogDataService : EntityViewDataServiceBase<ActivityObjectElementDialogData, ModelActivityElement>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityObjectElementDialogData resultViewData, object parentEntity, ModelActivityElement sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            var currentDepth = Math.Max(0, depth - 1); // prevent underflow for very deep hierarchies (not so reliable bytype association count), which may cause extreme memory allocation and a crash

            object settingsObject = null;
			
            var user = session.GetDatabaseUser();

            // Settings are loaded for the current database user and keyed by the runtime type of
            // the view data, so they are set even when there is no source entity.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, user, resultViewData.GetType());
            
            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only for the top-level call (depth 1), not for
                // nested reads.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;
                
                // The shared element fields come from the ElementViewData service, reading the
                // same entity with the same depth and filter.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // With no source entity the element part is initialized from the parent, giving a
                // blank dialog for a new element.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);

            }

            if (settingsObject != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, settingsObject, currentDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ModelActivityElement targetEntity, ActivityObjectElementDialogData sourceViewData)
        {
            // The kind is overwritten on every save, whatever the incoming view data holds.
            targetEntity.Kind = ActivityElementKind.Action;

			// Settings are stored under the view data's runtime type, the same key used when they
			// are read.
			SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            targetEntity.Name = sourceViewData.Name;
            targetEntity.Note = sourceViewData.Note;
            
            if (sourceViewData.Element != null)
            {
                // A null Element leaves the entity's element-level fields as they were.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override ModelActivityElement CreateEntity(RiaSession session, object parentEntity)
        {
            ModelActivityElement targetEntity = null;
            // The first matching branch wins; a parent of any other non-wrapper type yields null.
            if (parentEntity is ModelActivity)
            {
                var modelActivity = (ModelActivity)parentEntity;
                targetEntity = new ModelActivityElement();
                targetEntity.ModelActivity = modelActivity;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                targetEntity = new ModelActivityElement();
                element.AddItemToOwnedElements(targetEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance goes through the same checks, so a wrapper around an
                // activity or element is handled like the bare entity.
                targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return targetEntity;
        }
        /// <summary>
        /// Keeps only stereotypes whose hierarchical id starts with that of the ModelActivityObject
        /// stereotype; for example, if that id is "A.B", then "A.B" and "A.B.C" stay and "A.D" is
        /// removed.
        /// </summary>
        protected override void AfterCopyFromEntity(RiaSession session, ActivityObjectElementDialogData sourceViewData, object parentEntity, ModelActivityElement sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            var stereotypes = sourceViewData.Element?.AvailableStereoTypes?.Items;
            var modelActivityObjectST = stereotypes?.FirstOrDefault(st => st.Name == "ModelActivityObject");
            // Without a stereotype list or without a ModelActivityObject entry, the list is left
            // unchanged.
            if (modelActivityObjectST == null)
            {
                return;
            }

            // Iterating over a ToList snapshot lets items be removed from the original list
            // without breaking the enumeration.
            foreach (var st in stereotypes.ToList())
            {
                if(!st.HierarchicalSuperStereoTypeId.StartsWith(modelActivityObjectST.HierarchicalSuperStereoTypeId))
                {
                    stereotypes.Remove(st);
                }
            }
        }
    }
}
