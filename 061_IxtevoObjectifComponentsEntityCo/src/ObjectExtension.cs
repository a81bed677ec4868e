using System;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public static class ObjectExtension
	{
		/// <summary>
		/// Tries to cast the element to a IElement instance.
		/// This method tries to cast the element without any reflection.
		/// </summary>
		/// <param name="obj">The element to cast.</param>
		/// <returns>The IElement.</returns>
		/// <exception cref="System.InvalidCastException">If the elment is not of type IElement or the IDomainEntityWrapper.Instance is not of type IElement, this exception is thrown.</exception>
		public static IElement CastToIElement(this object obj)
		{
			if (obj is IElement)
			{
				return (IElement)obj;
			}
			// A wrapper whose instance is not an IElement returns null here and does not throw.
			if (obj is AbstractDomainEntityWrapper)
			{
				object unwrapEntity = ((AbstractDomainEntityWrapper)obj).GetInstance();
				return unwrapEntity as IElement;
			}
			if (obj != null)
			{
				// Falls back to reflection and looks for any public property named "Instance".
				PropertyInfo pInfo = obj.GetType().GetProperty("Instance");
				if (pInfo != null)
				{
					object res = pInfo.GetValue(obj, null);
					if (res is IElement)
					{
						return (IElement)res;
					}
					throw new InvalidCastException("Die Property Instance von Object ist nicht vom Typ IElement.");
				}
			}
			throw new InvalidCastException("Object ist kein IElement und hat keine Property Instance vom Typ IElement.");
		}

		/// <summary>
		///   Tries to cast the element to an IElement without using reflection.
		/// </summary>
		/// <param name="entity">The object to cast.</param>
		/// <param name="element">The extracted IElement or null if the object was no IElement or IDomainEntityWrapper.</param>
		/// <returns>True if successfully extracted an IElement from the entity.</returns>
		public static bool TryCastToIElement(this object entity, out IElement element)
		{
			element = entity as IElement;
			if (element != null) { return true; }

			var wrapper = entity as IDomainEntityWrapper;
			if (wrapper != null)
			{
				element = wrapper.GetInstance() as IElement;
				return element != null;
			}
			return false;
		}
	}
}
