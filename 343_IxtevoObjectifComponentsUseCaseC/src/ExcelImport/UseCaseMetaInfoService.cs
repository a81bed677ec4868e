/*
 * Tells the Excel import which built-in use case properties can be mapped and how.
 * GetAvailableBuildInProperties yields six names. GetArtefactBuildInPropertyInfo returns extra
 * mapping details only for PlannedWorkload and null for the rest.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.ExcelImport
{
    public class UseCaseMetaInfoService : ArtefactMetaInfoServiceBase<IUseCase, IPackage>
    {
        protected override ArtefactPropertyInfo GetArtefactBuildInPropertyInfo(string propertyName)
        {
            switch (propertyName)
            {
                case "PlannedWorkload":
                    // The unit is the WorkloadUnit enum, defaulting to ManMonths, and every value
                    // of that enum is offered as a mapping target.
                    return new ArtefactPropertyInfo
                    {
                        ArtefactPropertyName = propertyName,
                        ArtefactPropertyUnit = typeof(WorkloadUnit).FullName,
                        DefaultValue = WorkloadUnit.ManMonths.ToString(),
                        ExistingPropertyValuesForMapping = Enum.GetValues(typeof(WorkloadUnit)).Cast<object>().ToList()
                    };
            }

            // The other names, such as the text properties and Identifier, carry no extra mapping
            // info.
            return null;
        }

        protected override IEnumerable<string> GetAvailableBuildInProperties()
        {
            yield return "Identifier";
            yield return "PlannedWorkload";
            yield return "ShortDescription";
            yield return "PreCondition";
            yield return "SuccessGuarantee";
            yield return "MinimalGuarantee";
        }
    }
}
