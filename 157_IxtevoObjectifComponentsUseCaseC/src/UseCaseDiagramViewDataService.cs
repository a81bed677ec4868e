/*
 * Builds the tree-view data for a use case diagram and adds use case diagrams as extra children of
 * system packages and patterns. CopyFromEntity copies the diagram's name, stereotype, element
 * state and owner, and gathers the entities that other services attach to its AdditionalChildren
 * extension point. With no diagram, it only sets the owner and the initial element state from the
 * parent. The static LoadExtendingEntities serves the other side of that mechanism. When a package
 * or pattern view data asks, it yields this component's diagrams, each paired with the view data
 * type to build for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;

                  
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// Extension points:
    ///  NAME: AdditionalChildren
    ///  PARENT: SystemPackageViewData
    ///  TYPE: Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage
    ///
    ///  NAME: AdditionalChildren
    ///  PARENT: PatternViewData
    ///  TYPE: Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern
    /// </summary>
    public class UseCaseDiagramViewDataService : EntityViewDataServiceBase<UseCaseDiagramViewData, UseCaseDiagram>
    {
        /// <summary>
        /// childCounts is read only when depth is zero or less.
        /// </summary>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter, ChildCounts childCounts)
        {
            int nsDefaultDepth=Math.Max(0, depth - 1);
            // Empty by default, and stays empty when sourceEntity is null.
            IEnumerable<KeyValuePair<object, Type>> allAdditionalChildrenEntities = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> additionalChildrenChildCounts = null;
            if(sourceEntity != null)
            {
                // With depth left, extending children are loaded with only the filter. At depth
                // zero or below, the extension's counts are taken from childCounts and also handed
                // to the loader, for the lazy collection built later.
                if(depth > 0)
                {
                    allAdditionalChildrenEntities = ViewDataServiceFactory.LoadExtendingEntities<UseCaseDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter);
                }
				else
				{
                    additionalChildrenChildCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                    allAdditionalChildrenEntities = ViewDataServiceFactory.LoadExtendingEntities<UseCaseDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
				}
            }

            if(sourceEntity != null)
            {
                if(sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = (sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session));
                }
            }

            if(sourceEntity != null)
            {
                
				Ixtevo.RiaFramework.RiaServices.GrandChildCounts allGrandChildCounts=null;
                // Grandchild counts are fetched only at depth 1. At any other depth, null is
                // passed on to the collection below.
                if(depth == 1)
                {
					Ixtevo.RiaFramework.RiaViewData.EntityId entityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    allGrandChildCounts=this.GetGrandChildCounts (session, entityId);
                }

                resultViewData.Name=sourceEntity.Instance.Name;
                // Stereotype id and name are set only when a stereotype exists. The hierarchy
                // above follows the same check.
                if(sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId=EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName=sourceEntity.Instance.StereoType.Name;
                }
                resultViewData.CurrentElementStateView=ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                // The lazy collection gets the extending entities and two count sets, either of
                // which may be null. Grandchild counts exist only at depth 1, and extension counts
                // only at depth zero or below.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>( session, allAdditionalChildrenEntities, depth, filter, allGrandChildCounts, additionalChildrenChildCounts ); 
                // Package takes precedence over ParentAsPattern. If neither is set, the owner id
                // stays unset.
                if(sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId=EntityService.GetEntityId(session, sourceEntity.Package);
                } else if(sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId=EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                if(parentEntity != null)
                {
                    resultViewData.OwnerEntityId=EntityService.GetEntityId(session, parentEntity);
                }
                // With no diagram, the element state is initialized from the parent and
                // AdditionalChildren is left unset.
                resultViewData.CurrentElementStateView=ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }

        }

        /// <summary>
        /// This is an iterator, so nothing is queried until the caller enumerates it. The parent
        /// view data type is matched by its full name string. The two branches test different
        /// names, so at most one yields, and a call that matches neither yields an empty sequence.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" 
                && extensionPointName == "AdditionalChildren"
                && parentEntity is IPackage )
            {
                // The package's diagrams pass through GetItems under collection name
                // UseCaseDiagrams with the filter. Each is paired with UseCaseDiagramViewData so
                // the caller knows which view data to build.
                foreach(var o in GetItems<UseCaseDiagram>( session, ((IPackage)parentEntity).GetUseCaseDiagrams(session), "UseCaseDiagrams", filter )) yield return new KeyValuePair<object, Type>(o, typeof(UseCaseDiagramViewData));
            }
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" 
                && extensionPointName == "AdditionalChildren"
                && parentEntity is Pattern )
            {
                // The pattern branch does the same with the pattern's own diagrams under
                // collection name PatternUseCaseDiagrams.
                foreach(var o in GetItems<UseCaseDiagram>( session, ((Pattern)parentEntity).GetPatternUseCaseDiagrams(session), "PatternUseCaseDiagrams", filter )) yield return new KeyValuePair<object, Type>(o, typeof(UseCaseDiagramViewData));
            }
        }
    }
}
