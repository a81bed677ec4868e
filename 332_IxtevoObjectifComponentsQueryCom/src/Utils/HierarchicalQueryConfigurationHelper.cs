/*
 * Appends one property to a hierarchical query configuration. It copies the property's names,
 * kinds, localization data and icon capability from the selected hierarchy property, and takes the
 * declaring type from the selected entity. It then adjusts the display name for RTF and Name
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils
{
    /// <summary>
    /// A helper class for hierarchical query configurations.
    /// </summary>
    internal static class HierarchicalQueryConfigurationHelper
    {
        internal static HierarchicalQueryPropertyViewModel CreatePropertyInQueryConfiguration(
            HierarchicalQueryConfigurationViewModel queryConfiguration,
            SelectQueryHierarchyEntityViewModel queryEntity,
            SelectQueryHierarchyPropertyViewModel property,
            string queryJoinIdentifier = null,
            List<LocalizationKeyInfo> descriptions = null)
        {
            // New properties go after the highest existing Position, starting at 1 when there are
            // none; for example, positions 1, 2 and 5 give the new property 6.
            long startPosition = queryConfiguration.QueryProperties.Count() > 0 ? queryConfiguration.QueryProperties.Max(p => p.Position) + 1 : 1;
            // The new item is created in the configuration's QueryProperties before it is filled,
            // so it counts among them once this method returns.
            var queryProperty = queryConfiguration.CreateItemInQueryProperties(true);
            queryProperty.Position = startPosition;
            queryProperty.PropertyName = property.PropertyName;
            queryProperty.QueryJoinIdentifier = queryJoinIdentifier;
            queryProperty.PropertyKind = property.PropertyKind;
            queryProperty.PropertyTypeKind = property.PropertyTypeKind;
            // The navigation keys describe the path to the property; later, for Name, this list is
            // read to pick a display name.
            queryProperty.NavigationLocalizationKeys = descriptions;
            queryProperty.DeclaringTypeFullName = queryEntity.EntityOrDerivedTypeFullName;
            queryProperty.CalculatedPropertyFullTypeName = property.CalculatedPropertyFullTypeName;
            queryProperty.PropertyLocalizationKey = property.LocalizationKey;
            queryProperty.SetLocalizationProperties();
            queryProperty.DisplayName = property.LocalizedName;
            queryProperty.InitDateTimeFormat();
            queryProperty.CanHaveIcon = property.CanHaveIcon;

            // RTF properties always end with an empty display name, overriding the localized name
            // set above.
            if (queryProperty.PropertyTypeKind == PropertyTypeKind.Rtf)
            {
                queryProperty.DisplayName = string.Empty;
            }
            // Special in hierarchical queries, if name is selected show automatically together with the icon of the assigned symbol
            else if (queryProperty.PropertyName == "Name")
            {
                // ShowIcon is switched on only if the copied property allows an icon.
                if (queryProperty.CanHaveIcon)
                {
                    queryProperty.ShowIcon = true;
                }
                // With a path of more than one key, only the last key is used to build the title.
                // For keys A then B, the display name becomes the localized path built from B
                // alone, unless that path is blank, in which case the localized name stays.
                if (queryProperty.NavigationLocalizationKeys.Count > 1)
                {
                    var parentPath = new List<LocalizationKeyInfo> { queryProperty.NavigationLocalizationKeys.Last() }.
                        GetLocalizedNavigationPath();
                    if (!string.IsNullOrWhiteSpace(parentPath))
                    {
                        queryProperty.DisplayName = parentPath;
                    }
                }
            }

            return queryProperty;
        }
    }
}
