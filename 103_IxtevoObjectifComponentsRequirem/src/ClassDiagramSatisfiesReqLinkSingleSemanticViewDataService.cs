/*
 * Maps a SatisfiesReqRship entity, or a revision of one, to and from flat view data that holds its
 * name, element id, requirement id, stereotype id and name, and owner id. It also creates new
 * relationship entities under a parent. CopyFromEntity fills the view data from a live entity;
 * when there is no entity, it fills only defaults from the global stereotype and the supplied
 * parent. CopyFromEntityRevision reads the same fields from a revision but never sets an owner.
 * CreateEntity builds the entity through the parent-only overload and stamps the defaults.
 * CopyToEntity later writes the name and links back and saves.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class ClassDiagramSatisfiesReqLinkSingleSemanticViewDataService: Ixtevo.RiaFramework.RiaServices.EntityAndRevisionViewDataServiceBase<ClassDiagramSatisfiesReqLinkSingleSemanticViewData, SatisfiesReqRship, SatisfiesReqRshipRevision>
    { 
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, ClassDiagramSatisfiesReqLinkSingleSemanticViewData resultViewData, object parentEntity, SatisfiesReqRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no source entity, the view data is being initialised for a new relationship. It
            // gets the id of the global stereotype named "SatisfiesReqRship", the same stereotype
            // CreateEntity assigns to new entities.
            if (sourceEntity == null)
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("SatisfiesReqRship"));
            if (sourceEntity != null)
            {
                resultViewData.SatisfiesReqRshipName = sourceEntity.Instance.Name;
                if (sourceEntity.Element != null)
                    resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
                
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Requirement != null)
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
      
                // The owner comes from the entity's own parent element. The else branch below uses
                // the supplied parentEntity only when there is no entity to read.
                if (sourceEntity.ParentElement != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentElement);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
 
        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, SatisfiesReqRship targetEntity,
                                             ClassDiagramSatisfiesReqLinkSingleSemanticViewData sourceViewData)
        {
            // Query-only view data returns early, so the entity is neither changed nor saved.
            if (sourceViewData.IsQueryOnly)
                return;
            targetEntity.Instance.Name = sourceViewData.SatisfiesReqRshipName;
            // ElementId and RequirementId are resolved through the session. Whatever QueryEntity
            // returns is assigned as is, replacing the previous links. The stereotype is not
            // written back.
            targetEntity.Element = EntityService.QueryEntity<IElement>(session, sourceViewData.ElementId);
            targetEntity.Requirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.RequirementId);
            session.SaveOrUpdate(targetEntity);
        }
 
        protected override SatisfiesReqRship CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity,
                                                          ClassDiagramSatisfiesReqLinkSingleSemanticViewData sourceViewData)
        {
            // Parent handling is left to the overload below; this overload only adds the empty
            // name and the "SatisfiesReqRship" stereotype a new relationship starts with.
            SatisfiesReqRship _entity = this.CreateEntity(session, parentEntity);
            _entity.Name = string.Empty;
            _entity.StereoType =  session.GetGlobalStereoTypeByName("SatisfiesReqRship");
            return _entity;
        }
        /// <summary>
        /// An IElement parent becomes ParentElement directly. A domain wrapper is unwrapped with
        /// GetInstance and passed back into this method, so a wrapper around an IElement ends in
        /// the first branch. Any other parent type returns null.
        /// </summary>
        protected override SatisfiesReqRship CreateEntity(RiaSession session, object parentEntity)
        {
            SatisfiesReqRship _entity = null;
            if(parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                _entity = new SatisfiesReqRship(session);
                _entity.ParentElement = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                _entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return _entity;
        }



        /// <summary>
        /// Mirrors CopyFromEntity for a stored revision. A null revision leaves the view data
        /// untouched: no default stereotype is set, and OwnerEntityId is never set.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassDiagramSatisfiesReqLinkSingleSemanticViewData resultViewData, 
                                                       object parentEntity, SatisfiesReqRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.SatisfiesReqRshipName = sourceEntity.Instance.Name;
                if (sourceEntity.Element != null)
                    resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
                    
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Requirement != null)
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
            }
        }
    }
}
