/*
 * Collects the package diagrams among a pattern's child diagram elements and returns each one
 * wrapped as a PackageDiagram bound to the given session. Entries with a different SubtypeName are
 * skipped, so a pattern with none gets an empty list rather than null.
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
	/// Extension Methods for EntityWrapper: PatternExt
	/// </summary>
	[EntityWrapperExtension(typeof(EntityComponent.Entities.Pattern))]
	public static class PackageEntityWrappersPatternExt
	{
		[ExtensionMethodWrapperType(typeof(PackageDiagram))]
		[Subsets(typeof(EntityComponent.Entities.IElement), "ChildDiagramElements")]
		public static IList<PackageDiagram> GetPatternPackageDiagrams(this Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern pattern, RiaSession session)
		{
			IList<PackageDiagram> results = new List<PackageDiagram>();
			// OfType keeps only abstract diagrams, and the exact SubtypeName match keeps only
			// package diagrams; result order follows ChildDiagramElements.
			foreach (var childDiagram in pattern.ChildDiagramElements.OfType<EntityComponent.Entities.IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram"))
			{
				results.Add(new PackageDiagram(session, instance: childDiagram));
			}
			return results;
		}
	}
}
