/*
 * Exposes the include links drawn for a uses relationship revision. Its DiagramElements are
 * narrowed to edge revisions whose SubtypeName is exactly the UseCaseIncludesLink name, and each
 * one is wrapped with the caller's session.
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
/// Extension method wrappers for interface IUsesRelationshipRevision.
/// </summary>
[EntityWrapperExtensionAttribute(
typeof(IUsesRelationshipRevision))]
public static class UseCaseEntityWrappersRevisionsUsesRelationshipExt
{

		/// <summary>
	/// Extension method wrapper for reference/multi-reference/containment: 'UsesRelationship'.'DiagramElements'. 
	/// </summary>
	[ExtensionMethodWrapperType(typeof(UseCaseIncludesLinkRevision))]
	[Subsets(typeof(IElementRevision), "DiagramElements")]
	public static IList<UseCaseIncludesLinkRevision> GetUseCaseIncludesLinks(this IUsesRelationshipRevision iUsesRelationshipRevision, RiaSession session)
	{
		IList<UseCaseIncludesLinkRevision> containedElements = new List<UseCaseIncludesLinkRevision>();
		// OfType discards non-edge items first. Matches keep source order, each call creates new
		// wrappers, and with no matching edges the result is an empty list.
		foreach (var element in iUsesRelationshipRevision.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseIncludesLink")) { containedElements.Add(new UseCaseIncludesLinkRevision(session, element)); }
		return containedElements;
	}
	


	} // End of class UseCaseEntityWrappersRevisionsUsesRelationshipExt

} // End of namespace
