/*
 * Lists the property names a Stakeholder import can target, for ArtefactMetaInfoServiceBase. Every
 * name after "Identifier" has a matching case in StakeholderImporter's switch. The spelling must
 * be identical because that switch is case-sensitive, and a new column needs an entry in both
 * places.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices.ExcelImport
{
    public class StakeholderMetaInfoService : ArtefactMetaInfoServiceBase<Stakeholder, IPackage>
    {
   
        #region protected Methods

        protected override IEnumerable<string> GetAvailableBuildInProperties()
        {
            // "Identifier" has no case in StakeholderImporter, so SetArtefactSpecificProperty does
            // not set it.
            yield return "Identifier";
            yield return "Content";
            yield return "Reasons";
            yield return "FieldOfKnowledge";
            yield return "Involvement";
            yield return "Department";
            yield return "Street";
            yield return "City";
            yield return "AdditionalAddress";
            yield return "Phone";
            yield return "Fax";
            yield return "Mail";
            yield return "Availability";
            yield return "ZipCode";
            yield return "Country";
        }

        #endregion protected Methods
    }
}
