namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
  using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
  using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
  using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
  using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
  using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServiceInterface;
  using Ixtevo.RiaFramework.RiaViewData;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// ViewDataService for SystemContextElementNodeViewData
  /// It copies properties from the entity to sourceViewDataes / from sourceViewDataes to entity.
  /// </summary>
  public class SystemContextElementNodeViewDataService : EntityAndRevisionViewDataServiceBase<SystemContextElementNodeViewData, SystemContextElementNode, SystemContextElementNodeRevision>
  {
    protected override void CopyFromEntity(RiaSession session, SystemContextElementNodeViewData resultViewData, object parentEntity, SystemContextElementNode sourceEntity,
                                           Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int newDepth = Math.Max(0, depth - 1);
      var newParent = parentEntity;
      if (sourceEntity != null)
      {
        if (sourceEntity.SystemContextElement != null)
        {
          resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.SystemContextElement.Instance, session);
        }
        
        GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          var resultEntityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, resultEntityId);
        }
        
        // START: generated do not edit:SystemContextElementNodeViewDataService.CopyFromEntity
        resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
        resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
        resultViewData.Width = sourceEntity.Instance.Width;
        resultViewData.X = sourceEntity.Instance.X;
        resultViewData.Y = sourceEntity.Instance.Y;
        resultViewData.Height = sourceEntity.Instance.Height;
        resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
        // END: generated do not edit:SystemContextElementNodeViewDataService.CopyFromEntity

        // START: generated element diagram entity mapping:SystemContextElementNodeViewDataService.CopyFromEntity:Name=SystemContextElementNode

        // START: generated presentation elements entity mapping:SystemContextElementNodeViewDataService.CopyFromEntity:StereoTypeComp] 
        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }
        // END: generated presentation elements entity mapping:SystemContextElementNodeViewDataService.CopyFromEntity:StereoTypeCompdfaf] 

        // START: generated class mappings:SystemContextElementNodeViewDataService.CopyFromEntity:SystemContextElement
        if (sourceEntity.SystemContextElement != null)
        {
          resultViewData.SystemContextElement = ViewDataServiceFactory.QueryViewData<SystemContextElementNodeSemanticViewData>(session, sourceEntity.SystemContextElement, newDepth, filter, grandChildCounts);
        }
        // END: generated class mappings:SystemContextElementNodeViewDataService.CopyFromEntity:SystemContextElement

        // START: generated element ownership region implement virtual OwnerEntityId assignment in CopyFromEntity:SystemContextElementNodeViewDataService.CopyFromEntity
        if (sourceEntity.SystemContextDiagram != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
          return;
        }
        // END: generated element ownership region implement virtual OwnerEntityId assignment in CopyFromEntity:SystemContextElementNodeViewDataService.CopyFromEntity
      }
      else 
      {
        // START: generated element ownership region implement virtual OwnerEntityId assignment in CopyFromEntity-else case:SystemContextElementNodeViewDataService.CopyFromEntity
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
        // END: generated element ownership region implement virtual OwnerEntityId assignment in CopyFromEntity-else case:SystemContextElementNodeViewDataService.CopyFromEntity
        
        // START: generated element diagram entity mapping:SystemContextElementNodeViewDataService.CopyFromEntity:Name=SystemContextElementNode-else case

        // START: generated class mappings:SystemContextElementNodeViewDataService.CopyFromEntity:SystemContextElement-else case
        resultViewData.SystemContextElement = ViewDataServiceFactory.InitViewData<SystemContextElementNodeSemanticViewData>(session, newParent, newDepth, filter);
        // END: generated class mappings:SystemContextElementNodeViewDataService.CopyFromEntity:SystemContextElement-else case
      }
    }


    protected override void CopyToEntity(RiaSession session, SystemContextElementNode targetEntity, SystemContextElementNodeViewData sourceViewData)
    {
     // START: generated OCC check code snippet:SystemContextElementNodeViewDataService.CopyToEntity
      if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
      {
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      }
      // END: generated OCC check code snippet:SystemContextElementNodeViewDataService.CopyToEntity

      // START: generated element ownership region - setting presentation to ...ViewDataService.CopyToEntity
      sourceViewData.StereoTypeId = EntityService.GetEntityId(session, SessionExtension.GetGlobalStereoTypeByName(session,"SystemContextElementNode"));
      targetEntity.Name = string.Empty;
      targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      // END: generated element ownership region - setting presentation to ...ViewDataService.CopyToEntity
      
      // START: generated element diagram entity mapping:SystemContextElementNodeViewDataService.CopyToEntity:Name=SystemContextElementNode
      // START: generated do not edit:SystemContextElementNodeViewDataService.CopyToEntity
      targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
      targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
      targetEntity.Instance.Width = sourceViewData.Width;
      targetEntity.Instance.X = sourceViewData.X;
      targetEntity.Instance.Y = sourceViewData.Y;
      targetEntity.Instance.Height = sourceViewData.Height;
      // END: generated do not edit:SystemContextElementNodeViewDataService.CopyToEntity

      // START: generated element ownership region Instance.StereoType:SystemContextElementNodeViewDataService.CopyToEntity
      targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      // END: generated element ownership region Instance.StereoType:SystemContextElementNodeViewDataService.CopyToEntity

      // START: generated do not edit:SystemContextElementNodeViewDataService.CopyToEntity
      targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
      // END: generated do not edit:SystemContextElementNodeViewDataService.CopyToEntity
      // END: generated element diagram entity mapping:SystemContextElementNodeViewDataService.CopyToEntity:Name=SystemContextElementNode

      // START: generated class mappings:SystemContextElementNodeViewDataService.CopyToEntity:SystemContextElement

      if (sourceViewData.SystemContextElement == null)
      {
        targetEntity.SystemContextElement = null;
      }
      else
      {
        if (sourceViewData.SystemContextElement.IsTransient == true)
        {
          // insert
          EntityId tempEntityID = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SystemContextElement);
          targetEntity.SystemContextElement = EntityService.QueryEntity<SystemContextElement>(session, tempEntityID);
        }
        else
        {
          // update or check for change in assignment
          if (targetEntity.SystemContextElement == null || sourceViewData.SystemContextElement.EntityId != EntityService.GetEntityId(session, targetEntity.SystemContextElement))
          {
            targetEntity.SystemContextElement = EntityService.QueryEntity<SystemContextElement>(session, sourceViewData.SystemContextElement.EntityId);
          }
          ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SystemContextElement);
        }
      }
      // END: generated class mappings:SystemContextElementNodeViewDataService.CopyToEntity:SystemContextElement

      // extend:ViewDataService:CopyToEntityPostPart
      session.SaveOrUpdate(targetEntity);
    }

    protected override SystemContextElementNode CreateEntity(RiaSession session, object parentEntity)
    {
      SystemContextElementNode newElement = null;
      // START: generated element creation region - if parent is a diagramm:SystemContextElementNodeViewDataService.CreateEntity
      if (parentEntity is SystemContextDiagram)
      {
        SystemContextDiagram parentDiagram = (SystemContextDiagram)parentEntity;
        newElement = new SystemContextElementNode(session);

        newElement.SystemContextDiagram = parentDiagram;
      }
      // END: generated element creation region - if parent is a diagramm:SystemContextElementNodeViewDataService.CreateEntity
      // START: generated element creation region:SystemContextElementNodeViewDataService.CreateEntity
      else if (parentEntity is IElement)
      {
        IElement parentElement = (IElement)parentEntity;
        newElement = new SystemContextElementNode(session);

        newElement.Instance.Parent = parentElement;
      }
      // END: generated element creation region:SystemContextElementNodeViewDataService.CreateEntity
      // IG:START: generated element creation region remote entity wrapper:SystemContextElementNodeViewDataService.CreateEntity
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        newElement = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      // IG:END: generated element creation region remote entity wrapper:SystemContextElementNodeViewDataService.CreateEntity
      return newElement;
    }

    protected override void CopyFromEntityRevision(RiaSession session, SystemContextElementNodeViewData resultViewData, object parentEntity, SystemContextElementNodeRevision sourceEntity,
                                                   int depth, IEnumerable<Filter> filter)
    {
      int newDepth = Math.Max(0, depth - 1);
      if (sourceEntity != null)
      {
        if (sourceEntity.SystemContextElement != null)
        {
          resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.SystemContextElement.Instance, session);
        }
        
        GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          var resultEntityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, resultEntityId);
        }
        
        // START: generated do not edit:SystemContextElementNodeViewDataService.CopyFromEntity
        resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
        resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
        resultViewData.Width = sourceEntity.Instance.Width;
        resultViewData.X = sourceEntity.Instance.X;
        resultViewData.Y = sourceEntity.Instance.Y;
        resultViewData.Height = sourceEntity.Instance.Height;
        resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
        // END: generated do not edit:SystemContextElementNodeViewDataService.CopyFromEntity

        // START: generated element diagram entity mapping:SystemContextElementNodeViewDataService.CopyFromEntity:Name=SystemContextElementNode

        // START: generated presentation elements entity mapping:SystemContextElementNodeViewDataService.CopyFromEntity:StereoTypeCompaevas]
        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }
        // END: generated presentation elements entity mapping:SystemContextElementNodeViewDataService.CopyFromEntity:StereoTypeCofae] 

        // START: generated class mappings:SystemContextElementNodeViewDataService.CopyFromEntity:SystemContextElement
        if (sourceEntity.SystemContextElement != null)
        {
          resultViewData.SystemContextElement = ViewDataServiceFactory.QueryViewData<SystemContextElementNodeSemanticViewData>(session, sourceEntity.SystemContextElement, newDepth, filter, grandChildCounts);
        }
        // END: generated class mappings:SystemContextElementNodeViewDataService.CopyFromEntity:SystemContextElement
      }
    }
  }
}
