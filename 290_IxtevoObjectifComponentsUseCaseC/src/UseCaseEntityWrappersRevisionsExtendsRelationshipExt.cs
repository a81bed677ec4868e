/*
 * Wraps an extends relationship revision's Dependencies, DiagramElements and Servers entries as
 * typed revisions. Each method filters one collection by element interface and an exact
 * SubtypeName match, then builds a new wrapper per hit with the caller's session. The first and
 * third methods look for the same UseCaseExtensionPointRelationship subtype but read Dependencies
 * and Servers respectively, so their results differ only in which collection holds the dependency.
 * No state is kept between calls.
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
/// Extension method wrappers for interface IExtendsRelationshipRevision.
/// </summary>
[EntityWrapperExtensionAttribute(
typeof(IExtendsRelationshipRevision))]
public static class UseCaseEntityWrappersRevisionsExtendsRelationshipExt
{

		/// <summary>
	/// Extension method wrapper for reference/multi-reference/containment: 'ExtendsRelationship'.'Dependencies'. 
	/// </summary>
	[ExtensionMethodWrapperType(typeof(UseCaseExtensionPointRelationshipRevision))]
	[Subsets(typeof(IElementRevision), "Dependencies")]
	public static IList<UseCaseExtensionPointRelationshipRevision> GetUseCaseExtensionPointRelationship(this IExtendsRelationshipRevision iExtendsRelationshipRevision, RiaSession session)
	{
		// The list is built eagerly, so later changes to the revision's collections do not alter a
		// list already returned.
		IList<UseCaseExtensionPointRelationshipRevision> containedElements = new List<UseCaseExtensionPointRelationshipRevision>();
		// Each matching dependency becomes its own wrapper, so a dependency listed twice in
		// Dependencies gives two wrappers. The Subsets attribute above names the same collection
		// read here.
		foreach (var element in iExtendsRelationshipRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPointRelationship")) { containedElements.Add(new UseCaseExtensionPointRelationshipRevision(session, element)); }
		return containedElements;
	}
	
		/// <summary>
	/// Extension method wrapper for reference/multi-reference/containment: 'ExtendsRelationship'.'DiagramElements'. 
	/// </summary>
	[ExtensionMethodWrapperType(typeof(UseCaseExtendsLinkRevision))]
	[Subsets(typeof(IElementRevision), "DiagramElements")]
	public static IList<UseCaseExtendsLinkRevision> GetUseCaseExtendsLinks(this IExtendsRelationshipRevision iExtendsRelationshipRevision, RiaSession session)
	{
		IList<UseCaseExtendsLinkRevision> containedElements = new List<UseCaseExtendsLinkRevision>();
		// Only edge revisions pass OfType, so diagram nodes never reach the subtype test. With no
		// matching edges the method returns an empty list rather than null.
		foreach (var element in iExtendsRelationshipRevision.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtendsLink")) { containedElements.Add(new UseCaseExtendsLinkRevision(session, element)); }
		return containedElements;
	}
	
		/// <summary>
	/// Extension method wrapper for reference/multi-reference/containment: 'ExtendsRelationship'.'Servers'. 
	/// </summary>
	[ExtensionMethodWrapperType(typeof(UseCaseExtensionPointRelationshipRevision))]
	[Subsets(typeof(IElementRevision), "Servers")]
	public static IList<UseCaseExtensionPointRelationshipRevision> GetOutgoingExtensionPointRelationships(this IExtendsRelationshipRevision iExtendsRelationshipRevision, RiaSession session)
	{
		IList<UseCaseExtensionPointRelationshipRevision> containedElements = new List<UseCaseExtensionPointRelationshipRevision>();
		// This applies the same filter as GetUseCaseExtensionPointRelationship but to Servers, so
		// a dependency in both collections appears in both results as separate wrappers.
		foreach (var element in iExtendsRelationshipRevision.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPointRelationship")) { containedElements.Add(new UseCaseExtensionPointRelationshipRevision(session, element)); }
		return containedElements;
	}
	


	} // End of class UseCaseEntityWrappersRevisionsExtendsRelationshipExt

} // End of namespace
