/*
 * Maps an extension schema's context settings (its entity or wrapper type, name and context
 * stereotype) between the ExtensionSchema entity and its view data. The stereotype travels as an
 * id: CopyFromEntity stores its id and name, and CopyToEntity looks it up again by that id before
 * saving. CreateEntity attaches a new schema to a package or element parent.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ExtensionSchemaContextTypeViewDataService : EntityViewDataServiceBase<ExtensionSchemaContextTypeViewData, ExtensionSchema>
    {

        protected override void CopyFromEntity(RiaSession session, ExtensionSchemaContextTypeViewData resultViewData, object parentEntity, ExtensionSchema sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // When a source exists, the owner comes from the schema's Owner; otherwise it comes
            // from the parent. With neither, nothing is written.
            if (sourceEntity != null)
            {
        		resultViewData.EntityOrWrapperType = sourceEntity.EntityOrWrapperType;
				resultViewData.Name = sourceEntity.Name;

				if (sourceEntity.ContextStereoType != null)
				{
					resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
					resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
				}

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

        protected override void CopyToEntity(RiaSession session, ExtensionSchema targetEntity, ExtensionSchemaContextTypeViewData sourceViewData)
        {
        	targetEntity.EntityOrWrapperType = sourceViewData.EntityOrWrapperType;
        	// Assigned on every save, so the stored stereotype always follows whatever the query
        	// returns for the view data's id.
        	targetEntity.ContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);
			targetEntity.Name = sourceViewData.Name;

            session.SaveOrUpdate(targetEntity);
        }


        protected override ExtensionSchema CreateEntity(RiaSession session, object parentEntity)
        {
            ExtensionSchema resultEntity = null;

            // IPackage is tested before IElement, so a parent matching both becomes the schema's
            // Package rather than gaining it as an owned element. Wrappers are unwrapped and
            // retried, and other parents yield null.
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
