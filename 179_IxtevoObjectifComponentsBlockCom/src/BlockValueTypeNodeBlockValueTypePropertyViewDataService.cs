/*
 * Converts BlockValueTypeProperty entities and their revisions into property view data, writes
 * edits back, and creates new properties under a parent. Reading copies the referenced block value
 * type's id and name, the stereotype id, name and hierarchy, the name, and for live entities the
 * owning value type's id. Writing applies only name and stereotype, filling defaults into the
 * incoming view data first, then saves. CreateEntity attaches the new property either as a block
 * value type's child or under a generic element. It unwraps domain wrappers recursively until one
 * of those cases matches.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices {
  public class BlockValueTypeNodeBlockValueTypePropertyViewDataService : EntityAndRevisionViewDataServiceBase<BlockValueTypeNodeBlockValueTypePropertyViewData, BlockValueTypeProperty, BlockValueTypePropertyRevision> {
    /// <summary>
    /// The typed BlockValueType reference is copied separately from the property's owner, so a
    /// property can report both the value type it uses and the value type that contains it.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, BlockValueTypeNodeBlockValueTypePropertyViewData resultViewData, object parentEntity, BlockValueTypeProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
      if (sourceEntity != null) {
        if (sourceEntity.BlockValueType != null) {
          resultViewData.BlockValueTypeId = EntityService.GetEntityId(session, sourceEntity.BlockValueType);
          resultViewData.BlockValueTypeName = sourceEntity.BlockValueType.Name;
        }
        if (sourceEntity.Instance.StereoType != null) {
          resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
        }
      }
      if (sourceEntity != null) {
        resultViewData.Name = sourceEntity.Instance.Name;
        if (sourceEntity.Instance.StereoType != null) {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }
        // OwnerEntityId comes from ParentBlockValueType. When sourceEntity is null, it falls back
        // to parentEntity's id instead.
        if (sourceEntity.ParentBlockValueType != null) {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlockValueType);
        }
      }
      else if (parentEntity != null) {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    /// <summary>
    /// Defaults are written into sourceViewData itself, so the caller's object is changed. A null
    /// Name becomes "", and a missing StereoTypeId becomes the id of the global stereotype named
    /// after the class, "BlockValueTypeProperty". BlockValueTypeId is not applied here.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, BlockValueTypeProperty targetEntity, BlockValueTypeNodeBlockValueTypePropertyViewData sourceViewData) {
      if (sourceViewData.Name == null) {
        sourceViewData.Name = "";
      }
      if (sourceViewData.StereoTypeId == null) {
        sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName(typeof(BlockValueTypeProperty).Name));
      }
      targetEntity.Instance.Name = sourceViewData.Name;
      // The stereotype is looked up again by id rather than taken from the view data's name. A
      // StereoTypeId supplied by the client therefore decides the result.
      targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// The checks run in order: BlockValueType, then IElement, then wrapper. A parent matching the
    /// first case sets ParentBlockValueType rather than Instance.Parent. If nothing matches, the
    /// result is null.
    /// </summary>
    protected override BlockValueTypeProperty CreateEntity(RiaSession session, object parentEntity) {
      BlockValueTypeProperty result = null;
      if (parentEntity is BlockValueType) {
        BlockValueType blockValueType = (BlockValueType)parentEntity;
        result = new BlockValueTypeProperty(session);
        result.ParentBlockValueType = blockValueType;
      }
      else if (parentEntity is IElement) {
        IElement element = (IElement)parentEntity;
        result = new BlockValueTypeProperty(session);
        result.Instance.Parent = element;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
        // The wrapper's instance is retried through the same checks, so nested wrappers unwrap one
        // level per call until a BlockValueType or IElement is reached.
        result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return result;
    }

    /// <summary>
    /// The revision path mirrors CopyFromEntity but never sets OwnerEntityId and ignores
    /// parentEntity.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, BlockValueTypeNodeBlockValueTypePropertyViewData resultViewData, object parentEntity, BlockValueTypePropertyRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
      if (sourceEntity != null) {
        if (sourceEntity.BlockValueType != null) {
          resultViewData.BlockValueTypeId = EntityService.GetEntityId(session, sourceEntity.BlockValueType);
          resultViewData.BlockValueTypeName = sourceEntity.BlockValueType.Name;
        }
        if (sourceEntity.Instance.StereoType != null) {
          resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
        }
      }
      if (sourceEntity != null) {
        resultViewData.Name = sourceEntity.Instance.Name;
        if (sourceEntity.Instance.StereoType != null) {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }
      }
    }
  }
}
