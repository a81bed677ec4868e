/*
 * Fills the view data for a standard port node from either a StandardPort entity or a
 * StandardPortRevision. Both paths copy the port's name and, when a stereotype is set, its id,
 * name and hierarchy. Only the live-entity path also sets OwnerEntityId: from the port's Block, or
 * from parentEntity when no source entity is given. No write-back or creation logic is defined
 * here, so this class only reads into view data.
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
  public class BlockNodeStandardPortViewDataService : EntityAndRevisionViewDataServiceBase<BlockNodeStandardPortViewData, StandardPort, StandardPortRevision> {
    /// <summary>
    /// When sourceEntity is null, the only field filled is OwnerEntityId, taken from parentEntity,
    /// and name and stereotype fields keep their defaults.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, BlockNodeStandardPortViewData resultViewData, object parentEntity, StandardPort sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
      // The stereotype hierarchy is resolved through the session before the plain fields, in its
      // own null-guarded check, so a port without a stereotype leaves it unset.
      if (sourceEntity != null && sourceEntity.Instance.StereoType != null) {
        resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
      }
      if (sourceEntity != null) {
        resultViewData.Name = sourceEntity.Instance.Name;
        if (sourceEntity.Instance.StereoType != null) {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }
        // The owner comes only from Block here. If Block is null, OwnerEntityId stays unset and
        // parentEntity is not consulted.
        if (sourceEntity.Block != null) {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
        }
      }
      else if (parentEntity != null) {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    /// <summary>
    /// Unlike the live-entity path, a revision never sets OwnerEntityId, and a null revision leaves
    /// the view data untouched.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, BlockNodeStandardPortViewData resultViewData, object parentEntity, StandardPortRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
      if (sourceEntity != null && sourceEntity.Instance.StereoType != null) {
        resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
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
