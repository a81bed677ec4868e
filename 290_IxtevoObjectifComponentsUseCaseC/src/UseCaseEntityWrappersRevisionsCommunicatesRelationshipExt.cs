/*
 * Gives a communicates relationship revision a typed list of its diagram links. The
 * DiagramElements collection is filtered to edge revisions whose SubtypeName is the
 * UseCaseCommunicatesLink name, and each match is wrapped with the given session in a new link
 * revision.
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
/// Extension method wrappers for interface ICommunicatesRelationshipRevision.
/// </summary>
[EntityWrapperExtensionAttribute(
typeof(ICommunicatesRelationshipRevision))]
public static class UseCaseEntityWrappersRevisionsCommunicatesRelationshipExt
{

		/// <summary>
	/// Extension method wrapper for reference/multi-reference/containment: 'CommunicatesRelationship'.'DiagramElements'. 
	/// </summary>
	[ExtensionMethodWrapperType(typeof(UseCaseCommunicatesLinkRevision))]
	[Subsets(typeof(IElementRevision), "DiagramElements")]
	public static IList<UseCaseCommunicatesLinkRevision> GetUseCaseCommunicatesLinks(this ICommunicatesRelationshipRevision iCommunicatesRelationshipRevision, RiaSession session)
	{
		IList<UseCaseCommunicatesLinkRevision> containedElements = new List<UseCaseCommunicatesLinkRevision>();
		// OfType drops nodes and other non-edge items before the name test. Every call makes a
		// fresh wrapper per match, in source order, and no match yields an empty list.
		foreach (var element in iCommunicatesRelationshipRevision.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseCommunicatesLink")) { containedElements.Add(new UseCaseCommunicatesLinkRevision(session, element)); }
		return containedElements;
	}
	


	} // End of class UseCaseEntityWrappersRevisionsCommunicatesRelationshipExt

} // End of namespace
