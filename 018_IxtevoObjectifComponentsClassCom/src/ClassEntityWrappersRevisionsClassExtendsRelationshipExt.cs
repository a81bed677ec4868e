using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
/// <summary>
/// Unlike the other extensions, this one targets the concrete ClassExtendsRelationshipRevision
/// wrapper rather than an interface.
/// </summary>
[EntityWrapperExtensionAttribute(typeof(ClassExtendsRelationshipRevision))]
public static class ClassEntityWrappersRevisionsClassExtendsRelationshipExt
{
	/// <summary>
	/// Declares the links a subset of DiagramElements on the underlying IElementRevision.
	/// </summary>
	[SubsetsAttribute(typeof(IElementRevision), "DiagramElements")]
	[ExtensionMethodWrapperTypeAttribute(typeof(ClassExtendsRelationshipLinkRevision))]
/// <summary>
/// An extension method used to get child entities of type ClassExtendsRelationshipLink of the given owner entity that is represented by ClassExtendsRelationshipRevision. Manipulations of the given ClassExtendsRelationshipRevision will be reflected in the entities in the list, and manipulations of the entities in the list will be reflected in the given ClassExtendsRelationshipRevision.
/// </summary>
/// <param name="classExtendsRelationshipRevision">Instance on that this extension method is called.</param>
/// <param name="session">RiaSession instance that will be used to wrap entities. This RiaSession instance should be the same one that was used to fetch the given instance. </param>
/// <returns>IList of extension method wrappers of the type ClassExtendsRelationshipLinkRevision. Can be empty but never null.</returns>
	public static IList<ClassExtendsRelationshipLinkRevision> GetClassExtendsRelationshipLinks(this ClassExtendsRelationshipRevision classExtendsRelationshipRevision, RiaSession session)
	{
		var list = new List<ClassExtendsRelationshipLinkRevision>();
		// The wrapper is cast to IElementRevision to reach DiagramElements; only edges whose
		// SubtypeName is exactly the ClassExtendsRelationshipLink name are kept.
		foreach (var entityClassExtendsRelationshipLink in classExtendsRelationshipRevision.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassExtendsRelationshipLink"))
		{
			// Each match gets a new wrapper bound to the caller's session.
			list.Add(new ClassExtendsRelationshipLinkRevision(session, entityClassExtendsRelationshipLink));
		}
		
		// Returns an empty list rather than null when there are no extends links.
		return list;
	}
}
}
