namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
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
  /// ViewDataService for SystemContextRuleNodeDialogData
  /// It copies properties from the entity to sourceViewDataes / from sourceViewDataes to entity.
  /// </summary>
  public class SystemContextRuleNodeDialogDataService : EntityViewDataServiceBase<SystemContextRuleNodeDialogData, SystemContextRuleNode>
  {
    protected override void CopyFromEntity(RiaSession session, SystemContextRuleNodeDialogData resultViewData, object parentEntity, SystemContextRuleNode sourceEntity, 
                                           Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int newDepth = Math.Max(0, depth - 1);
      var newParent = parentEntity;
      if (parentEntity != null)
      {
        IElement parentElement = ((IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;
        if (parentElement is IPackage)
        {
          newParent = parentElement;
        }
        else if (parentElement is Pattern)
        {
          newParent = parentElement;
        }
        else
        {
          throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
        }
      }
      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          var resultEntityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, resultEntityId);
        }
        
        // START: generated do not edit:SystemContextRuleNodeDialogDataService.CopyFromEntity
        resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
        resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
        resultViewData.Width = sourceEntity.Instance.Width;
        resultViewData.X = sourceEntity.Instance.X;
        resultViewData.Y = sourceEntity.Instance.Y;
        resultViewData.Height = sourceEntity.Instance.Height;
        // END: generated do not edit:SystemContextRuleNodeDialogDataService.CopyFromEntity

        // START: generated class mappings:SystemContextRuleNodeDialogDataService.CopyFromEntity:SemanticElement
        if (sourceEntity.SystemContextRule != null)
        {
          resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<SystemContextRuleDialogData>(session, sourceEntity.SystemContextRule, newDepth, filter, grandChildCounts);
        }
        // END: generated class mappings:SystemContextRuleNodeDialogDataService.CopyFromEntity:SemanticElement

        // START: generated element ownership region implement virtual OwnerEntityId assignment in CopyFromEntity:SystemContextRuleNodeDialogDataService.CopyFromEntity
        if (sourceEntity.SystemContextDiagram != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
          return;
        }
        // END: generated element ownership region implement virtual OwnerEntityId assignment in CopyFromEntity:SystemContextRuleNodeDialogDataService.CopyFromEntity
      }
      else 
      {
        // START: generated element ownership region implement virtual OwnerEntityId assignment in CopyFromEntity-else case:SystemContextRuleNodeDialogDataService.CopyFromEntity
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
        // END: generated element ownership region implement virtual OwnerEntityId assignment in CopyFromEntity-else case:SystemContextRuleNodeDialogDataService.CopyFromEntity

        // START: generated class mappings:SystemContextRuleNodeDialogDataService.CopyFromEntity:SemanticElement-else case
        resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<SystemContextRuleDialogData>(session, newParent, newDepth, filter);
        // END: generated class mappings:SystemContextRuleNodeDialogDataService.CopyFromEntity:SemanticElement-else case
      }
    }

    protected override void CopyToEntity(RiaSession session, SystemContextRuleNode targetEntity, SystemContextRuleNodeDialogData sourceViewData)
    {
     // START: generated OCC check code snippet:SystemContextRuleNodeDialogDataService.CopyToEntity
      if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
      {
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      }
      // END: generated OCC check code snippet:SystemContextRuleNodeDialogDataService.CopyToEntity

      // START: generated element ownership region - setting presentation to ...ViewDataService.CopyToEntity
      targetEntity.Instance.Name = string.Empty;
      targetEntity.Instance.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "SystemContextRuleNode");
      targetEntity.Instance.Owner = (EntityService.QueryEntity(session, sourceViewData.OwnerEntityId) as AbstractDomainEntityWrapper).GetInstance() as IElement;
      // END: generated element ownership region - setting presentation to ...ViewDataService.CopyToEntity
      
      // START: generated element diagram entity mapping:SystemContextRuleNodeDialogDataService.CopyToEntity:Name=SystemContextRuleNode
      // START: generated do not edit:SystemContextRuleNodeDialogDataService.CopyToEntity
      targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
      targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
      targetEntity.Instance.Width = sourceViewData.Width;
      targetEntity.Instance.X = sourceViewData.X;
      targetEntity.Instance.Y = sourceViewData.Y;
      targetEntity.Instance.Height = sourceViewData.Height;
      // END: generated do not edit:SystemContextRuleNodeDialogDataService.CopyToEntity
      // END: generated element diagram entity mapping:SystemContextRuleNodeDialogDataService.CopyToEntity:Name=SystemContextRuleNode

      // START: generated class mappings:SystemContextRuleNodeDialogDataService.CopyToEntity:SemanticElement

      if (sourceViewData.SemanticElement == null)
      {
        targetEntity.SystemContextRule = null;
      }
      else
      {
        if (sourceViewData.SemanticElement.IsTransient == true)
        {
          // insert
          EntityId tempEntityID = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
          targetEntity.SystemContextRule = EntityService.QueryEntity<SystemContextRule>(session, tempEntityID);
        }
        else
        {
          // update or check for change in assignment
          if (targetEntity.SystemContextRule == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.SystemContextRule))
          {
            targetEntity.SystemContextRule = EntityService.QueryEntity<SystemContextRule>(session, sourceViewData.SemanticElement.EntityId);
          }
          ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
        }
      }
      // END: generated class mappings:SystemContextRuleNodeDialogDataService.CopyToEntity:SemanticElement

      // extend:ViewDataService:CopyToEntityPostPart
      session.SaveOrUpdate(targetEntity);
    }

    protected override SystemContextRuleNode CreateEntity(RiaSession session, object parentEntity)
    {
      SystemContextRuleNode newElement = null;
      // START: generated element creation region - if parent is a diagramm:SystemContextRuleNodeDialogDataService.CreateEntity
      if (parentEntity is SystemContextDiagram)
      {
        SystemContextDiagram parentDiagram = (SystemContextDiagram)parentEntity;
        newElement = new SystemContextRuleNode(session);

        newElement.SystemContextDiagram = parentDiagram;
      }
      // END: generated element creation region - if parent is a diagramm:SystemContextRuleNodeDialogDataService.CreateEntity
      // START: generated element creation region:SystemContextRuleNodeDialogDataService.CreateEntity
      else if (parentEntity is IElement)
      {
        IElement parentElement = (IElement)parentEntity;
        newElement = new SystemContextRuleNode(session);

        newElement.Instance.Parent = parentElement;
      }
      // END: generated element creation region:SystemContextRuleNodeDialogDataService.CreateEntity
      // IG:START: generated element creation region remote entity wrapper:SystemContextRuleNodeDialogDataService.CreateEntity
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        newElement = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      // IG:END: generated element creation region remote entity wrapper:SystemContextRuleNodeDialogDataService.CreateEntity
      return newElement;
    }
  }
}
