/*
 * Tells whether a model activity element has derived blocks by running a raw SQL count of
 * dependency rows. The query text is built once in the static constructor with a {0} placeholder,
 * which each call fills with the element's Id. The RiaSession overload unwraps the NHibernate
 * session and delegates to the ISession overload.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using System.Text;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class ModelActivityElementExtension
    {
        /// <summary>
        /// Built once when the class is first used; {0} stands for the ServerElementID to match.
        /// </summary>
        private static readonly string DerivedBlocksQueryCount;

        static ModelActivityElementExtension()
        {
            var queryBuilder = new StringBuilder();
            // Joining on equal ids counts only dependencies that are also depends relationships of
            // the named subtype.
            queryBuilder.AppendLine("SELECT COUNT(IDomainDependencyID) FROM IDomainDependency");
            queryBuilder.AppendLine("INNER JOIN IDependsRelationship");
            queryBuilder.AppendLine("ON IDomainDependencyID = IDependsRelationshipID");
            queryBuilder.AppendLine("WHERE ServerElementID = {0}");
            queryBuilder.AppendLine("AND SubtypeName = 'Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ActivityActionDerivedBlockRshp'");
            DerivedBlocksQueryCount = queryBuilder.ToString();
        }

        public static bool HasDerivedBlocks(this ModelActivityElement context, RiaSession riaSession)
        {
            var nhibernateSession = riaSession.GetNHibernateSession();
            return context.HasDerivedBlocks(nhibernateSession);
        }

        public static bool HasDerivedBlocks(this ModelActivityElement context, ISession nhibernateSession)
        {
            var query = string.Format(DerivedBlocksQueryCount, context.Id);

            // A count of 0 gives false, and 1 or more gives true.
            return nhibernateSession.CreateSQLQuery(query).UniqueResult<int>() > 0;
        }
    }
}
