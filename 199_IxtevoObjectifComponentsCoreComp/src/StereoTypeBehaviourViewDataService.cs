using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices {

  /// <summary>
  /// Data service for StereoTypeBehaviourViewData.
  /// </summary>
  public class StereoTypeBehaviourViewDataService : EntityViewDataServiceBase<StereoTypeBehaviourViewData, StereoTypeBehaviour> {

    /// <summary>
    /// Copies the data from the viewdatas..
    /// </summary>
    /// <param name="session">The session.</param>
    /// <param name="resultViewData">The viewdata to be filled with the data.</param>
    /// <param name="parentEntity">The parent entity.</param>
    /// <param name="sourceEntity">The source entity.</param>
    /// <param name="entityType">Type of the entity.</param>
    /// <param name="depth">The depth.</param>
    /// <param name="filter">The filter.</param>
    protected override void CopyFromEntity(RiaSession session, StereoTypeBehaviourViewData resultViewData, object parentEntity, StereoTypeBehaviour sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
      // Children are read one level shallower; the floor of 0 keeps a depth of 0 from turning
      // negative, so depth 0 gives 0 and depth 3 gives 2.
      int childDepth = Math.Max(0, (depth - 1));
      // When there is no source entity, the parent is handed on as context, so the stereotype view
      // data is initialised against the owner instead of a default instance.
      object context = parentEntity; // Used in entity lookup in case that sourceEntity is a default instance

      if (sourceEntity != null) {
        GrandChildCounts grandChildCounts = null;

        // Grandchild counts are only gathered at the top level (depth 1), because they need an
        // extra query; at any other depth null is passed on.
        if (depth == 1) {
          EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, entityId);
        }

        // StereoType
        if (sourceEntity.StereoType != null) {
          // The grandchild counts apply only when the query runs at depth 1; at other depths the
          // stereotype gets null.
          resultViewData.StereoType = ViewDataServiceFactory.QueryViewData<BehaviourContextStereoTypeViewData>(session, sourceEntity.StereoType, childDepth, filter, grandChildCounts);
        }

        // set the owner (is not set correctly by Factory)
        if (sourceEntity.StateMachine != null) {
          // The owner comes from the state machine; when that is null, OwnerEntityId keeps
          // whatever the factory put there.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StateMachine);
        }
      } else {
        // set the owner (is not set correctly by Factory)
        if (parentEntity != null) {
          // A new, unsaved behaviour takes its owner from the parent it is being created under.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        // StereoType
        resultViewData.StereoType = ViewDataServiceFactory.InitViewData<BehaviourContextStereoTypeViewData>(session, context, childDepth, filter);
      }
    }
  } // class StereoTypeBehaviourViewDataService
} // namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
