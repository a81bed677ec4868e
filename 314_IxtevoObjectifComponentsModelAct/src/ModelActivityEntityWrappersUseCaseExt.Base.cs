#pragma warning disable CS1591 // Somit werden XML-Kommentarfehlercodes nicht angezeigt; somit wird auch nicht vor deren Fehlen gewarnt
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers { 
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using System.Linq;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	/// <summary>
	/// Erweitert die Wrapperklasse(n): UseCase im Namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.
	/// </summary>
	/// <remarks>
	/// IUseCase<br /> (<a href="ms-xdesignerweb:entitytypes/entitytypes.riaext:entitytypes.riaext.Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase" title="Eigenschaften in der Entität Type View öffnen">Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase</a>)<br /><br />
	/// Stellt einen Anwendungsfall dar, für den der Soll-Zustand eines Systems beschrieben wird.  <br />
	/// </remarks>
	/// <example>
	/// ((<see cref="IUseCase"/>)wrapperInstance.Instance). ... // Domain Service Instanz
	/// <br/><span style="font-weight: bold;">-oder-</span>
	/// <br/>wrapperInstance.Instance. ... // vom Typ Domain Service Instanz erstellt
	/// </example>
	[EntityWrapperExtension(typeof(IUseCase))]
	public static class ModelActivityEntityWrappersUseCaseExt {

		/// <summary>
		/// Die im System definierten Beziehungen, in denen dieses <see cref="IDomainDependency"/> einen <see cref="IUseCase"/> in der Rolle des 'Datenanbieter' bereitstellt.
		/// <br/>
		/// Beziehung muss auf einem Use Case Diagramm dargestellt werden können.
		/// </summary>
		/// <returns>Auflistung der gefundenen Relationen.</returns>
		[ExtensionMethodWrapperType(typeof(ActDiagramRefinesUseCaseRshp), true)]
		[Subsets(typeof(IElement), "Clients")]
		public static IList<ActDiagramRefinesUseCaseRshp> GetActDiagramRefinesUseCaseRshp(this IUseCase iUseCase, RiaSession session) {
			// Always returns a list, which is empty when no client matches. Every call builds new
			// wrappers, so wrappers are not shared between calls.
			IList<ActDiagramRefinesUseCaseRshp> actDiagramRefinesUseCaseRshp = new List<ActDiagramRefinesUseCaseRshp>();
			// Only clients that are dependencies carrying this exact subtype name count. Other
			// dependency kinds on the same use case are skipped.
			foreach ( IDomainDependency p in iUseCase.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesUseCaseRshp") ) {
				actDiagramRefinesUseCaseRshp.Add(new ActDiagramRefinesUseCaseRshp(session, p));
			}
			return actDiagramRefinesUseCaseRshp;
		}
    }
}
#pragma warning restore CS1591 // Somit werden XML-Kommentarfehlercodes nicht angezeigt; somit wird auch nicht vor deren Fehlen gewarnt
