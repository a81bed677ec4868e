/*
 * Clears out the records that point at a Form once that Form has been marked deleted, so none are
 * left behind referring to it. OnDelete runs four criteria queries, two for domain elements and
 * two for domain dependencies. Each query matches on a subtype name and on ReferencedElement.Id
 * equal to the form's Id, then calls Remove on every result. Nothing is queried unless the session
 * is non-null, the entity reports IsEntityDeleted and a RiaSession is attached to the session.
 */
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers
{
	public class FormDeleteExtension : EntityExtensionBase<Ixtevo.Objectif.Components.EntityComponent.Entities.Form>
	{
		/// <summary>
		/// Reports Delete as the extension type, which marks this extension as one whose OnDelete
		/// is the hook that does the work.
		/// </summary>
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.Delete;
		}

		public override void OnDelete(NHibernate.ISession session, Ixtevo.Objectif.Components.EntityComponent.Entities.Form entity)
		{
            // A form that is not flagged as deleted is left alone, so calling this before the
            // delete is recorded removes nothing.
            if (session == null || entity.IsEntityDeleted == false)
			{
				return;
			}
			if (session.GetRiaSession() != null)
			{
                // The subtype is matched by the wrapper's full type name, which is the same string
                // the FormDesignerSettings constructor writes into SubtypeName. Renaming the class
                // therefore changes which rows this query finds.
                foreach (IDomainElement domainElement in session.CreateCriteria<IDomainElement>().Add(Restrictions.Eq("SubtypeName", typeof(Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormDesignerSettings).FullName)).Add(Restrictions.Eq("ReferencedElement.Id", entity.Id)).List<IDomainElement>())
                {
                    if (domainElement == null)
					{
                        continue;
                    }

                    domainElement.Remove();
				}
                foreach (IDomainElement domainElement in session.CreateCriteria<IDomainElement>().Add(Restrictions.Eq("SubtypeName", typeof(Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormSettings).FullName)).Add(Restrictions.Eq("ReferencedElement.Id", entity.Id)).List<IDomainElement>())
                {
                    if (domainElement == null)
					{
                        continue;
                    }

                    domainElement.Remove();
				}
                // Dependencies of subtypes from other components are matched by literal strings,
                // so a rename in those components will not show up here.
                foreach (IDomainDependency domainDependency in session.CreateCriteria<IDomainDependency>().Add(Restrictions.Eq("SubtypeName", "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem")).Add(Restrictions.Eq("ReferencedElement.Id", entity.Id)).List<IDomainDependency>())
                {
                    if (domainDependency == null)
					{
                        continue;
                    }

                    domainDependency.Remove();
				}
                foreach (IDomainDependency domainDependency in session.CreateCriteria<IDomainDependency>().Add(Restrictions.Eq("SubtypeName", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem")).Add(Restrictions.Eq("ReferencedElement.Id", entity.Id)).List<IDomainDependency>())
                {
                    if (domainDependency == null)
					{
                        continue;
                    }

                    domainDependency.Remove();
				}
            }
		}
	}
}
