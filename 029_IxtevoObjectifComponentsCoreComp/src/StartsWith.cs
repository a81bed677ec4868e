using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	/// <summary>
	/// A predicate that returns true if the value of the property starts with param, ignoring case.
	/// </summary>
	public class StartsWith : PredicateBase<object>
	{
		/// <inheritdoc/>
		public override bool Invoke(RiaSession session, object element, string propertyName, string param)
		{
			// A property that cannot be read as a string makes the element fail, not pass.
			if (!PropertyReader.TryGetPropertyValueAsString(session, element, propertyName, out var propertyValue))
			{
				return false;
			}

			// Culture-invariant and case-insensitive, so "abc" matches "ABCdef"; an empty param
			// matches every readable value.
			return propertyValue.StartsWith(param, StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
