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
	/// A predicate that returns true if the hierarchical super stereotype id of the stereotype contains any of the '|'-separated ids in param.
	/// </summary>
	[PredicateConfiguration(useCache: true)]
	public class StereoTypeInHierarchyHasIdIn : PredicateBase<IStereoType>
	{
		/// <inheritdoc/>
		public override bool Invoke(RiaSession session, IStereoType stereotype, string propertyName, string param)
		{
			if (stereotype == null) throw new ArgumentNullException(nameof(stereotype));
			if (string.IsNullOrEmpty(param)) return true;

			var ids = param.Split('|');

			// Split always yields at least one entry, so this only repeats the empty-param result
			// above.
			if (ids.Count() == 0) return true;

			// Whole comma-separated ids are compared, so "1" does not match "12,".
			var hierarchyIds = stereotype.HierarchicalSuperStereotypeId.Split(',');
			return ids.Any(id => hierarchyIds.Contains(id));
		}
	}
}
