/*
 * Builds the view data for a stereotype from either a live entity or a revision. Each path first
 * gathers property types and static properties through GetItems. It then replaces the
 * property-type list with the types valid in the current context, extended by those inherited
 * along the SuperStereotype chain. Only after that are both lists turned into child view-data
 * collections. At depth 1, grand-child counts are fetched once and shared by both collections. The
 * entity path also sets the calculated-properties flag and the owner id. The revision path instead
 * resolves its context from the session's project or organization at the revision's
 * ContextRevisionPointId.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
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
    /// Works against the IStereoType and IStereoTypeRevision interfaces, so any implementing entity
    /// class is handled the same way.
    /// </summary>
    public class ElementStereoTypeViewDataService : EntityAndRevisionViewDataServiceBase<ElementStereoTypeViewData, IStereoType, IStereoTypeRevision>          
    {                                                                                    
        protected override void CopyFromEntity(RiaSession session,                      
            ElementStereoTypeViewData resultViewData,                                  
            object parentEntity,                                                    
            IStereoType sourceEntity,                                               
            Type entityType, //always IElementStereoType, but maybe a derived type in the future
            int depth,
            IEnumerable<Filter> filter)
        {
            // The empty defaults only satisfy definite assignment. Every later read of these lists
            // sits inside a sourceEntity != null branch.
            IEnumerable<IPropertyType> propertiesProperty = new List<IPropertyType>();
            if (sourceEntity != null)
            {
                propertiesProperty = GetItems(session, sourceEntity.PropertyTypes, "PropertyTypes", filter);
            }
            

            IEnumerable<StaticProperty> staticpropertiesProperty = new List<StaticProperty>();
            if (sourceEntity != null)
            {
                staticpropertiesProperty = GetItems(session, sourceEntity.StaticProperties, "StaticProperties", filter);
            }

            //(RE)CALCULATE FIELDS (that have been changed by using PUT)
            if (sourceEntity != null)
            {
                // The context may be null when the session carries none. That null is handed on to
                // GetContextPropertyTypes and CollectInheritedPropertyTypes as is.
                IElement context = session.GetContextOrDefault();
                // The property types are taken for the session's context element and filtered with
                // the request filter.
                propertiesProperty = GetItems(session, sourceEntity.GetContextPropertyTypes(context), "PropertyTypes", filter);
                // Inherited types from the SuperStereotype chain are merged into the context list.
                // This GetItems call receives an empty filter array, so it applies no filter to
                // the merged list, whereas the revision path passes the request filter.
                propertiesProperty = GetItems(session, IStereoTypeExtension.CollectInheritedPropertyTypes(sourceEntity.SuperStereotype, propertiesProperty, context), "PropertyTypes", new Filter[0]);
                // HierarchicalSuperStereoTypeId is copied straight from the entity after the list
                // has been rebuilt. These are the fields the comment marks as changeable by PUT.
                resultViewData.HierarchicalSuperStereoTypeId = sourceEntity.HierarchicalSuperStereotypeId;
                resultViewData.CalculatedPropertiesForAllInstancesActivated = sourceEntity.AreCalculatedPropertiesForAllInstancesActivated();
            }
            //(RE)CALCULATE FIELDS END


            if (sourceEntity != null)
            {
                // Grand-child counts are computed only for the top-level request (depth 1). At any
                // other depth, null is passed on to both collection queries.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                
                //SEMANTIC PROPERTIES
                resultViewData.Name = sourceEntity.Name;
                // Both child collections get the same depth, filter and counts, so property types
                // and static properties are expanded consistently.
                resultViewData.PropertyTypes = ViewDataServiceFactory.QueryViewDataCollection<PropertyTypeViewData>(session, propertiesProperty, depth, filter, grandChildCounts);
                resultViewData.StaticProperties = ViewDataServiceFactory.QueryViewDataCollection<ElementStaticPropertyViewData>(session, staticpropertiesProperty, depth, filter, grandChildCounts);
               
                //OWNER PROPERTIES
                if (sourceEntity.ParentAsOrganization != null)                                                             
                {                                                                           
                    // An organization parent takes precedence over a project parent. If neither is
                    // set, OwnerEntityId stays unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
                }
                else if (sourceEntity.ParentAsProject != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
                }
            }
            else if (parentEntity != null)
            {
                //CREATE CASE FOR OwnerEntityId (can also be ProjectRevision or OrganizationRevision) 
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);                   
            }

        }

        /// <summary>
        /// Mirrors CopyFromEntity for revisions, but sets no owner id and no calculated-properties
        /// flag.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
            ElementStereoTypeViewData resultViewData,
            object parentEntity,
            IStereoTypeRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            IEnumerable<IPropertyTypeRevision> propertiesProperty = new List<IPropertyTypeRevision>();
            if (sourceEntity != null)
            {
                propertiesProperty = GetItems(session, sourceEntity.PropertyTypes, "PropertyTypes", filter);
            }

            IEnumerable<StaticPropertyRevision> staticpropertiesProperty = new List<StaticPropertyRevision>();
            if (sourceEntity != null)
            {
                staticpropertiesProperty = GetItems(session, sourceEntity.StaticProperties, "StaticProperties", filter);
            }

            //(RE)CALCULATE FIELDS (that have been changed by using PUT)
            if (sourceEntity != null)
            {
                // The context starts as null and stays null when the session has neither a project
                // nor an organization.
                IElementRevision context = null;
                Project projectContext = session.GetProjectOrDefault();
                if (projectContext != null)
                {
                    // The project is checked first. The organization is consulted only when the
                    // session has no project.
                    context = projectContext.GetRevisionByRevisionPointId(session, sourceEntity.ContextRevisionPointId);
                }
                else
                {
                    Organization organizationContext = session.GetOrganizationOrDefault();
                    if (organizationContext != null)
                    {
                        context = organizationContext.GetRevisionByRevisionPointId(session, sourceEntity.ContextRevisionPointId);
                    }
                }

                propertiesProperty = GetItems(session, sourceEntity.GetContextPropertyTypes(context), "PropertyTypes", filter);
                // Unlike the entity path, this merge passes the request filter again, so the
                // inherited types are filtered too.
                propertiesProperty = GetItems(session, EntityComponent.EntityRevisionExtensions.IStereoTypeRevisionExtension.CollectInheritedPropertyTypes(sourceEntity.SuperStereotype, propertiesProperty, context), "PropertyTypes", filter);
                resultViewData.HierarchicalSuperStereoTypeId = sourceEntity.HierarchicalSuperStereotypeId;
            }
            //(RE)CALCULATE FIELDS END


            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // The id is obtained for the revision object itself, and counts are again
                    // fetched only at depth 1.
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                
                //SEMANTIC PROPERTIES
                resultViewData.Name = sourceEntity.Name;
                resultViewData.PropertyTypes = ViewDataServiceFactory.QueryViewDataCollection<PropertyTypeViewData>(session, propertiesProperty, depth, filter, grandChildCounts);
                resultViewData.StaticProperties = ViewDataServiceFactory.QueryViewDataCollection<ElementStaticPropertyViewData>(session, staticpropertiesProperty, depth, filter, grandChildCounts);
            }
        }
    }
}
