/*
 * Maps Excel cell values onto Requirement properties during import: a workload string becomes a
 * number and the plain-text columns become RTF. The base importer calls
 * SetArtefactSpecificProperty with a property name and the cell text. Returning true marks the
 * column as handled here, and false says this class does not handle it. valueChanged tells the
 * caller whether the stored value really differed. A workload that cannot be parsed is logged to
 * both the logger and the row's ArtefactImportLogEntry rather than thrown.
 * PostArtefactSpecificProperty is a hook that receives the whole row's values after the individual
 * properties.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ExcelImport
{
    /// <summary>
    /// Implements import of Requirement from Xls.
    /// </summary>
    public class RequirementImporter : ArtefactImporterBase<Requirement, IPackage>
    {
        #region setting Artefact-specific properties

        protected override bool SetArtefactSpecificProperty(Requirement artefact, string propertyName,
            string valueAsString, out bool valueChanged,
            ref ArtefactImportLogEntry artefactImportLogEntry)
        {
            // An out parameter must be assigned on every path, including the default case that
            // returns false without touching the artefact.
            valueChanged = false;
            
            switch (propertyName)
            {
                case "PlannedWorkload":
                    // A null or empty cell clears the workload (see the else branch); only a
                    // non-empty cell is parsed.
                    if (!string.IsNullOrEmpty(valueAsString))
                    {
                        // If CalculateWorkloadFromString throws, PlannedWorkload keeps its
                        // previous value and valueChanged stays false, but the case still returns
                        // true, so the column counts as handled.
                        try
                        {
                            long newPlannedWorkload = CalculateWorkloadFromString(valueAsString);

                            // The comparison runs before the assignment so that valueChanged
                            // reflects the old value, e.g. an old value of 8 and a new value of 8
                            // gives false.
                            valueChanged = (newPlannedWorkload != artefact.PlannedWorkload);
                            artefact.PlannedWorkload = newPlannedWorkload;
                        }
                        catch (Exception)
                        {
                            string logMessage =
                                string.Format(
                                    "Pre-validation of Requirement {0} failed. PlannedWorkload would not be set, because there is no equal property for {1}. ",
                                    artefact.Name,
                                    valueAsString);

                            // The same text goes to the logger and to the per-artefact import log,
                            // so the user sees the warning in the import result.
                            Logger.WarnFormat(logMessage);
                            artefactImportLogEntry.Messages.Add(logMessage);
                        }
                    }
                    else
                    {
                        // Clearing an existing workload of 8 reports a change, while clearing one
                        // that is already 0 reports none.
                        valueChanged = artefact.PlannedWorkload != 0;
                        artefact.PlannedWorkload = 0;
                    }

                    // Reached after a successful parse, a failed parse or an empty cell alike.
                    return true;

                case "Content":
                    // The cell is converted to RTF with the default font before the comparison, so
                    // an unchanged cell only reports no change if the conversion reproduces the
                    // stored RTF string exactly; every text case below follows the same convert,
                    // compare, assign order.
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.Content != valueAsString;
                    artefact.Content = valueAsString;

                    return true;

                case "ApproachAndReason":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.ApproachAndReason != valueAsString;
                    artefact.ApproachAndReason = valueAsString;

                    return true;
                case "OtherAcceptanceCriteria":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.OtherAcceptanceCriteria != valueAsString;
                    artefact.OtherAcceptanceCriteria = valueAsString;

                    return true;
                case "RemarksToAcceptance":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.RemarksToAcceptance != valueAsString;
                    artefact.RemarksToAcceptance = valueAsString;

                    return true;
                case "SourceOther":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.SourceOther != valueAsString;
                    artefact.SourceOther = valueAsString;

                    return true;
                case "RiskDescription":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.RiskDescription != valueAsString;
                    artefact.RiskDescription = valueAsString;

                    return true;
                case "RiskEstimation":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.RiskEstimation != valueAsString;
                    artefact.RiskEstimation = valueAsString;

                    return true;
                case "Procedures":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.Procedures != valueAsString;
                    artefact.Procedures = valueAsString;

                    return true;
                // Property names not listed here report false, meaning this importer did not
                // handle them.
                default:
                    return false;
            }
        }

        protected override void PostArtefactSpecificProperty(RiaSession session, Requirement artefact,
            Dictionary<string, string> valuesFromExcel,
            ref ArtefactImportLogEntry artefactImportLogEntry)
        {
            // Acts only when the row had no PlannedWorkload column at all and the requirement's
            // workload is already 0.
            if (!valuesFromExcel.ContainsKey("PlannedWorkload") && artefact.PlannedWorkload == 0)
            {
                artefact.PlannedWorkload = 0;
            }
        }

        #endregion
    }
}
