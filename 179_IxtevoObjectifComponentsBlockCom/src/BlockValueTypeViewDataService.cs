/*
 * Fills a block value type's view data from its entity and offers block value types as extra
 * children of other views. CopyFromEntity copies name, stereotype, element state and owner, and
 * attaches the child property collection. Depth and the known child counts decide whether property
 * items are fetched now or only counted for lazy loading. For a null entity it prepares blank view
 * data tied to the parent. The static LoadExtendingEntities is keyed by the parent view-data type
 * name and extension point, and yields each value type paired with the view-data type to build for
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class BlockValueTypeViewDataService : EntityViewDataServiceBase<BlockValueTypeViewData, BlockValueType>
    {
        #region methods
        protected override void CopyFromEntity(   RiaSession session,
                                                  BlockValueTypeViewData resultViewData,
                                                  object parentEntity,
                                                  BlockValueType sourceEntity, 
                                                  Type entityType, 
                                                  int depth, 
                                                  IEnumerable<Filter> filter,
                                                  ChildCounts childCounts)
        {
            IEnumerable<BlockValueTypeProperty> entITypeProps = new List<BlockValueTypeProperty>();

            if (sourceEntity != null)
            {
                // Items are fetched when depth is above zero or when no count is known for this
                // child collection. At depth 0 with a known count the list stays empty and only
                // the count reaches the lazy collection below.
                if ((depth > 0) || !(childCounts.GetChildCount("ChildBlockValueTypeProperties").HasValue))
                {
                    entITypeProps = GetItems<BlockValueTypeProperty>(session, sourceEntity.ChildBlockValueTypeProperties, "ChildBlockValueTypeProperties", filter);
                }
            }
            // Stays null when there is no source entity; it is only used on the non-null path.
            Nullable<long> entITypePropsCount = default(Nullable<long>);
            if (sourceEntity != null)
            {
                entITypePropsCount = childCounts.GetChildCount("ChildBlockValueTypeProperties");
            }

            if ((sourceEntity != null) && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are needed only at depth 1, for the next level's lazy
                // collections. At any other depth null is passed on.
                if (depth == 1)
                {
                    EntityId entityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The state view is queried from the existing instance with the same depth and
                // filter as this view.
                resultViewData.CurrentElementStateView = session.QueryViewData<CurrentElementStateViewData>(sourceEntity.Instance, entityType, depth, filter);


                // Depth 0 builds a collection from the count and whatever items were fetched.
                // Deeper levels pass the items with depth, filter and grandchild counts so each
                // property view can be filled in turn.
                if (depth == 0)
                {
                    resultViewData.ChildBlockValueTypeProperties
                        = session.QueryLazyViewDataCollection<BlockValueTypePropertyViewData>(entITypePropsCount, entITypeProps);
                }
                else
                {
                    resultViewData.ChildBlockValueTypeProperties
                        = session.QueryLazyViewDataCollection<BlockValueTypePropertyViewData>(entITypeProps, depth, filter, grandChildCounts);
                }


                // A package owner wins over a pattern owner. With neither, OwnerEntityId keeps
                // whatever value it had.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentAsPattern);
                }
            } 
            else
            {
                // With no source entity this is new view data. The owner comes from the parent
                // when one is given, and the state view is initialised rather than queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
                resultViewData.CurrentElementStateView = session.InitViewData<CurrentElementStateViewData>(parentEntity, entityType, depth, filter);

            }
        }

        /// <summary>
        /// Both checks run independently, and a parent matching neither yields nothing. Because
        /// this is an iterator, no query runs until the caller enumerates the result.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" &&
                parentEntity is IPackage)
            {
                // Each value type of the package passes through GetItems under the "ValueTypes"
                // name and the caller's filter.
                foreach (BlockValueType blockValueType in GetItems<BlockValueType>(session, ((IPackage)parentEntity).GetValueTypes(session), "ValueTypes", filter))
                {
                    yield return new KeyValuePair<object, Type>(blockValueType, typeof(BlockValueTypeViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" &&
                parentEntity is Pattern)
            {
                // Pattern value types are gathered the same way, under the
                // "PatternBlockValueTypes" name.
                foreach (BlockValueType blockValueType in GetItems<BlockValueType>(session, ((Pattern)parentEntity).GetPatternBlockValueTypes(session), "PatternBlockValueTypes", filter))
                {
                    yield return new KeyValuePair<object, Type>(blockValueType, typeof(BlockValueTypeViewData));
                }
            }
        }
        #endregion

    }
}
