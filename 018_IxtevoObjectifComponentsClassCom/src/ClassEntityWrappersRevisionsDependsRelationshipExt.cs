using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
/// <summary>
/// Registers this class as an extension of the IDependsRelationshipRevision wrapper type.
/// </summary>
[EntityWrapperExtensionAttribute(typeof(IDependsRelationshipRevision))]
public static class ClassEntityWrappersRevisionsDependsRelationshipExt
{
	/// <summary>
	/// The returned links are declared a subset of the owner's DiagramElements.
	/// </summary>
	[SubsetsAttribute(typeof(IElementRevision), "DiagramElements")]
	[ExtensionMethodWrapperTypeAttribute(typeof(ClassDependsRelationshipLinkRevision))]
/// <summary>
/// An extension method used to get child entities of type ClassDependsRelationshipLink of the given owner entity that is represented by IDependsRelationshipRevision. Manipulations of the given IDependsRelationshipRevision will be reflected in the entities in the list, and manipulations of the entities in the list will be reflected in the given IDependsRelationshipRevision.
/// </summary>
/// <param name="iDependsRelationshipRevision">Instance on that this extension method is called.</param>
/// <param name="session">RiaSession instance that will be used to wrap entities. This RiaSession instance should be the same one that was used to fetch the given instance. </param>
/// <returns>IList of extension method wrappers of the type ClassDependsRelationshipLinkRevision. Can be empty but never null.</returns>
	public static IList<ClassDependsRelationshipLinkRevision> GetClassDependsLinks(this IDependsRelationshipRevision iDependsRelationshipRevision, RiaSession session)
	{
		var list = new List<ClassDependsRelationshipLinkRevision>();
		// Filters by the exact ClassDependsRelationshipLink SubtypeName; a mismatch in this string
		// silently gives an empty list.
		foreach (var entityClassDependsRelationshipLink in iDependsRelationshipRevision.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDependsRelationshipLink"))
		{
			// Wrappers share the passed session, which should be the one that fetched the owner.
			list.Add(new ClassDependsRelationshipLinkRevision(session, entityClassDependsRelationshipLink));
		}
		
		// Empty, never null, when nothing matches.
		return list;
	}
}
}
