/*
 * Moves the JSON Schema text of an ExtensionSchema between entity and view data. CopyFromEntity
 * reads the schema and an owner id. CopyToEntity writes the schema back and saves the entity.
 * CreateEntity attaches a new ExtensionSchema to a package or element parent, unwrapping domain
 * wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ExtensionSchemaJsonSchemaImportViewDataService : EntityViewDataServiceBase<ExtensionSchemaJsonSchemaImportViewData, ExtensionSchema>
    {

        protected override void CopyFromEntity(RiaSession session, ExtensionSchemaJsonSchemaImportViewData resultViewData, object parentEntity, ExtensionSchema sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Without a source, the owner id falls back to the parent's id. With neither, nothing
            // is written.
            if (sourceEntity != null)
            {
        		resultViewData.Schema = sourceEntity.Schema;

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

        protected override void CopyToEntity(RiaSession session, ExtensionSchema targetEntity, ExtensionSchemaJsonSchemaImportViewData sourceViewData)
        {
        	// Only Schema is written back; the entity's other properties keep their stored values.
        	targetEntity.Schema = sourceViewData.Schema;

            session.SaveOrUpdate(targetEntity);
        }


        protected override ExtensionSchema CreateEntity(RiaSession session, object parentEntity)
        {
            ExtensionSchema resultEntity = null;

            // Package is checked before element, so a parent matching both becomes the schema's
            // Package. Any parent outside the three branches gives null.
            if (parentEntity is IPackage)
            {
              var parentPackage = (IPackage)parentEntity;
              resultEntity = new ExtensionSchema();
              resultEntity.Package = parentPackage;
            }
            else if (parentEntity is IElement)
            {
              var parentElement = (IElement)parentEntity;
              resultEntity = new ExtensionSchema();
              parentElement.AddItemToOwnedElements(resultEntity);
            }
            else
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
              resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }


            return resultEntity;
        }
    }
}
