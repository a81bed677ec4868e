using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
/// <summary>
/// Registers these methods as extensions of the IAggregationRevision wrapper type, so they are
/// found through the attribute rather than by name.
/// </summary>
[EntityWrapperExtensionAttribute(typeof(IAggregationRevision))]
public static class ClassEntityWrappersRevisionsAggregationExt
{
	/// <summary>
	/// Declares that the returned links are a subset of the owner's DiagramElements; the filter
	/// below must keep matching only that collection.
	/// </summary>
	[SubsetsAttribute(typeof(IElementRevision), "DiagramElements")]
	[ExtensionMethodWrapperTypeAttribute(typeof(ClassAggregationLinkRevision))]
/// <summary>
/// An extension method used to get child entities of type ClassAggregationLink of the given owner entity that is represented by IAggregationRevision. Manipulations of the given IAggregationRevision will be reflected in the entities in the list, and manipulations of the entities in the list will be reflected in the given IAggregationRevision.
/// </summary>
/// <param name="iAggregationRevision">Instance on that this extension method is called.</param>
/// <param name="session">RiaSession instance that will be used to wrap entities. This RiaSession instance should be the same one that was used to fetch the given instance. </param>
/// <returns>IList of extension method wrappers of the type ClassAggregationLinkRevision. Can be empty but never null.</returns>
	public static IList<ClassAggregationLinkRevision> GetClassAggregationLinks(this IAggregationRevision iAggregationRevision, RiaSession session)
	{
		var list = new List<ClassAggregationLinkRevision>();
		// Matching is by exact SubtypeName string, so renaming or moving the ClassAggregationLink
		// type makes this return nothing. Elements that are not IAbstractDiagramEdgeRevision are
		// dropped before the name check.
		foreach (var entityClassAggregationLink in iAggregationRevision.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink"))
		{
			// Each wrapper is bound to the given session, so callers must pass the session that
			// fetched the owner.
			list.Add(new ClassAggregationLinkRevision(session, entityClassAggregationLink));
		}
		
		// A fresh list on every call; an owner with no matching elements yields an empty list, not
		// null.
		return list;
	}
	
	[SubsetsAttribute(typeof(IElementRevision), "DiagramElements")]
	[ExtensionMethodWrapperTypeAttribute(typeof(ClassAggregationUniquePartRevision))]
/// <summary>
/// An extension method used to get child entities of type ClassAggregationUniquePart of the given owner entity that is represented by IAggregationRevision. Manipulations of the given IAggregationRevision will be reflected in the entities in the list, and manipulations of the entities in the list will be reflected in the given IAggregationRevision.
/// </summary>
/// <param name="iAggregationRevision">Instance on that this extension method is called.</param>
/// <param name="session">RiaSession instance that will be used to wrap entities. This RiaSession instance should be the same one that was used to fetch the given instance. </param>
/// <returns>IList of extension method wrappers of the type ClassAggregationUniquePartRevision. Can be empty but never null.</returns>
	public static IList<ClassAggregationUniquePartRevision> GetClassAggregationUniqueParts(this IAggregationRevision iAggregationRevision, RiaSession session)
	{
		var list = new List<ClassAggregationUniquePartRevision>();
		// Unique parts are IAbstractUniqueEdgePartRevision, not edges, so they are filtered by a
		// different interface and a different SubtypeName string.
		foreach (var entityClassAggregationUniquePart in iAggregationRevision.DiagramElements.OfType<IAbstractUniqueEdgePartRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationUniquePart"))
		{
			list.Add(new ClassAggregationUniquePartRevision(session, entityClassAggregationUniquePart));
		}
		
		return list;
	}
}
}
