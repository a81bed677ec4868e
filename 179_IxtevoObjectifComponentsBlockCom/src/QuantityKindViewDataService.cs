/*
 * Maps QuantityKind entities to their view data and supplies that view data as extra children of
 * package and pattern views. CopyFromEntity fills the name, stereotype details, element state and
 * owner from an existing entity. For a new one, it fills the owner and the initial element state
 * from the parent. LoadExtendingEntities is a static hook that checks the parent view type,
 * extension point and parent entity, then returns each quantity kind's view data paired with
 * QuantityKindViewData.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class QuantityKindViewDataService : EntityViewDataServiceBase<QuantityKindViewData, QuantityKind>
    {
        protected override void CopyFromEntity(RiaSession session, QuantityKindViewData resultViewData,
            object parentEntity, QuantityKind sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childrenFetchDepth = Math.Max(0, depth - 1);
            // The stereotype hierarchy is filled only when the entity has a stereotype; otherwise
            // it keeps its default.
            if ((sourceEntity != null) && (sourceEntity.Instance.StereoType != null))
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {


                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    var grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                    }
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // The package takes precedence over the pattern for the owner id; when neither is
                // set, the owner id is not assigned.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                // With no source entity, the parent supplies the owner id and the initial element
                // state.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        /// <summary>
        /// Parent view types are matched by their full type name text, so renaming those classes
        /// stops these children from appearing. As an iterator it does no work until it is
        /// enumerated. The two checks are independent, so a parent meeting both would yield both
        /// lists.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType,
            string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData") && (extensionPointName == "AdditionalChildren") && (parentEntity is IPackage))
            {
                IEnumerable<QuantityKind> quantityKinds = ((IPackage)parentEntity).GetQuantityKinds(session);
                foreach (var viewData in GetItems<QuantityKind>(session, quantityKinds, "QuantityKinds", filter))
                {
                    yield return new KeyValuePair<object, Type>(viewData, typeof(QuantityKindViewData));
                }
            }
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData") && (extensionPointName == "AdditionalChildren") && (parentEntity is Pattern))
            {
                // Pattern quantity kinds come from a separate query and are passed to GetItems
                // with a different name string from the package case.
                IEnumerable<QuantityKind> quantityKinds = ((Pattern)parentEntity).GetPatternQuantityKinds(session);
                foreach (var viewData in GetItems<QuantityKind>(session, quantityKinds, "PatternQuantityKinds", filter))
                {
                    yield return new KeyValuePair<object, Type>(viewData, typeof(QuantityKindViewData));
                }
            }
        }
    }
}
