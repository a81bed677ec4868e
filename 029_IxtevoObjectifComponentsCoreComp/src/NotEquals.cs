/*
 * Negates the Equals predicate, so an object whose property cannot be read as a string counts as
 * not equal and passes.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	public class NotEquals : PredicateBase<object>
	{
		public override bool Invoke(RiaSession session, object element, string propertyName, string param)
		{
			return !new Equals().Invoke(session, element, propertyName, param);
		}
	}
}
