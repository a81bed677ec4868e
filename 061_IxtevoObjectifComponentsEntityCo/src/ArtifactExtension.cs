using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Stereotype lookups that return empty lists for a null stereotype or session. Every result is
    /// de-duplicated and then filtered by IsValidContextStereoType for the given project or
    /// organization.
    /// </summary>
    public static class ArtifactExtension
    {
        /// <summary>
        /// Gets all available artifact stereotypes depending on the
        /// given artifact stereotype
        /// </summary>
        /// <param name="stereoType">ElementStereoType for which to get the available types</param>
        /// <param name="session">RiaSession instance to query on.</param>
        /// <param name="contextProjectOrOrganization">An organization or project instance in which the context is ran</param>
        /// <returns>List of available artifacts depending on the given artifact</returns>
        public static IList<IStereoType> GetAllAvailableArtifactsStereoTypes(this IStereoType stereoType, RiaSession session, IElement contextProjectOrOrganization)
        {
            // A null stereotype or session returns an empty list rather than null, so callers can
            // enumerate without checks.
            if (stereoType == null || session == null)
            {
                return new List<IStereoType>();
            }

            var hql = new StringBuilder();
            hql.AppendLine("SELECT stereoAggr FROM StereoTypeAggregation AS stereoAggr");
            hql.AppendLine("INNER JOIN stereoAggr.ChildElementStereoType AS childStereo");
            hql.AppendLine("INNER JOIN stereoAggr.ParentElementStereoType AS parentStereo");
            // Matches parents at or below the given stereotype in the hierarchy. For example, the
            // pattern "1.4%" matches parents with ids "1.4" and "1.4.2".
            hql.AppendLine("WHERE parentStereo.HierarchicalSuperStereotypeId LIKE :hierarchicalIdPattern");
            var hqlString = hql.ToString();

            // One child can sit under several matching parents, so Distinct removes duplicates
            // before the context filter.
            return session.GetNHibernateSession().CreateQuery(hqlString)
                .SetParameter("hierarchicalIdPattern", stereoType.HierarchicalSuperStereotypeId + "%")
                .List<StereoTypeAggregation>().Select(sta => sta.ChildElementStereoType).Distinct().Where(
                    st => st.IsValidContextStereoType(contextProjectOrOrganization)).ToList();
        }

        /// <summary>
        /// Gets all valid stereotypes that can be used to create an
        /// artifact of the given stereotype
        /// </summary>
        /// <param name="stereoType">ElementStereoType for which to get the available types</param>
        /// <param name="session">RiaSession instance to query on.</param>
        /// <param name="contextProjectOrOrganization">An organization or project instance in which the context is ran</param>
        /// <returns>List of available artifacts depending on the given artifact</returns>
        public static IList<IStereoType> GetAvailableArtifactsStereoTypes(this IStereoType stereoType, RiaSession session, IElement contextProjectOrOrganization)
        {
            if (stereoType == null || session == null)
            {
                return new List<IStereoType>();
            }

            var hql = new StringBuilder();
            hql.AppendLine("SELECT stereoAggr FROM StereoTypeAggregation AS stereoAggr");
            hql.AppendLine("INNER JOIN stereoAggr.ChildElementStereoType AS childStereo");
            hql.AppendLine("INNER JOIN stereoAggr.ParentElementStereoType AS parentStereo");
            // This is the reverse of the descendant search. It matches parents whose id is a
            // prefix of the given id, meaning the stereotype itself and its ancestors. For
            // example, "1.4.2" matches parents "1", "1.4" and "1.4.2".
            hql.AppendLine("WHERE :hierarchicalId LIKE parentStereo.HierarchicalSuperStereotypeId + '%'");
            var hqlString = hql.ToString();

            return session.GetNHibernateSession().CreateQuery(hqlString)
                .SetParameter("hierarchicalId", stereoType.HierarchicalSuperStereotypeId)
                .List<StereoTypeAggregation>().Select(sta => sta.ChildElementStereoType).Distinct().Where(
                    st => st.IsValidContextStereoType(contextProjectOrOrganization)).ToList();
        }

        /// <summary>
        /// Gets all available parent artifact stereotypes depending on the
        /// given artifact stereotype
        /// </summary>
        /// <param name="stereoType">ElementStereoType for which to get the available types</param>
        /// <param name="session">RiaSession instance to query on.</param>
        /// <param name="contextProjectOrOrganization">An organization or project instance in which the context is ran</param>
        /// <returns>List of available artifacts depending on the given artifact</returns>
        public static IList<IStereoType> GetAvailableParentArtifactStereoTypes(this IStereoType stereoType, RiaSession session, IElement contextProjectOrOrganization)
        {
            if (stereoType == null || session == null)
            {
                return new List<IStereoType>();
            }

            var hql = new StringBuilder();
            hql.AppendLine("SELECT stereoAggr FROM StereoTypeAggregation AS stereoAggr");
            hql.AppendLine("INNER JOIN stereoAggr.ChildElementStereoType AS childStereo");
            // Compares by exact id, so only direct aggregations of this stereotype count.
            // Sub-stereotypes are not included.
            hql.AppendLine("WHERE childStereo.Id = :stereoTypeId");
            var hqlString = hql.ToString();

            // Returns the parent side of each aggregation, not the child side.
            return session.GetNHibernateSession().CreateQuery(hqlString)
                .SetParameter("stereoTypeId", stereoType.Id)
                .List<StereoTypeAggregation>().Select(sta => sta.ParentElementStereoType).Distinct().Where(
                    st => st.IsValidContextStereoType(contextProjectOrOrganization)).ToList();
        }

        /// <summary>
        /// Gets all valid client artifact relationship stereotypes for a given server artifact stereotype.
        /// </summary>
        /// <param name="stereoType">The server stereotype to find client artifact stereotypes for.</param>
        /// <param name="session">RiaSession instance to query on.</param>
        /// <param name="contextProjectOrOrganization">An organization or project instance in which the context is ran</param>
        /// <returns>A list of client artifact stereotypes.</returns>
        public static IList<IStereoType> GetClientArtifactRelationshipStereoTypes(this IStereoType stereoType, RiaSession session, IElement contextProjectOrOrganization)
        {
            if (stereoType == null || session == null)
            {
                return new List<IStereoType>();
            }

            var hql = new StringBuilder();
            hql.AppendLine("SELECT rshipStereo FROM IStereoType AS rshipStereo");
            hql.AppendLine("INNER JOIN rshipStereo.RshipTargetStereotype AS serverStereo");
            // The target of a relationship is the server side. Relationships whose target is this
            // stereotype or one of its sub-stereotypes are returned.
            hql.AppendLine("WHERE serverStereo.HierarchicalSuperStereotypeId LIKE :hierarchicalIdPattern");
            var hqlString = hql.ToString();

            return session.GetNHibernateSession().CreateQuery(hqlString)
                .SetParameter("hierarchicalIdPattern", stereoType.HierarchicalSuperStereotypeId + "%")
                .List<IStereoType>().Distinct().Where(
                st => st.IsValidContextStereoType(contextProjectOrOrganization)).ToList();
        }

        /// <summary>
        /// Gets all valid server artifact relationship stereotypes for a given client artifact stereotype.
        /// </summary>
        /// <param name="stereoType">The client stereotype to find server artifact stereotypes for.</param>
        /// <param name="session">RiaSession instance to query on.</param>
        /// <param name="contextProjectOrOrganization">An organization or project instance in which the context is ran</param>
        /// <returns>A list of server artifact stereotypes.</returns>
        public static IList<IStereoType> GetServerArtifactRelationshipStereoTypes(this IStereoType stereoType, RiaSession session, IElement contextProjectOrOrganization)
        {
            if (stereoType == null || session == null)
            {
                return new List<IStereoType>();
            }

            var hql = new StringBuilder();
            hql.AppendLine("SELECT rshipStereo FROM IStereoType AS rshipStereo");
            hql.AppendLine("INNER JOIN rshipStereo.RshipSourceStereoType AS clientStereo");
            // The source of a relationship is the client side. This mirrors the server lookup,
            // using the source instead of the target.
            hql.AppendLine("WHERE clientStereo.HierarchicalSuperStereotypeId LIKE :hierarchicalIdPattern");
            var hqlString = hql.ToString();

            return session.GetNHibernateSession().CreateQuery(hqlString)
                .SetParameter("hierarchicalIdPattern", stereoType.HierarchicalSuperStereotypeId + "%")
                .List<IStereoType>().Distinct().Where(
                st => st.IsValidContextStereoType(contextProjectOrOrganization)).ToList();
        }
    }
}
