/*
 * Fills the view data for a static property from either a live StaticProperty entity or a
 * StaticPropertyRevision. The entity path copies the value text and the name, then resolves the
 * parent's entity id as the owner. When no entity exists but a parent is given, only the owner id
 * is set, which covers the create case. The revision path copies only the value text and the name,
 * and never sets an owner id.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// Maps StaticProperty entities and StaticPropertyRevision revisions to
    /// ElementStaticPropertyViewData through the two CopyFrom overrides.
    /// </summary>
    public class ElementStaticPropertyViewDataService : EntityAndRevisionViewDataServiceBase<ElementStaticPropertyViewData, StaticProperty, StaticPropertyRevision>          
    {                                                                                    
        /// <summary>
        /// Fills the view data in place from the entity and returns nothing. The depth and filter
        /// parameters are accepted but not read here, because a static property has no child
        /// collections to load.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,                      
            ElementStaticPropertyViewData resultViewData,                                  
            object parentEntity,                                                    
            StaticProperty sourceEntity,                                               
            Type entityType, //always IElementStaticProperty, but maybe a derived type in the future
            int depth,
            IEnumerable<Filter> filter)
        {
              
            // If sourceEntity and parentEntity are both null, no branch runs and resultViewData is
            // left exactly as it was passed in.
            if (sourceEntity != null)
            {                  
                //SEMANTIC PROPERTIES
                resultViewData.ValueAsString = sourceEntity.ValueAsString;
                resultViewData.Name = sourceEntity.Name;
                //OWNER PROPERTIES
                if (sourceEntity.Parent != null)                                                             
                {                                                                           
                    // The owner id is left unset when Parent is null, so a root-level property has
                    // no OwnerEntityId.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
            }
            else if (parentEntity != null)
            {
                //CREATE CASE FOR OwnerEntityId (can also be ProjectRevision or OrganizationRevision) 
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);                   
            }
    
    
        }

    

        /// <summary>
        /// Copies only the value text and the name. Unlike CopyFromEntity, no owner id is derived,
        /// and the parentEntity argument is ignored.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
            ElementStaticPropertyViewData resultViewData,
            object parentEntity,
            StaticPropertyRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
      
            // A null revision leaves resultViewData unchanged; there is no create-case fallback
            // here.
            if (sourceEntity != null)
            {                          
                //SEMANTIC PROPERTIES
                resultViewData.ValueAsString = sourceEntity.ValueAsString;
                resultViewData.Name = sourceEntity.Name;
            }
        }


    }
}
