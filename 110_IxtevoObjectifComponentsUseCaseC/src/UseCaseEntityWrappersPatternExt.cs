/*
 * Extends Pattern with three queries that pick elements by their stored SubtypeName and wrap each
 * match in a session-bound wrapper: personas, persona scenarios and use-case diagrams. Each call
 * returns a freshly built list, so adding to or removing from it leaves the pattern's own
 * collections unchanged. A pattern with no matches gives an empty list. The subtype strings must
 * equal the SubtypeName values stored on the entities character for character, or matching
 * elements are skipped without any error.
 */
#pragma warning disable CS0105 // for compatibility with APIs generated from xml docs

using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
	/// <summary>
	/// Extension methods for Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern
	/// </summary>
	[EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern))]
	public static class UseCaseEntityWrappersPatternExt
	{

		[ExtensionMethodWrapperType(typeof(Persona))]
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "" +
				"DomainElements")]
		public static IList<Persona> GetPatternPersonas(this Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern pattern, Ixtevo.RiaFramework.RiaServices.RiaSession session)
		{
			IList<Persona> list = new List<Persona>();
			// The test is string equality, so entries whose subtype is the persona-scenario string
			// are not caught here even though that string starts the same way.
			foreach (var de in pattern.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Pers" +
							"ona"))
			{
				list.Add(new Persona(session, de));
			}
			return list;
		}

		[ExtensionMethodWrapperType(typeof(PersonaScenario))]
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "" +
				"DomainElements")]
		public static IList<PersonaScenario> GetPatternPersonaScenarios(this Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern pattern, Ixtevo.RiaFramework.RiaServices.RiaSession session)
		{
			IList<PersonaScenario> list = new List<PersonaScenario>();
			foreach (var de in pattern.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Pers" +
							"onaScenario"))
			{
				list.Add(new PersonaScenario(session, de));
			}
			return list;
		}

		[ExtensionMethodWrapperType(typeof(UseCaseDiagram))]
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "" +
				"ChildDiagramElements")]
		public static IList<UseCaseDiagram> GetPatternUseCaseDiagrams(this Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern pattern, Ixtevo.RiaFramework.RiaServices.RiaSession session)
		{
			IList<UseCaseDiagram> list = new List<UseCaseDiagram>();
			// Unlike the two domain-element queries, this one reads ChildDiagramElements and first
			// narrows to IAbstractDiagram, so non-diagram children are dropped before the subtype
			// test.
			foreach (var de in pattern.ChildDiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseC" +
							"aseDiagram"))
			{
				list.Add(new UseCaseDiagram(session, de));
			}
			return list;
		}
	}
}
