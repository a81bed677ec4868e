/*
 * Lists the property names a Goal import can target, for ArtefactMetaInfoServiceBase. Apart from
 * "Identifier", each name matches a case in GoalImporter's case-sensitive switch, so a new column
 * must be added in both places with identical spelling.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices.ExcelImport
{
    public class GoalMetaInfoService : ArtefactMetaInfoServiceBase<Goal, IPackage>
    {
   
        #region protected Methods

        /// <summary>
        /// Names are yielded lazily, in this fixed order, on each enumeration.
        /// </summary>
        protected override IEnumerable<string> GetAvailableBuildInProperties()
        {
            yield return "Identifier";

            yield return "Content";
            yield return "SourceMore";
            yield return "Reason";
            yield return "BenefitForStakeholder";
            yield return "Risks";
            yield return "Restrictions";
        }

        #endregion protected Methods
    }
}
