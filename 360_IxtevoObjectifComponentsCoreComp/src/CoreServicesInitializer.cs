/*
 * Forces eager initialization of the core service factories and caches when the component starts,
 * by running each one's ForceInitialize in parallel. None of these calls depends on another, so no
 * order among them is kept.
 */
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ClipboardExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormExtension;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.QueryDataServices;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
	/// <summary>
	/// Runs as the component initializer behind the IComponentInitializer contract.
	/// </summary>
	public class CoreServicesInitializer : IComponentInitializer
	{
		public void Initialize()
		{
			// Parallel.Invoke blocks until all ten delegates have finished. If any of them throws,
			// the exceptions are collected into one AggregateException after all have ended.
			Parallel.Invoke(
				ArtefactImportersFactory.ForceInitialize,
				QueryDataServiceFactory.ForceInitialize,
				ArtefactMetaInfoServicesFactory.ForceInitialize,
				CalculatedQueryPropertyFactory.ForceInitialize,
				FormExtensionFactory.ForceInitialize,
				FormulaPropertyTypeFactory.ForceInitialize,
				LifecycleExtensionFactory.ForceInitialize,
				ClipboardExtensionFactory.ForceInitialize,
				EntityTypeCache.ForceInitialize,
				IdentifierGenerationPrefixServiceFactory.ForceInitialize
			);
		}
	}
}
