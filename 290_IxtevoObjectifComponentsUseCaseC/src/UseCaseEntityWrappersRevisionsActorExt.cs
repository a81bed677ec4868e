/*
 * Exposes typed views over an actor revision's Dependencies, DiagramElements and Servers
 * collections. Each method reads one collection and keeps only items of the expected revision
 * interface whose SubtypeName equals one fixed full type name. It then wraps each match, with the
 * caller's session, in a new revision wrapper. Two methods read Servers with different subtype
 * names, so a given dependency can land in at most one of their results. The methods share no
 * state and can be called in any order, and each call builds a fresh list.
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
/// Extension method wrappers for interface IActorRevision.
/// </summary>
[EntityWrapperExtensionAttribute(
typeof(IActorRevision))]
public static class UseCaseEntityWrappersRevisionsActorExt
{

		/// <summary>
	/// Extension method wrapper for reference/multi-reference/containment: 'Actor'.'Dependencies'. 
	/// </summary>
	[ExtensionMethodWrapperType(typeof(RepresentsRshipRevision), isSemanticRship:true)]
	[Subsets(typeof(IElementRevision), "Dependencies")]
	public static IList<RepresentsRshipRevision> GetChildRepresentsRships(this IActorRevision iActorRevision, RiaSession session)
	{
		IList<RepresentsRshipRevision> containedElements = new List<RepresentsRshipRevision>();
		// Example: if Dependencies yields two dependency revisions of subtype RepresentsRship and
		// one diagram node, OfType drops the node and the result holds two wrappers in source
		// order. An empty collection gives an empty list, never null.
		foreach (var element in iActorRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsRship")) { containedElements.Add(new RepresentsRshipRevision(session, element)); }
		return containedElements;
	}
	
		/// <summary>
	/// Extension method wrapper for reference/multi-reference/containment: 'Actor'.'DiagramElements'. 
	/// </summary>
	[ExtensionMethodWrapperType(typeof(ActorNodeRevision))]
	[Subsets(typeof(IElementRevision), "DiagramElements")]
	public static IList<ActorNodeRevision> GetActorNode(this IActorRevision iActorRevision, RiaSession session)
	{
		IList<ActorNodeRevision> containedElements = new List<ActorNodeRevision>();
		// Only diagram nodes are kept, so edges in DiagramElements are skipped before the subtype
		// test. The comparison is an exact, case-sensitive string match.
		foreach (var element in iActorRevision.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode")) { containedElements.Add(new ActorNodeRevision(session, element)); }
		return containedElements;
	}
	
		/// <summary>
	/// Extension method wrapper for reference/multi-reference/containment: 'Actor'.'Servers'. 
	/// </summary>
	[ExtensionMethodWrapperType(typeof(RepresentsRshipRevision), isSemanticRship:true)]
	[Subsets(typeof(IElementRevision), "Servers")]
	public static IList<RepresentsRshipRevision> GetRepresentsRships(this IActorRevision iActorRevision, RiaSession session)
	{
		IList<RepresentsRshipRevision> containedElements = new List<RepresentsRshipRevision>();
		// Example: Servers with subtypes RepresentsRship, ContextActorRelationship and
		// RepresentsRship gives two wrappers here and one from GetContextActorRelationships below.
		foreach (var element in iActorRevision.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsRship")) { containedElements.Add(new RepresentsRshipRevision(session, element)); }
		return containedElements;
	}
	
		/// <summary>
	/// Extension method wrapper for reference/multi-reference/containment: 'Actor'.'Servers'. 
	/// </summary>
	[ExtensionMethodWrapperType(typeof(ContextActorRelationshipRevision), isSemanticRship:true)]
	[Subsets(typeof(IElementRevision), "Servers")]
	public static IList<ContextActorRelationshipRevision> GetContextActorRelationships(this IActorRevision iActorRevision, RiaSession session)
	{
		IList<ContextActorRelationshipRevision> containedElements = new List<ContextActorRelationshipRevision>();
		// This is the same walk over Servers as GetRepresentsRships, differing only in the subtype
		// name it matches.
		foreach (var element in iActorRevision.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorRelationship")) { containedElements.Add(new ContextActorRelationshipRevision(session, element)); }
		return containedElements;
	}
	


	} // End of class UseCaseEntityWrappersRevisionsActorExt

} // End of namespace
