/*
 * Converts a conflict detail view model into a localized text for its conflict kind. ChildChanged,
 * DeletedInSource and DeletedInTarget each map to a fixed key, and all other kinds give null. Only
 * DeletedInSource may add the entity's description, and only when the entity is valid.
 */
using System;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Converters
{
    public class ConflictKindToStringConverter : IValueConverter
    {
        public static ConflictKindToStringConverter Instance = new ConflictKindToStringConverter();
        private const string ChildChangedDescriptionLocalizationKey = "ConflictDialog_TextBlock_Detail_ChildrenChanged";
        private const string DeletedInSourceDescriptionLocalizationKey = "ConflictDialog_TextBlock_Detail_ElementRemoved";
        private const string DeletedInTargetDescriptionLocalizationKey = "ConflictDialog_TextBlock_Detail_ElementAdded";
        private const string MovedInTargetDescriptionLocalizationKey = "ConflictDialog_TextBlock_Detail_ElementMovedToTarget";

        private ConflictKindToStringConverter() { }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Input that isn't a ConflictEntityDetailViewModel gives null.
            var conflictEntity = value as ConflictEntityDetailViewModel;
            if (conflictEntity == null)
            {
                return null;
            }

            switch (conflictEntity.ConflictKind)
            {
                case ConflictKind.ChildChanged:
                    return GetLocalized(ChildChangedDescriptionLocalizationKey);
                case ConflictKind.DeletedInSource:
                    return GetDeletedInSourceDescription(conflictEntity);
                case ConflictKind.DeletedInTarget:
                    return GetLocalized(DeletedInTargetDescriptionLocalizationKey);
                default:
                    return null;
            }
        }

        /// <summary>
        /// For example, a valid entity with a description gives the removed text, a newline and the
        /// localized description. An invalid entity, or a blank description, gives the removed text
        /// alone.
        /// </summary>
        private static string GetDeletedInSourceDescription(ConflictEntityDetailViewModel conflictEntity)
        {
            string result = GetLocalized(DeletedInSourceDescriptionLocalizationKey);
            if (!conflictEntity.IsInvalid && !string.IsNullOrWhiteSpace(conflictEntity.ConflictDescription))
            {
                result += Environment.NewLine;
                // Localized with a different first flag than GetLocalized uses for fixed keys.
                result += LocalizationManager.Instance.Localize(conflictEntity.ConflictDescription, false, true, false);
            }
            return result;
        }

        /// <summary>
        /// The `as string` cast yields null if Localize returns a non-string.
        /// </summary>
        private static string GetLocalized(string key)
        {
            return LocalizationManager.Instance.Localize(key, true, false, false) as string;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
