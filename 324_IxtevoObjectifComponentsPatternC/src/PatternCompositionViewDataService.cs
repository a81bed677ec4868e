/*
 * Converts between PatternComposition entities and their view data, which link a client element
 * and a server element under a parent Pattern or element. CopyFromEntity turns the related
 * entities into ids and names. CopyToEntity and the three-argument CreateEntity turn the stored
 * client and server ids back into elements and save. The two-argument CreateEntity attaches a new
 * composition to its parent, unwrapping IDomainEntityWrapper parents first. Every read and write
 * goes through the RiaSession passed into each method.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class PatternCompositionViewDataService : EntityViewDataServiceBase<PatternCompositionViewData, PatternComposition>
    {
        protected override void CopyFromEntity(RiaSession session, PatternCompositionViewData resultViewData, object parentEntity, PatternComposition sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is filled only when a composition exists and has a
            // stereotype; otherwise that property is left as it was.
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                if (sourceEntity.ClientElement != null)
                {
                    resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.ClientElement);
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.ServerElement != null)
                {
                    // The view data's name comes from the server element, not from the
                    // composition's own Name, which CreateEntity sets to an empty string.
                    resultViewData.Name = sourceEntity.ServerElement.Name;
                    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.ServerElement);
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no composition yet, only the owner id is filled, and it is taken from the
                // parent entity.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, PatternComposition targetEntity, PatternCompositionViewData sourceViewData)
        {
            // Both links are replaced from the view data's ids on every save; the stereotype,
            // owner and name are left unchanged.
            targetEntity.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);
            targetEntity.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
            session.SaveOrUpdate(targetEntity);
        }

        protected override PatternComposition CreateEntity(RiaSession session, object parentEntity, PatternCompositionViewData sourceViewData)
        {
            var entity = this.CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
            entity.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);
            entity.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
            // A new composition always gets the stereotype named PatternComposition, looked up in
            // the session's project.
            entity.StereoType = session.GetProject().GetStereoTypeByName(session, "PatternComposition");
            session.SaveOrUpdate(entity);

            return entity;
        }

        protected override PatternComposition CreateEntity(RiaSession session, object parentEntity)
        {
            PatternComposition entity = null;

            // Pattern is tested before IElement, so an object matching both takes the pattern
            // branch. Parents of any other type yield null, and parentEntity must be non-null
            // because the last test calls GetType on it.
            if (parentEntity is Pattern pattern)
            {
                entity = new PatternComposition { ParentAsPattern = pattern };
            }
            else if (parentEntity is IElement element)
            {
                entity = new PatternComposition();
                entity.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance goes through the same checks, so a Pattern or IElement
                // inside a wrapper is handled as if it were passed directly.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
    }
}
