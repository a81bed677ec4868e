using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
	[EntityWrapperExtension(typeof(EntityComponent.Entities.QueryInstance))]
	public static class ReportingEntityWrapperQueryInstanceExt
	{
		/// <summary>
		/// Returns the inverse navigation 'GeneratedExcelFileConfiguration' of the given instance of type <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance" /> and session <see cref="session"/>/.
		/// </summary>
		/// <param name="queryInstance">instance of <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance"/> for which the property is provided</param>
		/// <param name="session">session that is used to fetch the property value</param>
		/// <returns>instances of <see cref="GeneratedExcelFileConfiguration"/></returns>
		[ExtensionMethodWrapperType(typeof(GeneratedExcelFileConfiguration))]
		[InverseDomainElementProperty(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty), "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.GeneratedExcelFileConfiguration", "QueryInstance")]
		public static IList<GeneratedExcelFileConfiguration> GetGeneratedExcelFileConfigurations(this Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance queryInstance, RiaSession session)
		{
			// A fresh list is returned on every call; when nothing refers to the query, the result
			// is empty rather than null.
			IList<GeneratedExcelFileConfiguration> generatedexcelfileconfigurations = new List<GeneratedExcelFileConfiguration>();
			// The cast to IElement is what exposes the inverse-reference lookup; "QueryInstance"
			// must match the property name in the InverseDomainElementProperty attribute, or the
			// lookup and the declared metadata will disagree.
			foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement generatedexcelfileconfigurationWraped in queryInstance.GetReferencingDomainElementsForInverseReverence("QueryInstance", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.GeneratedExcelFileConfiguration"))
			{
					// Each wrapper is bound to the caller's session, so the returned objects
					// belong to that session and should not be used with another.
					generatedexcelfileconfigurations.Add(new GeneratedExcelFileConfiguration(session, generatedexcelfileconfigurationWraped));
			}
			return generatedexcelfileconfigurations;
		}
	}
}
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
	/// <summary>
	/// Registers these methods as wrapper extensions for HierarchicalQuery.
	/// </summary>
	[EntityWrapperExtension(typeof(EntityComponent.Entities.HierarchicalQuery))]
	public static class ReportingEntityWrapperHierarchicalQueryExt
	{
		/// <summary>
		/// Returns the inverse navigation 'GeneratedExcelFileConfiguration' of the given instance of type <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery" /> and session <see cref="session"/>/.
		/// </summary>
		/// <param name="hierarchicalQuery">instance of <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery"/> for which the property is provided</param>
		/// <param name="session">session that is used to fetch the property value</param>
		/// <returns>instances of <see cref="GeneratedExcelFileConfiguration"/></returns>
		[ExtensionMethodWrapperType(typeof(GeneratedExcelFileConfiguration))]
		[InverseDomainElementProperty(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty), "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.GeneratedExcelFileConfiguration", "HierarchicalQuery")]
		public static IList<GeneratedExcelFileConfiguration> GetGeneratedExcelFileConfigurations(this Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery hierarchicalQuery, RiaSession session)
		{
			IList<GeneratedExcelFileConfiguration> generatedexcelfileconfigurations = new List<GeneratedExcelFileConfiguration>();
			// Same lookup as for QueryInstance, keyed on "HierarchicalQuery"; this string must
			// stay in step with the attribute above.
			foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement generatedexcelfileconfigurationWraped in hierarchicalQuery.GetReferencingDomainElementsForInverseReverence("HierarchicalQuery", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.GeneratedExcelFileConfiguration"))
			{
					// Wrappers are created in the order the lookup yields them; no sorting or
					// de-duplication happens here.
					generatedexcelfileconfigurations.Add(new GeneratedExcelFileConfiguration(session, generatedexcelfileconfigurationWraped));
			}
			return generatedexcelfileconfigurations;
		}
	}
}
