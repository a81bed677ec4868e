/*
 * Maps requirements diagrams to view data and back, and offers them as extra children of package
 * and pattern views. CopyFromEntity copies name and stereotype, queries the current element state
 * from the wrapped instance, and attaches the diagram's extension children as a lazily loaded
 * collection. With no entity, it prepares view data for a diagram about to be created under the
 * parent. CopyToEntity writes name and stereotype and saves, while CreateEntity attaches a new
 * diagram to a package, pattern or element. The static LoadExtendingEntities answers the extension
 * point from the other side, yielding diagrams to a system package or pattern view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{

    public class RequirementsDiagramViewDataService : EntityViewDataServiceBase<RequirementsDiagramViewData, RequirementsDiagram>
    {
        #region Copy-From-To Entity
        protected override void CopyFromEntity(RiaSession session, RequirementsDiagramViewData resultViewData,
            object parentEntity, RequirementsDiagram sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter,
            ChildCounts childCounts)
        {
            Int32 childrenLevel = Math.Max(0, depth - 1);
            // Starts empty; both loads below replace it whenever sourceEntity is set, and it is
            // only read when sourceEntity is set.
            IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();
            Dictionary<String, Int64> additionalChildrenCounts = null;

            if (sourceEntity != null)
            {
                // Any positive depth loads the extending entities outright. At depth 0 the counts
                // already gathered in childCounts for AdditionalChildren are used instead, and are
                // passed both to the loader and to the lazy collection below. childCounts must
                // therefore be non-null when depth is 0.
                if (depth > 0)
                {
                    additionalChildren =
                        ViewDataServiceFactory.LoadExtendingEntities<RequirementsDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter);
                }
                else
                {
                    additionalChildrenCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                    additionalChildren =
                        ViewDataServiceFactory.LoadExtendingEntities<RequirementsDiagramViewData>(session, "AdditionalChildren", sourceEntity,  filter, childCounts);
                }
            }


            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.StereoType != null)
                {
                    // The hierarchy is left unset when the diagram has no stereotype.
                    resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
                }
            }


            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1 and go with the extension
                // children; at other depths null is passed.
                if (depth == 1)
                {
                    EntityId myEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, myEntityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The state view is queried from the inner Instance, with the same entity type,
                // depth and filter as this diagram.
                resultViewData.CurrentElementStateView =
                    ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.AdditionalChildren =
                    ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts,
                        additionalChildrenCounts);

                // Package wins over pattern when both are set; a diagram with neither leaves
                // OwnerEntityId unset.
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
              
                // For a new diagram the state view is initialised from the parent rather than
                // queried.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, RequirementsDiagram targetEntity, RequirementsDiagramViewData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            // StereoTypeId is resolved as sent; unlike the region service, no global default is
            // substituted when it is null.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);

        }

        /// <summary>
        /// Parent types are tested in order (package, pattern, element, then wrapper) and the first
        /// match wins. A wrapper is unwrapped and retried through this same method; anything else
        /// gives null.
        /// </summary>
        protected override RequirementsDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            RequirementsDiagram instance = null;
            if (parentEntity is IPackage)
            {
                var package = (IPackage)parentEntity;
                instance = new RequirementsDiagram(session);
                instance.Package = package;
             
            }
            else if (parentEntity is Pattern)
            {
                var pattern = (Pattern)parentEntity;
                instance = new RequirementsDiagram(session);
                instance.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                var package = (IElement)parentEntity;
                instance = new RequirementsDiagram(session);
                instance.Instance.Parent = package;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                instance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            return instance;
        }

        /// <summary>
        /// Runs lazily as an iterator, so nothing is read until the caller enumerates the result.
        /// The two blocks are separate ifs, but a view type's full name can equal only one of the
        /// two strings, so at most one block adds items.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, String extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {     
            // Only answers the "AdditionalChildren" extension point of a system package view or a
            // pattern view; any other combination yields an empty sequence. The view type is
            // matched by full name string, so renaming or moving that class silently stops
            // requirements diagrams being listed.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData") && (extensionPointName == "AdditionalChildren") && (parentEntity is IPackage))
            {
                // Diagrams pass through GetItems with the filter under the property name
                // RequirementDiagrams. Each is yielded paired with RequirementsDiagramViewData,
                // the type it is to be mapped to.
                var diagrams = ((IPackage)parentEntity).GetRequirementDiagrams(session);
                foreach (var child in GetItems<RequirementsDiagram>(session, diagrams, "RequirementDiagrams", filter)) yield return new KeyValuePair<object, Type>(child, typeof(RequirementsDiagramViewData));
            }

            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData") && (extensionPointName == "AdditionalChildren") && (parentEntity is Pattern))
            {
                // For a pattern, the same filtering runs under the property name
                // PatternRequirementsDiagrams.
                var diagrams = ((Pattern)parentEntity).GetPatternRequirementsDiagrams(session);
                foreach (var child in GetItems<RequirementsDiagram>(session, diagrams, "PatternRequirementsDiagrams", filter)) yield return new KeyValuePair<object, Type>(child, typeof(RequirementsDiagramViewData));
            }


        }

        #endregion Copy-From-To Entity
    }
}
