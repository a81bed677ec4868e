using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	/// <summary>
	/// A predicate that returns true if the element, or the instance wrapped by it, is of the type named by param.
	/// </summary>
	[PredicateConfiguration(useCache: true)]
	public class IsOfType : PredicateBase<object>
	{
		/// <inheritdoc/>
		public override bool Invoke(RiaSession session, object element, string propertyName, string param)
		{
			// When param names no known entity or wrapper type, the check falls back to an exact
			// full-name comparison, which ignores base types and interfaces.
			EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(param, out var type);
			var elementMatchesType = type == null ? (element.GetType().FullName == param) : type.IsInstanceOfType(element);
			
			// A wrapper matches if either it or the wrapped instance is of the type.
			if (element is IDomainEntityWrapper wrapper)
			{
				var instance = wrapper.GetInstance();
				return (type == null ? (instance.GetType().FullName == param) : type.IsInstanceOfType(instance)) || elementMatchesType;
			}
			else
			{
				return elementMatchesType;
			}
		}
	}
}
