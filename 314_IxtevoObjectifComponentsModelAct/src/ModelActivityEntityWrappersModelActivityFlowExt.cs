/*
 * Gives a ModelActivityFlow typed access to its edges. Each method keeps the IAbstractDiagramEdge
 * entries of DiagramElements whose SubtypeName equals one wrapper's full type name and wraps them
 * with the given session. Each call returns a new list in source order.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers
{
	[EntityWrapperExtension(typeof(ModelActivityFlow))]
	public static class ModelActivityEntityWrappersModelActivityFlowExt
	{
		[SubsetsAttribute(typeof(IElement), "DiagramElements")]
		[ExtensionMethodWrapperType(typeof(ActivityControlLink))]
		public static IList<ActivityControlLink> GetActivityControlLinks(this ModelActivityFlow modelActivityFlow, RiaSession session)
		{
			IList<ActivityControlLink> result = new List<ActivityControlLink>();
			// Control links and object links differ only in the SubtypeName they match, so an edge
			// lands in at most one of the two lists.
			foreach (IAbstractDiagramEdge enumerator in modelActivityFlow.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == typeof(ActivityControlLink).FullName))
			{
				result.Add(new ActivityControlLink(session, enumerator));
			}
			return result;
		}

		[SubsetsAttribute(typeof(IElement), "DiagramElements")]
		[ExtensionMethodWrapperType(typeof(ActivityObjectLink))]
		public static IList<ActivityObjectLink> GetActivityObjectLinks(this ModelActivityFlow modelActivityFlow, RiaSession session)
		{
			IList<ActivityObjectLink> result = new List<ActivityObjectLink>();
			foreach (IAbstractDiagramEdge enumerator in modelActivityFlow.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == typeof(ActivityObjectLink).FullName))
			{
				result.Add(new ActivityObjectLink(session, enumerator));
			}
			return result;
		}
	}
}
