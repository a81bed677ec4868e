/*
 * Helpers on users and project groups. One clears a user's element locks except those on
 * documents, document templates and file products. The others resolve a geographical region and a
 * web-service URL. Region lookups fall back from the specific owner to its parent organization,
 * and URL lookups fall back from the region's default URL to CurrentEndpoint.WebServiceUrl.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Linq;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreExtensions
{
    public static class UserExtension
    {
        public static void UnlockAllElementsButFiles(this DatabaseUser databaseUser, RiaSession session)
        {
            // The subquery projects the Ids of elements whose EntityTypeName is Document,
            // DocumentTemplate or FileProduct. The user's locks whose ElementId is in that set are
            // kept, and all of the user's other locks are removed.
            var subquery = DetachedCriteria.For<IElement>()
                .Add(Restrictions.Or(Restrictions.Eq("EntityTypeName", "Document"), Restrictions.Or(Restrictions.Eq("EntityTypeName", "DocumentTemplate"), Restrictions.Eq("EntityTypeName", "FileProduct"))))
                .SetProjection(Projections.Property("Id"));

            var locks = session.GetNHibernateSession()
                 .CreateCriteria(typeof(ElementLock))
                 .Add(Subqueries.PropertyNotIn("ElementId", subquery))
                 .Add(Restrictions.Eq("UserId", databaseUser.Id))
                 .List<ElementLock>();

            foreach (var element in locks)
            {
                element.Remove();
            }
        }

        public static GeographicalRegion GetGeographicalRegion(this DatabaseUser dbUser)
        {
            // Only the first organization-user entry is used. A user with none gets null, and
            // GetWebServiceUrl then uses the current endpoint.
            var currentUser = dbUser.OrganizationUsers.FirstOrDefault();
            if (currentUser == null)
                return null;
            return currentUser.GeographicalRegion ?? currentUser.ParentOrganization.GeographicalRegion;
        }

        public static GeographicalRegion GetGeographicalRegion(this ProjectGroup projectGroup)
        {
            return projectGroup.Project.GeographicalRegion ?? projectGroup.Project.ParentOrganization.GeographicalRegion;
        }

        public static string GetWebServiceUrl(this DatabaseUser dbUser)
        {
            var geographicalRegion = dbUser.GetGeographicalRegion();
            // A region whose DefaultWebserviceAccessUrl is null falls through to the current
            // endpoint, the same as a missing region.
            if (geographicalRegion?.DefaultWebserviceAccessUrl != null)
                return geographicalRegion.DefaultWebserviceAccessUrl;

            return CurrentEndpoint.WebServiceUrl;
        }

        public static string GetWebServiceUrl(this ProjectGroup projectGroup)
        {
            var geographicalRegion = projectGroup.GetGeographicalRegion();
            // Same fallback as the user overload, with the region taken from the group's project
            // or that project's parent organization.
            if (geographicalRegion?.DefaultWebserviceAccessUrl != null)
                return geographicalRegion.DefaultWebserviceAccessUrl;

            return CurrentEndpoint.WebServiceUrl;
        }
    }
}
