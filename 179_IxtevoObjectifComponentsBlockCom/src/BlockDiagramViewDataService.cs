using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Service used for loading and saving BlockDiagramViewData.
    /// </summary>
    public class BlockDiagramViewDataService : EntityViewDataServiceBase<BlockDiagramViewData, BlockDiagram>
    {
        #region Data loading
        /// <summary>
        /// Copies the part of the source entity that is included in the specified ViewData to the specified ViewData.
        /// </summary>
        /// <param name="session">RiaSession connecting to the database</param>
        /// <param name="resultViewData">The result ViewData in which to store relevant data from the Source Entity</param>
        /// <param name="parentEntity">The parent Entity of the Entity in the Source ViewData if needed</param>
        /// <param name="sourceEntity">The Entity from which the intended data of the ViewData shall be retrieved</param>
        /// <remarks>Do not call this method directly, call FillViewData on the RiaSession instead. The RiaSession will
        /// check if the ViewData has already been loaded and will retrieve the data from the Entity if needed.</remarks>
        protected override void CopyFromEntity(RiaSession session, BlockDiagramViewData resultViewData,
                                               object parentEntity, BlockDiagram sourceEntity, Type entityType, int depth,
                                               IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            // depth counts remaining levels of child loading; clamping at zero keeps it from going
            // negative when depth is already 0.
            int depthAfterOperation = Math.Max(0, depth - 1);

            // Starts as an empty list so the AdditionalChildren collection is built from an empty
            // sequence, never null, when there is no source entity.
            IEnumerable<KeyValuePair<object, Type>> lazyAdditionalChildren = new List<KeyValuePair<Object, Type>>();


            Dictionary<string, long> additionalChildrenSubCounts = null;

            // With depth left, extending children are loaded in full; at depth 0 only their counts
            // are taken so the client can load them lazily later.
            if (sourceEntity != null && depth > 0)
            {
                lazyAdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<BlockDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                // Stays null on the depth-above-zero branch, so the lazy collection below receives
                // no sub-counts there.
                additionalChildrenSubCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                lazyAdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<BlockDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }

            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1, the last level whose children are
                // loaded, so the client still learns how many items lie below them.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, lazyAdditionalChildren, depth, filter, grandChildCounts, additionalChildrenSubCounts);
                // A diagram is owned either by a package or by a pattern; the package wins if both
                // are set, and neither leaves OwnerEntityId unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else // Create new
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        #endregion

        #region HandleExtensions
        /// <summary>
        /// Loads extending entities including extensions from other modules.
        /// </summary>
        /// <param name="session">A RiaSession object</param>
        /// <param name="parentViewDataType">The type of the parent ViewData</param>
        /// <param name="extensionPointName">The name of the extension</param>
        /// <param name="parentEntity">The parent entity that the extension comes from</param>
        /// <param name="filter">Additional filters</param>
        public static IEnumerable<KeyValuePair<object, Type>>
            LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName,
                                        object parentEntity, IEnumerable<Filter> filter)
        {
            // The parent type is matched by full name string, so renaming or moving that view data
            // class silently stops these children from being yielded.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData")
            {
                if (extensionPointName == "AdditionalChildren")
                {
                    if (parentEntity is IPackage)
                    {
                        var package = (IPackage)parentEntity;
                        // Yields lazily; nothing is queried until the caller enumerates, and a
                        // parent of another type yields nothing.
                        foreach (var child in GetItems<BlockDiagram>(session, package.GetBlockDiagrams(session), "BlockDiagrams", filter))
                        {
                            yield return new KeyValuePair<object, Type>(child, typeof(BlockDiagramViewData));
                        }
                    }
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData")
            {
                if (extensionPointName == "AdditionalChildren")
                {
                    if (parentEntity is Pattern)
                    {
                        var pattern = (Pattern)parentEntity;
                        foreach (var child in GetItems<BlockDiagram>(session, pattern.GetPatternBlockDiagrams(session), "PatternBlockDiagrams", filter))
                        {
                            yield return new KeyValuePair<object, Type>(child, typeof(BlockDiagramViewData));
                        }
                    }
                }
            }
        }


        #endregion

    }
}
