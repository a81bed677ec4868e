using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper
{
	/// <summary>
	/// Reads a named property from an element by reflection, going through the registered entity
	/// wrapper for domain elements and the IElement interface otherwise.
	/// </summary>
	public static class ElementPropertyValueHelper
	{
		/// <summary>
		/// Get the value from ElementProperty
		/// </summary>
		/// <param name="element">Element</param>
		/// <param name="session">riasession</param>
		/// <param name="propertyName">property name</param>
		/// <param name="value">value from ElementProperty</param>
		/// <returns>Returns whether the property was successfully obtained from the element</returns>
		public static bool TryGetValueFromElementProperty(this IElement element, RiaSession session, string propertyName, out object value)
		{
			value = null;
			try
			{
				if (element is IDomainElement domainElement)
				{
					// Domain elements take the wrapper path only; if that fails the IElement
					// properties are never tried as a fallback.
					return TryGetValueFromDomainElement(session, domainElement, propertyName, out value);
				}

				// Only properties declared on IElement itself are found, not those of the runtime
				// type.
				var elementProperty = typeof(IElement).GetProperty(propertyName);
				if (elementProperty == null)
				{
					return false;
				}

				// Non-domain values come back as strings; a null property value throws here and
				// ends in the catch, so the result is false.
				value = elementProperty.GetValue(element).ToString();
				return true;
			}
			catch
			{
				// success set to false
			}

			return false;
		}

		/// <summary>
		/// Get the value from IDomainElement
		/// </summary>
		/// <param name="session">riasession</param>
		/// <param name="domainElement">domainelement</param>
		/// <param name="propertyName">propertyname</param>
		/// <param name="value">value from IDomainElement</param>
		/// <returns>Returns whether the property was successfully obtained from the element</returns>
		private static bool TryGetValueFromDomainElement(RiaSession session, IDomainElement domainElement, string propertyName, out object value)
		{
			value = null;

			// The wrapper type is looked up by the element's subtype name; an unknown subtype
			// yields false.
			if (!EntityService.TryGetKnownEntityWrapperTypeByFullName(domainElement.SubtypeName, out var domainWrapperType))
			{
				return false;
			}

			var prop = domainWrapperType.GetProperty(propertyName);
			if (prop == null)
			{
				return false;
			}

			// The wrapper is built with a (session, element) constructor, so every registered
			// wrapper type needs one.
			var domainWrapper = Activator.CreateInstance(domainWrapperType, session, domainElement);
			value = prop.GetValue(domainWrapper);
			return true;
		}
	}
}
