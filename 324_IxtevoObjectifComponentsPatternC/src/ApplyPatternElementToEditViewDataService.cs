/*
 * Maps a model element to the view data used when an element is edited during pattern application,
 * and maps it back. CopyFromEntity fills in the name, the stereotype hierarchy, the diagram flag
 * and the owner id. When no element exists yet, the owner id comes from the parent entity.
 * CopyToEntity writes back only the name and persists it through the session. CreateEntity builds
 * a new element under an owning element, unwrapping domain entity wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class ApplyPatternElementToEditViewDataService : EntityViewDataServiceBase<ApplyPatternElementToEditViewData, IElement>
    {
        protected override void CopyFromEntity(RiaSession session, ApplyPatternElementToEditViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth,
            IEnumerable<Filter> filter)
        {
            // A source element without a stereotype gets no stereotype hierarchy.
            if (sourceEntity != null)
            {
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }
                // The flag comes from a runtime type test, so it is true for any element whose
                // type implements IAbstractDiagram, and it keeps its default when sourceEntity is
                // null.
                resultViewData.IsElementToEditDiagramEntity = sourceEntity is IAbstractDiagram;
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no source element, for example while a new element is being set up, the
                // owner id comes from the parent entity; with neither, OwnerEntityId keeps its
                // default.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, IElement targetEntity, ApplyPatternElementToEditViewData sourceViewData)
        {
            // Only the name flows back to the element; stereotype hierarchy, owner and diagram
            // flag are read-only in this direction.
            targetEntity.Name = sourceViewData.Name;

            session.SaveOrUpdate(targetEntity);
        }

        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            // parentEntity must not be null: a null value fails the IElement test and then throws
            // NullReferenceException at GetType(). A parent that is neither an element nor a
            // wrapper returns null.
            IElement createdEntity = null;

            if (parentEntity is IElement)
            {
                IElement owner = (IElement)parentEntity;

                createdEntity = new IElement();
                // The new element is attached by adding it to the owner's owned elements rather
                // than by setting an owner property on it.
                owner.AddItemToOwnedElements(createdEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                createdEntity =
                    CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return createdEntity;
        }
    }
}
