/*
 * Supplies the list and tree view of a project road map chart instance. CopyFromEntity exposes its
 * name, stereotype and owning package, and CopyToEntity writes back only the name and saves.
 * CreateEntity attaches a new instance to a package, an element or a wrapped instance.
 * LoadExtendingEntities adds the chart instances of a package as extra children of a system
 * package view.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ProjectRoadMapChartInstanceViewDataService : EntityViewDataServiceBase<ProjectRoadMapChartInstanceViewData, ProjectRoadMapChartInstance>
    {
        protected override void CopyFromEntity(RiaSession session, ProjectRoadMapChartInstanceViewData resultViewData, object parentEntity, ProjectRoadMapChartInstance sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // The hierarchy is built from the chart's own StereoType, while the stereotype id and
            // name below come from Instance.StereoType.
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The owner id is set only when the chart belongs to a package.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            }
            else if (parentEntity != null)
            {
                // With no source entity, the parent's id is used as the owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ProjectRoadMapChartInstance targetEntity, ProjectRoadMapChartInstanceViewData sourceViewData)
        {
            // Only the name is editable through this view; all other chart settings are left as
            // they are.
            targetEntity.Instance.Name = sourceViewData.Name;

            session.SaveOrUpdate(targetEntity);
        }

        protected override ProjectRoadMapChartInstance CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectRoadMapChartInstance entity = null;
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                entity = new ProjectRoadMapChartInstance(session);
                entity.Package = package;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement parent = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                entity = new ProjectRoadMapChartInstance(session);
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        /// <summary>
        /// Yields items only when the parent view is SystemPackageViewData, matched by its full
        /// type name as a string, the extension point is AdditionalChildren and the parent is a
        /// package. In every other case the sequence is empty.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                // The package's chart instances pass through GetItems together with the filter.
                // Each result is paired with ProjectRoadMapChartInstanceViewData as the view type
                // to show it in, and items are produced lazily as the caller enumerates.
                foreach (object chartInstance in GetItems(session, ((IPackage)parentEntity).GetProjectRoadMapChartInstances(session), "ProjectRoadMapChartInstances", filter))
                {
                    yield return new KeyValuePair<object, Type>(chartInstance, typeof(ProjectRoadMapChartInstanceViewData));
                }
            }
        }
    }
}
