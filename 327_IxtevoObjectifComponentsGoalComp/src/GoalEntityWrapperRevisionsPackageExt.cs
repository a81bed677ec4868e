/*
 * Adds lookups to a package revision that return its goal-model contents as typed revision
 * wrappers. Diagrams come from ChildDiagramElements, goals, stakeholders, planned systems and
 * system context elements and rules from DomainElements, and diagram references from Dependencies
 * or Servers. Every method reads one collection, keeps items whose SubtypeName exactly matches a
 * fully qualified type name, wraps each with the session, and adds it to a new list. Nothing is
 * cached, so each call re-reads the package revision.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
	/// <summary>
	/// The class-level attribute names IPackageRevision, the type every method here extends, while
	/// each method's Subsets attribute names IElementRevision together with the collection that
	/// method filters.
	/// </summary>
	[EntityWrapperExtension(typeof(IPackageRevision))]
	public static class GoalEntityWrapperRevisionsPackageExt
	{
		[ExtensionMethodWrapperType(typeof(GoalDiagramRevision))]
		[Subsets(typeof(IElementRevision), "ChildDiagramElements")]
		public static IList<GoalDiagramRevision> GetGoalDiagrams(this IPackageRevision iPackageRevision, RiaSession session)
		{
			IList<GoalDiagramRevision> result = new List<GoalDiagramRevision>();
			// OfType keeps only abstract diagram revisions from ChildDiagramElements; a child
			// diagram of another subtype, such as a system context diagram, fails the string test
			// and is left out.
			foreach(IAbstractDiagramRevision iDiagramRevision in iPackageRevision.ChildDiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram"))
			{
                result.Add(new GoalDiagramRevision(session, iDiagramRevision));
			}
			return result;
		}

		[ExtensionMethodWrapperType(typeof(GoalRevision))]
		[Subsets(typeof(IElementRevision), "DomainElements")]
		public static IList<GoalRevision> GetGoals(this IPackageRevision iPackageRevision, RiaSession session)
		{
			IList<GoalRevision> result = new List<GoalRevision>();
			// DomainElements is filtered by SubtypeName alone with no OfType step, and the loop
			// variable is typed directly as a domain element revision; three matching goals give
			// three GoalRevision objects in the order DomainElements yields them.
			foreach(IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal"))
			{
				result.Add(new GoalRevision(session, iDomainElementRevision));
			}
			return result;
		}

		[ExtensionMethodWrapperType(typeof(StakeholderRevision))]
		[Subsets(typeof(IElementRevision), "DomainElements")]
		public static IList<StakeholderRevision> GetStakeholders(this IPackageRevision iPackageRevision, RiaSession session)
		{
			IList<StakeholderRevision> result = new List<StakeholderRevision>();
			// Uses the same filter as the goal lookup with the Stakeholder name, so a package
			// holding two goals and one stakeholder returns a one-item list here.
			foreach(IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder"))
			{
				result.Add(new StakeholderRevision(session, iDomainElementRevision));
			}
			return result;
		}

		[ExtensionMethodWrapperType(typeof(PlannedSystemRevision))]
		[Subsets(typeof(IElementRevision), "DomainElements")]
		public static IList<PlannedSystemRevision> GetPlannedSystems(this IPackageRevision iPackageRevision, RiaSession session)
		{
			IList<PlannedSystemRevision> result = new List<PlannedSystemRevision>();
			// The comparison is exact and case-sensitive, so a SubtypeName that differs only in
			// letter case or namespace is not counted as a planned system.
			foreach(IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem"))
			{
				result.Add(new PlannedSystemRevision(session, iDomainElementRevision));
			}
			return result;
		}
		
		[ExtensionMethodWrapperType(typeof(SystemContextElementRevision))]
		[Subsets(typeof(IElementRevision), "DomainElements")]
		public static IList<SystemContextElementRevision> GetSystemContextElements(this IPackageRevision iPackageRevision, RiaSession session)
		{
			IList<SystemContextElementRevision> result = new List<SystemContextElementRevision>();
			// System context elements and rules both come from DomainElements; only the final type
			// name in the string separates them.
			foreach(IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement"))
			{
				result.Add(new SystemContextElementRevision(session, iDomainElementRevision));
			}
			return result;
		}

		[ExtensionMethodWrapperType(typeof(SystemContextDiagramRevision))]
		[Subsets(typeof(IElementRevision), "ChildDiagramElements")]
		public static IList<SystemContextDiagramRevision> GetSystemContextDiagrams(this IPackageRevision iPackageRevision, RiaSession session)
		{
			IList<SystemContextDiagramRevision> result = new List<SystemContextDiagramRevision>();
			// Works like the goal diagram lookup on the same collection, but selects the
			// SystemContextDiagram subtype.
			foreach(IAbstractDiagramRevision iDiagramRevision in iPackageRevision.ChildDiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"))
			{
				result.Add(new SystemContextDiagramRevision(session, iDiagramRevision));
			}
			return result;
		}
		
		[ExtensionMethodWrapperType(typeof(SystemContextRuleRevision))]
		[Subsets(typeof(IElementRevision), "DomainElements")]
		public static IList<SystemContextRuleRevision> GetSystemContextRules(this IPackageRevision iPackageRevision, RiaSession session)
		{
			IList<SystemContextRuleRevision> result = new List<SystemContextRuleRevision>();
			// An empty DomainElements collection, or one with no rule subtype, never enters the
			// loop and returns an empty list.
			foreach(IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule"))
			{
				result.Add(new SystemContextRuleRevision(session, iDomainElementRevision));
			}
			return result;
		}

		[ExtensionMethodWrapperType(typeof(SystemContextDiagramReferenceRevision))]
		[Subsets(typeof(IElementRevision), "Dependencies")]
		public static IList<SystemContextDiagramReferenceRevision> GetChildSystemContextDiagramReferences(this IPackageRevision iPackageRevision, RiaSession session)
		{
			IList<SystemContextDiagramReferenceRevision> result = new List<SystemContextDiagramReferenceRevision>();
			// This child-reference lookup reads Dependencies, while the same-typed lookup below
			// reads Servers; both wrap IDomainDependencyRevision items, so the collection read is
			// what separates the two results.
			foreach (IDomainDependencyRevision idomainDependencyRevision in iPackageRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramReference"))
			{
				result.Add(new SystemContextDiagramReferenceRevision(session, idomainDependencyRevision));
			}
			return result;
		}
		
		[ExtensionMethodWrapperType(typeof(GoalDiagramReferenceRevision))]
		[Subsets(typeof(IElementRevision), "Dependencies")]
		public static IList<GoalDiagramReferenceRevision> GetChildGoalDiagramReferences(this IPackageRevision iPackageRevision, RiaSession session)
		{
			IList<GoalDiagramReferenceRevision> result = new List<GoalDiagramReferenceRevision>();
			// Goal diagram references are picked out of Dependencies by their own subtype string,
			// so system context diagram references in the same collection are skipped.
			foreach (IDomainDependencyRevision idomainDependencyRevision in iPackageRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramReference"))
			{
				result.Add(new GoalDiagramReferenceRevision(session, idomainDependencyRevision));
			}
			return result;
		}
		
		[ExtensionMethodWrapperType(typeof(SystemContextDiagramReferenceRevision))]
		[Subsets(typeof(IElementRevision), "Servers")]
		public static IList<SystemContextDiagramReferenceRevision> GetSystemContextDiagramReferences(this IPackageRevision iPackageRevision, RiaSession session)
		{
			IList<SystemContextDiagramReferenceRevision> result = new List<SystemContextDiagramReferenceRevision>();
			// Reads Servers where the child variant reads Dependencies; the filtering and wrapping
			// are otherwise identical.
			foreach (IDomainDependencyRevision idomainDependencyRevision in iPackageRevision.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramReference"))
			{
				result.Add(new SystemContextDiagramReferenceRevision(session, idomainDependencyRevision));
			}
			return result;
		}
		
		[ExtensionMethodWrapperType(typeof(GoalDiagramReferenceRevision))]
		[Subsets(typeof(IElementRevision), "Servers")]
		public static IList<GoalDiagramReferenceRevision> GetGoalDiagramReferences(this IPackageRevision iPackageRevision, RiaSession session)
		{
			IList<GoalDiagramReferenceRevision> result = new List<GoalDiagramReferenceRevision>();
			// A new wrapper is built for each match on every call, so two calls give two lists of
			// distinct GoalDiagramReferenceRevision objects over the same revisions.
			foreach (IDomainDependencyRevision idomainDependencyRevision in iPackageRevision.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramReference"))
			{
				result.Add(new GoalDiagramReferenceRevision(session, idomainDependencyRevision));
			}
			return result;
		}
	}
}
