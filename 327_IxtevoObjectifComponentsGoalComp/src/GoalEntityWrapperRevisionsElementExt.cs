/*
 * Extends an element revision with three lookups that each read one of its collections and keep
 * only the items of a given revision interface whose SubtypeName equals one fully qualified
 * goal-component type name. Each kept item is wrapped in a typed revision object bound to the
 * caller's session. Every call builds a fresh list, and an element with no matches yields an empty
 * list rather than null.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
	[EntityWrapperExtension(typeof(IElementRevision))]
	public static class GoalEntityWrapperRevisionsElementExt
	{
		[ExtensionMethodWrapperType(typeof(StakeholderReqInterestRelationshipRevision))]
		[Subsets(typeof(IElementRevision), "Clients")]
		public static IList<StakeholderReqInterestRelationshipRevision> GetStakeholderReqInterestRelationships(this IElementRevision iElementRevision, RiaSession session)
		{
			IList<StakeholderReqInterestRelationshipRevision> result = new List<StakeholderReqInterestRelationshipRevision>();
			// OfType drops Clients entries that are not domain dependency revisions before the
			// subtype test. For example, with three clients of which two are stakeholder interest
			// relationships, the list has two entries in the collection's order.
			foreach (IDomainDependencyRevision idomainDependencyRevision in iElementRevision.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship"))
			{
				result.Add(new StakeholderReqInterestRelationshipRevision(session, idomainDependencyRevision));
			}
			return result;
		}

		[ExtensionMethodWrapperType(typeof(GoalDiagramRevision))]
		[Subsets(typeof(IElementRevision), "DiagramElements")]
		public static IList<GoalDiagramRevision> GetGoalDiagramsWhereElementIsDiagramContext(this IElementRevision iElementRevision, RiaSession session)
		{
			IList<GoalDiagramRevision> result = new List<GoalDiagramRevision>();
			// Goal diagrams and system context diagrams come from the same DiagramElements
			// collection and are told apart only by this string, which is compared with exact,
			// case-sensitive equality.
			foreach(IAbstractDiagramRevision iDiagramRevision in iElementRevision.DiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram"))
			{
                result.Add(new GoalDiagramRevision(session, iDiagramRevision));
			}
			return result;
		}

		[ExtensionMethodWrapperType(typeof(SystemContextDiagramRevision))]
		[Subsets(typeof(IElementRevision), "DiagramElements")]
		public static IList<SystemContextDiagramRevision> GetSystemContextDiagramsWhereElementIsDiagramContext(this IElementRevision iElementRevision, RiaSession session)
		{
			IList<SystemContextDiagramRevision> result = new List<SystemContextDiagramRevision>();
			foreach(IAbstractDiagramRevision iDiagramRevision in iElementRevision.DiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"))
			{
				result.Add(new SystemContextDiagramRevision(session, iDiagramRevision));
			}
			return result;
		}
	}
}
