/*
 * Maps one named import column onto a Stakeholder for ArtefactImporterBase. Four descriptive
 * fields are converted from plain text to RTF with the default font before being compared and
 * assigned. The contact and address fields are stored as the raw cell text. Each handled case
 * reports whether the value differed from the current one and returns true, while unknown names
 * return false.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices.ExcelImport
{
    public class StakeholderImporter : ArtefactImporterBase<Stakeholder, IPackage>
    {

        #region protected Methods

        /// <summary>
        /// valueChanged starts false, so the default branch reports no change. Matching is ordinal
        /// and case-sensitive. Every handled case overwrites the property even when valueChanged
        /// comes out false, so importing the same value again rewrites it with an equal string.
        /// </summary>
        protected override bool SetArtefactSpecificProperty(Stakeholder artefact, string propertyName, string valueAsString, out bool valueChanged, ref ArtefactImportLogEntry artefactImportLogEntry)
        {
            valueChanged = false;
            switch (propertyName)
            {
                case "Content":
                    // The comparison uses the converted RTF, the same form this case stores.
                    // Comparing against the raw cell text instead would make every re-import of
                    // unchanged text look like a change.
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.Content != valueAsString;
                    artefact.Content = valueAsString;
                    return true;

                case "Reasons":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.Reasons != valueAsString;
                    artefact.Reasons = valueAsString;
                    return true;

                case "FieldOfKnowledge":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.FieldOfKnowledge != valueAsString;
                    artefact.FieldOfKnowledge = valueAsString;
                    return true;

                case "Involvement":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.Involvement != valueAsString;
                    artefact.Involvement = valueAsString;
                    return true;

                // From here on, the cell text is assigned as is, with no RTF conversion. String !=
                // compares content: a Department of "Sales" against a stored "Sales" gives
                // valueChanged false, while null against an empty string counts as a change.
                case "Department":
                    valueChanged = artefact.Department != valueAsString;
                    artefact.Department = valueAsString;
                    return true;

                case "Street":
                    valueChanged = artefact.Street != valueAsString;
                    artefact.Street = valueAsString;
                    return true;

                case "City":
                    valueChanged = artefact.City != valueAsString;
                    artefact.City = valueAsString;
                    return true;

                case "AdditionalAddress":
                    valueChanged = artefact.AdditionalAddress != valueAsString;
                    artefact.AdditionalAddress = valueAsString;
                    return true;

                case "Phone":
                    valueChanged = artefact.Phone != valueAsString;
                    artefact.Phone = valueAsString;
                    return true;

                case "Fax":
                    valueChanged = artefact.Fax != valueAsString;
                    artefact.Fax = valueAsString;
                    return true;

                case "Mail":
                    valueChanged = artefact.Mail != valueAsString;
                    artefact.Mail = valueAsString;
                    return true;

                case "Availability":
                    valueChanged = artefact.Availability != valueAsString;
                    artefact.Availability = valueAsString;
                    return true;

                case "ZipCode":
                    valueChanged = artefact.ZipCode != valueAsString;
                    artefact.ZipCode = valueAsString;
                    return true;

                case "Country":
                    valueChanged = artefact.Country != valueAsString;
                    artefact.Country = valueAsString;
                    return true;

                // Names without a case, such as "Identifier" from StakeholderMetaInfoService, are
                // not set by this method.
                default:
                    return false;
            }
        }

        #endregion protected Methods
    }
}
