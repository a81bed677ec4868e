/*
 * Maps a model element to the view data that lists it as a candidate context element when a
 * pattern is applied. CopyFromEntity copies the name, stereotype id, stereotype name and
 * hierarchy, and owner id, plus the names of both ends for relationships. CopyToEntity resolves
 * the chosen stereotype id through EntityService and saves the element, so the stereotype is the
 * only value edited here. CreateEntity adds a new element to an owning element and recurses
 * through domain entity wrappers.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class AvailablePatternContextElementDataService : EntityViewDataServiceBase<AvailablePatternContextElementData, IElement>
    {
        protected override void CopyFromEntity(RiaSession session, AvailablePatternContextElementData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth,
            IEnumerable<Filter> filter)
        {
            // The as cast yields null for a null source or any element that is not a relationship,
            // so end names are filled only for ArtifactRelationship instances. Both ClientElement
            // and ServerElement are expected to be set on such a relationship.
            var asRelationship = sourceEntity as ArtifactRelationship;
            if (asRelationship != null)
            {
                resultViewData.ClientElementName = asRelationship.ClientElement.Name;
                resultViewData.ServerElementName = asRelationship.ServerElement.Name;
            }
            
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId =
                        EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // Without a source element the owner id falls back to the parent entity, as when
                // the view data describes an element about to be created under that parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, IElement targetEntity, AvailablePatternContextElementData sourceViewData)
        {
            // The id sent back in the view data replaces the element's stereotype; name and owner
            // are not written back.
            targetEntity.StereoType =
                    EntityService.QueryEntity<IStereoType>(session,
                            sourceViewData.StereoTypeId);

            session.SaveOrUpdate(targetEntity);
        }

        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement createdEntity = null;

            // A parent that is neither an IElement nor a domain wrapper returns null. A null
            // parent fails the first test and throws at GetType().
            if (parentEntity is IElement)
            {
                IElement owner = (IElement)parentEntity;

                createdEntity = new IElement();
                owner.AddItemToOwnedElements(createdEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance is passed back into this method, so each wrapper layer is
                // removed by one recursive call.
                createdEntity =
                    CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return createdEntity;
        }
    }
}
