/*
 * Registered as an on-delete extension for IElement. When an element is deleted, it finds the
 * domain elements whose ReferencedElement is that element and whose SubtypeName is one of four
 * listed values. It then deletes each of them through the same NHibernate session.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using NHibernate;
using NHibernate.Criterion;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
	public class IElementDeleteExtension : EntityExtensionBase<IElement>
	{
		public override EntityExtensionType GetExtensionType () { return EntityExtensionType.OnDelete; }

		public override void OnDelete (ISession session, IElement entity)
		{
			IQuery q = null;
			// The element id is bound as the :id parameter rather than written into the HQL text.
			// If no rows match, the list is empty and nothing is deleted.
			q = session.CreateQuery("from IDomainElement de where de.ReferencedElement.Id = :id AND (SubtypeName = 'Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis' OR SubtypeName = 'Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram' OR SubtypeName = 'Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance' OR SubtypeName = 'Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance' )");
			q.SetParameter("id", entity.Id);
			var resList = q.List<IDomainElement>();
			foreach(IDomainElement de in resList)
			{
				session.Delete(de);
			}
		}
	}
}
