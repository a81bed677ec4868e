using System.Globalization;

using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils
{
	/// <summary>
	/// Service for setting and getting entity based information with regards to language support
	/// </summary>
	public static class LanguageService
	{
		/// <summary>
		/// Gets the language culture for the provided context element using the 
		/// <seealso cref="ILanguageMarker" />
		/// </summary>
		/// <param name="session">The <see cref="RiaSession"/></param>
		/// <param name="contextElement">The context element</param>
		/// <returns>The culture string, null if no culture was identified</returns>
		public static string GetContextCulture(
			RiaSession session,
			IElement contextElement)
		{
			// Stays null when the element is null, has no element context, or no project or
			// organization up the owner chain has a region with a culture.
			string currentCulture = null;

			if (contextElement != null
				&& contextElement.TryGetElementContext(session, out IElement elementContext))
			{
				// Walks up the owner chain from the element context; the nearest project or
				// organization whose region has a non-blank culture wins.
				while (elementContext != null)
				{
					// look for culture on provider or client top level entities
					GeographicalRegion elementContextGeographicalRegion = null;

					if (elementContext is Project project)
					{
						elementContextGeographicalRegion = project.GeographicalRegion;
					}
					else if (elementContext is Organization organization)
					{
						elementContextGeographicalRegion = organization.GeographicalRegion;
					}

					if (
						elementContextGeographicalRegion != null
						&& !string.IsNullOrWhiteSpace(elementContextGeographicalRegion.Culture))
					{
						currentCulture = elementContextGeographicalRegion.Culture;
						break;
					}

					// Other owners add no culture of their own, but the walk continues through
					// them to their owners.
					elementContext = elementContext.Owner;
				}
			}

			// correct old invalid values
			if (!string.IsNullOrWhiteSpace(currentCulture))
			{
				// Only "EN" in any letter case maps to "en-US"; every other non-blank culture
				// without a region part becomes "de-DE", while a full name such as "fr-FR" stays.
				if (string.Equals(currentCulture, "EN", System.StringComparison.InvariantCultureIgnoreCase))
				{
					currentCulture = "en-US";
				}
				else if (currentCulture.IndexOf('-') < 0)
				{
					currentCulture = "de-DE";
				}
			}

			return currentCulture;
		}

		/// <summary>
		/// Sets the <see cref="LocalizationManager"/>'s CurrentCulture using the language setting 
		/// of the context for the provided element
		/// </summary>
		/// <param name="session">The <see cref="RiaSession"/></param>
		/// <param name="contextElement">The context element</param>
		public static void SetLocalizationCultureFromContextGeographicalRegion(
			this RiaSession session,
			IElement contextElement)
		{
			// Any failure while resolving the culture or building the CultureInfo leaves the
			// current localization culture unchanged.
			try
			{
				var contextCulture = GetContextCulture(session, contextElement);
				// With no resolved culture, the localization manager keeps whatever culture it had
				// before.
				if (!string.IsNullOrWhiteSpace(contextCulture))
				{
					LocalizationManager.Instance.CurrentCulture = new CultureInfo(contextCulture);
				}
			}
			catch
			{
				// ignore
			}
		}
	}
}
