/*
 * Compares a named property of any object, read as a string through PropertyReader, with param,
 * ignoring case under the invariant culture.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	public class Equals : PredicateBase<object>
	{
		public override bool Invoke(RiaSession session, object element, string propertyName, string param)
		{
			// A property that cannot be read counts as not equal.
			if (!PropertyReader.TryGetPropertyValueAsString(session, element, propertyName, out var s))
			{
				return false;
			}

			return s.Equals(param, StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
