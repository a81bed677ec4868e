/*
 * Maps a Pattern entity to and from the BrowserPatternViewData shown in the browser, and creates
 * new patterns under a parent. CopyFromEntity fills in the stereotype hierarchies for the
 * pattern's stereotype, its context stereotype and its resolved pattern context. It then copies
 * the scalar fields and the owner id, and builds the variation collection through the view-data
 * factory with the same depth and filter. CopyToEntity writes the editable fields back, turning
 * stereotype ids into entities, and saves through the session. CreateEntity attaches the new
 * pattern to a package or element parent, and unwraps wrapped parents first.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class BrowserPatternViewDataService : EntityViewDataServiceBase<BrowserPatternViewData, Pattern>
    {
        protected override void CopyFromEntity(RiaSession session, BrowserPatternViewData resultViewData, object parentEntity, Pattern sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)        {
            // Starts empty so that AssetVariations is still built, as an empty collection, when
            // the pattern is null or has no stereotype.
            IEnumerable<Variation> patternVariations = new List<Variation>();
            if (sourceEntity != null)
            {
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                    // Variations are gathered only when a stereotype is set, so a pattern with
                    // variation assets but no stereotype still gets an empty AssetVariations.
                    patternVariations = sourceEntity.VariationAssets
                        .Select(va => va.Variation)
                        .ToList();
                }
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeHierarchy = sourceEntity.ContextStereoType.GetStereoTypeHierarchy(session);
                }

                // The context is resolved through the session, and its hierarchy is filled only
                // when both the context and its stereotype exist.
                var context = sourceEntity.GetPatternContext(session);
                if (context != null && context.StereoType != null)
                {
                    resultViewData.PatternContextStereoTypeHierarchy = context.StereoType.GetStereoTypeHierarchy(session);
                }
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only for the first level below the root of the
                // request.
                if (depth == 1)
                {
                    var id = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, id);
                }
                resultViewData.Rationale = sourceEntity.Rationale;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.PatternKind = sourceEntity.PatternKind;
                // Id and name come in pairs, so both stay unset when the context stereotype is
                // null.
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no pattern but a known parent, only the owner id is set, so a blank row
                // still knows where it belongs.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // The same depth and filter are handed down, so variations are expanded to the same
            // level as the pattern itself.
            resultViewData.AssetVariations = ViewDataServiceFactory.QueryViewDataCollection<PatternVariationViewData>
                (session, patternVariations, depth, filter);
        }

        protected override void CopyToEntity(RiaSession session, Pattern targetEntity, BrowserPatternViewData sourceViewData)
        {
            targetEntity.Rationale = sourceViewData.Rationale;
            targetEntity.Name = sourceViewData.Name;
            // Both stereotype references are reassigned on every save from the ids in the view
            // data, not only when they changed.
            targetEntity.ContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.PatternKind = sourceViewData.PatternKind;
            // SaveOrUpdate covers both a pattern made by CreateEntity and one that already exists.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The type tests run in order and the first match wins, so a parent that is both a package
        /// and an element becomes ParentAsPackage. A parent matching no branch returns null.
        /// </summary>
        protected override Pattern CreateEntity(RiaSession session, object parentEntity)
        {
            Pattern newEntity = null;

            if (parentEntity is IPackage)
            {
                var parentPackageAsPackage = (IPackage) parentEntity;
                newEntity = new Pattern {ParentAsPackage = parentPackageAsPackage};
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                newEntity = new Pattern();
                // An element parent takes ownership through its owned-elements list rather than a
                // parent property.
                parentElement.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Dirty hack for DataGridView Edit because Rows get parent value from wrapped element's owner's view instead of unwraping them first
                newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return newEntity;
        }
    }
}
