using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    /// <summary>
    /// Maintains a PatternViewData object.
    /// </summary>
    public class PatternViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<PatternViewData, Pattern>
    {
        /// <summary>
        /// Is called when a view data object is built from an entity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PatternViewData resultViewData, object parentEntity, Pattern sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            // Stays an empty list unless a source entity is present, so the lazy collection below
            // never receives null entities.
            IEnumerable<KeyValuePair<object, Type>> extendingEntitiesAdditionalChildren = new List<KeyValuePair<object, Type>>();
            // Stays null when depth is above zero; the counts are only needed when children are
            // not loaded at this level.
            Dictionary<string, long> extendingEntitiesCountsAdditionalChildren = null;
            if(sourceEntity != null && depth > 0)
            {
                // With depth above zero the extension children are loaded in full, without
                // precomputed counts.
                extendingEntitiesAdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<PatternViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else if(sourceEntity != null)
            {
                // At depth zero only the per-name counts are fetched so the client can show
                // expandable nodes without loading the children themselves.
                extendingEntitiesCountsAdditionalChildren = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                extendingEntitiesAdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<PatternViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }

            if(sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if(sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
				// Grandchild counts are only computed when exactly one level of children is
				// loaded, so those children can report their own child counts lazily.
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

                resultViewData.Name = sourceEntity.Name;
                if(sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // Compositions pass through GetItems with their property name so the filter can
                // apply to this child list before view data is built.
                var childPatternCompostionsEnumeration = GetItems(session, sourceEntity.ChildPatternCompositions, "ChildPatternCompositions", filter);
                resultViewData.ChildPatternCompositions = ViewDataServiceFactory.QueryViewDataCollection<PatternCompositionViewData>(session, childPatternCompostionsEnumeration, depth, filter, grandChildCounts);
                // Receives the counts dictionary, which is null whenever the entities were fully
                // loaded at depth above zero.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<RiaFramework.RiaViewData.ViewData>(session, extendingEntitiesAdditionalChildren, depth, filter, grandChildCounts, extendingEntitiesCountsAdditionalChildren);

                if(sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if(parentEntity != null)
            {
                // A new, still unsaved pattern has no source entity, so the owner id comes from
                // the parent it is being inserted under.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        /// <summary>
        /// Is a flag indicating that Extending Child Counts for Lazy Loading are calculated.
        /// </summary>
        protected override bool EnableCalculationOfGrandChildCountForLazyLoading
        {
            get
            {
                // Always true, so CountGrandChildEntities is used to supply counts for lazy
                // loading.
                return true;
            }
        }

        /// <summary>
        /// Counts all grandchild view data objects of the specified entity and returns them
        /// as a dictionary of name to grandchild count pairs. Grandchildren are the children of
        /// the children of this view data object. To find the actual child names of this view data 
        /// object, use the ChildNames property of the EntityViewDataServiceBase class. By
        /// default, the ChildNames property evaluates the [ViewDataChildren] and
        /// [ViewDataExtensionChildren] function feature attributes defined on this view data
        /// service class. You can clear the ChildNames and use this method to override
        /// this behavior.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="entityId">The entityId of the view data object's associated entity.</param>
        /// <param name="viewDataGrandChildEntityInformation">The entity name and view data information of all child elements.</param>
        /// <returns>A dictionary of [grandchildname, grandchildcount]-pairs.</returns>
        protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
        {
            return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
        }
        /// <summary>
        /// Is called when the corresponding object was changed and shall be saved into the target entity.
        /// 
        /// Copy all attributes that are changeable on the view data object. If these data objects are ids of entities, load 
        /// the entities from the database and set these entities to the target entity.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Pattern targetEntity, PatternViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            // The pattern is saved before its compositions so that it is persisted when the owned
            // compositions are saved against it.
            session.SaveOrUpdate(targetEntity);
            // Synchronises the owned composition list with the client's list.
            ViewDataServiceFactory.SaveOwnedEntityList<PatternComposition, PatternCompositionViewData>(session, targetEntity, targetEntity.ChildPatternCompositions, sourceViewData.ChildPatternCompositions);
        }
        /// <summary>
        /// Is called when a new view data object is inserted in the view data tree. Create a new entity that will be modified
        /// by the view data object. The passed parent was used to insert the new view data object into the view data tree.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="parentEntity">The parent entity.</param>
        protected override Pattern CreateEntity(RiaSession session, object parentEntity)
        {
            Pattern newPattern = null;
            // Package parents are checked first; a package parent sets ParentAsPackage directly
            // rather than going through an owned element list.
            if (parentEntity is IPackage)
            {
                var package = (IPackage)parentEntity;
                newPattern = new Pattern();
                newPattern.ParentAsPackage = package;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                newPattern = new Pattern();
                // An element parent takes ownership through its owned element list instead of a
                // direct parent reference.
                element.AddItemToOwnedElements(newPattern);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and handled recursively, so the wrapped instance decides
                // which branch applies. Any other parent type returns null.
                newPattern = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newPattern;
        }

        /// <summary>
        /// View Data Services can be extended by extension attributes in the Model (e.g. [FerExtension("AdditionalChildren")]). 
        /// Methods with the ExtensionForAttribute that are able to create the entities within an entity tree must be 
        /// static. These extensions will be part of a extension class that should merge the code of several components.
        /// </summary>
        [ViewDataServiceExtension(typeof(PatternViewData), false)]
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // The parent view data type is matched by full name string, so a rename or namespace
            // move of the package view data stops patterns from appearing without any compile
            // error.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                // The filter is applied under the name "Patterns" so filters written against the
                // package's pattern list take effect here.
                foreach (var item in GetItems(session, ((IPackage)parentEntity).Patterns, "Patterns", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(PatternViewData));
                }
            }
            // Organisation packages get the same pattern children as system packages; the two
            // branches exclude each other because the type names differ.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                foreach (var item in GetItems(session, ((IPackage)parentEntity).Patterns, "Patterns", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(PatternViewData));
                }
            }
        }
    }
}
