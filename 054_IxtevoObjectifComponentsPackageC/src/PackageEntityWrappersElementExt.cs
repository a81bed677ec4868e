/*
 * Finds the package diagrams among an element's diagram elements and returns each one wrapped as a
 * PackageDiagram bound to the given session. Entries with a different SubtypeName are skipped, so
 * an element with none gets an empty list rather than null.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

using Ixtevo.Objectif.Components.EntityComponent.Entities;



namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers
{
	/// <summary>
	/// Extension Methods for EntityWrapper: IElementExt
	/// </summary>
	[EntityWrapperExtension(typeof(EntityComponent.Entities.IElement))]
	public static class PackageEntityWrappersElementExt
	{
		[ExtensionMethodWrapperType(typeof(PackageDiagram))]
		[Subsets(typeof(EntityComponent.Entities.IElement), "DiagramElements")]
		public static IList<PackageDiagram> GetPackageDiagramsWhereElementIsDiagramContext(this Ixtevo.Objectif.Components.EntityComponent.Entities.IElement iElement, RiaSession session)
		{
			IList<PackageDiagram> results = new List<PackageDiagram>();
			// OfType keeps only abstract diagrams, and the exact SubtypeName comparison keeps only
			// those tagged as package diagrams; result order follows DiagramElements.
			foreach (var childDiagram in iElement.DiagramElements.OfType<EntityComponent.Entities.IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram"))
			{
				results.Add(new PackageDiagram(session, instance: childDiagram));
			}
			return results;
		}
	}
}
