/*
 * Maps Document entities to and from GeneratedDynamicDocumentViewData objects and creates new
 * Documents under a parent. Reading copies the name and resolves the owner's entity id through
 * EntityService, falling back to the parent's id when no document is given. Writing copies the
 * name back and saves through the session. Creation chooses how to attach the new document from
 * the parent's runtime type, unwrapping wrapped parents recursively.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.WordComponent.WordViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewDataServices
{
    /// <summary>
    /// Service for ViewData GeneratedDynamicDocumentViewData
    /// </summary>
    public class GeneratedDynamicDocumentViewDataService : EntityViewDataServiceBase<GeneratedDynamicDocumentViewData, Document>
    {
        protected override void CopyFromEntity(RiaSession session, GeneratedDynamicDocumentViewData resultViewData, object parentEntity, Document sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no source document, the owner id still comes from the parent, so view data for
            // a not-yet-created document can point at its owner.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Document targetEntity, GeneratedDynamicDocumentViewData sourceViewData)
        {
            // Only Name is written back; OwnerEntityId is read but never applied to the entity.
            targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }

        protected override Document CreateEntity(RiaSession session, object parentEntity)
        {
            Document entity = null;

            // If a parent matches more than one of these checks, only the first matching branch
            // applies.
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                entity = new Document();
                entity.Package = package;
            }
            else if (parentEntity is Document)
            {
                Document parent = (Document)parentEntity;
                entity = new Document();
                entity.ParentDocument = parent;
            }
            else if (parentEntity is Pattern)
            {
                Pattern parent = (Pattern)parentEntity;
                entity = new Document();
                entity.ParentAsPattern = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                entity = new Document();
                // Here the parent's own method makes the link instead of a property on the new
                // document.
                parent.AddItemToOwnedElements(entity);
            }
            else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method recurses on the wrapped instance; any
                // other parent type, or null, returns null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
