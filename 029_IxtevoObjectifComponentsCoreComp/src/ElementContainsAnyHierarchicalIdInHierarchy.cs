using System;
using System.Diagnostics;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	/// <summary>
	/// A predicate that returns true if any of the '|'-separated hierarchical ids in param starts with the hierarchical owner id of the element.
	/// </summary>
	[PredicateConfiguration(useCache: true)]
	public class ElementContainsAnyHierarchicalIdInHierarchy : PredicateBase<IElement>
	{
		/// <inheritdoc/>
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			Trace.TraceInformation($"Invoke ElementContainsAnyHierarchicalIdInHierarchy on element <{element.GetQualifiedTechnicalName()}> with param <{param}>");

			if (element == null) throw new ArgumentNullException(nameof(element));

			if (string.IsNullOrEmpty(param)) return true;
			
			// The test runs in the opposite direction to a containment check: an id in param
			// passes when it lies at or below the element, e.g. id "1,4,7," with owner id "1,4,".
			return param.Split('|').Any(id => id.StartsWith(element.HierarchicalOwnerId));
		}
	}
}
