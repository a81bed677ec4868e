using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
	/// <summary>
	/// Class containing extension methods to localize entities
	/// </summary>
	public static class LocalizationExtension
	{
		/// <summary>
		/// Get the localized string
		/// </summary>
		/// <param name="localizationKey">resourcekey to localize</param>
		/// <param name="localizationFallbackValue">fall back value, if no localizationKey could be found</param>
		/// <returns>localized string</returns>
		public static string GetLocalizedString(this string localizationKey, string localizationFallbackValue = null)
		{
			if (String.IsNullOrWhiteSpace(localizationKey))
			{
				return localizationFallbackValue;
			}

			try
			{
				string localized = LocalizationService.Localize(localizationKey, true);
				// A result starting with "@" counts as not found, as does an exception; both give
				// the fallback.
				return localized.StartsWith("@") ? localizationFallbackValue : localized;
			}
			catch (Exception)
			{
				return localizationFallbackValue;
			}
		}

		/// <summary>
		/// Get the localized string
		/// </summary>
		/// <param name="typeInstance">instance of type that shall be localized</param>
		/// <param name="propertyName">name of the property shall be localized</param>
		/// <param name="localizationFallbackValue">fall back value, if no localizationKey could be found</param>
		/// <returns>localized string</returns>
		public static string GetLocalizedString(Type typeInstance, string propertyName, string localizationFallbackValue = null)
		{
			if (typeInstance == null)
			{
				return localizationFallbackValue;
			}
			return GetLocalizedString(typeInstance.FullName, propertyName, localizationFallbackValue);
		}

		public static string GetLocalizedString(string typeName, string propertyName, string localizationFallbackValue = null)
		{
			if (string.IsNullOrWhiteSpace(typeName) || string.IsNullOrWhiteSpace(propertyName))
			{
				return localizationFallbackValue;
			}

			// The key is the type name and the property name joined by "|", e.g. "Ns.Item|Title".
			var keyString = $"{typeName}|{propertyName}";

			try
			{
				string localized = LocalizationService.Localize(keyString, true);

				return localized.StartsWith("@") ? localizationFallbackValue : localized;
			}
			catch (Exception)
			{
				return localizationFallbackValue;
			}
		}
		/// <summary>
		/// get localized navigation paths for scopes and stereotpes
		/// </summary>
		/// <param name="localizationKeys">list of nav path keys</param>
		/// <param name="localizationFallBack">string to return in case of error or empty list</param>
		/// <param name="joinString">string to join path elements on</param>
		/// <returns>localized string or fall back</returns>
		public static string GetLocalizedNavigationPath(this IList<LocalizationKeyInfo> localizationKeys, string localizationFallBack = "", string joinString = ".")
		{
			// A null or empty list gives the fallback.
			if (localizationKeys == null || !localizationKeys.Any())
			{
				return localizationFallBack;
			}

			var path = string.Empty;
			var first = true;

			foreach (var key in localizationKeys)
			{
				var linkDescription =  true;

				string localized;
				// An entry with only a stereotype shows the stereotype text as it is, neither
				// localized nor wrapped.
				if (String.IsNullOrWhiteSpace(key.PropertyName) && String.IsNullOrWhiteSpace(key.LocalizationKey) && !String.IsNullOrWhiteSpace(key.StereoType))
				{
					localized = key.StereoType;
					linkDescription = false;
				}
				else
				{
					// PropertyName serves here as the fallback text when the key cannot be
					// localized.
					localized = key.LocalizationKey.GetLocalizedString(key.PropertyName);
				}
				
				// append stereotype of link
				if (linkDescription && !String.IsNullOrWhiteSpace(key.StereoType))
				{
					// Example: stereotype "Task" and text "Owner" give "Task (Owner)".
					localized = String.Format("{0} ({1})", key.StereoType, localized);
				}

				// Elements are joined with no leading separator, e.g. "A" and "B" with "." give
				// "A.B".
				if (first)
				{
					path += localized;
					first = false;
				}
				else
				{
					path = string.Format("{0}{1}{2}", path, joinString, localized);
				}
			}

			return path;
		}

		/// <summary>
		/// Localize all enum values of an enum type
		/// </summary>
		/// <typeparam name="TEnumType">The enum type to localize, must inherit from Enum</typeparam>
		/// <returns>A Dictionary containing all Enum values as keys and their localization as values</returns>
		public static Dictionary<TEnumType, string> GetLocalizedEnums<TEnumType>() where TEnumType : Enum
		{
			var enumValues = Enum.GetValues(typeof(TEnumType)).Cast<TEnumType>();
			var localizations = new Dictionary<TEnumType, string>();
			foreach (var enumValue in enumValues)
			{
				localizations.Add(enumValue, enumValue.LocalizeEnumValue());
			}
			return localizations;
		}

		/// <summary>
		/// Localize an enum value
		/// </summary>
		/// <param name="enumValueToLocalize">The enum value to localize</param>
		/// <returns>The localization</returns>
		public static string LocalizeEnumValue(this Enum enumValueToLocalize)
		{
			if (enumValueToLocalize == null)
			{
				return string.Empty;
			}

			var name = enumValueToLocalize.ToString();
			// The key is the enum type's short name, "_" and the value name, e.g. "Color_Red";
			// with no localization the value name itself is returned.
			var key = enumValueToLocalize.GetType().Name + "_" + name;
			var localized = LocalizationManager.Instance.Localize(key, false, false, false);

			if (localized == null)
			{
				return name;
			}
			return localized.ToString();
		}
	}
}
