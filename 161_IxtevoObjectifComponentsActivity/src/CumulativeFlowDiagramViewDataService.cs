/*
 * Builds view data for cumulative flow diagrams and offers them as extra children of system
 * packages. CopyFromEntity reads the name, stereotype and owning package from the diagram wrapper.
 * For a diagram not yet created, it falls back to the parent's id. LoadExtendingEntities is a
 * static hook that answers only one pairing of parent view data type and extension point.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class CumulativeFlowDiagramViewDataService : EntityViewDataServiceBase<CumulativeFlowDiagramViewData, CumulativeFlowDiagram>
    {
        protected override void CopyFromEntity(RiaSession session, CumulativeFlowDiagramViewData resultViewData, object parentEntity,
          CumulativeFlowDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy comes from the wrapper's StereoType, while the id and name
            // below come from the wrapped Instance's StereoType, which is checked for null
            // separately.
            if ( sourceEntity != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The owner is the parent package, not an Owner property as for activities.
                if ( sourceEntity.ParentPackage != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentPackage);
                }
            }
            else if ( parentEntity != null )
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

        /// <summary>
        /// Because this is a yield iterator, nothing runs until the result is enumerated. Items are
        /// produced only when the parent view data type's full name is exactly
        /// SystemPackageViewData, the point is "AdditionalChildren" and the parent is an IPackage;
        /// otherwise the sequence is empty. Each child diagram that GetItems returns for
        /// "ChildCumulativeFlowDiagrams" and the filter is paired with
        /// CumulativeFlowDiagramViewData, telling the caller which view data to build.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData")
            {
                if (extensionPointName == "AdditionalChildren")
                {
                    if (parentEntity is IPackage)
                    {
                        foreach (var childCumulativeFlowDiagram in GetItems(session, ((IPackage)parentEntity).GetChildCumulativeFlowDiagrams(session), "ChildCumulativeFlowDiagrams", filter))
                        {
                            yield return new KeyValuePair<object, Type>(childCumulativeFlowDiagram,typeof(CumulativeFlowDiagramViewData));
                        }
                    }
                }
            }
        }
    }
}
