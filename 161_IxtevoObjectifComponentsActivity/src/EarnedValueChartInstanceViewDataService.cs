/*
 * Maps an earned value chart instance to view data holding its name, stereotype and owner, writes
 * the name and stereotype back, and creates new instances under a package or an element. It also
 * adds chart entries to two other view data types through LoadExtendingEntities, which matches
 * parents by full type name strings and extension point names. The stereotype hierarchy is read
 * from the chart's StereoType, while the stereotype id and name come from Instance.StereoType,
 * which is a separate property.
 */
using System;
using System.Collections.Generic;

using CE = Ixtevo.Objectif.Components.EntityComponent.Entities;
using CEEE = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using CEER = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class EarnedValueChartInstanceViewDataService : EntityViewDataServiceBase<EarnedValueChartInstanceViewData, EarnedValueChartInstance>
    {
        /// <summary>
        /// Copies the given source entity values to the given result view data
        /// </summary>
        /// <param name="session">As session.</param>
        /// <param name="resultViewData">As result view data.</param>
        /// <param name="parentEntity">As parent entity.</param>
        /// <param name="sourceEntity">As source entity.</param>
        protected override void CopyFromEntity(RiaSession session, EarnedValueChartInstanceViewData resultViewData, Object parentEntity, EarnedValueChartInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is read from the chart's own stereotype, which may be unset
            // for a chart created under an element.
            if (sourceEntity != null && sourceEntity.StereoType != null)
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);

            // For an existing chart the owner is its package, if set. For a new chart the parent
            // entity's id is used.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                // The stereotype id and name are written only when the instance has a stereotype.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Package != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        /// <summary>
        /// Copies the given source view data values to the given target entity.
        /// </summary>
        /// <param name="session">As session.</param>
        /// <param name="targetEntity">As target entity.</param>
        /// <param name="sourceViewData">As source view data.</param>
        protected override void CopyToEntity(RiaSession session, EarnedValueChartInstance targetEntity, EarnedValueChartInstanceViewData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            // The stereotype is replaced by whatever the view data's id resolves to, and then the
            // chart is saved.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates a new EarnedValueChartInstance.
        /// </summary>
        /// <param name="session">As session.</param>
        /// <param name="parentEntity">As parent entity.</param>
        protected override EarnedValueChartInstance CreateEntity(RiaSession session, Object parentEntity)
        {
            EarnedValueChartInstance result = null;

            // The order matches the dialog service: a package parent is checked first, then an
            // element parent, then a wrapper that is unwrapped recursively. Any other parent
            // yields null.
            if (parentEntity is IPackage)
            {
                IPackage owner = (IPackage)parentEntity;
                result = new EarnedValueChartInstance(session);
                result.Package = owner;
            }
            else if (parentEntity is IElement)
            {
                IElement owner = (IElement)parentEntity;
                result = new EarnedValueChartInstance(session);
                result.Instance.Parent = owner;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());

            return result;
        }

        /// <summary>
        /// Hides the base static method with new and lazily yields pairs of an item and the view
        /// data type to show it with. The two checks are independent, so each one whose conditions
        /// match adds its items. Each passes its own item group name and the caller's filter to
        /// GetItems.
        /// </summary>
        public static new IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, String extensionPointName, Object parentEntity, IEnumerable<Filter> filter)
        {
            // When a system package view asks for its additional children, the package's earned
            // value charts are listed. The is IPackage test is false for a null parent.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" &&
                extensionPointName == "AdditionalChildren" &&
                parentEntity is IPackage)
            {
                foreach (var currentItem in GetItems(session, ((IPackage)parentEntity).GetEarnedValueChartInstances(session), "EarnedValueChartInstances", filter))
                    yield return new KeyValuePair<Object, Type>(currentItem, typeof(EarnedValueChartInstanceViewData));
            }

            // When a view group reference item view asks for referenced elements and the parent is
            // that wrapper type, its domain dependency servers of chart type are listed.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" &&
                extensionPointName == "ReferencedElements" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
            {
                // The cast throws InvalidCastException if the type matched by name does not derive
                // from AbstractDomainEntityWrapper.
                AbstractDomainEntityWrapper entity = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var currentItem in GetItems(session, entity.GetDomainDependencyServer<EarnedValueChartInstance>(session), "DomainDependencyServer", filter))
                    yield return new KeyValuePair<Object, Type>(currentItem, typeof(EarnedValueChartInstanceViewData));
            }
        }
    }
}
