using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
/// <summary>
/// Registers these methods as extensions of the IGeneralisationRevision wrapper type.
/// </summary>
[EntityWrapperExtensionAttribute(typeof(IGeneralisationRevision))]
public static class ClassEntityWrappersRevisionsGeneralizationExt
{
	/// <summary>
	/// The result must stay a subset of DiagramElements, as this attribute declares.
	/// </summary>
	[SubsetsAttribute(typeof(IElementRevision), "DiagramElements")]
	[ExtensionMethodWrapperTypeAttribute(typeof(ClassGeneralisationLinkRevision))]
/// <summary>
/// An extension method used to get child entities of type ClassGeneralisationLink of the given owner entity that is represented by IGeneralisationRevision. Manipulations of the given IGeneralisationRevision will be reflected in the entities in the list, and manipulations of the entities in the list will be reflected in the given IGeneralisationRevision.
/// </summary>
/// <param name="iGeneralisationRevision">Instance on that this extension method is called.</param>
/// <param name="session">RiaSession instance that will be used to wrap entities. This RiaSession instance should be the same one that was used to fetch the given instance. </param>
/// <returns>IList of extension method wrappers of the type ClassGeneralisationLinkRevision. Can be empty but never null.</returns>
	public static IList<ClassGeneralisationLinkRevision> GetClassGeneralisationLinks(this IGeneralisationRevision iGeneralisationRevision, RiaSession session)
	{
		var list = new List<ClassGeneralisationLinkRevision>();
		// Only edge revisions whose SubtypeName is exactly the ClassGeneralisationLink full name
		// are kept; the string must track that type's full name.
		foreach (var entityClassGeneralisationLink in iGeneralisationRevision.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink"))
		{
			// Wraps with the caller's session; a different session from the one that fetched the
			// owner mixes entity contexts.
			list.Add(new ClassGeneralisationLinkRevision(session, entityClassGeneralisationLink));
		}
		
		// Never null; empty when the owner holds no generalisation links.
		return list;
	}
	
	[SubsetsAttribute(typeof(IElementRevision), "DiagramElements")]
	[ExtensionMethodWrapperTypeAttribute(typeof(ClassGeneralisationUniquePartRevision))]
/// <summary>
/// An extension method used to get child entities of type ClassGeneralisationUniquePart of the given owner entity that is represented by IGeneralisationRevision. Manipulations of the given IGeneralisationRevision will be reflected in the entities in the list, and manipulations of the entities in the list will be reflected in the given IGeneralisationRevision.
/// </summary>
/// <param name="iGeneralisationRevision">Instance on that this extension method is called.</param>
/// <param name="session">RiaSession instance that will be used to wrap entities. This RiaSession instance should be the same one that was used to fetch the given instance. </param>
/// <returns>IList of extension method wrappers of the type ClassGeneralisationUniquePartRevision. Can be empty but never null.</returns>
	public static IList<ClassGeneralisationUniquePartRevision> GetClassGenUniqueParts(this IGeneralisationRevision iGeneralisationRevision, RiaSession session)
	{
		var list = new List<ClassGeneralisationUniquePartRevision>();
		// Unique parts are selected by IAbstractUniqueEdgePartRevision plus their own SubtypeName,
		// so links and unique parts never appear in each other's lists.
		foreach (var entityClassGeneralisationUniquePart in iGeneralisationRevision.DiagramElements.OfType<IAbstractUniqueEdgePartRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationUniquePart"))
		{
			// The list holds one new wrapper per matching element, built on every call.
			list.Add(new ClassGeneralisationUniquePartRevision(session, entityClassGeneralisationUniquePart));
		}
		
		return list;
	}
}
}
