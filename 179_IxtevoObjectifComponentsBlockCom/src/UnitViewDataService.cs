/*
 * Maps Unit entities to their view data and supplies that view data as extra children of package
 * and pattern views. CopyFromEntity copies the name, stereotype details, current element state and
 * owner from an existing unit. When no unit is given, it fills the owner and the initial element
 * state from the parent. LoadExtendingEntities is a static hook that, given a parent view type, an
 * extension point name and a parent entity, yields each unit's view data tagged with UnitViewData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class UnitViewDataService : EntityViewDataServiceBase<UnitViewData, Unit>
    {
        protected override void CopyFromEntity(RiaSession session, UnitViewData resultViewData, object parentEntity, 
            Unit sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childrenFetchDepth = Math.Max(0, depth - 1);
            // The hierarchy lookup needs both a unit and a stereotype; a unit without a stereotype
            // leaves the hierarchy, stereotype id and stereotype name unset.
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
                // Element state is queried at the full depth, not at the reduced child depth.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // The owner id comes from the package when one is set, else from the pattern; a
                // unit with neither keeps the default owner id.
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
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        /// <summary>
        /// Both blocks need the extension point named "AdditionalChildren" and compare the parent
        /// view type by its full name string. Results are produced lazily, one pair per item
        /// returned by GetItems, and when nothing matches the sequence is empty.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType,
            string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData") && (extensionPointName == "AdditionalChildren") && (parentEntity is IPackage))
            {
                IEnumerable<Unit> units = ((IPackage)parentEntity).GetUnits(session);
                foreach (var viewData in GetItems<Unit>(session, units, "Units", filter))
                {
                    yield return new KeyValuePair<object, Type>(viewData, typeof(UnitViewData));
                }
            }
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData") && (extensionPointName == "AdditionalChildren") && (parentEntity is Pattern))
            {
                // Pattern units use their own query and name string, separate from the package
                // case above.
                IEnumerable<Unit> units = ((Pattern)parentEntity).GetPatternUnits(session);
                foreach (var viewData in GetItems<Unit>(session, units, "PatternUnits", filter))
                {
                    yield return new KeyValuePair<object, Type>(viewData, typeof(UnitViewData));
                }
            }
          
        }
    }
}
