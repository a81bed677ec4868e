using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Converters
{
    /// <summary>
    /// Converter to simplify the conversion of a conflict kind value to a texkey.
    /// </summary>
    public class ConflictKindWithImportTypeToStringConverter : IValueConverter
    {
        /// <summary>
        /// The four description keys are base keys; Convert appends the import-type suffix, so each
        /// base key must also exist with "_RevisionsCompare" and "_RevisionEntityCompare" appended
        /// wherever revision imports are shown.
        /// </summary>
        private const string AttributeDescriptionLocalizationKey = "ConflictDialog_TextBlock_AttributeChanged";
        private const string ChildChangedDescriptionLocalizationKey = "ConflictDialog_TextBlock_ChildChanged";
        private const string DeletedInSourceDescriptionLocalizationKey = "ConflictDialog_TextBlock_Detail_ElementRemoved";
        private const string DeletedInTargetDescriptionLocalizationKey = "ConflictDialog_TextBlock_ElementAdded";

        /// <summary>
        /// Suffixes select the revision-comparison wording, e.g.
        /// "ConflictDialog_TextBlock_ChildChanged_RevisionsCompare"; other import types use the
        /// bare key.
        /// </summary>
        private const string RevisionToRevisionLocalizationKeySuffix = "_RevisionsCompare";
        private const string RevisionToEntityLocalizationKeySuffix = "_RevisionEntityCompare";

        /// <summary>
        /// Initializes a new instance of the <see cref="ConflictKindWithImportTypeToStringConverter"/> class
        /// </summary>
        private ConflictKindWithImportTypeToStringConverter()
        {
        }

        /// <summary>
        /// Static ConflictKindWithImportTypeToStringConverter Instance 
        /// </summary>
        public static ConflictKindWithImportTypeToStringConverter Instance = new ConflictKindWithImportTypeToStringConverter();

        /// <summary>
        /// Converts a conflict entity to a localized string that represents its conflict kind
        /// </summary>
        /// <param name="value">The conflict entity to convert</param>
        /// <param name="targetType">Type of target</param>
        /// <param name="parameter">Converter parameter</param>
        /// <param name="culture">The culture</param>
        /// <returns>string converted from viewmodels conflict</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than a conflict detail view model, including null, yields null, so
            // the bound text shows nothing.
            if (!(value is ConflictEntityDetailViewModel conflictEntity))
            {
                return null;
            }

            // The suffix is computed even when the key is empty, but only used when a base key
            // exists, so an unknown conflict kind never looks up a bare suffix.
            var localizationKey = GetLocalizationKey(conflictEntity);
            var localizationKeySuffix = GetLocalizationKeySuffix(conflictEntity);
            if (!string.IsNullOrEmpty(localizationKey))
            {
                // The "as string" cast turns a non-string localization result into null instead of
                // throwing.
                return LocalizationManager.Instance.Localize(localizationKey + localizationKeySuffix, true, false, false) as string;
            }

            return null;
        }

        private string GetLocalizationKey(ConflictEntityDetailViewModel conflictEntity)
        {
            switch (conflictEntity.ConflictKind)
            {
                case ConflictKind.Attribute:
                    return AttributeDescriptionLocalizationKey;

                case ConflictKind.ChildChanged:
                    return ChildChangedDescriptionLocalizationKey;

                case ConflictKind.DeletedInSource:
                    return DeletedInSourceDescriptionLocalizationKey;

                case ConflictKind.DeletedInTarget:
                    return DeletedInTargetDescriptionLocalizationKey;

                // Unmapped conflict kinds return an empty key, which Convert treats as "no text".
                default:
                    return string.Empty;
            }
        }

        private string GetLocalizationKeySuffix(ConflictEntityDetailViewModel conflictEntity)
        {
            switch (conflictEntity.ImportType)
            {
                case ImportType.ConflictOnRevisions:
                    return RevisionToRevisionLocalizationKeySuffix;

                case ImportType.ConflictOnRevisionWithCurrentVersion:
                    return RevisionToEntityLocalizationKeySuffix;
                // Non-revision import types use the unsuffixed base key.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        /// <param name="value">Not implemented</param>
        /// <param name="targetType">Not implemented</param>
        /// <param name="parameter">Not implemented</param>
        /// <param name="culture">Not implemented</param>
        /// <returns>Not implemented</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
