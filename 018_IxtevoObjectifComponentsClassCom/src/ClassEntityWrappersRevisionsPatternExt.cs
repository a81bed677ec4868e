using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
/// <summary>
/// Registers this class as an extension of the PatternRevision wrapper type.
/// </summary>
[EntityWrapperExtensionAttribute(typeof(PatternRevision))]
public static class ClassEntityWrappersRevisionsPatternExt
{
	/// <summary>
	/// Unlike the other extensions, this reads ChildDiagramElements, not DiagramElements.
	/// </summary>
	[SubsetsAttribute(typeof(IElementRevision), "ChildDiagramElements")]
	[ExtensionMethodWrapperTypeAttribute(typeof(ClassDiagramRevision))]
/// <summary>
/// An extension method used to get entities of ClassDiagram in the ChildDiagramElements of the given entity of the type PatternRevision. Manipulations of the given PatternRevision will be reflected in the entities in the list, and manipulations of the entities in the list will be reflected in the given PatternRevision.
/// </summary>
/// <param name="patternRevision">Instance on that this extension method is called.</param>
/// <param name="session">RiaSession instance that will be used to wrap entities. This RiaSession instance should be the same one that was used to fetch the given instance. </param>
/// <returns>IList of extension method wrappers of the type ClassDiagramRevision. Can be empty but never null.</returns>
	public static IList<ClassDiagramRevision> GetPatternClassDiagrams(this PatternRevision patternRevision, RiaSession session)
	{
		var list = new List<ClassDiagramRevision>();
		// Keeps only diagram revisions whose SubtypeName is exactly ClassDiagram; other diagram
		// kinds under the pattern are skipped.
		foreach (var entityClassDiagram in patternRevision.ChildDiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"))
		{
			// Each wrapper is bound to the caller's session.
			list.Add(new ClassDiagramRevision(session, entityClassDiagram));
		}
		
		// Empty, never null, when the pattern holds no class diagrams.
		return list;
	}
}
}
