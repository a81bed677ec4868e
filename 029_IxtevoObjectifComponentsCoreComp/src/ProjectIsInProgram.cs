/*
 * Tests whether a project-reference dependency exists from the session's behaving project to the
 * given project. It counts rows that join IDependsRelationship to ProjectReference, and param is
 * ignored.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    /// <summary>
    ///  Returns true if the specified project has a reference with to behaving project.
    /// </summary>
    [PredicateConfiguration(true)]
    public class ProjectIsInProgram : PredicateBase<Project>
    {
        public override bool Invoke(RiaSession session, Project project, string propertyName, string param)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            var nhSession = session.GetNHibernateSession();

            var behavingProject = session.GetProjectOrDefault();

            // Without a behaving project there is nothing to compare against, so the test fails.
            if (behavingProject == null)
            {
                return false;
            }

            var query = "SELECT Count(1) FROM IDependsRelationship INNER JOIN ProjectReference ON IDependsRelationship.IDependsRelationshipID = ProjectReference.ProjectReferenceId";
            // The project is the server side and the behaving project is the client side. Both ids
            // are written into the SQL text, and LIKE without wildcards acts as an equality test
            // on them.
            query += string.Format(" WHERE ServerElementId like '{0}' ", project.Id);
            query += string.Format(" AND ClientElementId like '{0}' ", behavingProject.Id);

            var results = nhSession.CreateSQLQuery(query).List<object>();
            return results.Count() == 1 && (int) results.First() > 0;
        }
    }
}
