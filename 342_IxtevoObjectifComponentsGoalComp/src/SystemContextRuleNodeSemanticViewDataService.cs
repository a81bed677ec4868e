namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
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
  /// ViewDataService for SystemContextRuleNodeSemanticViewData 
  /// It copies properties from the entity to sourceViewDataes / from sourceViewDataes to entity.
  /// </summary>
  public class SystemContextRuleNodeSemanticViewDataService : EntityAndRevisionViewDataServiceBase<SystemContextRuleNodeSemanticViewData, SystemContextRule, SystemContextRuleRevision>
  {
    protected override void CopyFromEntity(RiaSession session, SystemContextRuleNodeSemanticViewData resultViewData, object parentEntity, SystemContextRule sourceEntity,
                                           Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        // START: generated do not edit:SystemContextRuleNodeSemanticViewDataService.CopyFromEntity
        resultViewData.Description = sourceEntity.Description;
        resultViewData.ExternalUri = sourceEntity.ExternalUri;
        resultViewData.IsNotWithinContext = sourceEntity.IsNotWithinContext;
        resultViewData.Name = sourceEntity.Instance.Name;
        // END: generated do not edit:SystemContextRuleNodeSemanticViewDataService.CopyFromEntity

        // START: generated presentation elements entity mapping:SystemContextRuleNodeSemanticViewDataService.CopyFromEntity:StereoTypeCompad13] 
        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }
        // END: generated presentation elements entity mapping:SystemContextRuleNodeSemanticViewDataService.CopyFromEntity:StereoTypeCompa213] 


        // START: generated element ownership region implement virtual OwnerEntityId assignment in CopyFromEntity:SystemContextRuleNodeSemanticViewDataService.CopyFromEntity
        if (sourceEntity.Parent != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
        }
        // OwnerEntityId is a foreign key to the owner, we need to check pattern too
        else if (sourceEntity.ParentAsPattern != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
        }
        // END: generated element ownership region implement virtual OwnerEntityId assignment in CopyFromEntity:SystemContextRuleNodeSemanticViewDataService.CopyFromEntity
      }
      else
      {
        // START: generated element ownership region implement virtual OwnerEntityId assignment in CopyFromEntity-else case:SystemContextRuleNodeSemanticViewDataService.CopyFromEntity
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
        // END: generated element ownership region implement virtual OwnerEntityId assignment in CopyFromEntity-else case:SystemContextRuleNodeSemanticViewDataService.CopyFromEntity
      }
    }

    protected override void CopyToEntity(RiaSession session, SystemContextRule targetEntity, SystemContextRuleNodeSemanticViewData sourceViewData)
    {
      if (sourceViewData.IsQueryOnly)
      {
        return;
      }

      // generated check for specifications:SystemContextRuleNodeSemanticViewDataService.CopyToEntity
      if (targetEntity.Name != sourceViewData.Name)
      {
        CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
      }

      // START: generated do not edit:SystemContextRuleNodeSemanticViewDataService.CopyToEntity
      targetEntity.Description = sourceViewData.Description;
      targetEntity.ExternalUri = sourceViewData.ExternalUri;
      targetEntity.IsNotWithinContext = sourceViewData.IsNotWithinContext;
      targetEntity.Instance.Name = sourceViewData.Name;
      // END: generated do not edit:SystemContextRuleNodeSemanticViewDataService.CopyToEntity

      // START: generated element ownership region Instance.StereoType:SystemContextRuleNodeSemanticViewDataService.CopyToEntity
      targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      // END: generated element ownership region Instance.StereoType:SystemContextRuleNodeSemanticViewDataService.CopyToEntity


      // extend:ViewDataService:CopyToEntityPostPart
      session.SaveOrUpdate(targetEntity);
    }

    protected override SystemContextRule CreateEntity(RiaSession session, object parentEntity)
    {
      SystemContextRule newElement = null;
      // START: generated element creation region - if parent is package:SystemContextRuleNodeSemanticViewDataService.CreateEntity
      if (parentEntity is IPackage)
      {
        IPackage parentPackage = (IPackage)parentEntity;
        newElement = new SystemContextRule(session);

        newElement.Parent = parentPackage;
      }
      // END: generated element creation region - if parent is package:SystemContextRuleNodeSemanticViewDataService.CreateEntity

      // START: generated element creation region - if parent is pattern:SystemContextRuleNodeSemanticViewDataService.CreateEntity
      else if (parentEntity is Pattern)
      {
        Pattern parentPattern = (Pattern)parentEntity;
        newElement = new SystemContextRule(session);

        newElement.ParentAsPattern = parentPattern;
      }
      // END: generated element creation region - if parent is pattern:SystemContextRuleNodeSemanticViewDataService.CreateEntity

      // START: generated element creation region: SystemContextRuleNodeSemanticViewDataService.CreateEntity
      else if (parentEntity is IElement)
      {
        IElement parentElement = (IElement)parentEntity;
        newElement = new SystemContextRule(session);

        newElement.Instance.Parent = parentElement;
      }

      // END: generated element creation region:SystemContextRuleNodeSemanticViewDataService.CreateEntity
      // IG:START: generated element creation region remote entity wrapper:SystemContextRuleNodeSemanticViewDataService.CreateEntity
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        newElement = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      // IG:END: generated element creation region remote entity wrapper:SystemContextRuleNodeSemanticViewDataService.CreateEntity
      return newElement;
    }

    protected override void CopyFromEntityRevision(RiaSession session, SystemContextRuleNodeSemanticViewData resultViewData, object parentEntity, SystemContextRuleRevision sourceEntity,
                                                   int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        // START: generated do not edit:SystemContextRuleNodeSemanticViewDataService.CopyFromEntity
        resultViewData.Description = sourceEntity.Description;
        resultViewData.ExternalUri = sourceEntity.ExternalUri;
        resultViewData.IsNotWithinContext = sourceEntity.IsNotWithinContext;
        resultViewData.Name = sourceEntity.Instance.Name;
        // END: generated do not edit:SystemContextRuleNodeSemanticViewDataService.CopyFromEntity

        // START: generated presentation elements entity mapping:SystemContextRuleNodeSemanticViewDataService.CopyFromEntity:StereoTypeComp215]
        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }
        // END: generated presentation elements entity mapping:SystemContextRuleNodeSemanticViewDataService.CopyFromEntity:StereoTypeComp215] 
      }
    }
  }
}
