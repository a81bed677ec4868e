/*
 * Tells the generic import framework which Requirement properties can be mapped from Excel and
 * what extra mapping data a property needs. GetAvailableBuildInProperties supplies the mappable
 * names. Nine of them match the cases in RequirementImporter.SetArtefactSpecificProperty, and
 * Identifier is the one that is not among those cases. GetArtefactBuildInPropertyInfo adds unit
 * metadata only for PlannedWorkload, so its cell values can be matched to WorkloadUnit members.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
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
    /// Serves information about Requirement. It is used to provide meta info for importing such Artefacts. 
    /// If implementing a new Artefact import, need to implement a class similar to this one.
    /// </summary>
    public class RequirementMetaInfoService : ArtefactMetaInfoServiceBase<Requirement, IPackage>
    {
        #region GetBuildInPropertyInfo

        /// <summary>
        /// For PlannedWorkload it reports the full type name of WorkloadUnit as the unit. The
        /// default is the enum member with value 0, as a string, and every WorkloadUnit value is
        /// offered for mapping. Any other name returns null, meaning no extra info.
        /// </summary>
        protected override ArtefactPropertyInfo GetArtefactBuildInPropertyInfo(string propertyName)
        {
            if (propertyName == "PlannedWorkload")
            {
                return new ArtefactPropertyInfo
                {
                    ArtefactPropertyName = propertyName,
                    ArtefactPropertyUnit =
                        typeof(WorkloadUnit).FullName,
                    DefaultValue = default(WorkloadUnit).ToString(),
                    ExistingPropertyValuesForMapping =
                        Enum.GetValues(typeof(WorkloadUnit)).Cast<object>().ToList()
                };
            }
            return null;
        }

        #endregion
        /// <summary>
        /// nameof keeps these strings equal to the real property names, which must also match the
        /// case labels the importer switches on.
        /// </summary>
        protected override IEnumerable<string> GetAvailableBuildInProperties()
        {
            yield return nameof(Requirement.Identifier);
            yield return nameof(Requirement.PlannedWorkload);
            yield return nameof(Requirement.Content);
            yield return nameof(Requirement.ApproachAndReason);
            yield return nameof(Requirement.OtherAcceptanceCriteria);
            yield return nameof(Requirement.RemarksToAcceptance);
            yield return nameof(Requirement.SourceOther);
            yield return nameof(Requirement.RiskDescription);
            yield return nameof(Requirement.RiskEstimation);
            yield return nameof(Requirement.Procedures);
        }

        
    }
}
