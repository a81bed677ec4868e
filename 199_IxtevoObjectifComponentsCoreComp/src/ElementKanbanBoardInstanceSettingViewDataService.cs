/*
 * Maps Kanban board instance settings between their entity and a view data. CopyFromEntity reads
 * the sort kind, board id, associated-elements flag and an owner id. CopyToEntity writes those
 * three values back, fills required defaults and persists the entity. CreateEntity builds a new
 * settings entity attached to a User or an element, unwrapping domain wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementKanbanBoardInstanceSettingViewDataService : EntityViewDataServiceBase<ElementKanbanBoardInstanceSettingViewData, ElementKanbanBoardInstanceSettings>
    {

        protected override void CopyFromEntity(RiaSession session, ElementKanbanBoardInstanceSettingViewData resultViewData, object parentEntity, ElementKanbanBoardInstanceSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With a source entity, the owner comes from its User. Without one, it falls back to
            // the parent's id. With neither, nothing is written.
            if (sourceEntity != null)
            {
        		resultViewData.SortingKind = sourceEntity.SortingKind;
				resultViewData.ElementKanbanBoardId = sourceEntity.ElementKanbanBoardId;
				resultViewData.OnlyShowAssociatedElements = sourceEntity.OnlyShowAssociatedElements;

                // A source whose User is null leaves OwnerEntityId untouched and does not fall
                // back to the parent.
                if (sourceEntity.User != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.User);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ElementKanbanBoardInstanceSettings targetEntity, ElementKanbanBoardInstanceSettingViewData sourceViewData)
        {
            // Name and StereoType are set only when null, so existing values survive repeated
            // saves. The stereotype default is the session's global one for this settings type.
            if (targetEntity.Name == null)
                targetEntity.Name = String.Empty;
        
            if (targetEntity.StereoType == null)
                targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(ElementKanbanBoardInstanceSettings));
        	targetEntity.SortingKind = sourceViewData.SortingKind;
        	targetEntity.ElementKanbanBoardId = sourceViewData.ElementKanbanBoardId;
        	targetEntity.OnlyShowAssociatedElements = sourceViewData.OnlyShowAssociatedElements;

            // Saving comes last so the persisted state includes both the defaults and the copied
            // values.
            session.SaveOrUpdate(targetEntity);
        }


        protected override ElementKanbanBoardInstanceSettings CreateEntity(RiaSession session, object parentEntity)
        {
            ElementKanbanBoardInstanceSettings resultEntity = null;

            // User is tested before IElement, so a parent matching both becomes the owning user. A
            // parent matching none of the three branches yields null.
            if (parentEntity is User)
            {
              var parentWrapper = (User)parentEntity;
              resultEntity = new ElementKanbanBoardInstanceSettings(session);
              resultEntity.User = parentWrapper;
            }
            else if (parentEntity is IElement)
            {
              var parentWrapper = (IElement)parentEntity;
              resultEntity = new ElementKanbanBoardInstanceSettings(session);
              resultEntity.Instance.Parent = parentWrapper;
            }
            else
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
              // The wrapper is unwrapped and the call repeats on its instance, so nested wrappers
              // come off one level per call.
              resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }


            return resultEntity;
        }

        /// <summary>
        /// Reports true for this service; what the flag changes is decided in the base class.
        /// </summary>
        protected override bool IgnoreVersionConflicts
        {
            get
            {
                return true;
            }
        }
    }
}
