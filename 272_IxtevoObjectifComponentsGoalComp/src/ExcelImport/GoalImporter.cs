/*
 * Maps one named import column onto a Goal during an import run built on ArtefactImporterBase. For
 * each of six text properties, the incoming plain text is first converted to RTF with the default
 * font. The converted value is then compared with the current one to report whether anything
 * changed, and finally assigned. The return value tells the caller whether the property name
 * matched a case here.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices.ExcelImport
{
    public class GoalImporter : ArtefactImporterBase<Goal, IPackage>
    {

        #region protected Methods

        /// <summary>
        /// Returns true when propertyName matches a case below and false otherwise. valueChanged is
        /// cleared first, so the default branch reports no change. A C# string switch is ordinal
        /// and case-sensitive, so "content" does not match "Content".
        /// </summary>
        protected override bool SetArtefactSpecificProperty(Goal artefact, string propertyName, string valueAsString, out bool valueChanged, ref ArtefactImportLogEntry artefactImportLogEntry)
        {
            valueChanged = false;
            switch (propertyName)
            {
                case "Content":
                    // The comparison uses the converted RTF, which is the same form this case
                    // stores. Re-importing identical text therefore gives valueChanged false as
                    // long as the converter produces the same output. The property is assigned
                    // even when nothing changed.
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.Content != valueAsString;
                    artefact.Content = valueAsString;
                    return true;

                // The import name "SourceMore" is written to the Source property, not to a
                // property of the same name.
                case "SourceMore":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.Source != valueAsString;
                    artefact.Source = valueAsString;
                    return true;

                case "Reason":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.Reason != valueAsString;
                    artefact.Reason = valueAsString;
                    return true;

                case "BenefitForStakeholder":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.BenefitForStakeholder != valueAsString;
                    artefact.BenefitForStakeholder = valueAsString;
                    return true;

                case "Risks":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.Risks != valueAsString;
                    artefact.Risks = valueAsString;
                    return true;

                case "Restrictions":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.Restrictions != valueAsString;
                    artefact.Restrictions = valueAsString;
                    return true;

                // Names without a case, including "Identifier" from GoalMetaInfoService, are not
                // set by this method and leave valueChanged false.
                default:
                    return false;
            }
        }

        #endregion protected Methods
    }
}
