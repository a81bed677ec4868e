/*
 * When a requirement is deleted, this extension removes the exchange-reference domain elements
 * that point at it. It then clears the referenced element on each of the requirement's spec
 * hierarchies, so neither keeps a link to the deleted requirement.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using IDomainElement = Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions
{
#nullable enable
    public class RequirementDeletedExtension : EntityWrapperExtensionBase<Requirement>
    {
        /// <inheritdoc />
        public override EntityExtensionType GetExtensionType()
        {
            // Only deletes are handled.
            return EntityExtensionType.OnDelete;
        }

        /// <inheritdoc />
        public override void OnDelete(RiaSession session, Requirement entity)
        {
            // The criteria match on the stored subtype name string and the referenced element's
            // id, so renaming that type would make the query return nothing.
            var refExEs = session.GetNHibernateSession()
                .CreateCriteria<IDomainElement>()
                .Add(Restrictions.Eq("SubtypeName", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchangeReference"))
                .Add(Restrictions.Eq("ReferencedElement.Id", entity.Id))
                .List<IDomainElement>();

            foreach (var refEx in refExEs)
            {
                if (refEx != null)
                {
                    refEx.Remove();
                }
            }

            // Each hierarchy instance is expected to be an IDomainElement, and clearing its
            // ReferencedElement detaches it without deleting it.
            foreach (var specHierarchy in entity.SpecHierarchies)
            {
                ((specHierarchy.GetInstance() as IDomainElement)!).ReferencedElement = null;
            }
        }
    }
#nullable restore
}
