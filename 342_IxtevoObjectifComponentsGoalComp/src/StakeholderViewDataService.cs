/*
 * Converts stakeholders to and from StakeholderViewData, filling the name, stereotype, stereotype
 * hierarchy, current element state and owner. Owners are either packages or patterns: CreateEntity
 * links a new stakeholder to whichever of the two it receives, and CopyFromEntity gives priority
 * to the package when it reports the owner. LoadExtendingEntities lists a package's or a pattern's
 * stakeholders as extra children of the matching parent view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    public class StakeholderViewDataService : EntityViewDataServiceBase<StakeholderViewData, Stakeholder>
    {
        #region Overridden methods

        /// <summary>
        /// Fills the view data from a stakeholder, or when sourceEntity is null sets only the owner
        /// and an initialised element state.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, StakeholderViewData resultViewData, object parentEntity, Stakeholder sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            
            //Stereotype hierarchy is always loaded
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                // The hierarchy is loaded at every depth, including zero, unlike the nested data
                // that is loaded further down.
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The element state view receives the caller's depth as it is, without reducing
                // it.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance,
                    entityType, depth, filter);
                // A package takes priority over a pattern as the owner; with neither,
                // OwnerEntityId stays unset.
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
                // A new stakeholder takes its owner id from the parent, and its element state is
                // initialised against that same parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity,
                    entityType, depth, filter);
            }
        }

        /// <summary>
        /// Only the name and stereotype are copied back; StereoTypeId is resolved to the stereotype
        /// entity before the save.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Stakeholder targetEntity, StakeholderViewData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Attaches a new stakeholder to a package, pattern or element parent; a wrapper parent is
        /// unwrapped and retried, and any other parent gives null.
        /// </summary>
        protected override Stakeholder CreateEntity(RiaSession session, object parentEntity)
        {
            //Overridden to support package as a parent
            Stakeholder result = null;
            if (parentEntity is IPackage)
            {
                IPackage parent = (IPackage) parentEntity;
                result = new Stakeholder(session);
                result.Package = parent;
            }
            else if (parentEntity is Pattern)
            {
                Pattern parent = (Pattern) parentEntity;
                result = new Stakeholder(session);
                result.ParentAsPattern = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement) parentEntity;
                result = new Stakeholder(session);
                result.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursing on the wrapped instance lets a wrapped package or pattern go through
                // the same branches as an unwrapped one.
                result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }
            return result;
        }

        #endregion
        /// <summary>
        /// An iterator that runs only when enumerated; it yields stakeholders as
        /// StakeholderViewData for a system package's or a pattern's "AdditionalChildren" point.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType,
            string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData")
                && (extensionPointName == "AdditionalChildren")
                && (parentEntity is IPackage))
            {
                // GetItems filters the package's stakeholders under the property name
                // "Stakeholders".
                foreach (Stakeholder entity in
                    GetItems(session, (parentEntity as IPackage).GetStakeholders(session), "Stakeholders", filter))
                {
                    yield return new KeyValuePair<object, Type>(entity, typeof (StakeholderViewData));
                }
            }
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData")
                && (extensionPointName == "AdditionalChildren")
                && (parentEntity is Pattern))
            {
                // Pattern stakeholders are filtered in the same way, under the property name
                // "PatternStakeholders".
                foreach (Stakeholder entity in
                    GetItems(session, (parentEntity as Pattern).GetPatternStakeholders(session), "PatternStakeholders", filter))
                {
                    yield return new KeyValuePair<object, Type>(entity, typeof (StakeholderViewData));
                }
            }
        }
    }
}
