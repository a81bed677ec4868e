/*
 * Maps a CustomizedViewTypeComposition entity to and from CustomizedViewTypeCompositionViewData.
 * Reading takes the manual-composition flag and navigation path from the remote view type
 * composition. It asks the child view type's tree query service whether the composition can be a
 * source or a target, and loads the child customized view type one level shallower. Writing saves
 * the composition, then either inserts a transient child under it or reloads and updates the
 * existing one, and saves again. CreateEntity attaches a new composition to its parent.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices
{
    public class CustomizedViewTypeCompositionViewDataService : EntityViewDataServiceBase<CustomizedViewTypeCompositionViewData, CustomizedViewTypeComposition>
    {
      protected override void CopyFromEntity(RiaSession session, CustomizedViewTypeCompositionViewData resultViewData, object parentEntity, CustomizedViewTypeComposition sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
      {
        // The child view type is loaded at depth minus one, never below zero: depth 1 gives 0.
        var nextDepth = Math.Max(0, depth - 1);
        var nextParentEntity = parentEntity;

        if (sourceEntity != null)
        {
          // Remote ExtendedProperty
          var cvtComposition = sourceEntity.GetViewTypeComposition(session);
          if (cvtComposition != null)
          {
            resultViewData.IsManualComposition = cvtComposition.IsManualComposition;

            // The navigation path and its localization key are set only when the parent customized
            // view type does not hang directly under a package.
            if (sourceEntity.ParentCustomizedViewType.ParentAsPackage == null)
            {
              resultViewData.NavigationPath = cvtComposition.ChildRoleName;
              resultViewData.NavigationPathLocalizationKey = ViewTypeCompositionUtils.GetNavigationPathLocalizationKey(cvtComposition, session);
            }

            ITreeQueryService ts = null;
            if (sourceEntity.ChildCustomizedViewType != null)
            {
              var nextViewType = sourceEntity.ChildCustomizedViewType.GetViewType(session);
              // If no service is found, ts stays null. The cast below then yields null and both
              // ManualViewTypeComposition flags keep their defaults.
              TreeQueryServiceFactory.TryGetTreeQueryService(session, nextViewType.FullyQualifiedName, out ts);
            }
            var tgs = ts as TreeGridServiceBase;
            // Only services deriving from TreeGridServiceBase can answer the source and target
            // questions.
            if (tgs != null)
            {
              resultViewData.ManualViewTypeCompositionCanBeSource = tgs.ManualViewTypeCompositionCanBeSource(cvtComposition);
              resultViewData.ManualViewTypeCompositionCanBeTarget = tgs.ManualViewTypeCompositionCanBeTarget(cvtComposition);
            }
          }
        }

        // composition exists
        if (sourceEntity != null)
        {
          // As with child view types, grand child counts exist only at depth 1 and are passed to
          // the child query.
          GrandChildCounts grandChildCounts = null;
          // First level of composition
          if (depth == 1)
          {
            var entityId = EntityService.GetEntityId(session, sourceEntity);
            grandChildCounts = GetGrandChildCounts(session, entityId);
          }

          resultViewData.CompositionUuid = sourceEntity.CompositionUuid;
          resultViewData.CustomizedCompositionUuid = sourceEntity.CustomizedCompositionUuid;
          if (sourceEntity.ChildCustomizedViewType != null)
          {
            resultViewData.ChildCustomizedViewType = ViewDataServiceFactory.QueryViewData<ChildCustomizedViewTypeViewData>(
              session,
              sourceEntity.ChildCustomizedViewType,
              nextDepth,
              filter,
              grandChildCounts);
          }

          if (sourceEntity.Owner != null)
          {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
          }
        }
        else
        {
          if (parentEntity != null)
          {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
          }

          // With no entity, an initialised child view data is created against the same parent
          // entity, so the result still carries a ChildCustomizedViewType.
          resultViewData.ChildCustomizedViewType = ViewDataServiceFactory.InitViewData<ChildCustomizedViewTypeViewData>(
            session,
            nextParentEntity,
            nextDepth,
            filter);
        }
      }

      /// <summary>
      /// Name and StereoType are defaulted and the composition is saved before the child is
      /// handled. A final SaveOrUpdate stores the child reference.
      /// </summary>
      protected override void CopyToEntity(RiaSession session, CustomizedViewTypeComposition targetEntity, CustomizedViewTypeCompositionViewData sourceViewData)
      {
        if (targetEntity.Name == null)
        {
          targetEntity.Name = "";
        }

        if (targetEntity.StereoType == null)
        {
          targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(CustomizedViewTypeComposition));
        }
        session.SaveOrUpdate(targetEntity);

        targetEntity.CompositionUuid = sourceViewData.CompositionUuid;
        targetEntity.CustomizedCompositionUuid = sourceViewData.CustomizedCompositionUuid;

        if (sourceViewData.ChildCustomizedViewType == null)
        {
          // A null child in the view data clears the reference on the entity.
          targetEntity.ChildCustomizedViewType = null;
        }
        else
        {
          // Transient ChildCustomizedViewType must be saved separatly
          if (sourceViewData.ChildCustomizedViewType.IsTransient)
          {
            // A transient child with no owner is assigned the composition as owner. If the
            // composition itself is transient, it is saved first so that it has an id to give.
            if (sourceViewData.ChildCustomizedViewType.OwnerEntityId == null)
            {
              if (targetEntity.IsEntityTransient)
              {
                // Save composition before ChildCustomizedViewType
                session.Save(targetEntity);
              }

              sourceViewData.ChildCustomizedViewType.OwnerEntityId = EntityService.GetEntityId(session, targetEntity);
            }

            // The insert returns the new child's id, and that id is used to load the entity and
            // assign it to the composition.
            var childCvtId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ChildCustomizedViewType);

            targetEntity.ChildCustomizedViewType = EntityService.QueryEntity<CustomizedViewType>(session, childCvtId);
          }
          else
          {
            // If transient, then Session.Save/SaveOrUpdate creates a new instance that doesn't have OwnerEntityId.
            // This causes CopyToEntity to fail with a NullReference exception when ChildCustomizedViewType attempts to
            // build FullyQualifiedName.
            if (targetEntity.ChildCustomizedViewType == null || sourceViewData.ChildCustomizedViewType.EntityId != EntityService.GetEntityId(session, targetEntity.ChildCustomizedViewType))
            {
              targetEntity.ChildCustomizedViewType = EntityService.QueryEntity<CustomizedViewType>(session, sourceViewData.ChildCustomizedViewType.EntityId);
            }

            ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ChildCustomizedViewType);
          }
        }

        session.SaveOrUpdate(targetEntity);
      }

      /// <summary>
      /// A CustomizedViewType parent is checked before IElement, and a wrapper is unwrapped and
      /// dispatched again. If no branch matches, null is returned.
      /// </summary>
      protected override CustomizedViewTypeComposition CreateEntity(RiaSession session, object parentEntity)
      {
        CustomizedViewTypeComposition e = null;
        if (parentEntity is CustomizedViewType)
        {
          var parentCVT = (CustomizedViewType)parentEntity;
          e = new CustomizedViewTypeComposition();
          e.ParentCustomizedViewType = parentCVT;
        }
        else if (parentEntity is IElement)
        {
          var parentElement = (IElement)parentEntity;
          e = new CustomizedViewTypeComposition();
          parentElement.AddItemToOwnedElements(e);
        }
        else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        {
          e = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        }
            
        return e;
      }

  }
}
