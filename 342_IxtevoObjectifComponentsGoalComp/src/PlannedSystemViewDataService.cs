/*
 * Maps planned-system entities to and from their view data, and creates new ones under a package,
 * pattern or element. CopyFromEntity fills the name, the stereotype data and the owner id.
 * CopyToEntity writes the name and stereotype back, then saves. CreateEntity picks the owner link
 * from the parent's runtime type. The static LoadExtendingEntities lazily yields a package's or
 * pattern's planned systems as extra children of that parent's view data, each tagged with
 * PlannedSystemViewData as the view type to build.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using GoalEntities = Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
    using EntityEntities = Ixtevo.Objectif.Components.EntityComponent.Entities;

    public class PlannedSystemViewDataService : EntityViewDataServiceBase<PlannedSystemViewData, GoalEntities.PlannedSystem>
    {
        /// <summary>
        /// A null sourceEntity means the view data is for an entity not created yet, so only the
        /// owner id can be filled, and it is taken from parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PlannedSystemViewData resultViewData, object parentEntity, GoalEntities.PlannedSystem sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                // The hierarchy is read only when a stereotype is set; otherwise
                // StereoTypeHierarchy is not assigned here.
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Parent takes precedence over ParentAsPattern, and if neither is set
                // OwnerEntityId is not assigned.
                if (sourceEntity.Parent != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, GoalEntities.PlannedSystem targetEntity, PlannedSystemViewData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            // StereoType is always replaced by whatever QueryEntity returns for StereoTypeId, even
            // when that id is unchanged.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<EntityEntities.IStereoType>(session, sourceViewData.StereoTypeId);
            // The save comes after both assignments, so the name and the stereotype are persisted
            // together.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The type checks run in order and the first match decides the owner link: a package sets
        /// Parent, a pattern sets ParentAsPattern, and any other element sets Instance.Parent. A
        /// domain wrapper is unwrapped and the same checks are retried on its instance. If nothing
        /// matches, null is returned.
        /// </summary>
        protected override GoalEntities.PlannedSystem CreateEntity(RiaSession session, object parentEntity)
        {
            GoalEntities.PlannedSystem result = null;

            if ((parentEntity is EntityEntities.IPackage))
            {
                EntityEntities.IPackage resultparentPackage = (EntityEntities.IPackage)(parentEntity);
                result = new GoalEntityWrapper.PlannedSystem(session);
                result.Parent = resultparentPackage;
            }
            else if (parentEntity is EntityEntities.Pattern)
            {
                EntityEntities.Pattern parentPattern = (EntityEntities.Pattern)(parentEntity);
                result = new GoalEntities.PlannedSystem(session);
                result.ParentAsPattern = parentPattern;
            }
            else if (parentEntity is EntityEntities.IElement)
            {
                EntityEntities.IElement parentElement = (EntityEntities.IElement)(parentEntity);
                result = new GoalEntities.PlannedSystem(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
            }
            return result;
        }


        /// <summary>
        /// This is a lazy iterator, so nothing is queried until the caller enumerates it. The
        /// parent view data type is matched by its full name string, and because the two names
        /// differ, at most one block yields for a given call. Any other parent type or extension
        /// point name yields nothing.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {

            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && (extensionPointName == "AdditionalChildren" && parentEntity is EntityEntities.IPackage))
            {
                foreach (var item in GetItems(session, GoalEntities.GoalEntityWrapperPackageExt.GetPlannedSystems((EntityEntities.IPackage)(parentEntity), session), "PlannedSystems", filter))
                {
                    // The pairing with PlannedSystemViewData tells the caller which view data type
                    // to build for each item.
                    yield return new KeyValuePair<object, System.Type>(item, typeof(PlannedSystemViewData));
                }
            }

            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && (extensionPointName == "AdditionalChildren" && parentEntity is EntityEntities.Pattern))
            {
                foreach (var item in GetItems(session, GoalEntities.GoalEntityWrapperPatternExt.GetPatternPlannedSystems((EntityEntities.Pattern)(parentEntity), session), "PatternPlannedSystems", filter))
                {
                    yield return new KeyValuePair<object, System.Type>(item, typeof(PlannedSystemViewData));
                }
            }
        }
    }
}
