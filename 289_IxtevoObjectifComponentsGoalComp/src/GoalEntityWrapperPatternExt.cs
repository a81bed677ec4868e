/*
 * Extension methods on Pattern pick out its elements whose SubtypeName matches the full name of a
 * goal-component type, and wrap each one in that type along with the given RiaSession. Goals,
 * stakeholders, system context elements, planned systems and rules come from DomainElements. Goal
 * and system context diagrams come from ChildDiagramElements, first narrowed to IAbstractDiagram.
 * Each call builds a fresh list and fresh wrappers, so nothing is cached between calls, and the
 * list keeps the source collection's order.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
	[SuppressMessage("ReSharper", "InconsistentNaming")]
	[SuppressMessage("ReSharper", "ConvertToStaticClass")]
	[SuppressMessage("ReSharper", "UnusedMember.Global")]
	[EntityWrapperExtension(typeof (Pattern))]
	public static class GoalEntityWrapperPatternExt
	{
		/// <summary>
		/// The attributes record the wrapper type returned and which Pattern collection of IElement
		/// the result is drawn from.
		/// </summary>
		[ExtensionMethodWrapperType(typeof (Goal))]
		[Subsets(typeof (IElement), "DomainElements")]
		public static IList<Goal> GetPatternGoals(this Pattern pattern, RiaSession session)
		{
			// A new list is made per call, so when nothing matches, or DomainElements is empty,
			// the caller gets an empty list, not null.
			IList<Goal> res = new List<Goal>();
			// The match is an exact, case-sensitive string comparison against the full type name,
			// so a subtype stored under another name or namespace is not returned.
			foreach(var instance in pattern.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal"))
				res.Add(new Goal(session, instance));
			return res;
		}
		
		[ExtensionMethodWrapperType(typeof (Stakeholder))]
		[Subsets(typeof (IElement), "DomainElements")]
		public static IList<Stakeholder> GetPatternStakeholders(this Pattern pattern, RiaSession session)
		{
			IList<Stakeholder> res = new List<Stakeholder>();
			foreach(var instance in pattern.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder"))
				res.Add(new Stakeholder(session, instance));
			return res;
		}
		
		[ExtensionMethodWrapperType(typeof (GoalDiagram))]
		[Subsets(typeof (IElement), "ChildDiagramElements")]
		public static IList<GoalDiagram> GetPatternGoalDiagrams(this Pattern pattern, RiaSession session)
		{
			IList<GoalDiagram> res = new List<GoalDiagram>();
			// OfType drops entries that are not IAbstractDiagram, including nulls, before
			// SubtypeName is read, so non-diagram children never reach the name test.
			foreach(var instance in pattern.ChildDiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram"))
				res.Add(new GoalDiagram(session, instance));
			return res;
		}
		
		[ExtensionMethodWrapperType(typeof (SystemContextElement))]
		[Subsets(typeof (IElement), "DomainElements")]
		public static IList<SystemContextElement> GetPatternSystemContextElements(this Pattern pattern, RiaSession session)
		{
			IList<SystemContextElement> res = new List<SystemContextElement>();
			foreach(var instance in pattern.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement"))
				res.Add(new SystemContextElement(session, instance));
			return res;
		}
		
		[ExtensionMethodWrapperType(typeof (SystemContextDiagram))]
		[Subsets(typeof (IElement), "ChildDiagramElements")]
		public static IList<SystemContextDiagram> GetPatternSystemContextDiagrams(this Pattern pattern, RiaSession session)
		{
			IList<SystemContextDiagram> res = new List<SystemContextDiagram>();
			foreach(var instance in pattern.ChildDiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"))
				res.Add(new SystemContextDiagram(session, instance));
			return res;
		}
		
		[ExtensionMethodWrapperType(typeof (PlannedSystem))]
		[Subsets(typeof (IElement), "DomainElements")]
		public static IList<PlannedSystem> GetPatternPlannedSystems(this Pattern pattern, RiaSession session)
		{
			IList<PlannedSystem> res = new List<PlannedSystem>();
			foreach(var instance in pattern.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem"))
				res.Add(new PlannedSystem(session, instance));
			return res;
		}
		
		[ExtensionMethodWrapperType(typeof (SystemContextRule))]
		[Subsets(typeof (IElement), "DomainElements")]
		public static IList<SystemContextRule> GetPatternSystemContextRules(this Pattern pattern, RiaSession session)
		{
			IList<SystemContextRule> res = new List<SystemContextRule>();
			// An element is wrapped by at most one of these getters, since each one compares
			// SubtypeName with a different string.
			foreach(var instance in pattern.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule"))
				res.Add(new SystemContextRule(session, instance));
			return res;
		}
		
	}
}
