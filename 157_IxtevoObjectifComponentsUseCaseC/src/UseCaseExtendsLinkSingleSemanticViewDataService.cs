/*
 * Maps "extends" relationships between use cases to and from
 * UseCaseExtendsLinkSingleSemanticViewData, for both live entities and their revisions.
 * CopyFromEntity and CopyFromEntityRevision fill the view data with the name, stereotype, extended
 * and extending use cases, and the associated extension points. CopyToEntity writes edited view
 * data back to an entity after a version check. CreateEntity builds a new relationship and
 * attaches it to a parent use case or element.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class UseCaseExtendsLinkSingleSemanticViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseExtendsLinkSingleSemanticViewData, IExtendsRelationship, IExtendsRelationshipRevision>
    {
        /// <summary>
        /// With no source entity, only the default stereotype and the parent's owner id are set.
        /// Otherwise the scalar fields, references, extension points and owner come from the
        /// entity.
        /// </summary>
        protected override void CopyFromEntity( RiaSession session, UseCaseExtendsLinkSingleSemanticViewData resultViewData, object parentEntity, IExtendsRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter )
        {

            // The outgoing extension point relationships are fetched through GetItems, with the
            // property name and filter, before the main null check.
            IEnumerable<UseCaseExtensionPointRelationship> oOutgoingExtensionPointRelationshipstgoingExtensionPointRelationshipss = new List<UseCaseExtensionPointRelationship>();
if( sourceEntity != null ) {

   oOutgoingExtensionPointRelationshipstgoingExtensionPointRelationshipss = GetItems( session, sourceEntity.GetOutgoingExtensionPointRelationships( session ), "OutgoingExtensionPointRelationships", filter );
}
                
                
                
            // When there is no source entity, the view data falls back to the global stereotype
            // named "ExtendsRelationship".
            if( sourceEntity == null ) {
                resultViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("ExtendsRelationship"));
            }
            if( sourceEntity != null ) { 

                /* --- NameProperty --- */ 
 
                Ixtevo.RiaFramework.RiaServices.GrandChildCounts grandChildCounts = null;
                // Grandchild counts are looked up only at depth 1. At any other depth, null is
                // passed to QueryViewDataCollection.
                if (depth == 1) {
                   EntityId sourceEntityId = session.GetEntityId(sourceEntity);
                   grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }
resultViewData.Name = sourceEntity.Name ;
                // Each reference is copied only when it is set. A null stereotype or use case
                // leaves the matching id and name fields of resultViewData unchanged.
                if( sourceEntity.StereoType != null ) {
                   resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
                   resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if( sourceEntity.ExtendedUseCase != null ) {
                   resultViewData.ExtendedUseCaseId = session.GetEntityId(sourceEntity.ExtendedUseCase);
                   resultViewData.ExtendedUseCaseName = sourceEntity.ExtendedUseCase.Name;
                }
                if( sourceEntity.ExtendingUseCase != null ) {
                   resultViewData.ExtendingUseCaseId = session.GetEntityId(sourceEntity.ExtendingUseCase);
                   resultViewData.ExtendingUseCaseName = sourceEntity.ExtendingUseCase.Name;
                }
                /* --- CollectionProperty --- */ 
                
resultViewData.AssociatedExtensionPoints = session.QueryViewDataCollection<ExtensionPointViewData>( oOutgoingExtensionPointRelationshipstgoingExtensionPointRelationshipss, depth, filter , grandChildCounts );
                // This return skips only the closing else-if. That branch already runs only when
                // sourceEntity is null, so an entity with no Owner leaves OwnerEntityId unset
                // rather than using parentEntity.
                if( sourceEntity.Owner != null ) {
                   resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);

                   return;
                }
            }
            else if( parentEntity != null ) {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }

            
        }
        
        /// <summary>
        /// Query-only view data never touch the entity. Otherwise the version check runs before any
        /// field is written, so a stale copy throws MultiUserException and leaves the entity
        /// unchanged.
        /// </summary>
        protected override void CopyToEntity(  RiaSession session,  IExtendsRelationship targetEntity, UseCaseExtendsLinkSingleSemanticViewData sourceViewData )
        {
            if( sourceViewData.IsQueryOnly ) {

                return;
            }
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version) {
                throw new MultiUserException(Ixtevo.RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict);
            }
             // A missing stereotype id is filled in on the incoming view data itself, with the
             // same global "ExtendsRelationship" default that CopyFromEntity uses.
             if (sourceViewData.StereoTypeId == null) {
                sourceViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("ExtendsRelationship"));
            }

            /* --- NameProperty --- */ 

            targetEntity.Name = sourceViewData.Name;


            // Both use case references and the stereotype are overwritten with whatever
            // QueryEntity returns for the given ids, so an edit always replaces them.
            targetEntity.ExtendingUseCase = session.QueryEntity<IUseCase>(sourceViewData.ExtendingUseCaseId);

            targetEntity.ExtendedUseCase = session.QueryEntity<IUseCase>(sourceViewData.ExtendedUseCaseId);

            targetEntity.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);

            // The save comes last, after every field has been assigned.
            session.SaveOrUpdate(targetEntity);


        }

        /// <summary>
        /// A use case parent becomes the extending use case of the new relationship. Any other
        /// IElement parent receives it among its owned elements. A wrapper is unwrapped, and its
        /// instance is tried again. Any other parent type yields null.
        /// </summary>
        protected override IExtendsRelationship CreateEntity( RiaSession session, object parentEntity )
        {

            IExtendsRelationship entity = null;
            // The IUseCase test comes first, so a parent matching both interfaces takes the use
            // case branch and is not given the relationship as an owned element.
            if ( parentEntity is IUseCase ) {
                IUseCase parentUseCase = (IUseCase)parentEntity;
                entity = new IExtendsRelationship();
                entity.ExtendingUseCase = parentUseCase;
            }
            else if (parentEntity is IElement) {
              IElement parentDomainEntity=(IElement)parentEntity;
              entity = new IExtendsRelationship();
              parentDomainEntity.AddItemToOwnedElements(entity);  
            }
            else if( typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()) ) {
                // The recursion applies the same rules to the wrapped instance. Nested wrappers
                // are unwrapped one level per call until a use case or element is reached, or null
                // results.
                entity = CreateEntity( session, ((IDomainEntityWrapper)parentEntity).GetInstance() );
            }
            return entity;
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a revision. It applies no default stereotype for a null
        /// source and sets no owner id.
        /// </summary>
        protected override void CopyFromEntityRevision( RiaSession session, UseCaseExtendsLinkSingleSemanticViewData resultViewData, object parentEntity, IExtendsRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter )
        {

            IEnumerable<UseCaseExtensionPointRelationshipRevision> oOutgoingExtensionPointRelationshipRevisionsgoingExtensionPointRelationshipRevisionss = new System.Collections.Generic.List<UseCaseExtensionPointRelationshipRevision>();
if( sourceEntity != null ) {

   oOutgoingExtensionPointRelationshipRevisionsgoingExtensionPointRelationshipRevisionss = GetItems( session, sourceEntity.GetOutgoingExtensionPointRelationships( session ), "OutgoingExtensionPointRelationships", filter );
}
                
                
                
            if( sourceEntity != null ) { 
	
                /* --- NameProperty --- */ 
 
                Ixtevo.RiaFramework.RiaServices.GrandChildCounts grandChildCounts = null;
                // As with live entities, grandchild counts are computed only at depth 1.
                if (depth == 1) {
                   EntityId sourceEntityId = session.GetEntityId(sourceEntity);
                   grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }
resultViewData.Name = sourceEntity.Name ;
                if( sourceEntity.StereoType != null ) {
                   resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
                   resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if( sourceEntity.ExtendedUseCase != null ) {
                   resultViewData.ExtendedUseCaseId = session.GetEntityId(sourceEntity.ExtendedUseCase);
                   resultViewData.ExtendedUseCaseName = sourceEntity.ExtendedUseCase.Name;
                }
                if( sourceEntity.ExtendingUseCase != null ) {
                   resultViewData.ExtendingUseCaseId = session.GetEntityId(sourceEntity.ExtendingUseCase);
                   resultViewData.ExtendingUseCaseName = sourceEntity.ExtendingUseCase.Name;
                }
                /* --- CollectionProperty --- */ 
                
resultViewData.AssociatedExtensionPoints = session.QueryViewDataCollection<ExtensionPointViewData>( oOutgoingExtensionPointRelationshipRevisionsgoingExtensionPointRelationshipRevisionss, depth, filter , grandChildCounts );
            }

            
        }
        
    }
}
