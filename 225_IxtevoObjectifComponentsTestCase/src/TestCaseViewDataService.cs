/*
 * Builds the view data for a test case from either a live test case or a test case revision. It
 * fills the name, position, stereotype details, owner id, element state view and a lazily loaded
 * collection of extension children. Both copy methods work in the same order: first the
 * "AdditionalChildren" extension entities are gathered, then the stereotype hierarchy is set, then
 * the plain properties and nested view data are filled. The static LoadExtendingEntities works the
 * other way round: when a system package, a package revision or a pattern asks for its
 * "AdditionalChildren", it yields that parent's test cases, each paired with TestCaseViewData as
 * the view data type to build.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices {
    public class TestCaseViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseViewData, TestCase, TestCaseRevision> {
        protected override void CopyFromEntity( RiaSession session, TestCaseViewData resultViewData, object parentEntity, TestCase sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts ) {
            int newDepth = Math.Max( 0, depth - 1 );
            
            // Load extensions before setting the properties, as UML elements may change the element's name (ex. Uml Attribute)
            IEnumerable<KeyValuePair<object, Type>> AdditionalChildrenEntities = new List<KeyValuePair<object, Type>>( );
        
            // Stays null unless depth is zero or below, so the lazy collection gets no
            // per-extension counts when children are loaded directly.
            Dictionary<string, long> AdditionalChildrenChildCounts = null;
            // With a positive depth (for example 2), the extension children are loaded now. At
            // depth 0 or below, the else branch instead goes through the supplied childCounts.
            // That branch dereferences childCounts, so a null childCounts with a non-null entity
            // throws there.
            if (sourceEntity != null && depth > 0) {
                AdditionalChildrenEntities = ViewDataServiceFactory.LoadExtendingEntities<TestCaseViewData>( session, "AdditionalChildren", sourceEntity, filter );
            } else if (sourceEntity != null) {
                AdditionalChildrenChildCounts = childCounts.GetExtensionChildrenCounts( "AdditionalChildren" );
                AdditionalChildrenEntities = ViewDataServiceFactory.LoadExtendingEntities<TestCaseViewData>( session, "AdditionalChildren", sourceEntity, filter, childCounts );
            }
            
            // The hierarchy is only assigned when a stereotype exists. Otherwise
            // StereoTypeHierarchy keeps whatever value the view data already had.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null) {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy( session );
            }
            
            if (sourceEntity != null) {
                GrandChildCounts InitialChildCounts = null;
                // Grand-child counts are fetched by entity id only at depth 1. At every other
                // depth InitialChildCounts reaches the lazy collection as null.
                if (depth == 1) {
                    EntityId entityId = EntityService.GetEntityId( session, sourceEntity );
                    InitialChildCounts = GetGrandChildCounts( session, entityId );
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Position = sourceEntity.Position;
                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.Instance.StereoType );
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The element state is queried from the wrapped Instance rather than the wrapper,
                // with the caller's depth, entityType and filter.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>( session, sourceEntity.Instance, entityType, depth, filter );
                // Receives the entities gathered at the top of the method together with both count
                // sources, either of which may be null.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>( session, AdditionalChildrenEntities, depth, filter, InitialChildCounts, AdditionalChildrenChildCounts );
                
                // Setting the owner entity id
                if (sourceEntity.ParentPackage != null) {
                    // A parent package takes precedence over a parent pattern. If neither is set,
                    // OwnerEntityId is left unassigned.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.ParentPackage );
                } else if (sourceEntity.ParentAsPattern != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.ParentAsPattern );
                }
            } else {
                // With no source entity, only an owner id taken from parentEntity and an
                // initialised element state view are set. Name, position and children stay unset.
                if (parentEntity != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, parentEntity );
                }
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>( session, parentEntity, entityType, depth, filter );
            }
        }
        /// <summary>
        /// A lazy iterator, so no lookup runs until the result is enumerated. Each of the three
        /// independent checks matches on the parent view data's full type name, the extension point
        /// name and the runtime type of parentEntity. When nothing matches, the sequence is empty.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities( RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter ) {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage) {
                IEnumerable<TestCase> insts = TestCaseEntityWrapperPackageExt.GetChildTestCases( (IPackage)parentEntity, session );
                // The raw child list is passed through GetItems under the "ChildTestCases" name
                // with the caller's filter, and only that result is yielded.
                IEnumerable<TestCase> pageResult = GetItems<TestCase>( session, insts, "ChildTestCases", filter );
                foreach (TestCase v in pageResult) {
                    yield return new KeyValuePair<object, Type>( v, typeof( TestCaseViewData ) );
                }
              }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackageRevision) {
                // Here a package revision yields TestCaseRevision objects from the revision
                // extension, yet still pairs each with TestCaseViewData, so one view data type
                // covers both live and revision children.
                IEnumerable<TestCaseRevision> insts = TestCaseEntityWrapperRevisions.TestCaseEntityWrapperRevisionsPackageExt.GetChildTestCases( (IPackageRevision)parentEntity, session );
                IEnumerable<TestCaseRevision> pageResult = GetItems<TestCaseRevision>( session, insts, "ChildTestCases", filter );
                foreach (TestCaseRevision v in pageResult) {
                    yield return new KeyValuePair<object, Type>( v, typeof( TestCaseViewData ) );
                }
              }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern) {
                IEnumerable<TestCase> insts = TestCaseEntityWrapperPatternExt.GetPatternTestCases( (Pattern)parentEntity, session );
                // Pattern children go through GetItems under "PatternTestCases" instead of
                // "ChildTestCases".
                IEnumerable<TestCase> pageResult = GetItems<TestCase>( session, insts, "PatternTestCases", filter );
                foreach (TestCase v in pageResult) {
                    yield return new KeyValuePair<object, Type>( v, typeof( TestCaseViewData ) );
                }
              }
        }
        /// <summary>
        /// Follows CopyFromEntity step for step for revisions, with these differences: there is no
        /// entityType, no owner id is set, and a null sourceEntity leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision( RiaSession session, TestCaseViewData resultViewData, object parentEntity, TestCaseRevision sourceEntity, int depth, IEnumerable<Filter> filter, ChildCounts childCounts ) {
            int newDepth = Math.Max( 0, depth - 1 );
            
            // Load extensions before setting the properties, as UML elements may change the element's name (ex. Uml Attribute)
            IEnumerable<KeyValuePair<object, Type>> AdditionalChildrenEntities = new List<KeyValuePair<object, Type>>( );
        
            Dictionary<string, long> AdditionalChildrenChildCounts = null;
            if (sourceEntity != null && depth > 0) {
                AdditionalChildrenEntities = ViewDataServiceFactory.LoadExtendingEntities<TestCaseViewData>( session, "AdditionalChildren", sourceEntity, filter );
            } else if (sourceEntity != null) {
                AdditionalChildrenChildCounts = childCounts.GetExtensionChildrenCounts( "AdditionalChildren" );
                AdditionalChildrenEntities = ViewDataServiceFactory.LoadExtendingEntities<TestCaseViewData>( session, "AdditionalChildren", sourceEntity, filter, childCounts );
            }
            
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null) {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy( session );
            }
            
            if (sourceEntity != null) {
                GrandChildCounts InitialChildCounts = null;
                if (depth == 1) {
                    EntityId entityId = EntityService.GetEntityId( session, sourceEntity );
                    InitialChildCounts = GetGrandChildCounts( session, entityId );
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Position = sourceEntity.Position;
                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.Instance.StereoType );
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Unlike the live-entity path, the element state query here is made without an
                // entityType argument.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>( session, sourceEntity.Instance, depth, filter );
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>( session, AdditionalChildrenEntities, depth, filter, InitialChildCounts, AdditionalChildrenChildCounts );
            }
        }
    }
}
