using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	/// <summary>
	/// A predicate that returns true if param is one of the ids in the hierarchical owner id of the element.
	/// </summary>
	[PredicateConfiguration(useCache: true)]
	public class IsInChildHierarchyOf : PredicateBase<IElement>
	{
		/// <inheritdoc/>
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			if (element == null) throw new ArgumentNullException(nameof(element));

			// An empty param matches nothing.
			if (string.IsNullOrEmpty(param)) return false;
			
			// Splitting the owner id, e.g. "1,4,7,", compares whole ids, so "4" matches while "47"
			// does not.
			return element.HierarchicalOwnerId.Split(',').Contains(param);
		}
	}
}
