/*
 * Maps goals to the compact GoalViewData used in lists and trees and creates goals under a parent.
 * It also supplies goals as extension children of package and pattern views. CopyFromEntity reads
 * the name, the stereotype and the current state. It loads the "AdditionalChildren" extension
 * either fully or lazily from precomputed counts, depending on depth. CopyToEntity writes back
 * only the name. The static LoadExtendingEntities answers extension requests from other view
 * types: it yields each matching goal paired with GoalViewData, which tells the caller which view
 * to build for it.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class GoalViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalViewData, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal>
    {
        /// <summary>
        /// The depth and childCounts arguments decide how eagerly extension children are loaded.
        /// Owner resolution follows the same Package-then-Pattern rule as the dialog service.
        /// </summary>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter, Ixtevo.RiaFramework.RiaServices.ChildCounts childCounts)
        {
            System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, System.Type>> loadedEntities = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, System.Type>>();
            System.Collections.Generic.Dictionary<string, long> extensionChildCounts = null;
            // With depth above zero the extension children are loaded outright and
            // extensionChildCounts stays null. At depth zero or below, the "AdditionalChildren"
            // counts are taken from childCounts and passed both to the loader and to the lazy
            // collection query below, so childCounts must be non-null on that path.
            if (((sourceEntity != null) 
                        && (depth > 0)))
            {
                loadedEntities = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.LoadExtendingEntities<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else
            {
                if ((sourceEntity != null))
                {
                    extensionChildCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                    loadedEntities = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.LoadExtendingEntities<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
                }
            }
            // The stereotype hierarchy is filled only when the goal has a stereotype; otherwise
            // StereoTypeHierarchy keeps its existing value.
            if (((sourceEntity != null) 
                        && (sourceEntity.Instance.StereoType != null)))
            {
                resultViewData.StereoTypeHierarchy = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.Instance.StereoType, session);
            }
            if ((sourceEntity != null))
            {
                Ixtevo.RiaFramework.RiaServices.GrandChildCounts grandChildCounts = null;
                // Grandchild counts are computed only at depth 1; at any other depth the lazy
                // query receives null.
                if ((depth == 1))
                {
                    Ixtevo.RiaFramework.RiaViewData.EntityId entityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                if ((sourceEntity.Instance.StereoType != null))
                {
                    resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                resultViewData.CurrentElementStateView = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.AdditionalChildren = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryLazyViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData>(session, loadedEntities, depth, filter, grandChildCounts, extensionChildCounts);
                // Package wins over ParentAsPattern. The returns simply end the method, since
                // nothing follows this block. If neither owner is set, OwnerEntityId is not
                // assigned.
                if ((sourceEntity.Package != null))
                {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Package);
                    return;
                }
                else
                {
                    if ((sourceEntity.ParentAsPattern != null))
                    {
                        resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                        return;
                    }
                }
            }
            else
            {
                // Creation path: the owner is the given parent, and only the current-state view is
                // initialised. Name and the stereotype fields stay unset.
                if ((parentEntity != null))
                {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.CurrentElementStateView = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.InitViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        
        /// <summary>
        /// Only the name flows back from this view; the stereotype, owner and children on the
        /// entity are not changed.
        /// </summary>
        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal targetEntity, Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalViewData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }
        
        /// <summary>
        /// Uses the same parent dispatch as GoalDialogDataService.CreateEntity: IPackage, Pattern,
        /// IElement, then an unwrapped IDomainEntityWrapper. It returns null when none match.
        /// </summary>
        protected override Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity)
        {
            Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal autoGeneratedWrapperGoal = null;
            if ((parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage))
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage parentEntityAsPackage = ((Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)(parentEntity));
                autoGeneratedWrapperGoal = new Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal(session);
                autoGeneratedWrapperGoal.Package = parentEntityAsPackage;
            }
            else
            {
                if ((parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern))
                {
                    Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern parentEntityAsPattern = ((Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)(parentEntity));
                    autoGeneratedWrapperGoal = new Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal(session);
                    autoGeneratedWrapperGoal.ParentAsPattern = parentEntityAsPattern;
                }
                else
                {
                    if ((parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement))
                    {
                        Ixtevo.Objectif.Components.EntityComponent.Entities.IElement parentEntityAsIElement = ((Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)(parentEntity));
                        autoGeneratedWrapperGoal = new Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal(session);
                        autoGeneratedWrapperGoal.Instance.Parent = parentEntityAsIElement;
                    }
                    else
                    {
                        if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                        {
                            autoGeneratedWrapperGoal = this.CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)(parentEntity)).GetInstance());
                        }
                    }
                }
            }
            return autoGeneratedWrapperGoal;
        }

        /// <summary>
        /// An iterator, so no query runs until the caller enumerates it. When neither condition
        /// below matches, it yields an empty sequence.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // Parent view types are matched by full-name strings, so renaming either view data
            // type would make its branch stop matching without any compile error. The two names
            // differ, so at most one block yields for a given call.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData") 
                    && (extensionPointName == "AdditionalChildren") 
                    && (parentEntity is IPackage))
            {
                // The package's goals pass through GetItems under the member name "Goals" with the
                // caller's filter. Each surviving goal is paired with typeof(GoalViewData), which
                // tells the caller which view to build for it.
                foreach(var item in GetItems(session, (parentEntity as IPackage).GetGoals(session), "Goals", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof (GoalViewData));
                }
            }
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData") 
                    && (extensionPointName == "AdditionalChildren") 
                    && (parentEntity is Pattern))
            {
                // Same as the package branch, but it reads the pattern's goals and filters them
                // under the member name "PatternGoals".
                foreach(var item in GetItems(session, (parentEntity as Pattern).GetPatternGoals(session), "PatternGoals", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof (GoalViewData));
                }
            }
        }
    }
}
