/*
 * Maps a contains-requirement relationship to its dialog view data and back, through the overrides
 * that EntityViewDataServiceBase calls. CopyFromEntity fills the data either from an existing
 * relationship or, for a new one, from the parent it will be created under. CopyToEntity writes
 * the edits back and saves the wrapper. CreateEntity builds a relationship under an element and
 * unwraps entity wrappers first.
 */
using System;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Fills and saves the semantic part of a contains-requirement link's dialog, and creates
    /// relationships under an element, as SatisfiesReqRshipDialogDataService does for satisfies.
    /// </summary>
    public class ContainsReqRshipDialogDataService : EntityViewDataServiceBase<ContainsReqRshipDialogData, ContainsReqRship>
    {
        protected override void CopyFromEntity(RiaSession session, ContainsReqRshipDialogData resultViewData, object parentEntity, ContainsReqRship sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var databaseUser = session.GetDatabaseUser();
            // Tab positions are loaded per database user and view-data type, for both existing and
            // new relationships.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Note = sourceEntity.Instance.Note;
                // The nested element view data is queried from the wrapped instance with the same
                // depth and filter, so the element service fills the shared fields.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                if (sourceEntity.Instance.Parent != null)
                {
                    // Without a parent on the instance, OwnerEntityId stays unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Instance.Parent);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // For a new relationship the element part is initialised from the parent entity,
                // which may be null.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ContainsReqRship targetEntity, ContainsReqRshipDialogData sourceViewData)
        {
            // View settings belong to the user and the view-data type, not to this relationship,
            // and are stored first.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.Note = sourceViewData.Note;

            if (sourceViewData.Element != null)
            {
                // Name and note are always written; the element fields are written only when the
                // client sent an element part.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override ContainsReqRship CreateEntity(RiaSession session, object parentEntity)
        {
            ContainsReqRship result = null;
            // An element parent becomes the instance's parent. A wrapper is unwrapped and the
            // method runs again on its instance, so a wrapped element gives the same result. Any
            // other parent returns null.
            if (parentEntity is IElement parentElement)
            {
                result = new ContainsReqRship(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
