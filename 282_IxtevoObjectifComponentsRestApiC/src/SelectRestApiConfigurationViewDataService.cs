/*
 * Supplies view data for choosing a RestApiConfiguration: its name, its stereotype id, name and
 * hierarchy, and the owning project. Saving writes back the name and a stereotype looked up by id.
 * LoadExtendingEntities feeds configurations into a project selection view. When the parent
 * view-data type, the extension point and the parent all match, it lists the project's
 * configurations and tags each one with this service's view-data type, so the caller knows how to
 * build it.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
    public class SelectRestApiConfigurationViewDataService : EntityViewDataServiceBase<SelectRestApiConfigurationViewData, RestApiConfiguration>
    {
        protected override void CopyFromEntity(RiaSession session, SelectRestApiConfigurationViewData resultViewData, object parentEntity, RestApiConfiguration sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The hierarchy is read from sourceEntity.StereoType, while the id and name below
                // come from Instance.StereoType.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    // The id and name are sent together, and CopyToEntity resolves the stereotype
                    // again from this id.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, RestApiConfiguration targetEntity, SelectRestApiConfigurationViewData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            // The stereotype is always replaced by a fresh lookup of the view-data id, so an id
            // round-tripped unchanged from CopyFromEntity keeps the current stereotype.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Same parent rules as the other configuration services: a project, an element or an
        /// unwrapped wrapper, otherwise null, with parentEntity required to be non-null.
        /// </summary>
        protected override RestApiConfiguration CreateEntity(RiaSession session, object parentEntity)
        {
            RestApiConfiguration entity = null;
            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                entity = new RestApiConfiguration(session);
                entity.Project = project;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                entity = new RestApiConfiguration(session);
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // All three must hold: the exact full name of the parent view-data type, the extension
            // point name and a Project parent. Otherwise the sequence is empty.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.SelectViewGroupCommandItemContextElementProjectViewData" && extensionPointName == "RestApiConfigurations" && (parentEntity is Project))
            {
                // The iterator body runs lazily, so the project's configurations are fetched only
                // when the caller enumerates. GetItems receives the extension point name and the
                // filter to narrow the list.
                foreach(RestApiConfiguration restApiConfiguration in GetItems<RestApiConfiguration>(session, ((Project)parentEntity).GetRestApiConfigurations(session), "RestApiConfigurations", filter))
                {
                    // Pairs each entity with SelectRestApiConfigurationViewData so the caller
                    // builds that view data for it.
                    yield return
                        new KeyValuePair<Object, Type>(restApiConfiguration, typeof(SelectRestApiConfigurationViewData));
                }
            }
        }
    }
}
