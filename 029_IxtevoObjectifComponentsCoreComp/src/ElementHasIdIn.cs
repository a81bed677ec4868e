using System;
using System.Globalization;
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
	/// A predicate that returns true if the id of the element is one of the '|'-separated ids in param.
	/// </summary>
	[PredicateConfiguration(useCache: true)]
	public class ElementHasIdIn : PredicateBase<IElement>
	{
		/// <inheritdoc/>
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			if (element == null) throw new ArgumentNullException(nameof(element));

			// Unlike the hierarchy predicates, an empty list matches nothing.
			if (string.IsNullOrEmpty(param)) return false;

			var ids = param.Split('|');

			// Ids are formatted with the invariant culture so they compare as plain digits.
			return ids.Contains(element.Id.ToString(CultureInfo.InvariantCulture));
		}
	}
}
