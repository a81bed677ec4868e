using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
	/// <summary>
	/// Extension class for IPackages
	/// </summary>
	[EntityWrapperExtension(typeof(IPackage))]
	public static class GoalEntityWrapperPackageExt
	{
		/// <summary>
		/// Gets all child elements that are of (extended)-type GoalDiagram, and wrap them in an entity wrapper class GoalDiagram.
		/// </summary>
		/// <param name="iPackage">
		/// IPackage entity to act on.
		/// </param>
		/// <param name="session">
		/// Session used to wrap child elements in entity wrapper classes.
		/// </param>
		/// <returns>
		/// List of all child elements that are of (extended)-type GoalDiagram, wrapped in an entity wrapper class GoalDiagram.
		/// </returns>
		[ExtensionMethodWrapperType(typeof(GoalDiagram))]
		[Subsets(typeof(IElement), "ChildDiagramElements")]
		public static IList<GoalDiagram> GetGoalDiagrams(this IPackage iPackage, RiaSession session)
		{
			// A new list is built on every call. An empty list, never null, comes back when
			// nothing matches, and items keep the order in which the package lists them.
			IList<GoalDiagram> result = new List<GoalDiagram>();
			// ChildDiagramElements can hold items that are not IAbstractDiagram. OfType skips
			// those, and it also skips null entries, so only real diagrams reach the SubtypeName
			// check.
			foreach (IAbstractDiagram child in iPackage.ChildDiagramElements.OfType<IAbstractDiagram>())
			{
				// Matching is exact and ordinal on the full subtype name string. Renaming or
				// moving the GoalDiagram wrapper class without updating this literal makes the
				// method silently return an empty list.
				if (child.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
				{
					result.Add(new GoalDiagram(session, child));
				}
			}
			return result;
		}
		
		/// <summary>
		/// Gets all child elements that are of (extended)-type Goal, and wrap them in an entity wrapper class Goal.
		/// </summary>
		/// <param name="iPackage">
		/// IPackage entity to act on.
		/// </param>
		/// <param name="session">
		/// Session used to wrap child elements in entity wrapper classes.
		/// </param>
		/// <returns>
		/// List of all child elements that are of (extended)-type Goal, wrapped in an entity wrapper class Goal.
		/// </returns>
		[ExtensionMethodWrapperType(typeof(Goal))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<Goal> GetGoals(this IPackage iPackage, RiaSession session)
		{
			IList<Goal> result = new List<Goal>();
			// Goals, stakeholders, planned systems, context elements and context rules all share
			// DomainElements. Only the SubtypeName test below tells them apart, so one element can
			// appear in at most one of these lists.
			foreach (IDomainElement child in iPackage.DomainElements)
			{
				if (child.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
				{
					// Each call creates fresh wrapper objects. Two calls therefore return
					// different Goal instances around the same underlying element.
					result.Add(new Goal(session, child));
				}
			}
			return result;
		}
		
		/// <summary>
		/// Gets all child elements that are of (extended)-type Stakeholder, and wrap them in an entity wrapper class Stakeholder.
		/// </summary>
		/// <param name="iPackage">
		/// IPackage entity to act on.
		/// </param>
		/// <param name="session">
		/// Session used to wrap child elements in entity wrapper classes.
		/// </param>
		/// <returns>
		/// List of all child elements that are of (extended)-type Stakeholder, wrapped in an entity wrapper class Stakeholder.
		/// </returns>
		[ExtensionMethodWrapperType(typeof(Stakeholder))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<Stakeholder> GetStakeholders(this IPackage iPackage, RiaSession session)
		{
			IList<Stakeholder> result = new List<Stakeholder>();
			foreach (IDomainElement child in iPackage.DomainElements)
			{
				// The comparison is case-sensitive and must match the wrapper's
				// namespace-qualified name character for character.
				if (child.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")
				{
					result.Add(new Stakeholder(session, child));
				}
			}
			return result;
		}
		
		/// <summary>
		/// Gets all child elements that are of (extended)-type PlannedSystem, and wrap them in an entity wrapper class PlannedSystem.
		/// </summary>
		/// <param name="iPackage">
		/// IPackage entity to act on.
		/// </param>
		/// <param name="session">
		/// Session used to wrap child elements in entity wrapper classes.
		/// </param>
		/// <returns>
		/// List of all child elements that are of (extended)-type PlannedSystem, wrapped in an entity wrapper class PlannedSystem.
		/// </returns>
		[ExtensionMethodWrapperType(typeof(PlannedSystem))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<PlannedSystem> GetPlannedSystems(this IPackage iPackage, RiaSession session)
		{
			IList<PlannedSystem> result = new List<PlannedSystem>();
			foreach (IDomainElement child in iPackage.DomainElements)
			{
				// An element whose SubtypeName is null or belongs to another component never
				// matches, and is left out without any error.
				if (child.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")
				{
					result.Add(new PlannedSystem(session, child));
				}
			}
			return result;
		}
		
		/// <summary>
		/// Gets all child elements that are of (extended)-type SystemContextElement, and wrap them in an entity wrapper class SystemContextElement.
		/// </summary>
		/// <param name="iPackage">
		/// IPackage entity to act on.
		/// </param>
		/// <param name="session">
		/// Session used to wrap child elements in entity wrapper classes.
		/// </param>
		/// <returns>
		/// List of all child elements that are of (extended)-type SystemContextElement, wrapped in an entity wrapper class SystemContextElement.
		/// </returns>
		[ExtensionMethodWrapperType(typeof(SystemContextElement))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<SystemContextElement> GetSystemContextElements(this IPackage iPackage, RiaSession session)
		{
			IList<SystemContextElement> result = new List<SystemContextElement>();
			foreach (IDomainElement child in iPackage.DomainElements)
			{
				// Only this exact subtype is taken. Elements with any other subtype name are
				// skipped, even if they look related.
				if (child.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement")
				{
					result.Add(new SystemContextElement(session, child));
				}
			}
			return result;
		}
		
		/// <summary>
		/// Gets all child elements that are of (extended)-type SystemContextDiagram, and wrap them in an entity wrapper class SystemContextDiagram.
		/// </summary>
		/// <param name="iPackage">
		/// IPackage entity to act on.
		/// </param>
		/// <param name="session">
		/// Session used to wrap child elements in entity wrapper classes.
		/// </param>
		/// <returns>
		/// List of all child elements that are of (extended)-type SystemContextDiagram, wrapped in an entity wrapper class SystemContextDiagram.
		/// </returns>
		[ExtensionMethodWrapperType(typeof(SystemContextDiagram))]
		[Subsets(typeof(IElement), "ChildDiagramElements")]
		public static IList<SystemContextDiagram> GetSystemContextDiagrams(this IPackage iPackage, RiaSession session)
		{
			IList<SystemContextDiagram> result = new List<SystemContextDiagram>();
			// The same diagram collection also feeds GetGoalDiagrams. A diagram lands in this list
			// only when its subtype names the SystemContextDiagram wrapper.
			foreach (IAbstractDiagram child in iPackage.ChildDiagramElements.OfType<IAbstractDiagram>())
			{
				if (child.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
				{
					result.Add(new SystemContextDiagram(session, child));
				}
			}
			return result;
		}
		
		/// <summary>
		/// Gets all child elements that are of (extended)-type SystemContextRule, and wrap them in an entity wrapper class SystemContextRule.
		/// </summary>
		/// <param name="iPackage">
		/// IPackage entity to act on.
		/// </param>
		/// <param name="session">
		/// Session used to wrap child elements in entity wrapper classes.
		/// </param>
		/// <returns>
		/// List of all child elements that are of (extended)-type SystemContextRule, wrapped in an entity wrapper class SystemContextRule.
		/// </returns>
		[ExtensionMethodWrapperType(typeof(SystemContextRule))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<SystemContextRule> GetSystemContextRules(this IPackage iPackage, RiaSession session)
		{
			IList<SystemContextRule> result = new List<SystemContextRule>();
			foreach (IDomainElement child in iPackage.DomainElements)
			{
				// SystemContextRule items live in DomainElements alongside the other domain kinds.
				// Only the subtype string separates them from the rest.
				if (child.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule")
				{
					result.Add(new SystemContextRule(session, child));
				}
			}
			return result;
		}
		
		/// <summary>
		/// Gets all child dependencies that are of (extended)-type SystemContextDiagramReference, and wrap them in an entity wrapper class SystemContextDiagramReference.
		/// </summary>
		/// <param name="iPackage">
		/// IPackage entity to act on.
		/// </param>
		/// <param name="session">
		/// Session used to wrap child elements in entity wrapper classes.
		/// </param>
		/// <returns>
		/// List of all child dependencies that are of (extended)-type SystemContextDiagramReference, wrapped in an entity wrapper class SystemContextDiagramReference.
		/// </returns>
		[ExtensionMethodWrapperType(typeof(SystemContextDiagramReference))]
		[Subsets(typeof(IElement), "Dependencies")]
		public static IList<SystemContextDiagramReference> GetChildSystemContextDiagramReferences(this IPackage iPackage, RiaSession session)
		{
			IList<SystemContextDiagramReference> result = new List<SystemContextDiagramReference>();
			// Dependencies holds the package's own outgoing links, as declared by the Subsets
			// attribute. OfType drops entries that are not IDomainDependency before the subtype
			// check runs.
			foreach (IDomainDependency child in iPackage.Dependencies.OfType<IDomainDependency>())
			{
				// The same subtype literal is used again in GetSystemContextDiagramReferences.
				// Both places have to change together, or the child lookup and the server lookup
				// will disagree.
				if (child.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramReference")
				{
					result.Add(new SystemContextDiagramReference(session, child));
				}
			}
			return result;
		}
		
		/// <summary>
		/// Gets all child dependencies that are of (extended)-type GoalDiagramReference, and wrap them in an entity wrapper class GoalDiagramReference.
		/// </summary>
		/// <param name="iPackage">
		/// IPackage entity to act on.
		/// </param>
		/// <param name="session">
		/// Session used to wrap child elements in entity wrapper classes.
		/// </param>
		/// <returns>
		/// List of all child dependencies that are of (extended)-type GoalDiagramReference, wrapped in an entity wrapper class GoalDiagramReference.
		/// </returns>
		[ExtensionMethodWrapperType(typeof(GoalDiagramReference))]
		[Subsets(typeof(IElement), "Dependencies")]
		public static IList<GoalDiagramReference> GetChildGoalDiagramReferences(this IPackage iPackage, RiaSession session)
		{
			IList<GoalDiagramReference> result = new List<GoalDiagramReference>();
			// This reads Dependencies, so it returns the references this package owns.
			// GetGoalDiagramReferences reads Servers instead, and so returns a different set of
			// links.
			foreach (IDomainDependency child in iPackage.Dependencies.OfType<IDomainDependency>())
			{
				if (child.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramReference")
				{
					result.Add(new GoalDiagramReference(session, child));
				}
			}
			return result;
		}
		
		/// <summary>
		/// Gets all server dependencies that are of (extended)-type SystemContextDiagramReference, and wrap them in an entity wrapper class SystemContextDiagramReference.
		/// </summary>
		/// <param name="iPackage">
		/// IPackage entity to act on.
		/// </param>
		/// <param name="session">
		/// Session used to wrap child elements in entity wrapper classes.
		/// </param>
		/// <returns>
		/// List of all server dependencies that are of (extended)-type SystemContextDiagramReference, wrapped in an entity wrapper class SystemContextDiagramReference.
		/// </returns>
		[ExtensionMethodWrapperType(typeof(SystemContextDiagramReference))]
		[Subsets(typeof(IElement), "Servers")]
		public static IList<SystemContextDiagramReference> GetSystemContextDiagramReferences(this IPackage iPackage, RiaSession session)
		{
			IList<SystemContextDiagramReference> result = new List<SystemContextDiagramReference>();
			// Servers is the side where this package is the target of the dependency. A reference
			// that the package itself owns shows up here only if Servers also contains it.
			foreach (IDomainDependency child in iPackage.Servers.OfType<IDomainDependency>())
			{
				if (child.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramReference")
				{
					result.Add(new SystemContextDiagramReference(session, child));
				}
			}
			return result;
		}
		
		/// <summary>
		/// Gets all server dependencies that are of (extended)-type GoalDiagramReference, and wrap them in an entity wrapper class GoalDiagramReference.
		/// </summary>
		/// <param name="iPackage">
		/// IPackage entity to act on.
		/// </param>
		/// <param name="session">
		/// Session used to wrap child elements in entity wrapper classes.
		/// </param>
		/// <returns>
		/// List of all server dependencies that are of (extended)-type GoalDiagramReference, wrapped in an entity wrapper class GoalDiagramReference.
		/// </returns>
		[ExtensionMethodWrapperType(typeof(GoalDiagramReference))]
		[Subsets(typeof(IElement), "Servers")]
		public static IList<GoalDiagramReference> GetGoalDiagramReferences(this IPackage iPackage, RiaSession session)
		{
			IList<GoalDiagramReference> result = new List<GoalDiagramReference>();
			foreach (IDomainDependency child in iPackage.Servers.OfType<IDomainDependency>())
			{
				// The test is the same as in GetChildGoalDiagramReferences, but it runs against
				// the Servers collection. The two methods can therefore return overlapping or
				// completely different links for the same package.
				if (child.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramReference")
				{
					result.Add(new GoalDiagramReference(session, child));
				}
			}
			return result;
		}
		
	}
}
