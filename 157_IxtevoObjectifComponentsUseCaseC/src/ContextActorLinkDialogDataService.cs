using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    ///     <para>
    ///         This class has been generated. It takes care of the mapping mechanisms required to handle an entity <see cref = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink">ContextActorLink</see> and to serve as a transport object between the instance
    ///         and the UI.
    ///     </para>
    /// </summary>
    public class ContextActorLinkDialogDataService : EntityViewDataServiceBase<ContextActorLinkDialogData, ContextActorLink>
    {
        /// <summary>
        ///     <para>
        ///         This method implements <see cref="EntityViewDataServiceBase{R, E}.CopyFromEntity(RiaSession, R, object, E, Type, int, IEnumerable{Filter})">CopyFromEntity()</see> in order to provide an entity to view data transformation for the entity type
        ///         <see cref = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink">ContextActorLink</see> and the view data type
        ///         <see cref = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.ContextActorLinkDialogData">ContextActorLinkDialogData</see>.
        ///     </para>
        /// </summary>
        /// <param name="session">The session to work with.</param>
        /// <param name="resultViewData">The target view data to receive any data entries.</param>
        /// <param name="parentEntity">The parent entity that is the owner of the requested entity.</param>
        /// <param name="sourceEntity">The (maybe null) source entity to transfer data from.</param>
        /// <param name="entityType">Type of the related entity. Concrete type of the view data can differ from the entity type, so it needs to be explicitly specified,</param>
        /// <param name="depth">The number of levels for child elements to load along with the parent, where 0 corresponds to the parent element only,
        /// 1 loads the parent element with its directly related children and so on (more than one level).
        /// Defaults to infinity value (Int32.MaxValue).</param>
        /// <param name="filter">Some filter criteria to load only matching entities.</param>
        protected override void CopyFromEntity(RiaSession session, ContextActorLinkDialogData resultViewData, object parentEntity, ContextActorLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            
            // Child data is loaded one level shallower than this link, with the depth never going
            // below zero.
            int childDepth = Math.Max(0, depth - 1);
            object pEntity = parentEntity;
            
            // A null source entity means a new dialog is being prepared, so only the owner and an
            // empty semantic element are set up.
            if (sourceEntity != null ) {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are only gathered when depth equals 1, and they then stand in
                // for the children that the depth-0 child load does not fetch.
                if (depth == 1) {
                    EntityId childId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, childId);
                }
                
                
                resultViewData.Name = sourceEntity.Instance.Name;
                // The dialog shows the relationship as its SemanticElement, and it is loaded only
                // when one exists.
                if (sourceEntity.ContextActorRelationship != null ) {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ContextActorRelationshipDialogData>(session, sourceEntity.ContextActorRelationship,childDepth, filter, grandChildCounts: grandChildCounts);
                }
                if (sourceEntity.SystemContextDiagram != null ) { 
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                }
            }
            else {
                // The owner id comes from the parent only when a parent was given.
                if (parentEntity != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<ContextActorRelationshipDialogData>(session, pEntity,childDepth, filter);
            }
        }

          /// <summary>
        ///     <para>
        ///         This method implements <see cref="EntityViewDataServiceBase{R, E}.CopyToEntity(RiaSession, E, R)">CopyToEntity()</see> in order to provide a view data to entity transformation for the entity type
        ///         <see cref = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink">ContextActorLink</see> and the view data type
        ///         <see cref = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.ContextActorLinkDialogData">ContextActorLinkDialogData</see>.
        ///     </para>
        /// </summary>
        /// <param name="session">The session to work with.</param>
        /// <param name="targetEntity">The target entity to receive any data changes.</param>
        /// <param name="sourceViewData">The source view data as input to the modification.</param>
        protected override void CopyToEntity(RiaSession session, ContextActorLink targetEntity, ContextActorLinkDialogData sourceViewData)
        {
                      // Unlike the view data service, a null name is stored as is here, and no
                      // stereotype default is applied.
                      targetEntity.Instance.Name = sourceViewData.Name;
            // A null semantic element unlinks the relationship.
            if (sourceViewData.SemanticElement == null) {
                targetEntity.ContextActorRelationship = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient) {
                EntityId newEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.ContextActorRelationship = EntityService.QueryEntity<ContextActorRelationship>(session, newEntityId);
            }
            else {
                // The link is only re-pointed when it has no relationship or a different one, and
                // the element data is always updated afterwards.
                if (targetEntity.ContextActorRelationship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.ContextActorRelationship)) {
                    targetEntity.ContextActorRelationship = EntityService.QueryEntity<ContextActorRelationship>(session, sourceViewData.SemanticElement.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }
                        // The link is saved after its relationship has been persisted.
                        session.SaveOrUpdate(targetEntity);
        }
        
          /// <summary>
        ///     <para>
        ///         This method should be implemented in order to create a valid entity instance in a <see cref="RiaSession" /> context.
        ///         Due to ambiguous types it could not be handled in base class.
        ///         This entity instance will be filled with data later by calling <see cref="EntityViewDataServiceBase{R, E}.CopyToEntity(RiaSession, E, R)">CopyToEntity()</see>.
        ///     </para>
        ///     <para>Note that this doesn't support to create a <see cref = "System.Data.Linq.EntitySet`1">entity set</see> instances with multiple elements,
        ///         which are created using <see cref = "System.Data.Linq.DataContext.CreateQuery`1">CreateQuery</see> in LINQ to SQL or <see cref = "Ixtevo.RiaFramework.RiaSession.CreateEntitySet">CreateEntitySet</see> in RiA.
        ///         Depending on the data access layer, children needs to be loaded manually using <see cref="M:Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntities">QueryEntities</see>.
        ///     </para>
        /// </summary>
        /// <param name="session">The session to use to create the new entity.</param>
        /// <param name="parentEntity">The parent entity to set to the new entity.</param>
        /// <returns>The newly created entity or null if nothing can/should be created.</returns>
        protected override ContextActorLink CreateEntity(RiaSession session, object parentEntity)
        {
            ContextActorLink result = null;
            
            // The parent type is matched by full name, and a system context diagram wrapper
            // becomes the owner.
            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram") {
                AbstractDomainEntityWrapper wrapper = (AbstractDomainEntityWrapper)parentEntity;
                result = new ContextActorLink(session); result.SetOwnerWrapper(wrapper);
            }
            else if (parentEntity is IElement) {
                IElement owner = (IElement)parentEntity;
                result = new ContextActorLink(session); result.Instance.Parent = owner;
            }
            else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) { 
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Null is returned when the parent fits none of the supported kinds.
            return result;
        }
        
    }
}
