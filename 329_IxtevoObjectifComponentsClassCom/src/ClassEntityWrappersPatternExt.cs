using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
	/// <summary>
	/// Entity wrapper extension methods for the full set domain type <see cref="Pattern" />.
	/// </summary>
	[EntityWrapperExtension(typeof(Pattern))]
	public static class ClassEntityWrappersPatternExt
	{
		/// <summary>
		/// Returns all wrapper class of type <see cref="ClassDiagram" /> that are associated with the extended domain type <see cref="Pattern" />
		/// <para>
		/// <See cref="IPattern"/><br />
		/// - IElement.ChildDiagramElements : <see cref="IAbstractDiagram" /><br />
		/// - IDiagramElement.BaseType == "IDiagramElement"<br />
		/// - IDiagramElement.DerivedType == "AbstractDiagram"<br />
		/// - IDiagramElement.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"<br />
		/// -> new ClassDiagram(session, p)
		/// </para>
		/// </summary>
		/// <param name="pattern">The instance representing an <see cref="IPattern" />.</param>
		/// <param name="session">The active <see cref="RiaSession" />.</param>
		/// <returns>An <see cref="IList{T}" /> filled with <c> ClassDiagram </c>.</returns>
		[ExtensionMethodWrapperType(typeof(ClassDiagram))]
		[Subsets(typeof(IElement), nameof(IElement.ChildDiagramElements))]
		public static IList<ClassDiagram> GetPatternClassDiagrams(this Pattern pattern, RiaSession session)
		{
			// Builds a fresh list on each call. A pattern with no matching diagrams gives an empty
			// list, never null.
			IList<ClassDiagram> result = new List<ClassDiagram>();

			// Keeps only child diagrams whose SubtypeName equals the ClassDiagram name, and skips
			// other diagram kinds. This draws on ChildDiagramElements, the diagrams the pattern
			// holds.
			foreach (IAbstractDiagram p in pattern.ChildDiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"))
			{
				// Each match gets a new wrapper bound to the given session.
				result.Add(new ClassDiagram(session, p));
			}

			return result;
		}
	}
}
