/*
 * Fills the class diagram view data for a node and contributes class diagrams as children of
 * packages and patterns. CopyFromEntity gathers the diagram's own extension children, stereotype,
 * name, current element state and owner, and hands the children to the view data factory as a lazy
 * collection. LoadExtendingEntities is the static hook through which the "AdditionalChildren"
 * extension point of other view data types receives class diagrams, each tagged with
 * ClassDiagramViewData as the view data to build.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {
    public class ClassDiagramViewDataService : EntityViewDataServiceBase<ClassDiagramViewData, Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram> {
        protected override void CopyFromEntity(RiaSession session, ClassDiagramViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram sourceEntity, System.Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter, ChildCounts childCounts) {
            // Map to device the depth, subProperties should be always loaded.
            int subPropertyDepth = Math.Max(0, depth - 1);

            // Starts as an empty list, so a missing diagram yields an empty extension list rather
            // than null.
            IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> additionalChildrenChildCounts = null;
            // Above depth 0 the extension children are loaded directly; at depth 0 the counts
            // handed in through childCounts are used instead: the "AdditionalChildren" entry is
            // looked up and childCounts is also passed to the loader.
            if ((sourceEntity != null) && (depth > 0)) {
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<ClassDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else if (sourceEntity != null) {
                additionalChildrenChildCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<ClassDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }
            if (sourceEntity != null) {
                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeHierarchy = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.Instance.StereoType, session);
                }
            }
            if (sourceEntity != null) {
                GrandChildCounts grandChildCounts = null;
                // Only depth 1 fetches grandchild counts; at any other depth null goes to the lazy
                // collection below.
                if (depth == 1) {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                //activating subproperty
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                // Receives whichever counts were gathered above: depth 1 passes grandchild counts
                // and null extension counts, depth 0 the reverse, and depth 2 passes both as null.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts, additionalChildrenChildCounts);
                // The package is the owner when set, the pattern only otherwise; with neither,
                // OwnerEntityId stays unset.
                if (sourceEntity.Package != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else {
                if (parentEntity != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // With no diagram, only the owner id and a fresh current element state are set.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Runs lazily through yield, so the diagram lists are fetched only when a caller iterates.
        /// Parent view data is matched by its full type name as a string, so renaming
        /// SystemPackageViewData or PatternViewData makes these entries disappear without a compile
        /// error.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData") && (extensionPointName == "AdditionalChildren") && (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)) {
                // Package diagrams are filtered under the property name "ClassDiagrams", and each
                // one is paired with ClassDiagramViewData.
                foreach (object entity in EntityViewDataServiceBase<ClassDiagramViewData, Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram>.GetItems<Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram>(session, Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassEntityWrappersPackageExt.GetClassDiagrams(((Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)parentEntity), session), "ClassDiagrams", filter)) {
                    yield return new KeyValuePair<object, Type>(entity, typeof(ClassDiagramViewData));
                }
            }
            // Tested separately rather than as an else, but a call matches at most one block
            // because the two parent type names differ.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData") && (extensionPointName == "AdditionalChildren") && (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)) {
                // Pattern diagrams come through the pattern extension and are filtered under
                // "PatternClassDiagrams".
                foreach (object entity in EntityViewDataServiceBase<ClassDiagramViewData, Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram>.GetItems<Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram>(session, Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassEntityWrappersPatternExt.GetPatternClassDiagrams(((Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)parentEntity), session), "PatternClassDiagrams", filter)) {
                    yield return new KeyValuePair<object, Type>(entity, typeof(ClassDiagramViewData));
                }
            }
        }
    }
}
