/*
 * Builds explanation text for a conflict detail. An entity that is invalid or disabled for lacking
 * rights gets a localized message per conflict kind, with the InvalidRights variant chosen when
 * rights are lacking. Otherwise the entity's own ConflictDescription is localized. Non-matching
 * input gives an empty string.
 */
using System;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Converters
{
    public class ConflictKindToInvalidStringConverter : IValueConverter
    {
        public static ConflictKindToInvalidStringConverter Instance = new ConflictKindToInvalidStringConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Starts empty, so wrong input and valid entities with a blank description give ""
            // rather than null.
            var result = string.Empty;

            var conflictEntity = value as ConflictEntityDetailViewModel;
            if (conflictEntity == null)
            {
                return result;
            }

            // Either flag enters this branch. Within it, the rights flag decides which key variant
            // is used and whether the description is appended.
            if (conflictEntity.IsInvalid || conflictEntity.IsDisabledWithInsufficientRights)
            {
                switch (conflictEntity.ConflictKind)
                {
                    case ConflictKind.ChildChanged:
                        string localizationKeyChildChanged = conflictEntity.IsDisabledWithInsufficientRights
                                                                 ? "ConflictDialog_TextBlock_Detail_ChildrenChanged_InvalidRights"
                                                                 : "ConflictDialog_TextBlock_Detail_ChildrenChanged_Invalid";
                        result = LocalizationManager.Instance.Localize(localizationKeyChildChanged, true, false, false) as string;
                        break;
                    case ConflictKind.DeletedInSource:
                        string localizationKeyElementRemoved = conflictEntity.IsDisabledWithInsufficientRights
                                                                   ? "ConflictDialog_TextBlock_Detail_ElementRemoved_InvalidRights"
                                                                   : "ConflictDialog_TextBlock_Detail_ElementRemoved_Invalid";
                        result = LocalizationManager.Instance.Localize(localizationKeyElementRemoved, true, false, false) as string;
                        break;
                    case ConflictKind.DeletedInTarget:
                        string localizationKeyElementAdded = conflictEntity.IsDisabledWithInsufficientRights
                                                                 ? "ConflictDialog_TextBlock_Detail_ElementAdded_InvalidRights"
                                                                 : "ConflictDialog_TextBlock_Detail_ElementAdded_Invalid";
                        result = LocalizationManager.Instance.Localize(localizationKeyElementAdded, true, false, false) as string;
                        break;
                    default:
                        // Covers kinds such as Attribute. Only a rights-disabled entity gets a
                        // message here; an entity that is invalid but has rights gets an empty
                        // kind text.
                        result = conflictEntity.IsDisabledWithInsufficientRights
                                     ? LocalizationManager.Instance.Localize("ConflictDialog_TextBlock_Detail_ElementModified_InvalidRights", true, false, false) as string
                                     : string.Empty;
                        break;
                }

                // Rights messages stand alone. Only invalid entities that do have rights get a
                // newline plus their description. For example, an invalid Attribute conflict
                // yields a newline followed by the localized description.
                if (!conflictEntity.IsDisabledWithInsufficientRights)
                {
                    result += Environment.NewLine;
                    // The description itself is passed as the localization key, with different
                    // flags from the fixed keys.
                    result += LocalizationManager.Instance.Localize(conflictEntity.ConflictDescription, true, true, false);
                }

            }
            else if(!string.IsNullOrWhiteSpace(conflictEntity.ConflictDescription))
            {
                result = LocalizationManager.Instance.Localize(conflictEntity.ConflictDescription, true, true, false) as string;
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
