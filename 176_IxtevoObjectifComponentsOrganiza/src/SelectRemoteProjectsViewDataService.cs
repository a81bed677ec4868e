/*
 * Fills the list of projects that can be chosen as remote projects, from one of two sources picked
 * by the source entity's type. For an endpoint authentication, it runs the GetAllProjects command
 * of a REST API service named by string, takes that command's project list and drops the entry
 * matching the authentication's own project. For a database user, it queries public projects of
 * kind Project and maps them through ViewDataServiceFactory. Any other source yields an empty
 * collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;
using ViewDatas = Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
    public class SelectRemoteProjectsViewDataService : EntityViewDataServiceBase<SelectRemoteProjectsViewData, Object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectRemoteProjectsViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            var subdepth = Math.Max(0, depth - 1);

            IEnumerable<object> remoteProjectQuery = new List<object>();

            if (sourceEntity is RemoteServiceEndpointAuthentication)
            {
                var remoteServiceSelectedProjectAuth = sourceEntity as RemoteServiceEndpointAuthentication;
                var instance = remoteServiceSelectedProjectAuth.Project;

                // The command is looked up by service class name and method name and receives the
                // authentication and this view data; because of the as cast, a null result or a
                // result of another type both count as failure.
                var ownproject = ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.RemoteRestApiService",
                "GetAllProjects", sourceEntity, new List<ViewData> { resultViewData }, filter) as ViewDatas.SelectRemoteProjectsViewData;
                if (ownproject == null)
                {
                    throw new NullReferenceException("_MESSAGE_|RemoteServiceEndpointAuthentication_Exception_GetAllProjectsFailed");
                }
                resultViewData.AvailableRemoteProjects = ownproject.AvailableRemoteProjects;
                // Removes at most the first item whose RemoteProjectUuid equals the local
                // project's Uuid, so the project holding the authentication is not offered as its
                // own remote; further matches remain.
                var removePorj = resultViewData.AvailableRemoteProjects.Items.FirstOrDefault( cur =>
                {
                    return (cur.RemoteProjectUuid == instance.Uuid);
                });
                if (removePorj != null)
                {
                    resultViewData.AvailableRemoteProjects.Items.Remove(removePorj);
                }
                
                // The early return keeps the final assignment from replacing the command's list
                // with an empty collection.
                return;
            }

            else if (sourceEntity is DatabaseUser)
            {
                // The guard checks the session's database user, not the source entity, so a
                // DatabaseUser source without a database user on the session throws.
                if (session.GetDatabaseUser() == null)
                {
                    throw new Exception("Getting all projects can only be executed by databaseuser");
                }

                // The criteria query runs over all projects, not only the user's, keeping those
                // with ProjectKind.Project and IsPublic true; List runs the query.
                remoteProjectQuery = session.GetNHibernateSession().CreateCriteria<Project>()
                    .Add(Restrictions.Eq("ProjectKind", ProjectKind.Project))
                    .Add(Restrictions.Eq("IsPublic", true))
                    .List<Project>();

            }

            // Also reached for unrecognised source types, where the query is still the empty list
            // and so yields an empty collection.
            resultViewData.AvailableRemoteProjects = ViewDataServiceFactory.QueryViewDataCollection<AvailableRemoteProjectViewData>(session, remoteProjectQuery, depth, filter);

        }
    }
}
