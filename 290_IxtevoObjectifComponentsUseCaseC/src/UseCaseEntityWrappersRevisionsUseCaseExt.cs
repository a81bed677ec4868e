/*
 * Provides typed accessors over a use case revision's DomainElements, Dependencies,
 * DiagramElements, Servers and Clients collections. Every method walks one collection and keeps
 * items whose SubtypeName exactly equals a fixed full type name. It wraps each with the supplied
 * session in a new revision wrapper and returns them in source order in a fresh list. Goal-derived
 * relationships are read from both Dependencies and Servers under one subtype name. Clients is
 * split by subtype between persona-scenario relationships and use case references. The methods are
 * independent and share no state.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
/// <summary>
/// Extension method wrappers for interface IUseCaseRevision.
/// </summary>
[EntityWrapperExtensionAttribute(
typeof(IUseCaseRevision))]
public static class UseCaseEntityWrappersRevisionsUseCaseExt
{

		/// <summary>
	/// Extension method wrapper for reference/multi-reference/containment: 'UseCase'.'DomainElements'. 
	/// </summary>
	[ExtensionMethodWrapperType(typeof(UseCaseExtensionPointRevision))]
	[Subsets(typeof(IElementRevision), "DomainElements")]
	public static IList<UseCaseExtensionPointRevision> GetExtensionPoints(this IUseCaseRevision iUseCaseRevision, RiaSession session)
	{
		// A new list per call means callers may modify the result without touching the revision's
		// collections.
		IList<UseCaseExtensionPointRevision> containedElements = new List<UseCaseExtensionPointRevision>();
		// Unlike the other methods there is no OfType step: every item DomainElements yields goes
		// straight to the SubtypeName test, and each UseCaseExtensionPoint match is wrapped as it
		// is.
		foreach (var element in iUseCaseRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPoint")) { containedElements.Add(new UseCaseExtensionPointRevision(session, element)); }
		return containedElements;
	}
	
		/// <summary>
	/// Extension method wrapper for reference/multi-reference/containment: 'UseCase'.'Dependencies'. 
	/// </summary>
	[ExtensionMethodWrapperType(typeof(GoalDerivedUseCaseRshpRevision), isSemanticRship:true)]
	[Subsets(typeof(IElementRevision), "Dependencies")]
	public static IList<GoalDerivedUseCaseRshpRevision> GetChildGoalDerivedUseCaseRshps(this IUseCaseRevision iUseCaseRevision, RiaSession session)
	{
		IList<GoalDerivedUseCaseRshpRevision> containedElements = new List<GoalDerivedUseCaseRshpRevision>();
		// This reads Dependencies, while GetGoalDerivedUseCaseRshps runs the same
		// GoalDerivedUseCaseRshp test on Servers, so the two results come from different
		// collections of the same use case.
		foreach (var element in iUseCaseRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.GoalDerivedUseCaseRshp")) { containedElements.Add(new GoalDerivedUseCaseRshpRevision(session, element)); }
		return containedElements;
	}
	
		/// <summary>
	/// Extension method wrapper for reference/multi-reference/containment: 'UseCase'.'DiagramElements'. 
	/// </summary>
	[ExtensionMethodWrapperType(typeof(UseCaseNodeRevision))]
	[Subsets(typeof(IElementRevision), "DiagramElements")]
	public static IList<UseCaseNodeRevision> GetUseCaseNodes(this IUseCaseRevision iUseCaseRevision, RiaSession session)
	{
		IList<UseCaseNodeRevision> containedElements = new List<UseCaseNodeRevision>();
		// Only node revisions survive OfType, so edges in DiagramElements are skipped. A use case
		// with two UseCaseNode entries yields two node wrappers.
		foreach (var element in iUseCaseRevision.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode")) { containedElements.Add(new UseCaseNodeRevision(session, element)); }
		return containedElements;
	}
	
		/// <summary>
	/// Extension method wrapper for reference/multi-reference/containment: 'UseCase'.'Servers'. 
	/// </summary>
	[ExtensionMethodWrapperType(typeof(GoalDerivedUseCaseRshpRevision), isSemanticRship:true)]
	[Subsets(typeof(IElementRevision), "Servers")]
	public static IList<GoalDerivedUseCaseRshpRevision> GetGoalDerivedUseCaseRshps(this IUseCaseRevision iUseCaseRevision, RiaSession session)
	{
		IList<GoalDerivedUseCaseRshpRevision> containedElements = new List<GoalDerivedUseCaseRshpRevision>();
		// An empty Servers collection, or one with no GoalDerivedUseCaseRshp entries, gives an
		// empty list rather than null.
		foreach (var element in iUseCaseRevision.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.GoalDerivedUseCaseRshp")) { containedElements.Add(new GoalDerivedUseCaseRshpRevision(session, element)); }
		return containedElements;
	}
	
		/// <summary>
	/// Extension method wrapper for reference/multi-reference/containment: 'UseCase'.'Clients'. 
	/// </summary>
	[ExtensionMethodWrapperType(typeof(PersonaScenSpecializeUseCaseRshpRevision), isSemanticRship:true)]
	[Subsets(typeof(IElementRevision), "Clients")]
	public static IList<PersonaScenSpecializeUseCaseRshpRevision> GetPersonaScenSpecializeUseCaseRshps(this IUseCaseRevision iUseCaseRevision, RiaSession session)
	{
		IList<PersonaScenSpecializeUseCaseRshpRevision> containedElements = new List<PersonaScenSpecializeUseCaseRshpRevision>();
		// Example: Clients holding entries of subtypes UseCaseReference,
		// PersonaScenSpecializeUseCaseRshp and UseCaseReference gives one wrapper here and two
		// from GetUseCaseReferences. Since each entry has a single SubtypeName, it is never in
		// both results.
		foreach (var element in iUseCaseRevision.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp")) { containedElements.Add(new PersonaScenSpecializeUseCaseRshpRevision(session, element)); }
		return containedElements;
	}
	
		/// <summary>
	/// Extension method wrapper for reference/multi-reference/containment: 'UseCase'.'Clients'. 
	/// </summary>
	[ExtensionMethodWrapperType(typeof(UseCaseReferenceRevision))]
	[Subsets(typeof(IElementRevision), "Clients")]
	public static IList<UseCaseReferenceRevision> GetUseCaseReferences(this IUseCaseRevision iUseCaseRevision, RiaSession session)
	{
		IList<UseCaseReferenceRevision> containedElements = new List<UseCaseReferenceRevision>();
		// Client dependencies are wrapped here as use case references. Unlike the other Clients
		// accessor, the wrapper type attribute on this method does not set isSemanticRship.
		foreach (var element in iUseCaseRevision.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference")) { containedElements.Add(new UseCaseReferenceRevision(session, element)); }
		return containedElements;
	}
	


	} // End of class UseCaseEntityWrappersRevisionsUseCaseExt

} // End of namespace
