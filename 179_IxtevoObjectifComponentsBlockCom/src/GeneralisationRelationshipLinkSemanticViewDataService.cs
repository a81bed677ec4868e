/*
 * Converts generalisation relationships, both current entities and revisions, into link view data
 * and writes edits back. The view data holds the client and server element ids, the stereotype and
 * the IsInvalid flag, and for live entities also an owner id taken from whichever parent reference
 * is set. CopyToEntity replaces the client, server and stereotype references from the submitted
 * ids and then saves. CreateEntity attaches a new relationship to the first owner kind the parent
 * matches.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
  public class GeneralisationRelationshipLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.GeneralisationRelationshipLinkSemanticViewData, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision>
  {
    protected override void CopyFromEntity(RiaSession session, GeneralisationRelationshipLinkSemanticViewData resultViewData, Object parentEntity, GeneralisationRelationship sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
    {
      if(sourceEntity != null)
      {
        // IsInvalid is copied unconditionally, while the client, server and stereotype fields are
        // each set only when the reference exists.
        resultViewData.IsInvalid = sourceEntity.IsInvalid;
        if(sourceEntity.Instance.ClientElement  != null)
        {
          resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
        }

        if(sourceEntity.Instance.StereoType  != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }

        if(sourceEntity.Instance.ServerElement  != null)
        {
          resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
        }

        // Parents are checked in the fixed order ParentBlock, ParentBlockValueType,
        // ParentBlockInterface, ParentFlowSpecification, ParentSignal, and the first non-null one
        // becomes the owner. Reordering these checks changes which id is reported when more than
        // one parent is set.
        if(sourceEntity.ParentBlock != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlock);
          return;
        }

        if(sourceEntity.ParentBlockValueType != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlockValueType);
          return;
        }

        if(sourceEntity.ParentBlockInterface != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlockInterface);
          return;
        }

        if(sourceEntity.ParentFlowSpecification != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentFlowSpecification);
          return;
        }

        if(sourceEntity.ParentSignal != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSignal);
          return;
        }

      }
      else if(parentEntity != null)
      {
        // Without a source entity, the parent passed in supplies the owner id.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(RiaSession session, GeneralisationRelationship targetEntity, GeneralisationRelationshipLinkSemanticViewData sourceViewData)
    {
      // Query-only view data skips the whole write, including the save.
      if (sourceViewData.IsQueryOnly == true) return;

      // A null stereotype id is set to the global GeneralisationRelationship stereotype and stored
      // back on the view data before the lookup below.
      if (sourceViewData.StereoTypeId == null) sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("GeneralisationRelationship"));
      // An existing name is kept; only a null name is replaced with an empty string.
      if(targetEntity.Name == null) targetEntity.Name = "";
      // Client and server are both overwritten from the view data's ids on every write, so the
      // link's ends follow the submitted ids whatever their current values.
      targetEntity.Instance.ClientElement = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>(session, sourceViewData.ClientElementId);

      targetEntity.Instance.ServerElement = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>(session, sourceViewData.ServerElementId);

      targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      targetEntity.IsInvalid = sourceViewData.IsInvalid;
      session.SaveOrUpdate(targetEntity);
    }

    protected override GeneralisationRelationship CreateEntity(RiaSession session, Object parentEntity)
    {
      GeneralisationRelationship resultEntity = null;

      // Specific owner kinds are tested before the general element type, and the first match sets
      // the matching parent reference. For example, a Block parent sets ParentBlock and returns
      // without reaching the later tests.
      if(parentEntity is Block)
      {
        Block parentModelElement = (Block)parentEntity;
        resultEntity = new GeneralisationRelationship(session);
        resultEntity.ParentBlock = parentModelElement;
        return resultEntity;
      }

      if(parentEntity is BlockValueType)
      {
        BlockValueType parentModelElement = (BlockValueType)parentEntity;
        resultEntity = new GeneralisationRelationship(session);
        resultEntity.ParentBlockValueType = parentModelElement;
        return resultEntity;
      }

      if(parentEntity is BlockInterface)
      {
        BlockInterface parentModelElement = (BlockInterface)parentEntity;
        resultEntity = new GeneralisationRelationship(session);
        resultEntity.ParentBlockInterface = parentModelElement;
        return resultEntity;
      }

      if(parentEntity is FlowSpecification)
      {
        FlowSpecification parentModelElement = (FlowSpecification)parentEntity;
        resultEntity = new GeneralisationRelationship(session);
        resultEntity.ParentFlowSpecification = parentModelElement;
        return resultEntity;
      }

      if(parentEntity is Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal)
      {
        Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal parentModelElement = (Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal)parentEntity;
        resultEntity = new GeneralisationRelationship(session);
        resultEntity.ParentSignal = parentModelElement;
        return resultEntity;
      }

      if(parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
      {
        Ixtevo.Objectif.Components.EntityComponent.Entities.IElement parentModelElement = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
        resultEntity = new GeneralisationRelationship(session);
         resultEntity.Instance.Parent = parentModelElement;
        return resultEntity;
      }

      // Wrappers are unwrapped and retried. A parent that matches none of the tests leaves the
      // result null, and a null parent reaches GetType here.
      if(typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return(resultEntity);
   }

    /// <summary>
    /// The revision reader copies the same link fields as CopyFromEntity but sets no owner id; a
    /// null revision leaves the view data as it was.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, GeneralisationRelationshipLinkSemanticViewData resultViewData, Object parentEntity, GeneralisationRelationshipRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
    {
      if(sourceEntity != null)
      {
        resultViewData.IsInvalid = sourceEntity.IsInvalid;
        if(sourceEntity.Instance.ClientElement  != null)
        {
          resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
        }

        if(sourceEntity.Instance.StereoType  != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }

        if(sourceEntity.Instance.ServerElement  != null)
        {
          resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
        }

      }
    }

  }
}
