/*
 * Tests whether the element's Id appears in a comma-separated list of ids given as param; an empty
 * param never matches.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	[PredicateConfiguration(inverse: true)]
	public class IsInParentHierarchyOf : PredicateBase<IElement>
	{
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			if (element == null)
			{
				throw new ArgumentNullException(nameof(element));
			}

			if (string.IsNullOrEmpty(param))
			{
				return false;
			}

			// Ids are not trimmed, so "3, 7" yields " 7" and an element whose Id prints as "7"
			// does not match.
			var parentIds = param.Split(',');
			return parentIds.Contains(element.Id.ToString());
		}
	}
}
