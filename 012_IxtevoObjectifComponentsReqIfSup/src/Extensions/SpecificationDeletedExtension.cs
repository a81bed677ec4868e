/*
 * When a specification is deleted, removes the exchange-reference elements that point at it. Then,
 * for each of its source and target specification references, it removes every spec relation in
 * that reference's relation group and finally the reference itself. The reference and relation
 * lists are copied with ToList before looping because entries are removed while iterating.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Extensions
{
	public class SpecificationDeletedExtension : EntityWrapperExtensionBase<Specification>
	{
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.OnDelete;
		}

		public override void OnDelete(RiaSession session, Specification entity)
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
			foreach (SourceSpecificationReference sourceReference in entity.SourceSpecificationReferences.ToList())
			{
				DeleteSpecRelations(sourceReference.RelationGroup);
				sourceReference.Instance.Remove();
			}
			foreach (TargetSpecificationReference targetReference in entity.TargetSpecificationReferences.ToList())
			{
				DeleteSpecRelations(targetReference.RelationGroup);
				targetReference.Instance.Remove();
			}
		}

		private void DeleteSpecRelations(RelationGroup relationGroup)
		{
			// Removes every relation regardless of which elements it connects, unlike the
			// selective pruning done when only a hierarchy node is deleted.
			foreach (SpecRelationReference item in relationGroup.SpecRelationReferences.ToList())
			{
				item.Instance.Remove();
			}
		}
	}
}
