/*
 * Maps a use-case-to-requirement relationship entity, or a revision of it, into
 * DerivedByUseCaseViewData and writes the view data back. Reading resolves the related use case,
 * its stereotype, the client element and the owner to ids and names through EntityService. Writing
 * resolves those ids back to entities and saves through the session. Creation runs in two steps:
 * the two-argument CreateEntity attaches the new entity to its parent, and the three-argument
 * overload then sets an empty name and the global stereotype.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class DerivedByUseCaseViewDataService :
        EntityAndRevisionViewDataServiceBase<DerivedByUseCaseViewData, UseCaseDerivedReqRshp, 
            UseCaseDerivedReqRshpRevision>
    {
                        
        /// <summary>
        /// Fills the view data from a live relationship. With no source entity, only the owner id
        /// is set, taken from parentEntity, so a blank view data still records its parent. The
        /// depth, filter and entityType arguments are not used here.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, DerivedByUseCaseViewData resultViewData, 
                object parentEntity, UseCaseDerivedReqRshp sourceEntity, Type entityType, int depth, 
                IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is computed through the session only when the whole chain
            // of source, use case and stereotype is present; otherwise it stays unset.
            if ( sourceEntity != null && sourceEntity.UseCase != null && sourceEntity.UseCase.StereoType != null )
            {
                resultViewData.UseCaseStereoTypeHierarchy = sourceEntity.UseCase.StereoType.GetStereoTypeHierarchy( session );
            }
            if ( sourceEntity != null )
            {
                if ( sourceEntity.Instance.ClientElement != null )
                {
                    resultViewData.ClientElementId = EntityService.GetEntityId( session, sourceEntity.Instance.ClientElement );
                }
                if ( sourceEntity.UseCase != null )
                {
                    resultViewData.UseCaseId = EntityService.GetEntityId( session, sourceEntity.UseCase );
                    resultViewData.UseCaseName = sourceEntity.UseCase.Name;
                    if ( sourceEntity.UseCase.StereoType != null )
                    {
                        resultViewData.UseCaseStereoTypeId = EntityService.GetEntityId( session, sourceEntity.UseCase.StereoType );
                        resultViewData.UseCaseStereoTypeName = sourceEntity.UseCase.StereoType.Name;
                    }
                }
                
                // The owner id comes from the parent requirement; if that is null, the owner id
                // stays unset even though the source exists.
                if ( sourceEntity.ParentRequirement != null )
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.ParentRequirement );
                }
            }
            else 
            {
                if ( parentEntity != null )
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, parentEntity );
                }
            }
        }

        /// <summary>
        /// Writes the view data back and saves. When the entity has no Requirement and the view
        /// data names no client element, the parent requirement's id is stored into the view data
        /// first. The ClientElement lookup below then resolves to the parent requirement, and the
        /// caller's view data object is changed as a side effect.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, UseCaseDerivedReqRshp targetEntity, DerivedByUseCaseViewData sourceViewData)
        {
            //BasicProperties
            if ( targetEntity.Requirement == null && sourceViewData.ClientElementId == null )
            {
                sourceViewData.ClientElementId = EntityService.GetEntityId(session, targetEntity.ParentRequirement);
            }
            // Both references are overwritten from the view data ids on each save, not only when
            // they changed.
            targetEntity.UseCase = EntityService.QueryEntity<IUseCase>(session, sourceViewData.UseCaseId);
            targetEntity.Instance.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);
            session.SaveOrUpdate( targetEntity );
        }
       
        /// <summary>
        /// Builds through the two-argument overload, then sets an empty name and the session's
        /// global stereotype looked up by this type's name; sourceViewData is not read.
        /// </summary>
        protected override UseCaseDerivedReqRshp CreateEntity(RiaSession session, object parentEntity,
            DerivedByUseCaseViewData sourceViewData)
        {
            UseCaseDerivedReqRshp entity = CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
            entity.StereoType = SessionExtension.GetGlobalStereoTypeByName( session, "UseCaseDerivedReqRshp" );
            return entity;
        }
        
        /// <summary>
        /// Chooses how to attach the new entity by parent type: a Requirement becomes
        /// ParentRequirement, an IElement becomes Instance.Parent, and a domain entity wrapper is
        /// unwrapped and retried recursively. Any other non-null parent yields null. Requirement is
        /// tested first, so a parent that passed both tests would take the requirement branch.
        /// </summary>
        protected override UseCaseDerivedReqRshp CreateEntity(RiaSession session, object parentEntity )
        {
            UseCaseDerivedReqRshp entity = null;
            if (parentEntity is Requirement)
            {
                Requirement parentRequirement = (Requirement)parentEntity;
                entity = new UseCaseDerivedReqRshp( session );
                entity.ParentRequirement = parentRequirement;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new UseCaseDerivedReqRshp( session );
                entity.Instance.Parent = parentElement;
            }
            else if (typeof (IDomainEntityWrapper).IsAssignableFrom( parentEntity.GetType() ))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }
            return entity;
        }

                                    
    #region RevisionCodeSnippet
        /// <summary>
        /// Same mapping as CopyFromEntity, applied to a revision, except that no owner id is set,
        /// either from the parent requirement or from parentEntity when the source is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, DerivedByUseCaseViewData resultViewData, object parentEntity, UseCaseDerivedReqRshpRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {   
            if ( sourceEntity != null && sourceEntity.UseCase != null && sourceEntity.UseCase.StereoType != null )
            {
                resultViewData.UseCaseStereoTypeHierarchy = sourceEntity.UseCase.StereoType.GetStereoTypeHierarchy( session );
            }
            if ( sourceEntity != null )
            {
                if ( sourceEntity.Instance.ClientElement != null )
                {
                    resultViewData.ClientElementId = EntityService.GetEntityId( session, sourceEntity.Instance.ClientElement );
                }
                if ( sourceEntity.UseCase != null )
                {
                    resultViewData.UseCaseId = EntityService.GetEntityId( session, sourceEntity.UseCase );
                    resultViewData.UseCaseName = sourceEntity.UseCase.Name;
                    if ( sourceEntity.UseCase.StereoType != null )
                    {
                        resultViewData.UseCaseStereoTypeId = EntityService.GetEntityId( session, sourceEntity.UseCase.StereoType );
                        resultViewData.UseCaseStereoTypeName = sourceEntity.UseCase.StereoType.Name;
                    }
                }
            }
        }
    #endregion RevisionCodeSnippet
    }
}
