/*
 * Shares one public static list of semantic type full names, starting with only the requirement
 * wrapper's; as a non-readonly List it can be altered by any code, for every reader.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.Constants
{
    public class RequirementsDiagramConstants
    {
        public RequirementsDiagramConstants()
        {

        }
        public static List<string> SemanticTypeFullNamesToSynchronizeRequirementLanePackage = new List<string>()
        {
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"
        };
    }
}
