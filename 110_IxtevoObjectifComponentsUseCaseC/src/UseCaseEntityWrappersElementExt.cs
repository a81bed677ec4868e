/*
 * Adds an extension to elements that gathers the use-case diagrams the element is the diagram
 * context of. Each matching diagram entity is wrapped in a UseCaseDiagram bound to the given
 * session. Every call builds a new list, and an element with no matching diagrams yields an empty
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers

{
    /// <summary>
	/// Extension methods for Ixtevo.Objectif.Components.EntityComponent.Entities.IElement
	/// </summary>
	[EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement))]
    public static class UseCaseEntityWrappersElementExt
	{

		/// <summary>
		/// Holds diagrams, where the instance of Element is in a diagram context.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(UseCaseDiagram))]
        [Subsets(typeof(IElement), "DiagramElements")]
		public static IList<UseCaseDiagram> GetUseCaseDiagramsWhereElementIsDiagramContext(this IElement iElement, RiaSession session)
		{
			IList<UseCaseDiagram> list = new List<UseCaseDiagram>();
			// The filter compares the full SubtypeName string rather than the CLR type, so only
			// diagrams stored with exactly that subtype are wrapped.
			foreach (var de in iElement.DiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseC" +
							"aseDiagram"))
			{
				list.Add(new UseCaseDiagram(session, de));
			}
			return list;
		}



	}
}
