using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
	/// <summary>
	/// Entity wrapper extension methods for the full set domain type <see cref="IElement" />.
	/// </summary>
	[EntityWrapperExtension(typeof(IElement))]
	public static class ClassEntityWrappersElementExt
	{
		/// <summary>
		/// Returns all wrapper class of type <see cref="ClassDiagram" /> that are associated with the extended domain type <see cref="IElement" />
		/// <para>
		/// <See cref="IPackageNode" />, <See cref="IPattern" />, <See cref="IClassifier" />, <See cref="IAttribute" />, <See cref="IOperation" />, <See cref="IClass" />, <See cref="IInterface" />, <See cref="IBinding" />, <See cref="IEnumeration" />, <See cref="IEnumerationLiteral" />, <See cref="IDataType" />, <See cref="IPrimitiveType" />, <See cref="ISignal" />, <See cref="IDependency" />, <See cref="ILink" />, <See cref="IElementMetaModelBase" /><br />
		/// - IElement.DiagramElements : <see cref="IAbstractDiagram" /><br />
		/// - IDiagramElement.BaseType == "IDiagramElement"<br />
		/// - IDiagramElement.DerivedType == "AbstractDiagram"<br />
		/// - IDiagramElement.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"<br />
		/// -> new ClassDiagram(session, p)
		/// </para>
		/// </summary>
		/// <param name="iElement">The instance representing an <see cref="IElement" />.</param>
		/// <param name="session">The active <see cref="RiaSession" />.</param>
		/// <returns>An <see cref="IList{T}" /> filled with <c> ClassDiagram </c>.</returns>
		[ExtensionMethodWrapperType(typeof(ClassDiagram))]
		[Subsets(typeof(IElement), nameof(IElement.DiagramElements))]
		public static IList<ClassDiagram> GetClassDiagramsWhereElementIsDiagramContext(this IElement iElement, RiaSession session)
		{
			// Builds a new list on every call. It is empty, not null, when the element appears in
			// no class diagram.
			IList<ClassDiagram> result = new List<ClassDiagram>();

			// Reads DiagramElements, the diagrams that show this element, rather than
			// ChildDiagramElements, which the Pattern helper reads. The match is on the exact
			// ClassDiagram SubtypeName.
			foreach (IAbstractDiagram p in iElement.DiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"))
			{
				// The wrappers use the caller's session, not one taken from the element.
				result.Add(new ClassDiagram(session, p));
			}

			return result;
		}
	}
}
