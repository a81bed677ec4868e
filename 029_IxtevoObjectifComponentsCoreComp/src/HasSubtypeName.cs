/*
 * Matches an object's SubtypeName property, found by reflection on its runtime type, against param
 * using exact, case-sensitive string equality.
 */
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	[PredicateConfiguration(inverse: true)]
	public class HasSubtypeName : PredicateBase<object>
	{
		public override bool Invoke(RiaSession session, object element, string propertyName, string param)
		{
			var propertyInfo = element.GetType().GetProperty(nameof(IDomainElement.SubtypeName));
			if (propertyInfo == null)
			{
				return false;
			}

			// A null or non-string value becomes null here, so a null param matches it.
			return param == propertyInfo.GetValue(element, null) as string;
		}
	}
}
