/*
 * Converts element entities to and from ElementStateExchangeViewData. Reading fills the stereotype
 * and current-state ids and names, the stereotype hierarchy and property types, the owner id and
 * the element's properties as nested UserPropertyViewData. Writing resolves the stereotype and
 * state from their ids, saves the element, then reconciles its owned properties. CreateEntity
 * places a new element inside a parent element, unwrapping domain-entity wrappers first.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementStateExchangeViewDataService : EntityViewDataServiceBase<ElementStateExchangeViewData, IElement>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, ElementStateExchangeViewData resultViewData, object parentEntity, IElement sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var cousinsDepth = System.Math.Max(0, depth - 1);

            // Starts as an empty list so that PropertyTypes, assigned after all branches below,
            // receives an empty collection instead of null when the element or its stereotype is
            // missing.
            IEnumerable<IPropertyType> propertyTypesList = new List<IPropertyType>();
            
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                // The session's project is preferred; only when that is null is the element's own
                // project looked up, and the result is what the property types are resolved
                // against.
                var project = session.GetProjectOrDefault();
                if (project == null)
                    sourceEntity.TryGetProject(out project);
                
                propertyTypesList = sourceEntity.StereoType.GetPropertyTypes(project);
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                
            }
                                    
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched once, keyed by this element's id, only when depth
                // is exactly 1; at any other depth null goes to the property query below.
                if (depth == 1)
                {
                    var parentId   = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentId);
                }
                                                
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId   = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                
                if (sourceEntity.CurrentState != null)
                {
                    resultViewData.CurrentStateId   = EntityService.GetEntityId(session, sourceEntity.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
                }
              
                // GetItems receives the member name and the filter along with the collection; the
                // result becomes UserPropertyViewData at the unchanged depth.
                IEnumerable<IProperty> allPropertiesCollection = GetItems<IProperty>(session, sourceEntity.AllProperties, nameof(IElement.AllProperties), filter);
                
                //Bindings
                resultViewData.AllProperties = ViewDataServiceFactory.QueryViewDataCollection<UserPropertyViewData>(session, allPropertiesCollection, depth, filter, grandChildCounts);
                
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no source element, the parent entity's id is stored as the owner instead,
                // and stays unset if the parent is null too.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            // Sits outside the null checks, so it runs on every call; with a null element or
            // stereotype it gets the empty list from above.
            resultViewData.PropertyTypes = ViewDataServiceFactory.QueryViewDataCollection<PropertyTypeViewData>(session, propertyTypesList, depth, filter);
        }

        /// <inheritdoc/>
        protected override void CopyToEntity(RiaSession session, IElement targetEntity, ElementStateExchangeViewData sourceViewData)
        {
            // Both references are replaced by entities looked up from the view data ids, and the
            // element is saved before its owned properties are reconciled with the incoming
            // AllProperties list.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.CurrentState = EntityService.QueryEntity<IState>(session, sourceViewData.CurrentStateId);
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList<IProperty, UserPropertyViewData>(session, targetEntity, targetEntity.AllProperties, sourceViewData.AllProperties);
        }

        /// <inheritdoc/>
        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement domainEntity = null;
            
            // A parent element takes ownership of the new element by adding it to its owned
            // elements.
            if(parentEntity is IElement parentAsAbstractComponent)
            {
                domainEntity = new IElement();

                parentAsAbstractComponent.AddItemToOwnedElements(domainEntity);
                
            }
            else
            {
                // A wrapper is unwrapped and the method recurses on the wrapped instance, peeling
                // one wrapper per call; any other parent type leaves the result null.
                if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                {
                    domainEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
                }
            }
            
            return domainEntity;
        }
    }
}
