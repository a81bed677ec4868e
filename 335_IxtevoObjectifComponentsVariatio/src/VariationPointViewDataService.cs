/*
 * Builds the view data for a VariationPoint, including its stereotype, owner and the view data of
 * its child Variations. It also contributes VariationPoints as extra children of a system package
 * view. CopyFromEntity fetches the filtered Variations first and hands them, together with grand
 * child counts taken at depth 1, to the collection query. LoadExtendingEntities is a static hook,
 * selected by the parent view data type name and the extension point name.
 */
namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.VariationComponent.VariationViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class VariationPointViewDataService : EntityViewDataServiceBase<VariationPointViewData, VariationPoint>
    {
        protected override void CopyFromEntity(RiaSession session, VariationPointViewData resultViewData, object parentEntity, VariationPoint sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int subDepth = Math.Max(0, depth - 1);

            // Starts as an empty list, so the variable holds a sequence even when there is no
            // source entity.
            IEnumerable<Variation> variationChildren = new List<Variation>();
            if (sourceEntity != null)
            {
                // The child Variations are fetched through GetItems with the filter, and this
                // sequence is what the child view data is built from below.
                variationChildren = GetItems<Variation>(session, sourceEntity.Variations, nameof(sourceEntity.Variations), filter);
            }

            if (sourceEntity != null)
            {
                resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
            }

            if (sourceEntity != null)
            {
                // Stays null unless depth is 1, and is passed on as null to the collection query
                // in that case.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Name;

                // Stereotype id and name stay unset when the VariationPoint has no stereotype.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // Each child becomes a VariationViewData, built with the same depth and filter as
                // this one.
                resultViewData.Variations = ViewDataServiceFactory.QueryViewDataCollection<VariationViewData>(session, variationChildren, depth, filter, grandChildCounts);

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
            }
        }

        /// <summary>
        /// Hides the base member with new. It pairs each VariationPoint of a system package with
        /// VariationPointViewData, so that view is built for it. Any other parent type, extension
        /// point or non-package parent yields an empty sequence. Being an iterator, it reads
        /// nothing until the result is enumerated.
        /// </summary>
        public static new IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // The parent view type is matched by its full name string, and the extension point by
            // exact name.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren")
            {
                if (parentEntity is IPackage systemPackage)
                {
                    foreach (VariationPoint packageElement in GetItems<VariationPoint>(session, systemPackage.VariationPoints, nameof(systemPackage.VariationPoints), filter))
                    {
                        yield return new KeyValuePair<object, Type>(packageElement, typeof(VariationPointViewData));
                    }
                }
            }
        }
    }
}
