/*
 * Serves the view data for choosing an endpoint authentication of a project, and creates projects
 * under organizations or elements. CopyFromEntity lists the authentications of the parent project,
 * not of the source entity, filtered and narrowed to RemoteServiceEndpointAuthentication. It then
 * sets the owner id and maps the list through ViewDataServiceFactory. CopyToEntity copies nothing
 * from the view data and only saves the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
    public class SelectRemoteServiceEndpointAuthenticationViewDataService : EntityViewDataServiceBase<SelectRemoteServiceEndpointAuthenticationViewData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, SelectRemoteServiceEndpointAuthenticationViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            var subdepth = Math.Max(0, depth - 1);

            // Stays empty when the parent is not a Project, which gives an empty collection at the
            // end.
            IEnumerable<RemoteServiceEndpointAuthentication> remoteServiceAuthenticationQuery = new List<RemoteServiceEndpointAuthentication>();
            var parentProject = parentEntity as Project;

            if (parentProject != null)
            {
                // GetItems receives the collection's property name and the filter, then OfType
                // drops RemoteServiceAuthentication items of other subtypes.
                remoteServiceAuthenticationQuery = GetItems<RemoteServiceAuthentication>(session, parentProject.RemoteServiceAuthentications, "RemoteServiceAuthentications", filter)
                    .OfType<RemoteServiceEndpointAuthentication>();
            }
            
            if (sourceEntity != null)
            {
                // Get grand child counts
                if (depth == 1)
                {
                    // This runs only when depth is exactly 1; deeper or shallower requests skip
                    // it.
                    EntityId childId = session.GetEntityId(sourceEntity);
                    this.GetGrandChildCounts(session, childId);
                }

                if (sourceEntity.Owner != null)
                {
                    // The owner id comes from the project's Owner and stays unset when the project
                    // has none.
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no source project, the parent's id becomes the owner id; the authentication
                // list above still depends on the parent alone.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
            resultViewData.RemoteServiceEndpointAuthentications = ViewDataServiceFactory.QueryViewDataCollection<RemoteServiceEndpointAuthenticationViewData>(session, remoteServiceAuthenticationQuery, depth, filter); 
        }

        protected override void CopyToEntity(RiaSession session, Project targetEntity, SelectRemoteServiceEndpointAuthenticationViewData sourceViewData)
        {
            // No view data field is written back; the call only saves the project as it is.
            session.SaveOrUpdate(targetEntity);
        }

        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project project = null;

            // Organization is tested before IElement, so a parent matching both gets
            // ParentOrganization set instead of being added to owned elements.
            if (parentEntity is Organization)
            {
                project = new Project();
                project.ParentOrganization = (Organization)parentEntity;
            }
            else if (parentEntity is IElement)
            {
                var ownerProject = (IElement)parentEntity;
                project = new Project();
                ownerProject.AddItemToOwnedElements(project);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and handled recursively; other parents give null, and a
                // null parent throws at GetType.
                project = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return project;
        }
    }
}
