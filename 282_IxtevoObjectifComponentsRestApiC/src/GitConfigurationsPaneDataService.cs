/*
 * Loads and saves the list of Git configurations owned by a project for the configurations pane.
 * Reading filters the project's configurations and builds one view data per item through
 * ViewDataServiceFactory; grandchild counts are computed only at the top level. Writing saves the
 * project before bringing its owned configuration list in line with the view data. New projects
 * are attached to an organization, an element or the instance behind a domain wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
  /// <summary>
  /// Service for getting the GitConfigurationsPaneData one.
  /// </summary>
  public class GitConfigurationsPaneDataService : EntityViewDataServiceBase<GitConfigurationsPaneData, Project>
    {
        /// <summary>
        /// Without a source project the list stays unset, and only the owner id is taken from the
        /// parent.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, GitConfigurationsPaneData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<GitConfiguration> gitConfigurationsToBeReturned = new List<GitConfiguration>();

            if (sourceEntity != null)
            {
                // GetItems applies the incoming filter to the project's configurations under the
                // "GitConfigurations" property name.
                gitConfigurationsToBeReturned = GetItems<GitConfiguration>(session, sourceEntity.GetGitConfigurations(session).Cast<GitConfiguration>(), "GitConfigurations", filter);              
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1, so deeper queries pass null.
                if (depth == 1)
                {
                    EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentId);
                }
                resultViewData.GitConfigurations = ViewDataServiceFactory.QueryViewDataCollection<GitConfigurationViewData>(session, gitConfigurationsToBeReturned, depth, filter, grandChildCounts);

                // The owner id comes from the project's owner and stays unset when the project has
                // none.
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Project targetEntity, GitConfigurationsPaneData sourceViewData)
        {
            // The project is saved first, and only then are its owned configurations brought in
            // line with the view data list.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList<GitConfiguration, GitConfigurationViewData>(
                session,
                targetEntity,
                targetEntity.GetGitConfigurations(session).Cast<GitConfiguration>(),
                sourceViewData.GitConfigurations);
        }

        /// <summary>
        /// Returns null when the parent is none of the handled kinds; a wrapper is unwrapped and
        /// handled again through a recursive call.
        /// </summary>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project result = null;

            if (parentEntity is Organization)
            {
                Organization organization = (Organization)parentEntity;
                result = new Project();

                result.ParentOrganization = organization;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
              result = new Project();
              // The new project is added to the parent's owned elements, unlike the organization
              // case, which sets ParentOrganization.
              parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
