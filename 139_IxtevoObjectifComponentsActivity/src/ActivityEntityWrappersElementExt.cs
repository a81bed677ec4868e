/*
 * Lists the domain elements held by an IElement that are tagged as cumulative flow diagram data
 * points, and wraps each one in a CumulativeFlowDiagramDataPoint bound to the caller's session.
 */
using System.Collections.Generic;
using System.Linq;

using NHibernate.Criterion;
using NHibernate.SqlCommand;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
	[EntityWrapperExtension(typeof(IElement))]
	public static class ActivityEntityWrappersElementExt
	{
		[ExtensionMethodWrapperType(typeof(CumulativeFlowDiagramDataPoint))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<CumulativeFlowDiagramDataPoint> GetCumulativeFlowDiagramDataPoints(this IElement iElement, RiaSession session)
		{
			var result = new List<CumulativeFlowDiagramDataPoint>();
			// The match is an exact compare against the SubtypeName that the wrapper's
			// session-only constructor writes. If nothing matches, the result is an empty list,
			// not null.
			foreach (var item in iElement.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagramDataPoint"))
			{
				result.Add(new CumulativeFlowDiagramDataPoint(session, item));
			}
			return result;
		}
	}
}
