using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
/// <summary>
/// Registers this class as an extension of every IElementRevision.
/// </summary>
[EntityWrapperExtensionAttribute(typeof(IElementRevision))]
public static class ClassEntityWrappersRevisionsElementExt
{
	/// <summary>
	/// The returned diagrams are declared a subset of DiagramElements.
	/// </summary>
	[SubsetsAttribute(typeof(IElementRevision), "DiagramElements")]
	[ExtensionMethodWrapperTypeAttribute(typeof(ClassDiagramRevision))]
/// <summary>
/// An extension method used to get child entities of type ClassDiagram of the given owner entity that is represented by IElementRevision. Manipulations of the given IElementRevision will be reflected in the entities in the list, and manipulations of the entities in the list will be reflected in the given IElementRevision.
/// </summary>
/// <param name="iElementRevision">Instance on that this extension method is called.</param>
/// <param name="session">RiaSession instance that will be used to wrap entities. This RiaSession instance should be the same one that was used to fetch the given instance. </param>
/// <returns>IList of extension method wrappers of the type ClassDiagramRevision. Can be empty but never null.</returns>
	public static IList<ClassDiagramRevision> GetClassDiagramsWhereElementIsDiagramContext(this IElementRevision iElementRevision, RiaSession session)
	{
		var list = new List<ClassDiagramRevision>();
		// Diagrams come from the element's DiagramElements and are matched by exact ClassDiagram
		// SubtypeName; other diagram types are ignored.
		foreach (var entityClassDiagram in iElementRevision.DiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"))
		{
			// The wrapper uses the given session, which should be the one that fetched the
			// element.
			list.Add(new ClassDiagramRevision(session, entityClassDiagram));
		}
		
		// Never null; empty when the element is context of no class diagram.
		return list;
	}
}
}
