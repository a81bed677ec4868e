using System.Collections.Generic;
using System.Globalization;

using JetBrains.Annotations;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization
{
    /// <summary>
    /// A source of translations for one set of resources, giving the cultures it can serve and
    /// lookup by key.
    /// </summary>
    public interface ILocalizationProvider
    {
        /// <summary>
        /// Cultures available for localization.
        /// </summary>
        [UsedImplicitly]
        IEnumerable<CultureInfo> AvailableCultures { get; }
        /// <summary>
        /// Raw Localization Data.
        /// </summary>
        /// <remarks>
        /// This property is mutable to support you to assign custom resources on initialization.
        /// </remarks>
        [UsedImplicitly]
        object? LocalizationResources { get; set; }
        /// <summary>
        /// Tries to find resource.
        /// </summary>
        /// <param name="localizationKey">The localization key.</param>
        /// <returns>Either the localized object or the input key if the key couldn't be found.</returns>
        [UsedImplicitly]
        object? TryFindResource(string localizationKey);
    }
}
