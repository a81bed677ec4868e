/*
 * Applies one imported Excel value to a named property of a use case; the base importer calls
 * SetArtefactSpecificProperty per property and PostArtefactSpecificProperty afterwards with all
 * values read from the sheet. The setter returns true when it handled the name and false for any
 * other name. It also reports through valueChanged whether the stored value differed. Text columns
 * are stored as RTF built with DefaultFont, and PlannedWorkload is parsed from text. A workload
 * that cannot be parsed is logged and added to the import log entry, and the old workload is kept.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.ExcelImport
{
    public class UseCaseImporter : ArtefactImporterBase<IUseCase, IPackage>
    {
        protected override bool SetArtefactSpecificProperty(IUseCase artefact
                                                          , string propertyName
                                                          , string valueAsString
                                                          , out bool valueChanged
                                                          , ref ArtefactImportLogEntry artefactImportLogEntry)
        {
            // Starts false, so unknown names and failed workload parses report no change.
            valueChanged = false;
            switch (propertyName)
            {
                case "PlannedWorkload":
                    if (!string.IsNullOrEmpty(valueAsString))
                    {
                        try
                        {
                            // Compares before assigning, so valueChanged reflects the old stored
                            // value against the parsed one.
                            var mapWorkload = CalculateWorkloadFromString(valueAsString);
                            valueChanged = artefact.PlannedWorkload != mapWorkload;
                            artefact.PlannedWorkload = mapWorkload;
                        }
                        catch (Exception)
                        {
                            // The current value is left untouched; the warning goes to both the
                            // logger and the per-artefact import log.
                            var message = $"Pre-validation of  UseCase {artefact.Name} failed. PlannedWorkload would not be set, because there is no equal property for {valueAsString}. ";
                            Logger.WarnFormat(message);
                            artefactImportLogEntry.Messages.Add(message);
                        }
                    }
                    else
                    {
                        // An empty or null cell clears the workload to 0: a use case with workload
                        // 5 and an empty cell ends at 0 with valueChanged true, and one already at
                        // 0 reports no change.
                        valueChanged = artefact.PlannedWorkload != 0;
                        artefact.PlannedWorkload = 0;
                    }

                    // Returns true even after a parse failure, because the column was still
                    // recognised as PlannedWorkload.
                    return true;
                case "ShortDescription":
                    // Converts to RTF before comparing, so the check runs against the stored RTF
                    // form rather than the raw cell text.
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.ShortDescription != valueAsString;
                    artefact.ShortDescription = valueAsString;
                    return true;
                case "PreCondition":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.PreCondition != valueAsString;
                    artefact.PreCondition = valueAsString;
                    return true;
                case "SuccessGuarantee":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.SuccessGuarantee != valueAsString;
                    artefact.SuccessGuarantee = valueAsString;
                    return true;
                case "MinimalGuarantee":
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.MinimalGuarantee != valueAsString;
                    artefact.MinimalGuarantee = valueAsString;
                    return true;
            }

            // Any name not listed above, including "Identifier" offered by the meta info service,
            // is reported as not handled here.
            return false;
        }

        /// <summary>
        /// Receives every column value read for this use case, keyed by property name.
        /// </summary>
        protected override void PostArtefactSpecificProperty(RiaFramework.RiaServices.RiaSession session, IUseCase artefact, System.Collections.Generic.Dictionary<string, string> valuesFromExcel, ref ArtefactImportLogEntry artefactImportLogEntry)
        {
            if (!valuesFromExcel.ContainsKey("PlannedWorkload") && artefact.PlannedWorkload == 0)
            {
                artefact.PlannedWorkload = 0;
            }
        }
    }
}
