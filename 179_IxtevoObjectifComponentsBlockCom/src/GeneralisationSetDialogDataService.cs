/*
 * Builds and saves the edit-dialog data for a generalisation set. When reading, it copies the
 * set's flags, name and description, its wrapped element and its owning block. If there is no
 * entity yet, it prepares a blank element under the parent. The stored dialog settings for the
 * current database user are loaded on read and written back on save. CreateEntity attaches a new
 * set to a block or to an element parent, and unwraps entity wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices;

/// <summary>
/// Editor dialog data service for GeneralisationSet viewdata entities.
/// </summary>
public class GeneralisationSetDialogDataService : EntityViewDataServiceBase<GeneralisationSetDialogData, GeneralisationSet>
{
    #region EntityViewDataServiceBase overrides

    protected override void CopyFromEntity(RiaSession session, GeneralisationSetDialogData resultViewData,
                                           object parentEntity, GeneralisationSet sourceEntity,
                                           Type entityType, int depth, IEnumerable<Filter> filter)
    {
        // A block node is replaced by its underlying block, so that both the owner id and the
        // blank element for a new set refer to the block itself.
        if (parentEntity is BlockNode)
        {
            parentEntity = ((BlockNode)parentEntity).Block;
        }

        DatabaseUser user = session.GetDatabaseUser();
        // Dialog settings are keyed by the runtime view data type and the current database user,
        // and are filled whether or not an entity exists.
        resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, user, resultViewData.GetType());
        if (sourceEntity != null)
        {
            if (depth == 1)
            {
                EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                GetGrandChildCounts(session, entityId);
            }

            resultViewData.IsCoverageComplete = sourceEntity.IsCoverageComplete;
            resultViewData.IsOverlapping = sourceEntity.IsOverlapping;
            resultViewData.Name = sourceEntity.Instance.Name;
            resultViewData.Description = sourceEntity.Description;
            resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
            if (sourceEntity.Block != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
            }
        }
        else
        {
            if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
        }
    }

    protected override void CopyToEntity(RiaSession session, GeneralisationSet targetEntity, GeneralisationSetDialogData sourceViewData)
    {
        // A null name is turned into an empty string on the view data itself, before it is copied
        // to the instance name.
        if (sourceViewData.Name == null)
        {
            sourceViewData.Name = "";
        }

        // The stereotype is reset to the global GeneralisationSet stereotype on every save,
        // whatever the instance held before.
        targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(GeneralisationSet));
        SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
        targetEntity.IsCoverageComplete = sourceViewData.IsCoverageComplete;
        targetEntity.IsOverlapping = sourceViewData.IsOverlapping;
        targetEntity.Instance.Name = sourceViewData.Name;
        targetEntity.Description = sourceViewData.Description;
        if (sourceViewData.Element != null)
        {
            ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
        }

        // The entity is saved only after all fields and the element view data have been copied
        // onto it.
        session.SaveOrUpdate(targetEntity);
    }

    protected override GeneralisationSet CreateEntity(RiaSession session, object parentEntity)
    {
        GeneralisationSet entity = null;
        // The parent decides how the new set is attached: a block becomes its owning block, and an
        // element becomes the parent of its instance.
        if (parentEntity is Block)
        {
            var block = (Block)parentEntity;
            entity = new GeneralisationSet(session);
            entity.Block = block;
        }
        else if (parentEntity is IElement)
        {
            var parent = (IElement)parentEntity;
            entity = new GeneralisationSet(session);
            entity.Instance.Parent = parent;
        }
        else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        {
            entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        }

        return entity;
    }
    #endregion
}
