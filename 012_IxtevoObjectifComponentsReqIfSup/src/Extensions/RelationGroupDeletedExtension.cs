/*
 * When a relation group is deleted, finds every domain element whose subtype name is the
 * exchange-reference wrapper type and whose referenced element id equals the group's id, and
 * removes each one. The work runs in OnDelete, the hook that GetExtensionType registers this
 * extension for.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Extensions
{
	public class RelationGroupDeletedExtension : EntityWrapperExtensionBase<RelationGroup>
	{
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.OnDelete;
		}

		public override void OnDelete(RiaSession session, RelationGroup entity)
		{
			ISession nHibernateSession = session.GetNHibernateSession();
			foreach (IDomainElement item in nHibernateSession.CreateCriteria<IDomainElement>().Add(Restrictions.Eq("SubtypeName", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchangeReference")).Add(Restrictions.Eq("ReferencedElement.Id", entity.Id))
				.List<IDomainElement>())
			{
				if (item != null)
				{
					item.Remove();
				}
			}
		}
	}
}
