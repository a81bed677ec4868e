/*
 * Hooks into the deletion of an IElement and removes the dashboard charts, KPIs and views that
 * reference it, so none of those records is left pointing at the deleted element.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;

    public class IElementDeleteExtension : EntityExtensionBase<IElement>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnDelete;
        }

        public override void OnDelete(ISession session, IElement entity)
        {
            // This HQL query over IDomainElement matches records whose ReferencedElement has the
            // deleted entity's Id and whose SubtypeName is one of the three listed wrapper names;
            // records of other subtypes are left in place.
            var command = session.CreateQuery("from IDomainElement de where de.ReferencedElement.Id = :id AND (SubtypeName = 'Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardChart' OR SubtypeName = 'Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardKPI' OR SubtypeName = 'Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardView' )");
            command.SetParameter("id", entity.Id);
            var result = command.List<IDomainElement>();

            foreach (var r in result)
            {
                // Each match is deleted through the same NHibernate session that is deleting the
                // entity.
                session.Delete(r);
            }
        }
    }
}
