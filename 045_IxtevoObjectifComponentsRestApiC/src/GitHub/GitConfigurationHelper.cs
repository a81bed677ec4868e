/*
 * Finds the GitConfiguration entity for a repository within a project. It first queries generic
 * domain elements by subtype name, element name and owner, then loads the full entity by the id it
 * found. It returns null when no element matches.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.GitHub
{
    public static class GitConfigurationHelper
    {
        public static GitConfiguration GetGitConfiguration(RiaSession session, Project activeProject, string repositoryName)
        {
            var nhibernateSession = session.GetNHibernateSession();
            var criteria = nhibernateSession.CreateCriteria<IDomainElement>();
            criteria.Add(Restrictions.Eq(nameof(IDomainElement.SubtypeName), typeof(GitConfiguration).FullName));
            criteria.Add(Restrictions.Eq(nameof(IDomainElement.Name), repositoryName));
            criteria.Add(Restrictions.Eq(nameof(IDomainElement.Owner), activeProject));
            // Duplicate root rows are collapsed, and if several elements still match, only the
            // first is used.
            var gitConfigurationInfo = criteria.SetResultTransformer(new DistinctRootEntityResultTransformer()).List<IDomainElement>().FirstOrDefault();
            if (gitConfigurationInfo == null)
            {
                return null;
            }
            return EntityService.QueryEntity<GitConfiguration>(session, gitConfigurationInfo.Id);
        }
    }
}
