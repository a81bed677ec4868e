/*
 * Maps a package to PackageViewData for a tree browser whose children load lazily, writes edits
 * back, and creates packages under several kinds of parent. CopyFromEntity decides, separately for
 * the Packages and Patterns collections, whether to load the items or only to carry a precomputed
 * child count. At depth 0 it builds lazy collections from those counts or lists. At deeper levels
 * it passes down depth, filter and the grandchild counts fetched at depth 1, so each level can
 * make the same choice again. Child patterns are rendered as BrowserPatternViewData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class PackageViewDataService : EntityViewDataServiceBase<PackageViewData, IPackage>
    {
        protected override void CopyFromEntity(RiaSession session, PackageViewData resultViewData, object parentEntity, IPackage sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            IEnumerable<IPackage> packagesList = new List<IPackage>();
            long? packagesChildCount = null;
            if (sourceEntity != null)
            {
                // Items are loaded whenever depth is positive or no count is stored under
                // "Packages". For example, depth 0 with a count of 5 leaves packagesList empty and
                // packagesChildCount 5, while depth 1 loads the list and leaves the count null.
                // When sourceEntity is set, childCounts must be non-null.
                if (depth > 0 || childCounts.GetChildCount("Packages") == null)
                {
                    packagesList = GetItems(session, sourceEntity.Packages, "Packages", filter);
                }
                else
                {
                    packagesChildCount = childCounts.GetChildCount("Packages");;
                }
            }
            IEnumerable<Pattern> patternsList = new List<Pattern>();
            long? patternsChildCount = null;
            if (sourceEntity != null)
            {
                // Same rule as for packages, keyed by "Patterns", so each collection can be loaded
                // or counted on its own.
                if (depth > 0 || childCounts.GetChildCount("Patterns") == null)
                {
                    patternsList = GetItems(session, sourceEntity.Patterns, "Patterns", filter);
                }
                else
                {
                    patternsChildCount = childCounts.GetChildCount("Patterns");;
                }
            }
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                // Stays null except at depth 1, where counts for the children's children are
                // queried by this package's id and handed to the child collections below.
                GrandChildCounts grandChildCount = null;
                if (depth == 1)
                {
                    grandChildCount = GetGrandChildCounts(session, EntityService.GetEntityId(session, sourceEntity));
                }
                resultViewData.TechnicalName = sourceEntity.TechnicalName;
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType!= null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // At depth 0 each collection gets either a count with an empty list or a loaded
                // list with a null count, depending on the choice above.
                if (depth == 0)
                {
                    resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<PackageViewData>(session, packagesChildCount,packagesList);
                    resultViewData.Patterns = ViewDataServiceFactory.QueryLazyViewDataCollection<BrowserPatternViewData>(session, patternsChildCount,patternsList);
                }
                else
                {
                    // Deeper levels pass the grandchild counts, which are null whenever depth is
                    // greater than 1.
                    resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<PackageViewData>(session, packagesList, depth, filter, grandChildCount);
                    resultViewData.Patterns = ViewDataServiceFactory.QueryLazyViewDataCollection<BrowserPatternViewData>(session, patternsList, depth,filter,grandChildCount);
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner) ;
                }
            }
            else if (parentEntity != null)
            {
                // With no package but a known parent, only the owner id is filled, from that
                // parent.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, IPackage targetEntity, PackageViewData sourceViewData)
        {
            targetEntity.TechnicalName = sourceViewData.TechnicalName;
            targetEntity.Name = sourceViewData.Name;
            // The stereotype is reassigned from the id on every save, just as in the pattern
            // service.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Parent types are tested in order and the first match wins: package, organization,
        /// pattern and project each set their own parent property, and any other element owns the
        /// new package through its owned-elements list. A parent that matches nothing returns null.
        /// </summary>
        protected override IPackage CreateEntity(RiaSession session, object parentEntity)
        {
            IPackage newEntity = null;

            if (parentEntity is IPackage)
            {
                var parentPackageAsPackage = (IPackage) parentEntity;
                newEntity = new IPackage {ParentAsPackage = parentPackageAsPackage};              
            }
            else if (parentEntity is Organization)
            {
                var parentOrganization = (Organization) parentEntity;
                newEntity = new IPackage {ParentAsOrganization = parentOrganization};              
            }
            else if (parentEntity is Pattern)
            {
                var parentPattern = (Pattern) parentEntity;
                newEntity = new IPackage {ParentAsPattern = parentPattern};              
            }
            else if (parentEntity is Project)
            {
                var parentProject = (Project) parentEntity;
                newEntity = new IPackage {ParentAsProject = parentProject};              
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                newEntity = new IPackage();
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
