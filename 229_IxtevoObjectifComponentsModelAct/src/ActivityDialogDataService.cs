/*
 * Maps a model activity and its stored revisions to the dialog view data used to edit it.
 * CopyFromEntity loads name, note, element state and owner from a live activity, or seeds owner
 * and element state from the parent when there is none. CopyFromEntityRevision loads name, note
 * and element state from a revision, with no owner and no dialog settings. CopyToEntity writes
 * name, note and element state back and saves. CreateEntity attaches a new activity to a package,
 * pattern or element.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    
    public class ActivityDialogDataService : EntityAndRevisionViewDataServiceBase<ActivityDialogData, ModelActivity, ModelActivityRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityDialogData resultViewData, object parentEntity, ModelActivity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            Object dialogSettingsSourceEntity = null;
            // Settings are read for the current database user, keyed by the view data's runtime
            // type.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, session.GetDatabaseUser(), resultViewData.GetType());
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;
                // Element state is queried from the activity itself, with the concrete entity type
                // passed through.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                // An activity with no owner leaves OwnerEntityId unset.
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                // No activity yet: the parent becomes the owner and element state is initialised
                // from it.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
            if (dialogSettingsSourceEntity != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogSettingsSourceEntity, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ModelActivity targetEntity, ActivityDialogData sourceViewData)
        {
            // Settings are stored first, then the fields; SaveOrUpdate runs once after all
            // changes.
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Note = sourceViewData.Note;
            // A missing Element leaves the current element state untouched.
            if (sourceViewData.Element != null)
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            session.SaveOrUpdate(targetEntity);
        }

        protected override ModelActivity CreateEntity(RiaSession session, object parentEntity)
        {
            // Stays null, and is returned as such, when the parent matches none of the branches.
            ModelActivity entity = null;
            // Tests run in order, so a package or pattern parent gets its own link property and
            // never reaches the generic IElement branch.
            if (parentEntity is IPackage)
            {
                var package = (IPackage) parentEntity;
                entity = new ModelActivity();
                entity.ParentPackage = package;
            }
            else if (parentEntity is Pattern)
            {
                var pattern = (Pattern)parentEntity;
                entity = new ModelActivity();
                entity.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                entity = new ModelActivity();
                // A generic element takes the new activity through its owned-elements collection
                // rather than a typed parent property.
                element.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and handed back into this method.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        /// <summary>
        /// Unlike CopyFromEntity, dialog settings are not fetched and no owner id is set; a null
        /// revision leaves the view data unfilled.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityDialogData resultViewData, object parentEntity, ModelActivityRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            Object dialogSettingsSourceEntity = null;
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;
                // This overload takes no entity type, unlike the live-entity query.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, depth, filter);
            }
            if (dialogSettingsSourceEntity != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogSettingsSourceEntity, childDepth, filter);
            }
        }
    }
}
