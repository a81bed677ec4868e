/*
 * Builds SignalViewData for a Signal with a lazily loaded collection of signal property children,
 * and contributes Signals as extra children to package and pattern views. CopyFromEntity decides
 * per call whether to load the property items or keep only a precomputed child count. It also
 * fills the current element state view, queried from the instance or initialised from the parent
 * when there is no entity. LoadExtendingEntities is a static iterator. It matches the parent view
 * data type by full name and the extension point "AdditionalChildren", then yields each filtered
 * Signal paired with the SignalViewData type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices {
    #region SignalViewDataService
    /// <summary>
    /// Service class for SignalViewData.
    /// </summary>
    public class SignalViewDataService : EntityViewDataServiceBase<SignalViewData, Signal> {
        ///<summary>
        ///Copies the data from the business entity.
        ///</summary>
        protected override void CopyFromEntity(RiaSession session, SignalViewData resultViewData, object parentEntity, Signal sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)  {
            int newDepth = Math.Max(0,depth-1);
            IEnumerable<SignalProperty> signalPropertiesItems = new List<SignalProperty>();
            long? signalPropertiesCount = null;
            if ( sourceEntity != null ) {
                // explicitly bypass child count optimization if depth is greater than 0
                if(depth > 0 || !(childCounts.GetChildCount("SignalProperties").HasValue)) {
                    signalPropertiesItems = GetItems(session,sourceEntity.SignalProperties,"SignalProperties",filter);
                }
                else {
                    signalPropertiesCount = childCounts.GetChildCount("SignalProperties");
                }
            }

            // The hierarchy is filled only for an existing Signal that has a stereotype.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null) {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null) {
                // moving grand child counts evaluation out of the loop (speed optimization)
                GrandChildCounts grandChildCounts = null;
                // only needed, if viewdata should be lazy  (speed optimization)
                if (depth == 1) {
                    // At depth 1 the grand child counts are fetched once here and passed to the
                    // property collection, instead of being evaluated per child.
                    EntityId   sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId   = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The state view is built from the Signal's Instance, using the same entity type,
                // depth and filter as this call.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                // No children specified, so do not save them
                if (depth == 0) {
                    // At depth 0 the lazy collection receives either the count, with no items, or
                    // the items with a null count, depending on the branch taken above.
                    resultViewData.SignalProperties = ViewDataServiceFactory.QueryLazyViewDataCollection<SignalPropertyViewData>(session, signalPropertiesCount, signalPropertiesItems);
                }
                else {
                    // For deeper requests the loaded items are turned into child view data, using
                    // the grand child counts that were computed at depth 1.
                    resultViewData.SignalProperties = ViewDataServiceFactory.QueryLazyViewDataCollection<SignalPropertyViewData>(session, signalPropertiesItems, depth, filter, grandChildCounts);
                }
                // Package takes precedence over ParentAsPattern; if neither is set, OwnerEntityId
                // stays unset.
                if ( sourceEntity.Package != null ) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if ( sourceEntity.ParentAsPattern != null ) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else {
                if (parentEntity != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // Without an entity the state view is initialised from the parent, so a new
                // Signal's view data still carries a state view.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        // Extension of additional child collections.
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter) {
            // The parent view data type is matched by its full name string. Any other type, any
            // other extension point, or a parent that is not an IPackage yields nothing from this
            // block.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage) {
                // As an iterator, GetItems and GetSignals run only when the caller enumerates the
                // result, and each Signal is yielded as it is read.
                foreach ( Signal entityDealingWithNation in GetItems(session,((IPackage)parentEntity).GetSignals(session),"Signals",filter) ) {
                    yield return new KeyValuePair<object,Type>(entityDealingWithNation, typeof(SignalViewData));
                }
            }
            // This check is independent of the package check above, so a parent that meets both
            // would get package Signals first and pattern Signals after them.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern) {
                foreach ( Signal entityDealingWithNation in GetItems(session,((Pattern)parentEntity).GetPatternSignals(session),"PatternSignals",filter) ) {
                    yield return new KeyValuePair<object,Type>(entityDealingWithNation, typeof(SignalViewData));
                }
            }
        }
    }
    #endregion // SignalViewDataService
}
